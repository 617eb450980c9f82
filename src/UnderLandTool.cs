/*
 * A buried tool that pops out when a LidiTool-tagged collider enters or stays in its trigger. It
 * flies on an arc to a spot 1 unit left and 0.3 units below where it started, then becomes
 * clickable. A click flies it toward the ToolsBag object and then destroys it. Both flights share
 * the speed, Gravity and dTime fields. The _Isout and _CanTake flags let each stage happen only
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnderLandTool : MonoBehaviour {
	public float time = 1;
	public float g = -10;

	TweenScale ToolTs;
	Vector2 speed;
	Vector2 Gravity;
	float dTime;
	SpriteRenderer ToolRender;
	Vector2 Target1Pos;
	// Use this for initialization
	void Start () {
		// Recorded at start, so the landing spot is relative to the tool's initial position.
		Target1Pos = transform.position + new Vector3 (-1, -.3f);
		ToolRender = GetComponent<SpriteRenderer> ();
		ToolTs = GetComponent<TweenScale> ();
	}
	IEnumerator ToolMoveToGround(Vector3 TargerPos){
		App.MgrAudio.MultPlay ("item_jump", 1, 1);
		ToolRender.enabled = true;
		dTime = 0;
		ToolRender.sortingOrder = 100;
		// The launch velocity is chosen so that after time seconds under gravity g the tool
		// reaches the target. For example, with time 1, g -10 and no height difference, vy is 5,
		// and 5·1 + ½·(-10)·1² = 0.
		speed = new Vector3 ((TargerPos.x - transform.position.x) / time, (TargerPos.y - transform.position.y) / time - .5f * g * time, 0);
		while (true) {
			// Gravity grows with elapsed time and is applied on top of the constant launch speed,
			// which adds up to the g·t² drop.
			Gravity.y = g * (dTime += Time.fixedDeltaTime);
			transform.Translate (speed * Time.fixedDeltaTime);
			transform.Translate (Gravity * Time.fixedDeltaTime);
			// Ends one step early and snaps onto the target, absorbing the error from the stepwise
			// movement.
			if (dTime >= time - Time.fixedDeltaTime) {
				transform.position = TargerPos;
				ToolTs.PlayForward ();
				_CanTake = true;
				break;
			}
			yield return new WaitForFixedUpdate ();
		}
	}
	Transform _TooLBagTs;
	IEnumerator ToolMoveToCar(Vector3 TargerPos){
		App.MgrAudio.MultPlay ("item_click_3", 1, 1);
		ToolTs.enabled = false;
		dTime = 0;
		// Reparenting to the bag makes the tool follow the bag's transform while it flies.
		transform.parent = _TooLBagTs;
		speed = new Vector3 ((TargerPos.x - transform.position.x) / time, (TargerPos.y - transform.position.y) / time - .5f * g * time, 0);
		while (true) {
			Gravity.y = g * (dTime += Time.fixedDeltaTime);
			// Adding the car's velocity lets the flight keep up with the moving car.
			transform.Translate ((speed+CarController._instance.CarBody.velocity) * Time.fixedDeltaTime);
			transform.Translate (Gravity * Time.fixedDeltaTime);
			// After 0.2 s the tool drops from sorting order 100 to 18.
			if (dTime > .2f) {
				ToolRender.sortingOrder = 18;
			}
			if (dTime >= time - Time.fixedDeltaTime) {
				App.MgrAudio.MultPlay ("item_collect_1", 1, 1);
				DriverAnimation._instance.BeHappy ();
				Destroy (gameObject);
				break;
			}
			yield return new WaitForFixedUpdate ();
		}
	}

	bool _Isout;
	bool _CanTake;

	void OnTriggerEnter2D(Collider2D other) {
		// _Isout lets only the first qualifying trigger event start the pop-out. The stay handler
		// also catches a LidiTool that was already overlapping.
		if (_Isout)
			return;
		if (other.tag == "LidiTool") {
			DriverAnimation._instance.BeScare ();
			_TooLBagTs = GameObject.Find ("ToolsBag").transform;
			StartCoroutine (ToolMoveToGround (Target1Pos));
			_Isout = true;

		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if (_Isout)
			return;
		if (other.tag == "LidiTool") {
			DriverAnimation._instance.BeScare ();
			_TooLBagTs = GameObject.Find ("ToolsBag").transform;
			StartCoroutine (ToolMoveToGround (Target1Pos));
			_Isout = true;

		}
	}

	void OnClick() {
		// Only a tool that has popped out and landed can be taken, and only once: ToolsBag is looked
		// up when it pops out, and the two flights share their timer and speed.
		if (!_CanTake)
			return;
		_CanTake = false;
		App.MgrTool.TweenShake (gameObject, 0);
		StartCoroutine (ToolMoveToCar (_TooLBagTs.position));
	}
}
