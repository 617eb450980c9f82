/*
 * Starts the child particle system with a random splash sound when something enters while the
 * particles are stopped. ToughCar-tagged objects and objects whose names contain Spwan are
 * ignored. A waterfall also loops its particles, keeps them running while something stays, stops
 * them on exit and scares the driver on entry.
 */
using UnityEngine;


public class WaterSplash : MonoBehaviour {

	ParticleSystem Ps;
	public bool IsWaterFall = true;
	string[] _WaterMusic = {
		"water_splash_1",
		"water_splash_2",
		"water_splash_3",
		"water_splash_4",
		"water_splash_5"
	};
	// Use this for initialization
	void Start () {
		Ps = GetComponentInChildren<ParticleSystem> ();
		if (IsWaterFall) {
			Ps.loop = true;
		}
		// Each particle lives for 2 seconds.
		Ps.startLifetime = 2;
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "ToughCar" || other.gameObject.name.Contains ("Spwan")) {
			return;
		}

		if (Ps.isStopped) {
			// The integer Random.Range excludes its upper bound, so indices 0 to 4 cover all five
			// clips.
			App.MgrAudio.Play (_WaterMusic[Random.Range(0,5)],false, 1, 1);
			if (IsWaterFall) {
				DriverAnimation._instance.BeScare ();
			}
			Ps.Play ();
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if (other.tag == "ToughCar" || !IsWaterFall || other.gameObject.name.Contains ("Spwan")) {
			return;
		}
		if (Ps.isStopped) {
			Ps.Play ();
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.tag == "ToughCar" || !IsWaterFall) {
			return;
		}
		if (Ps.isPlaying) {
			Ps.Stop ();
		}
	}
}
