/*
 * Runs a sowing tool that throws pairs of seeds from two outlets downward while the car crosses
 * soil. The soil-start trigger brakes the car and caps its limits. On the first entry it fades the
 * shade in and sets the seed-picking state, leaving SelectSeed to start GrowSeed by name; on later
 * entries it starts GrowSeed at once. GrowSeed runs once per physics step. It drops a pair when
 * the car is a random 0.6–1 units past the last drop and Tps[0] tilts below zero. It swings the
 * tweens only while the car moves forward on land. The stop trigger ends sowing and restores the
 * limits read in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PurpleCarGrowSeed : MonoBehaviour
{
    private TweenAlpha _ShaderTa;
    /// <summary>
    /// Tps[0]'s z angle gates each drop, so this array needs at least one element.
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
    /// Stays false until the first soil trigger, which therefore asks for a seed instead of sowing.
    /// </summary>
    private bool IsSelectedSeed;
    private GameObject SeedPrefaGm;
    private bool IsInLand;
    private AudioSource GrowAudio;
    /// <summary>
    /// Soil trigger x; behind it, SpeedTranslate gives back the normal limits.
    /// </summary>
    private float _LeftPos;
    /// <summary>
    /// Car limits copied in Start; the 10f default below is overwritten there.
    /// </summary>
    private float MaxForce;

    private float MaxSpeed = 10f;

    /// <summary>
    /// One-based index of the land container for the next GrowSeed run.
    /// </summary>
    private int LandNumber = 1;
    // Use this for initialization
    void Start()
    {
        _ShaderTa = GameObject.Find("SpriteShade").GetComponent<TweenAlpha>();
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        // Play then Stop yields a looping source kept silent until PlayGrowAudio starts it.
        GrowAudio = App.MgrAudio.Play("tractor-sowing_loop", true);
        GrowAudio.Stop();
    }
    /// <summary>
    /// 加载种子
    /// </summary>
    /// <param name="SeedName"></param>
    /// <returns></returns>
    private GameObject LoadSeedPrefab(string SeedName)
    {
        return Resources.Load("Seed/"+SeedName) as GameObject;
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
            // GrowSeed is not started on the first entry; SelectSeed starts it after a seed is
            // picked.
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
            // The string form stops only the string-started GrowSeed.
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
    /// 种植种子
    /// </summary>
    /// <returns></returns>
    IEnumerator GrowSeed()
    {
        bool play = true;
        // Guards the speed-up sound in SpeedTranslate; it is local, so each run starts armed.
        bool AddSpeed=true;
        // For example, LandNumber 3 finds "ToolGm/LandSeedShow/Land3SeedShow", and the increment
        // makes the next run use Land4.
        _SeedParent = GameObject.Find("ToolGm/LandSeedShow/Land" + LandNumber.ToString() + "SeedShow").transform;
        LandNumber++;
        SeedPrefaGm = Camera.main.GetComponent<SceneData>().GetGrowSeed();
        bool PlayAnimation = false;
        List<GameObject> PurpleSeedList = new List<GameObject>();
        bool StartGrow = false;
        GameObject go = null;
        while (true)
        {
            SpeedTranslate(ref AddSpeed);
            // Latches StartGrow after 0.5 units; it is never cleared during this run.
            if (transform.position.x - _StartXPos > 0.5f)
            {
                StartGrow = true;
            }
            // The threshold is drawn again on each step, so a drop happens somewhere between 0.6
            // and 1 unit of travel rather than at a fixed spacing.
            if (transform.position.x - _StartXPos > UnityEngine.Random.Range(0.6f,1))
            {
                PlayGrowAudio(ref play);

                // localEulerAngles.z is 0–360; 350 maps to -10, so any tilt to that side counts as
                // negative.
                float angle=Tps[0].transform.localEulerAngles.z;
                if (angle>180)
                {
                    angle -= 360;
                }


                // Drops only while tilted below zero; resetting _StartXPos makes the next pair
                // wait for new travel.
                if (angle < 0)
                {
                    _StartXPos = transform.position.x;
                    go = MonoBehaviour.Instantiate(SeedPrefaGm, OutSeed1.transform.position, Quaternion.identity);
                    // Seeds inherit the car velocity plus (2, -2), forward and downward.
                    go.GetComponent<Rigidbody2D>().velocity = CarController._instance.CarBody.velocity + new Vector2(2f, -2);
                    go.name = SeedPrefaGm.name;
                    go.GetComponent<SpriteRenderer>().sortingOrder = 27;
                    PurpleSeedList.Add(go);
                    go.transform.parent = _SeedParent;
                    go = MonoBehaviour.Instantiate(SeedPrefaGm, OutSeed2.transform.position, Quaternion.identity);
                    go.GetComponent<Rigidbody2D>().velocity = CarController._instance.CarBody.velocity + new Vector2(2f, -2);
                    go.name = SeedPrefaGm.name;
                    go.GetComponent<SpriteRenderer>().sortingOrder = 27;
                    go.transform.parent = _SeedParent;
                    PurpleSeedList.Add(go);
                    // Seeds fly at sorting order 27, then go to 30; the whole loop pauses for 0.1
                    // s.
                    yield return new WaitForSeconds(0.1f);
                    for (int i = 0; i < PurpleSeedList.Count; i++)
                    {
                        PurpleSeedList[i].GetComponent<SpriteRenderer>().sortingOrder= 30;
                    }
                    PurpleSeedList.Clear();
                }
            }
            if (CarController._instance.CarBody.velocity.x > 0.2f&&StartGrow&&IsInLand)
            {
                // PlayAnimation keeps PlayForward from restarting on every step.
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
                // Runs on each step the car is slow, not yet 0.5 in, or off the land. It silences
                // audio, re-arms play and eases the tweens back.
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
    /// 减速穿越
    /// </summary>
    /// <returns></returns>
    IEnumerator CarSpeedRecude()
    {
        // Cuts 0.7 from the x velocity every 0.05 s while it exceeds 2; 2.5 goes to 1.8 in one
        // step.
        while ( CarController._instance.CarBody.velocity.x > 2)
        {
            CarController._instance.CarBody.velocity -= new Vector2(0.7f, 0f);
            yield return new WaitForSeconds(0.05f);
        }
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
            // IsInLand is true only strictly between the SoilLand's left and right trigger x.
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
    /// AudioControl is the caller's flag. The speed-up sound plays once per roll back behind
    /// _LeftPos, and moving ahead re-arms it.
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
        // Sowing limits: force 15, top speed 2.
        CarController._instance.MaxForce = 15;
        CarController._instance.MaxSpeed = 2;
    }
    private void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }
    private void PlayGrowAudio(ref bool Play)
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
