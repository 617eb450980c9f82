/*
 * While a layer-9 object touches LeftBox, the car cannot move left, its state is set to DrafCar
 * and the driver is scared. Leftward movement comes back when the object leaves. In the harvest
 * land state the border starts 1.5 units further right.
 */
using UnityEngine;


public class LeftBorder : MonoBehaviour {
	public float LeftBorderPos;
	public GameObject LeftBox;
	// Use this for initialization
	void Start () {
		if(App.MgrData.landState == LandState.harvest)
		{
			transform.position += new Vector3 (1.5f, 0, 0);
		}
		Collider2DEvent.Get (LeftBox).Event_ColliderEnter2D += delegate( GameObject go, Collision2D other ){
			if ( other.gameObject.layer == 9 ){
				CarController._instance.CanLeftMove = false;
				CarController._instance.carstate = CarState.DrafCar;
				DriverAnimation._instance.BeScare ();
			}
		};
		Collider2DEvent.Get (LeftBox).Event_ColliderExit2D += delegate( GameObject go, Collision2D other ){
			if ( other.gameObject.layer == 9 ){
				CarController._instance.CanLeftMove = true;
			}
		};
	}
}
