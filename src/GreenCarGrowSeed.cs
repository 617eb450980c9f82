/*
 * Runs a sowing tool that throws pairs of seeds from two outlets while the car crosses a soil
 * strip. Entering a soil-start trigger brakes the car and caps its speed and force. On the first
 * such entry it fades the shade in and switches the car to its seed-picking state, leaving
 * SelectSeed to start GrowSeed by name; on later entries it starts GrowSeed directly. GrowSeed
 * runs once per physics step. It drops a pair when the car is far enough past the last drop and
 * Tps[0] is tilted. It swings the tweens only while the car moves forward on land. A stop trigger
 * ends the coroutine and restores the limits saved in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GreenCarGrowSeed : MonoBehaviour
{
    public static GreenCarGrowSeed _instance;
    /// <summary>
    /// Fade tween on the "SpriteShade" object, played forward only on the first soil entry, before
    /// any seed is chosen.
    /// </summary>
    private TweenAlpha _ShaderTa;
    /// <summary>
    /// Tps[0]'s z angle gates every drop, so this array needs at least one element.
    /// </summary>
    public TweenRotation[] Tps;
    public Transform OutSeed1;
    public Transform OutSeed2;
    private Transform _SeedParent;
    /// <summary>
    /// X position that drop distance is measured from: the soil trigger's x at first, then the
    /// car's x at each drop.
    /// </summary>
    private float _StartXPos;
    /// <summary>
    /// Stays false until the first soil trigger; it decides between asking for a seed and sowing at
    /// once.
    /// </summary>
    private bool IsSelectedSeed;
    private GameObject SeedPrefaGm;
    private float LeftTriggerPosx;
    /// <summary>
    /// Set by OnTriggerStay2D and OnTriggerExit2D; the tweens swing only while it is true.
    /// </summary>
    private bool IsInLand;
    private AudioSource GrowAudio;
    /// <summary>
    /// Soil trigger x; while the car is behind it, SpeedTranslate gives back the normal limits.
    /// </summary>
    private float _LeftPos;
    /// <summary>
    /// Limits copied from the car in Start; the 10f default below is overwritten there.
    /// </summary>
    private float MaxForce;

    private float MaxSpeed = 10f;

    /// <summary>
    /// One-based index of the land container that the next GrowSeed run parents seeds under.
    /// </summary>
    private int LandNumber = 1;
    // Use this for initialization
    void Start()
    {
        _ShaderTa = GameObject.Find("SpriteShade").GetComponent<TweenAlpha>();
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        // Play then Stop yields a looping source kept silent until PlayGrowAudio starts it.
        GrowAudio = App.MgrAudio.Play("tractor-sowing_loop",true);
        GrowAudio.Stop();
    }
    /// <summary>
    /// 种植种子
    /// </summary>
    /// <returns></returns>
    IEnumerator GrowSeed()
    {
        // True means the loop audio is off and may be started; StopGrowAudio sets it back.
        bool play = true;
        bool AddSpeed=true;
        // For example, LandNumber 2 finds "ToolGm/LandSeedShow/Land2SeedShow", and the increment
        // makes the next run use Land3.
        _SeedParent = GameObject.Find("ToolGm/LandSeedShow/Land" + LandNumber.ToString() + "SeedShow").transform;
        LandNumber++;

        // Fetched at each run so the seed chosen most recently is the one sown.
        SeedPrefaGm = Camera.main.GetComponent<SceneData>().GetGrowSeed();
        bool PlayAnimation = false;
        List<GameObject> GreenSeedList = new List<GameObject>();

        bool StartGrow = false;
        GameObject go=null;
        // Loops until StopCoroutine("GrowSeed"); the string form stops it only because it was
        // started by name.
        while (true)
        {
            SpeedTranslate(ref AddSpeed);
            // StartGrow latches once the car is 0.5 past the start and is never cleared during
            // this run.
            if (transform.position.x - _StartXPos > 0.5f)
            {
                StartGrow = true;
            }
            // For example, with _StartXPos 10 and the car at 11.2, the distance 1.2 exceeds 1, so
            // the audio starts and the tilt is checked.
            if (transform.position.x - _StartXPos > 1)
            {
                PlayGrowAudio(ref play);

                // localEulerAngles.z lies in 0–360; 350 becomes -10, giving a signed tilt.
                float angle=Tps[0].transform.localEulerAngles.z;
                if (angle>180)
                {
                    angle -= 360;
                }


                // Drops only past 6 degrees of tilt, and resetting _StartXPos means the next pair
                // needs another full unit of travel.
                if (angle>6)
                {
                    _StartXPos = transform.position.x;
                    go = MonoBehaviour.Instantiate(SeedPrefaGm, OutSeed1.transform.position, Quaternion.identity);
                    // Each seed inherits the car body's velocity plus a forward and upward kick of
                    // (1, 2).
                    go.GetComponent<Rigidbody2D>().velocity = CarController._instance.CarBody.velocity + new Vector2(1f, 2);
                    go.name = SeedPrefaGm.name;
                    go.GetComponent<SpriteRenderer>().sortingOrder = 27;
                    GreenSeedList.Add(go);
                    go.transform.parent = _SeedParent;
                    go = MonoBehaviour.Instantiate(SeedPrefaGm, OutSeed2.transform.position, Quaternion.identity);
                    go.GetComponent<Rigidbody2D>().velocity = CarController._instance.CarBody.velocity + new Vector2(1f, 2);
                    go.name = SeedPrefaGm.name;
                    go.GetComponent<SpriteRenderer>().sortingOrder = 27;
                    go.transform.parent = _SeedParent;
                    GreenSeedList.Add(go);
                    // Seeds fly at sorting order 27 and are raised to 30 after this wait; the loop
                    // also pauses here, so no speed checks run for 0.1 s.
                    yield return new WaitForSeconds(0.1f);
                    for (int i = 0; i < GreenSeedList.Count; i++)
                    {
                        GreenSeedList[i].GetComponent<SpriteRenderer>().sortingOrder = 30;
                    }
                    GreenSeedList.Clear();
                }
            }
            // PlayAnimation keeps PlayForward from restarting on every step while the car keeps
            // sowing.
            if (CarController._instance.CarBody.velocity.x > 0.2f && StartGrow&&IsInLand)
            {
                if (!PlayAnimation)
                {
                        for (int i = 0; i < Tps.Length; i++)
                        {
                            Tps[i].style = UITweener.Style.PingPong;
                            Tps[i].PlayForward();
                        }
                        PlayAnimation = true;
                   
                }
            }
            else
            {
                // Runs on each step the car is slow, not yet 0.5 past the start, or off the land.
                // It silences the loop, re-arms play and eases the tweens back.
                StopGrowAudio( ref play);
                for (int i = 0; i < Tps.Length; i++)
                {
                    Tps[i].style = UITweener.Style.Once;
                    Tps[i].PlayReverse();
                    PlayAnimation = false;
                }
            }
           
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// 加载种子
    /// </summary>
    /// <param name="SeedName"></param>
    /// <returns></returns>
    private GameObject LoadSeedPrefab(string SeedName)
    {
        return Resources.Load("Seed/" + SeedName) as GameObject;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("SpwanSoil"))
        {
            _StartXPos = other.transform.position.x;
            _LeftPos = other.transform.position.x;
            // Disabling the trigger makes it fire once.
            other.gameObject.SetActive(false);
            GrowSeedSpeedAndForce();
            StartCoroutine(CarSpeedRecude());
            if (!IsSelectedSeed)
            {
                _ShaderTa.PlayForward();
                CarController._instance.carstate = CarState.GrowSeed;
            }
            else
            {
                StartCoroutine("GrowSeed");
            }
            IsSelectedSeed = true;
            DriverAnimation._instance.BeHappy();
        }
        if (other.CompareTag("StopSpwanSoil")) 
        {
            other.gameObject.SetActive(false);
            // Matches the string-based StartCoroutine calls here and in SelectSeed.
            StopCoroutine("GrowSeed");
            GrowAudio.Stop();
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up");
            for (int i = 0; i < Tps.Length; i++)
            {
                Tps[i].style = UITweener.Style.Once;
                Tps[i].PlayReverse();
            }
            DriverAnimation._instance.BeHappy();
        }
    }
    /// <summary>
    /// AudioControl is the caller's flag. The speed-up sound plays once each time the car rolls
    /// back behind _LeftPos, and moving ahead of it re-arms the sound.
    /// </summary>
    private void SpeedTranslate(ref bool AudioControl)
    {
        if (transform.position.x < _LeftPos)
        {
            NormalSpeedAndForce();
            if (!AudioControl)
            {
                App.MgrAudio.MultPlay("tractor_speed_up",1,1);
                 AudioControl = true;
            }
        }
        else
        {
            AudioControl = false;
            GrowSeedSpeedAndForce();
        }
    }
    /// <summary>
    /// 播种过程
    /// </summary>
    private void GrowSeedSpeedAndForce()
    {
        // Sowing limits: more force, top speed 2.
        CarController._instance.MaxForce = 15;
        CarController._instance.MaxSpeed = 2;
    }
    private void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
            // IsInLand is true only strictly between the SoilLand's left and right trigger x;
            // other tags leave it unchanged.
            if (transform.position.x > other.GetComponent<SoilLand>().LeftTriggerTs.position.x)
            {
                if (transform.position.x < other.GetComponent<SoilLand>().RightTriggerTs.position.x)
                {
                    IsInLand = true;
                    return;
                }
                   
            }
                    IsInLand = false;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
            IsInLand = false;
        }
    }
    /// <summary>
    /// 减速穿越
    /// </summary>
    /// <returns></returns>
    IEnumerator CarSpeedRecude()
    {
        // Removes 0.7 from the x velocity every 0.05 s while it exceeds 2. For example, 4.0 goes
        // to 3.3, then 2.6, then 1.9, and the loop stops.
        while ( CarController._instance.CarBody.velocity.x > 2)
        {
            CarController._instance.CarBody.velocity -= new Vector2(0.7f, 0f);
            yield return new WaitForSeconds(0.05f);
        }
    }
    /// <summary>
    /// Starts the loop audio only once until StopGrowAudio re-arms the flag.
    /// </summary>
    private void PlayGrowAudio(ref bool  Play)
    {
        if (Play)
        {
            GrowAudio.Play();
            Play = false;
        }
    }
    private void StopGrowAudio(ref bool play)
    {
        GrowAudio.Stop();
        play = true;
    }
}
