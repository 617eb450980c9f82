using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Runs seed sowing for the yellow car across soil triggers. Entering a SpwanSoil trigger slows the
/// car and caps its force and speed. The first entry only plays the SpriteShade alpha tween and
/// sets the GrowSeed car state. Later entries start the GrowSeed coroutine, which drops pairs of
/// seeds as the car moves forward. A StopSpwanSoil trigger stops sowing, restores the car's saved
/// force and speed, and marks the current SoilLand as Growed. SoilGround triggers track the
/// rightmost soil, set IsInLand while the car is between its bounds, and on already-sown land only
/// play the Tps tweens.
/// </summary>
public class YellowGrowSeedCar : MonoBehaviour {

	public static YellowGrowSeedCar _instance;
	private TweenAlpha _ShaderTa;
	public TweenPosition[] Tps;
	public Transform OutSeed1;
	public Transform OutSeed2;

	private Transform _SeedParent;

	private float _StartXPos;
	private float _LeftPos;
	private bool IsSelectedSeed = false;
	private float Maxforce;
	private GameObject SeedPrefaGm;

	bool IsInLand = false;

	public SoilLand NowSoilLand;

	// Use this for initialization
	void Start () {
		_ShaderTa = GameObject.Find ("SpriteShade").GetComponent<TweenAlpha> ();

		// Saves the car's normal limits before sowing changes them. NormalSpeedAndForce later
		// restores them.
		MaxSpeed=CarController._instance.MaxSpeed;
		Maxforce=CarController._instance.MaxForce;

		// Creates the looping sowing sound once and silences it right away. After this,
		// PlayGrowAudio and StopGrowAudio only toggle the same source.
		GrowAudio=App.MgrAudio.Play ("tractor-sowing_loop",true,1,1);
		GrowAudio.Stop ();
	}

	IEnumerator GrowSeed() {
		bool play = true;
		// Each run picks the next seed parent, starting with Land1SeedShow, then Land2SeedShow,
		// and so on.
		_SeedParent = GameObject.Find ("ToolGm/LandSeedShow/Land" + LandNumber + "SeedShow").transform;
		LandNumber ++;
		SeedPrefaGm = Camera.main.GetComponent<SceneData> ().GetGrowSeed ();
		bool PlayAnimation = false;
		bool StartGrow = false;
		List<GameObject> YellowSeedList = new List<GameObject> ();
		GameObject go = null;
		while (true) {
			SpeedTranslate ();
			// Sowing counts as started once the car is 0.5 units past the last reference x.
			if (transform.position.x - _StartXPos > .5f) {
				StartGrow = true;
			}
			// The threshold is rerolled between 0.7 and 1 on every step, so seed spacing varies.
			// _StartXPos moves forward only when a pair is actually dropped.
			if (transform.position.x - _StartXPos > Random.Range (.7f, 1f)) {
				
				PlayGrowAudio (ref play);
				// Seeds drop only once the first tween's target has lowered to a local y of -2.3
				// or below.
				if (Tps [0].transform.localPosition.y <= -2.3f) {
					_StartXPos = transform.position.x;
					go = Instantiate (SeedPrefaGm, OutSeed1.transform.position, Quaternion.identity); 
					YellowSeedList.Add (go);
					// Each seed starts with the car's velocity plus (2, 1).
					go.GetComponent<Rigidbody2D> ().velocity = CarController._instance.CarBody.velocity + new Vector2 (2f, 1f);
					go.name = SeedPrefaGm.name;
					go.transform.parent = _SeedParent;
					go.GetComponent<SpriteRenderer> ().sortingOrder = 27;

					go = Instantiate (SeedPrefaGm, OutSeed2.transform.position, Quaternion.identity); 
					YellowSeedList.Add (go);
					go.GetComponent<Rigidbody2D> ().velocity = CarController._instance.CarBody.velocity + new Vector2 (2f, 1f);
					go.name = SeedPrefaGm.name;
					go.transform.parent = _SeedParent;
					go.GetComponent<SpriteRenderer> ().sortingOrder = 27;

					// The new pair is drawn at order 27 for 0.1 s, then raised to 30. The loop
					// itself pauses during this wait.
					yield return new WaitForSeconds (.1f);

					for (int i = 0; i < YellowSeedList.Count; i++) {
						YellowSeedList [i].GetComponent<SpriteRenderer> ().sortingOrder = 30;
					}
					YellowSeedList.Clear ();
				}

			}
			// The tweens start once per stretch while the car moves right faster than 0.2, sowing
			// has started and the car is on unsown land. Any other step stops the sound and resets
			// the tweens, so the next qualifying step plays them again.
			if (CarController._instance.CarBody.velocity.x > 0.2f && StartGrow && IsInLand) {
				if (!PlayAnimation) {
					for (int i = 0; i < Tps.Length; i++) {
						Tps [i].PlayForward ();
					}
					PlayAnimation = true;
				}
			} else {
				StopGrowAudio (ref play);
				for (int i = 0; i < Tps.Length; i++) {
					Tps [i].enabled = false;
					Tps [i].ResetToBeginning ();
					PlayAnimation = false;
				}
			}
			yield return new WaitForFixedUpdate ();
		}

	}

	GameObject LoadSeedPrefab(string SeedName) {
		return Resources.Load ("Seed/" + SeedName) as GameObject;
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Both reference points are set to the trigger's x. SpeedTranslate restores normal limits
		// whenever the car falls back left of _LeftPos.
		if (other.CompareTag ("SpwanSoil")) {
			_StartXPos = other.transform.position.x;
			_LeftPos = other.transform.position.x;
			GrowSeedSpeedAndForce ();
			other.gameObject.SetActive (false);
			// The car is braked toward 2 units/s as it enters the soil.
			StartCoroutine (CarSpeedRecude ());
			if (!IsSelectedSeed) {
				_ShaderTa.PlayForward ();
				CarController._instance.carstate = CarState.GrowSeed;
			} else {
				StartCoroutine ("GrowSeed");
			}
			IsSelectedSeed = true;
			DriverAnimation._instance.BeHappy ();
		}

		if (other.CompareTag ("StopSpwanSoil")) {
			other.gameObject.SetActive (false);
			// The coroutine is stopped by name, which only works because GrowSeed was started by
			// name.
			StopCoroutine ("GrowSeed");

			GrowAudio.Stop ();

			NormalSpeedAndForce ();
			App.MgrAudio.Play ("tractor_speed_up",false,1,1);
			for (int i = 0; i < Tps.Length; i++) {
				Tps [i].enabled = false;
				Tps [i].ResetToBeginning ();
			}
			if (NowSoilLand != null) {
				NowSoilLand.Growed = true;
			}
			DriverAnimation._instance.BeHappy ();
		}

		if (other.CompareTag ("SoilGround")) {
			if (NowSoilLand != null) {
				// Keeps the rightmost soil land. For example, if the current land is at x 10, a
				// new one at x 25 replaces it, while one at x 5 does not.
				if (NowSoilLand.transform.position.x < other.transform.position.x) {
					NowSoilLand = other.GetComponent<SoilLand> ();
				}
			} else {
				NowSoilLand = other.GetComponent<SoilLand> ();
			}
		}
	}


	void OnTriggerStay2D(Collider2D other) {
		if (other.tag == "SoilGround") {
			if (!NowSoilLand.Growed) {
				// IsInLand is true only strictly between the land's left and right trigger x
				// positions.
				if (transform.position.x > NowSoilLand.LeftTriggerTs.position.x) {
					if (transform.position.x < NowSoilLand.RightTriggerTs.position.x) {
						IsInLand = true;
					} else {
						IsInLand = false;
					}
				} else {
					IsInLand = false;
				}
			}else{
				// On sown land no seeds are dropped, and only the tool animation runs.
				AnimationPlay ();
			}
		}
	}
	bool IsPlayAnimation = false;
	void AnimationPlay(){
		// Tweens play once while the car moves right faster than 1 and is past the land's left
		// trigger. Otherwise they are reset.
		if (CarController._instance.CarBody.velocity.x > 1f) {
			
			if (transform.position.x>NowSoilLand.LeftTriggerTs.position.x) {
				if (!IsPlayAnimation) {
					for (int i = 0; i < Tps.Length; i++) {
						Tps [i].PlayForward ();
					}
					IsPlayAnimation = true;
				}
			} else {
				for (int i = 0; i < Tps.Length; i++) {
					Tps [i].enabled = false;
					Tps [i].ResetToBeginning ();
					IsPlayAnimation = false;
				}
			}
		} else {
			for (int i = 0; i < Tps.Length; i++) {
				Tps [i].enabled = false;
				Tps [i].ResetToBeginning ();
				IsPlayAnimation = false;
			}
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.tag == "SoilGround") {
			// Leaving unsown land clears IsInLand. Leaving sown land resets the tweens.
			if (!NowSoilLand.Growed) {
				IsInLand = false;
			} else {
				for (int i = 0; i < Tps.Length; i++) {
					Tps [i].enabled = false;
					Tps [i].ResetToBeginning ();
					IsPlayAnimation = false;
				}
			}
		}
	}

	void SpeedTranslate() {
		// Left of the sowing start the car gets its normal limits back, and the speed-up sound
		// plays once per crossing. Otherwise the sowing caps of force 15 and speed 2 apply.
		if (transform.position.x < _LeftPos) {
			NormalSpeedAndForce ();
			if (!AddSpeed) {
				App.MgrAudio.MultPlay ("tractor_speed_up", 1, 1);
				AddSpeed = true;
			}
		} else {
			AddSpeed = false;
			GrowSeedSpeedAndForce ();
		}
	}

	void GrowSeedSpeedAndForce() {
		CarController._instance.MaxForce = 15;
		CarController._instance.MaxSpeed = 2;

	}

	/// <summary>
	/// This default is replaced at start by the car's own MaxSpeed.
	/// </summary>
	float MaxSpeed=10;

	void NormalSpeedAndForce() {
		CarController._instance.MaxForce = Maxforce;
		CarController._instance.MaxSpeed = MaxSpeed;
	}

	IEnumerator CarSpeedRecude() {
		// Every 0.05 s, removes 0.7 from the x velocity until it is at most 2. For example, 5 goes
		// to 4.3, 3.6, 2.9, 2.2 and then 1.5.
		while (CarController._instance.CarBody.velocity.x > 2f) {
			CarController._instance.CarBody.velocity -= new Vector2 (0.7f, 0f);
			yield return new WaitForSeconds(0.05f);
		}
	}
	int LandNumber = 1;
	AudioSource GrowAudio;
	List<SoilLand> mHadGrowSeedLand = new List<SoilLand> ();
	void PlayGrowAudio(ref bool Play)
	{
		// The ref flag lets a single GrowSeed run start the sound only once until StopGrowAudio
		// sets the flag again.
		if (Play) {
			GrowAudio.Play ();
			Play = false;
		}

	}

	void StopGrowAudio(ref bool play)
	{
		GrowAudio.Stop ();
		play = true;
	}

	bool AddSpeed = true;//是否加速
}
