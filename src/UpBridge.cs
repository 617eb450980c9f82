/*
 * Moves a bridge, with the car riding on it, between two positions. A layer-9 object entering the
 * Right trigger runs Up, and entering Left runs Down. Each routine parents the car to PT, hides
 * the trigger that fired, stops the car and puts it in LoseControl. After 0.5 s it plays the
 * horizontal tween and then the vertical one, forward for Up and reversed for Down. Finally it
 * restores the Normal state, unparents the car and shows the other trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpBridge : MonoBehaviour {
	public TweenPosition HorTp;
	public TweenPosition VerTp;
	public GameObject Left;
	public GameObject Right;
	public Transform PT;

	// Use this for initialization
	void Start () {
		Collider2DEvent.Get (Left).Event_TriggerEnter2D += delegate( GameObject go, Collider2D other ){
			if ( other.gameObject.layer== 9){
				DriverAnimation._instance.BeScare ();
				StartCoroutine (Down ());
			}
		};

		Collider2DEvent.Get (Right).Event_TriggerEnter2D += delegate( GameObject go, Collider2D other ){
			if ( other.gameObject.layer == 9 ){
				DriverAnimation._instance.BeScare ();
				StartCoroutine (Up ());
			}
		};
	}

	IEnumerator Up() {
		// Parenting the car to PT carries it along with the tweened bridge.
		CarController._instance.transform.parent = PT;
		// Hiding the trigger that fired stops it from starting the move again mid-way. Showing the
		// opposite trigger at the end lets the car ride back.
		Right.SetActive (false);
		CarController._instance.carstate = CarState.LoseControl;
		CarController._instance.CarBody.velocity = Vector2.zero;
		CarController._instance.DragCar (true);
		yield return new WaitForSeconds (.5f);
		App.MgrAudio.MultPlay ("bridge_change", 1, 1);
		HorTp.PlayForward ();
		// Waiting for the tween's duration makes the vertical move start only after the horizontal
		// one has finished.
		yield return new WaitForSeconds (HorTp.duration);
		VerTp.PlayForward ();
		yield return new WaitForSeconds (VerTp.duration);
		CarController._instance.carstate = CarState.Normal;
		Left.SetActive (true);
		CarController._instance.transform.parent = null;
		CarController._instance.DragCar (false);
	}

	IEnumerator Down() {
		CarController._instance.transform.parent = PT;
		Left.SetActive (false);
		CarController._instance.carstate = CarState.LoseControl;
		CarController._instance.CarBody.velocity = Vector2.zero;
		CarController._instance.DragCar (true);
		yield return new WaitForSeconds (.5f);
		App.MgrAudio.MultPlay ("bridge_change", 1, 1);
		// Reversing both tweens in the same order returns the bridge to its starting position.
		HorTp.PlayReverse ();
		yield return new WaitForSeconds (HorTp.duration);
		VerTp.PlayReverse ();
		yield return new WaitForSeconds (VerTp.duration);
		CarController._instance.carstate = CarState.Normal;
		Right.SetActive (true);
		CarController._instance.transform.parent = null;
		CarController._instance.DragCar (false);
	}
}
