/*
 * Builds a hanging chain of physics points between A and B when the object starts. It places one
 * copy of HPoint roughly every precision units along the straight line from A to B. Each point's
 * own HingeJoint2D links it to the previous point, and the first point links to A. A second hinge
 * added to the last point links it to B. The points are also stored in paths, in A-to-B order or
 * reversed, depending on _direction.
 */
using UnityEngine;

public class Hose : MonoBehaviour {
	public Transform A;

	public Transform B;

	public GameObject HPoint;
	int pointNum ;
	GameObject [] points;

	LineRenderer _lineRenderer;

	public int order;

	public Direction _direction;

	Transform [] paths;
	// Use this for initialization
	void Start () {
		CreatPoint ();
	}
	
	public enum Direction{
		AB,
		BA
	}

	public float precision=.2f;
	public void CreatPoint(){
		float
		dis=Vector2.Distance (A.transform.position, B.transform.position);


		// Example: a distance of 1.0 with precision 0.2 gives 5 points.
		pointNum=Mathf.RoundToInt(dis/precision);

		points = new GameObject[pointNum];

		for (int i=0;i<points.Length;i++){ 
			// Point i sits at the fraction (i+1)/pointNum of the way from A to B, so the last
			// point lands exactly on B. For 5 points the fractions are 0.2 through 1.0.
			points [i] = Instantiate (HPoint, A.position+((B.position-A.position)*(i+1)/pointNum), transform.rotation);
			if (i < 1) {
				points [0].GetComponent<HingeJoint2D> ().connectedBody = A.GetComponent<Rigidbody2D> ();
			} else {
				points [i].GetComponent<HingeJoint2D> ().connectedBody = points [i - 1].GetComponent<Rigidbody2D> ();
			}
			points [i].transform.parent=transform;

		}
		// The hinge that came with the prefab is already used for the link to the previous point,
		// so the last point needs an extra hinge to attach to B.
		var hinge=points [points.Length - 1].AddComponent<HingeJoint2D>();

		hinge.connectedBody = B.GetComponent<Rigidbody2D> ();




		paths=new Transform[points.Length];
		if (_direction == Direction.AB) {
			for (int i = 0; i < paths.Length; i++) {
				if(_direction == Direction.AB)
					paths [i] = points [i].transform;
			}
		}else{
			for (int i = 0;i<paths.Length;i++){
				paths [i] = points [paths.Length - i - 1].transform;
			}
		}
	}
}
