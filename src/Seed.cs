using UnityEngine;

public class Seed : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// After 2 s the seed gets heavy drag so it settles and stops moving.
		Invoke ("DontRotate", 2f);
	}

	void DontRotate() {
		GetComponent<Rigidbody2D> ().drag = 40;
	}
}
