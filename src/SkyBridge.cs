/*
 * Makes the bridge collapse when a layer-9 object enters its trigger. The bridge's rigidbodies are
 * handed to physics, and their colliders become triggers so they fall without blocking anything.
 * For about two seconds the car's tilt and falling speed are then held in check. In the Pesticide
 * land state the bridge sprite is drawn at sorting order 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkyBridge : MonoBehaviour {
	public Rigidbody2D[] Rgs;
	public SpriteRenderer BridgeRender;

	void Start()
	{
		if(App.MgrData.landState == LandState.Pesticide)
			BridgeRender.sortingOrder = 5;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.layer == 9) {
			DriverAnimation._instance.BeScare ();
			for (int i = 0; i < Rgs.Length; i++) {
				Rgs [i].isKinematic = false;
				Rgs [i].GetComponent<BoxCollider2D> ().isTrigger = true;
			}
			StartCoroutine (YSpeedLimit ());
		}
	}

	IEnumerator YSpeedLimit() {
		float speedLimit = 8;
		// The fall-speed cap is 8, or 7 when a BlueCarGrowSeed exists in the scene.
		if (FindObjectOfType<BlueCarGrowSeed> () != null) {
			speedLimit = 7;
		}
		float timer = 0;
		while (true) {
			timer += Time.fixedDeltaTime;
			var z = CarController._instance.CarBody.transform.localEulerAngles.z;
			// Maps the 0–360 angle to -180..180. For example, 350 becomes -10, which is inside the
			// ±12 band, so no torque is applied. 340 becomes -20, which gets a torque of +160 back
			// toward level.
			if (z > 180)
				z -= 360;
			if (z < -12 || z > 12) CarController._instance.CarBody.AddTorque (-z * 8);
			// Clamps only downward speed. Upward and sideways motion are left alone.
			if ((CarController._instance.CarBody.velocity.y) < -speedLimit) {
				CarController._instance.CarBody.velocity = new Vector2 (CarController._instance.CarBody.velocity.x, -speedLimit);
			}

			if (CarController._instance.CarBody.velocity.x >= 6f) {
				CarController._instance.CarBody.velocity -= new Vector2(5f * Time.deltaTime, 0);
			}
			// The timer adds one fixedDeltaTime per fixed step, so the loop ends after just over 2
			// seconds of physics time.
			if (timer > 2) {
				break;
			}
			yield return new WaitForFixedUpdate ();
		}
	}
}
