/*
 * When a Star-tagged collider enters, the driver cheers and a coin sound plays. The disappear
 * animation starts, and the object is destroyed 0.62 s later.
 */
using UnityEngine;

public class Star : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Star") {
			DriverAnimation._instance.BeHappy ();
			App.MgrAudio.MultPlay ("coin_magic", 1, 1);
			GetComponent<Animator> ().SetBool ("Dispeer", true);
			Destroy (gameObject, .62f);
		}
	}
}
