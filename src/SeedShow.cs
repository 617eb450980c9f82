/*
 * Keeps Seeds active only while this object's renderer is visible to a camera.
 */
using UnityEngine;

public class SeedShow : MonoBehaviour {

	public GameObject Seeds;
	void OnBecameVisible() {
		Seeds.SetActive (true);
	}

	void OnBecameInvisible() {
		Seeds.SetActive (false);
	}
}
