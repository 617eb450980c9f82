/*
 * Harvests crops as the car drives through soil strips marked by trigger colliders. A "SpwanSoil"
 * trigger sets the harvest limits and starts one coroutine for the crop that SceneData names for
 * the current scene line. Each "OldSeed" trigger resets the three shared intervals and clears
 * Isdrop. The running coroutine then emits pooled crop objects at Pos under Ts, with waits that
 * grow to a cap before it sets Isdrop again. A "StopSpwanSoil" trigger makes that coroutine emit a
 * short closing burst, restore the car's original limits and end. Emitted objects come back
 * through ReturnTopool, keyed by their name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YellowGetSeed : MonoBehaviour
{
    /// <summary>
    /// Crop used by WhichPtSelect; WhichPtSelectByString reads the crop name from SceneData
    /// instead.
    /// </summary>
    public SeedPsTyep seedps = SeedPsTyep.Carrot;

    //存放已激活的对象池
    public Dictionary<string, List<GameObject>> PoolList = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Scene line read from CamereaTest in Start; WhichPtSelectByString maps the values 1 to 4 to a
    /// crop name.
    /// </summary>
    private int SceneId = 1;

    /// <summary>
    /// Parent given to every emitted crop object; the scale is applied after parenting, so it is
    /// local to Ts.
    /// </summary>
    public Transform Ts;

    /// <summary>
    /// World position for every crop object; the parent is set afterwards, and Unity keeps the
    /// world position when reparenting.
    /// </summary>
    public Vector3 Pos;

    /// <summary>
    /// 最大速度
    /// </summary>
    private float MaxSpeed;

    /// <summary>
    /// Shake intervals shared by all crop coroutines; index 2 is read by Soybean, Chili and Cotton.
    /// </summary>
    public float[] timer =new float[]{0.2f,0.1f,0.1f};
    /// <summary>
    /// True when no shaking is due. An OldSeed trigger clears it, and a crop coroutine sets it
    /// again once its interval reaches the cap.
    /// </summary>
    private bool Isdrop = true;

    /// <summary>
    /// Last SoilGround object entered; the stop trigger hides it, so one must have been entered
    /// before StopSpwanSoil for this to be set.
    /// </summary>
    private GameObject Ground;
    /// <summary>
    /// x of the last OldSeed; shaking speeds up when the car is more than 2 units right of it or
    /// more than 0.5 left of it.
    /// </summary>
    private float SeedXPos;



    /// <summary>
    /// Set by StopSpwanSoil; together with Isdrop true, it switches the running coroutine into its
    /// closing burst.
    /// </summary>
    private bool _IsStopGet = false;
    private SceneData data;
    private float _LeftPos;

    /// <summary>
    /// Original limits read in Start and written back by NormalSpeedAndForce.
    /// </summary>
    private float MaxForce;
    private bool SpeedControl;
    /// <summary>
    /// True while the car's original limits are in place. SpeedTranslate flips it so each swap
    /// happens only once per crossing of _LeftPos, and the coroutines set it true on ending so the
    /// next strip applies the harvest limits again.
    /// </summary>
    private bool AudioControl = true;
    private bool IsStartGet = false;
    private AudioSource GetAd;
    /// <summary>
    /// True while the harvest loop is silent; it keeps repeated play or stop calls from restarting
    /// the source.
    /// </summary>
    private bool  PlayGetAudio= true;
    static Dictionary<string, int> kj;

    /// <summary>
    /// Reads the limits before any trigger changes them, and creates the looping harvest source
    /// stopped so that it can be switched later.
    /// </summary>
    void Start()
    {
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        data = Camera.main.GetComponent<SceneData>();
        SceneId = Camera.main.GetComponent<CamereaTest>().LineNUmber;
        GetAd = App.MgrAudio.Play("tractor-havester_loop",true,1,1);
        GetAd.Stop();
    }
    #region 各个种子的摇晃
    /// <summary>
    /// Every crop coroutine loops in three modes. While shaking (Isdrop false) it raises its
    /// interval, emits one object and waits that interval. While ending (_IsStopGet) it raises the
    /// interval faster, emits, and finally restores the car and ends. Otherwise it idles for one
    /// fixed step with the audio off.
    /// </summary>
    IEnumerator StartCorn()
    {
        for (; ; )
        {
            SpeedTranslate();

            if (!Isdrop)
            {
                // Out of range of the crop, this adds 5 × fixed step on top of the state-based
                // increase below.
                if (transform.position.x - SeedXPos > 2f  || transform.position.x - SeedXPos <-0.5f)
                {
                    SpeedTranslate();
                    timer[0] += 5f * Time.fixedDeltaTime;

                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }
                }
                // In DrafCar, Idel or LeftMove the interval grows by 8 × fixed step, and on
                // reaching the cap Corn drops back to 0.2 instead of holding 0.8.
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[0] += 8f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.2f;
                        Isdrop = true;
                    }

                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    // With a 0.02 s fixed step, Normal adds 0.04 per emission, so from 0.2 it
                    // takes about 15 emissions, with waits from 0.24 up to 0.8 s, to reach the
                    // cap.
                    timer[0] += 2f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }

                }

                // The object is emitted before the wait, so the last emission of a pass is
                // followed by the capped wait.
                GetObjectFromPool("GetCorn", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[0]);
            }

            else if (_IsStopGet)
            {
                // Closing burst: a timer at 0.4 becomes 0.64 and emits, then 0.88, which restores
                // the car and stops. A timer already capped at 0.8 ends on the first pass with no
                // emission.
                timer[0] += 12f * Time.fixedDeltaTime;

                if (timer[0] > 0.8f)
                {
                    NormalSpeedAndForce();
                    AudioControl = true;
                    timer[0] = 0.8f;
                    // Leaving the loop ends the coroutine; the next SpwanSoil starts a new one.
                    break;
                }
                GetObjectFromPool("GetCorn", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[0]);
            }
            else
            {
                // Between crops the harvest sound is silenced and the loop waits one fixed step.
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Same pattern as StartCorn on timer[1], shared with Sunflower. The cap is 1 s in the range
    /// and drag-state branches but 0.8 in Normal.
    /// </summary>
    IEnumerator StartWheat()
    {
        for (; ; )
        {
            SpeedTranslate();
            if (!Isdrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[1] += 5f * Time.fixedDeltaTime;
                    if (timer[1] >= 1f)
                    {
                        timer[1] = 1f;
                        Isdrop = true;
                    }
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[1] += 8f * Time.fixedDeltaTime;
                    if (timer[1] >= 1f)
                    {
                        timer[1] = 1f;
                        Isdrop = true;
                    }

                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[1] += 2f * Time.fixedDeltaTime;
                    if (timer[1] >= 0.8f)
                    {
                        timer[1] = 0.8f;
                        Isdrop = true;
                    }

                }
                GetObjectFromPool("GetWheat", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[1]);
            }
            else if (_IsStopGet)
            {
                // Closing burst at 8 × fixed step: from 0.1 the waits are 0.26, 0.42 and so on
                // until the value passes 1. timer[1] is then left at 0.1, the value OldSeed also
                // sets.
                timer[1] += 8f * Time.fixedDeltaTime;
                if (timer[1] > 1f)
                {
                    NormalSpeedAndForce();
                    AudioControl = true;
                    timer[1] = 0.1f;
                    break;
                }
                GetObjectFromPool("GetWheat", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[1]);
            }
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }


    }
    /// <summary>
    /// Same pattern on timer[2], with Normal growing by 4 × fixed step. At 0.02 s steps, 0.1 grows
    /// by 0.08 per emission and reaches the 0.8 cap after 9 emissions.
    /// </summary>
    IEnumerator StartSoybean()
    {

        for (; ; )
        {
            SpeedTranslate();

            if (!Isdrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[2] += 5f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[2] += 8f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }
                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[2] += 4f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }

                }
                GetObjectFromPool("GetSoybean", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[2]);

            }

            else if (_IsStopGet)
            {
                // After the closing burst, timer[2] goes back to 0.1, the value OldSeed also sets.
                timer[2] += 8f * Time.fixedDeltaTime;

                if (timer[2] > 0.8f)
                {
                    timer[2] = 0.1f;
                    NormalSpeedAndForce();
                    AudioControl = true;
                    break;
                }
                GetObjectFromPool("GetSoybean", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[2]);
            }
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }


    }
    /// <summary>
    /// Like StartCorn on timer[0], but Normal grows by 4 × fixed step and the drag states hold the
    /// cap at 0.8.
    /// </summary>
    IEnumerator StartCarrot()
    {

        for (; ; )
        {
            SpeedTranslate();
            if (!Isdrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[0] += 5f * Time.fixedDeltaTime;

                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[0] += 8f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }

                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[0] += 4f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }

                }
                GetObjectFromPool("GetCarrot", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[0]);
            }
            else if (_IsStopGet)
            {
                timer[0] += 8f * Time.fixedDeltaTime;
                if (timer[0] > 0.8f)
                {
                    // Ending resets timer[0] to 0.2, its OldSeed start value, for whichever
                    // timer[0] crop runs next.
                    timer[0] = 0.2f;
                    NormalSpeedAndForce();
                    AudioControl = true;
                    break;
                }
                GetObjectFromPool("GetCarrot", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[0]);
            }
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Same pattern as StartSoybean on timer[2], but the drag states add 6 × fixed step and Normal
    /// adds 2.
    /// </summary>
    IEnumerator StartChili()
    {

        for (; ; )
        {
            SpeedTranslate();

            #region 左右摇晃
            if (!Isdrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[2] += 5f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[2] += 6f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }
                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[2] += 2f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }

                }
                GetObjectFromPool("GetChili", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[2]);

            }
            #endregion
            else if (_IsStopGet)
            {
                #region 停止摇晃


                timer[2] += 8f * Time.fixedDeltaTime;
                // Here the object is emitted before the cap check, so the final closing pass still
                // emits one object.
                GetObjectFromPool("GetChili", new Vector3(1.667f, 1.667f, 0f));

                if (timer[2] > 0.8f)
                {
                    NormalSpeedAndForce();
                    AudioControl = true;
                    print("sdas");
                    timer[2] = 0.1f;
                    break;
                }
                yield return new WaitForSeconds(timer[2]);
                #endregion
            }
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Adds 4 × fixed step on every shaking pass before the range and state checks, so in Normal
    /// the total is 6 × fixed step per emission, and the cap can be reached before those checks
    /// run.
    /// </summary>
    IEnumerator StartCotton()
    {
        for (; ; )
        {
            SpeedTranslate();
            #region 摇晃
            if (!Isdrop)
            {
                timer[2] += 4f * Time.fixedDeltaTime;

                if (timer[2] >= 0.8f)
                {
                    timer[2] = 0.8f;
                    Isdrop = true;
                }

                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[2] += 5f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }

                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[2] += 6f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }

                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[2] += 2f * Time.fixedDeltaTime;
                    if (timer[2] >= 0.8f)
                    {
                        timer[2] = 0.8f;
                        Isdrop = true;
                    }
                }
                GetObjectFromPool("GetCotton", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[2]);
            }
            #endregion
            else if (_IsStopGet)
            {
                #region 停止摇晃
                timer[2] += 8f * Time.fixedDeltaTime;

                if (timer[2] > 0.8f)
                {
                    NormalSpeedAndForce();
                    AudioControl = true;
                    timer[2] = 0.1f;
                    // yield break ends the coroutine, just as leaving the loop does in the other
                    // crops.
                    yield break;
                }
                GetObjectFromPool("GetCotton", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[2]);
            }
            #endregion
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }

    }
    /// <summary>
    /// Like StartCarrot on timer[0].
    /// </summary>
    IEnumerator StartSaccharum()
    {
        for (; ; )
        {
            SpeedTranslate();
            if (!Isdrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[0] += 5f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {
                    timer[0] += 8f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }

                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[0] += 4f * Time.fixedDeltaTime;
                    if (timer[0] >= 0.8f)
                    {
                        timer[0] = 0.8f;
                        Isdrop = true;
                    }

                }
                GetObjectFromPool("GetSaccharum", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[0]);
            }
            else if (_IsStopGet)
            {
                // Closing burst at 20 × fixed step: from 0.2 the next value is 0.6 (emit), then
                // 1.0, which ends it. A capped timer of 0.8 ends at once.
                timer[0] += 20f * Time.fixedDeltaTime;
                if (timer[0] > 0.8f)
                {
                    NormalSpeedAndForce();
                    AudioControl = true;
                    timer[0] = 0.8f;
                    break;
                }
                GetObjectFromPool("GetSaccharum", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[0]);
            }
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Same pattern on timer[1], with the slowest Normal growth of 1 × fixed step. From 0.1 at 0.02
    /// s steps, it takes about 35 emissions to reach the 0.8 cap.
    /// </summary>
    IEnumerator StartSunflower()
    {

        for (; ; )
        {
            SpeedTranslate();
            if (!Isdrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)
                {
                    timer[1] += 5f * Time.fixedDeltaTime;
                    if (timer[1] >= 1f)
                    {
                        timer[1] = 1f;
                        Isdrop = true;
                    }
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel || CarController._instance.carstate == CarState.LeftMove)
                {

                    timer[1] += 8f * Time.fixedDeltaTime;
                    if (timer[1] >= 1f)
                    {
                        timer[1] = 1f;
                        Isdrop = true;
                    }

                }
                else if (CarController._instance.carstate == CarState.Normal)
                {
                    timer[1] += 1f * Time.fixedDeltaTime;
                    if (timer[1] >= 0.8f)
                    {
                        timer[1] = 0.8f;
                        Isdrop = true;
                    }

                }
                GetObjectFromPool("GetSunflower", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[1]);

            }

            else if (_IsStopGet)
            {

                // Closing burst: from 0.1 the values are 0.5 (emit), 0.9 (emit) and 1.3, which
                // ends it.
                timer[1] += 20f * Time.fixedDeltaTime;

                if (timer[1] > 1f)
                {
                    NormalSpeedAndForce();
                    AudioControl = true;
                    timer[1] = 0.1f;
                    break;
                }
                GetObjectFromPool("GetSunflower", new Vector3(1.667f, 1.667f, 0f));
                yield return new WaitForSeconds(timer[1]);
            }
            else
            {
                StopGetSeedAudio();
                yield return new WaitForFixedUpdate();
            }
        }

    }

    #endregion
    #region 判断
    /// <summary>
    /// Trigger tags drive the harvest state: strip start, strip end, single crop, and the ground to
    /// hide at the end.
    /// </summary>
    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("SpwanSoil"))
        {

            // Marks the strip start for SpeedTranslate.
            _LeftPos = other.transform.position.x;

            GrowSeedSpeedAndForce();
            other.gameObject.SetActive(false);
            _IsStopGet = false;
            // Isdrop stays true, so the new coroutine idles until an OldSeed is entered.
            Isdrop = true;
            WhichPtSelectByString();
            DriverAnimation._instance.BeHappy();
        }
        if (other.CompareTag("StopSpwanSoil"))
        {
            other.gameObject.SetActive(false);
            StopGetSeedAudio();
            // Isdrop true with _IsStopGet true sends the running coroutine into its closing burst
            // on its next pass.
            _IsStopGet = true;
            Isdrop = true;
            App.MgrAudio.Play("tractor_speed_up", false, 1, 1);
            Ground.SetActive(false);
        }
        // Each crop resets all three intervals to their fast start values, so shaking restarts
        // quickly for any crop type.
        if (other.CompareTag("OldSeed"))
        {
            PlayGetSeedAudio();
            SeedXPos = other.transform.position.x;
            // timer[0] starts at 0.2, while timer[1] and timer[2] start at 0.1.
            timer[0] = 0.2f;
            timer[1] = 0.1f;
            timer[2] = 0.1f;
            Isdrop = false;
            _IsStopGet = false;
            DriverAnimation._instance.BeHappy();
        }
        if (other.tag=="SoilGround")
        {
            Ground = other.gameObject;
        }
    }
    #endregion
    #region Seed switch selects
    /// <summary>
    /// 判断作物种类
    /// </summary>
    void WhichPtSelect()
    {
        // Enum-driven counterpart of WhichPtSelectByString; every case starts one coroutine, and
        // the default case starts none.
        switch (seedps)
        {
            case SeedPsTyep.Corn:
                StartCoroutine(StartCorn());
                break;
            case SeedPsTyep.Wheat:
                StartCoroutine(StartWheat());
                break;
            case SeedPsTyep.Soybean:
                StartCoroutine(StartSoybean());
                break;
            case SeedPsTyep.Carrot:
                StartCoroutine(StartCarrot());
                break;
            case SeedPsTyep.Chili:
                StartCoroutine(StartChili());
                break;
            case SeedPsTyep.Cotton:
                StartCoroutine(StartCotton());
                break;
            case SeedPsTyep.Saccharum:
                StartCoroutine(StartSaccharum());
                break;
            case SeedPsTyep.Sunflower:
                StartCoroutine(StartSunflower());
                break;
            default:
                break;
        }
    }
    void WhichPtSelectByString()
    {
        // Scene ids outside 1 to 4 leave the name empty, and unknown names fall to default, so no
        // coroutine starts in either case.
        string WhichName = string.Empty;
        if (SceneId==1)
        {
            WhichName = data.Scene1SeedName;
        }
        else if (SceneId == 2)
        {
            WhichName = data.Scene2SeedName;
        }
        else if (SceneId == 3)
        {
            WhichName = data.Scene3SeedName;
        }
        else if (SceneId == 4)
        {
            WhichName = data.Scene4SeedName;
        }

        switch (WhichName)
        {
            case "Corn":
                StartCoroutine(StartCorn());
                break;
            case "Wheat":
                StartCoroutine(StartWheat());
                break;
            case "Soybean":
                StartCoroutine(StartSoybean());
                break;
            case "Carrot":
                StartCoroutine(StartCarrot());
                break;
            case "Chili":
                StartCoroutine(StartChili());
                break;
            case "Cotton":
                StartCoroutine(StartCotton());
                break;
            case "Saccharum":
                StartCoroutine(StartSaccharum());
                break;
            case "Sunflower":
                StartCoroutine(StartSunflower());
                break;
            default:
                break;
        }
    }
    #endregion
    #region  Generate seeds                
    /// <summary>
    /// Reuses the oldest returned object for this prefab when one exists; otherwise it instantiates
    /// the object from SceneData. Either way, it places the object at Pos under Ts, scales it,
    /// shows it and plays its TweenPosition.
    /// </summary>
    public void GetObjectFromPool(string PrefabName, Vector3 scal)
    {
        // Instantiate appends "(Clone)" to the source name, so this key matches the names
        // ReturnTopool stores, provided GetSecondToolGm returns an object named PrefabName.
        string Name = PrefabName + "(Clone)";
        GameObject go = null;
        if (PoolList.ContainsKey(Name) && PoolList[Name].Count > 0)
        {
            go = PoolList[Name][0];
            // Taking from the front while ReturnTopool adds at the back makes each list first in,
            // first out.
            PoolList[Name].RemoveAt(0);
            go.transform.position = Pos;
            go.transform.parent = Ts;
            go.transform.localScale = scal;
        }
        else
        {
            go = Instantiate(data.GetSecondToolGm(PrefabName));
            go.transform.position = Pos;
            go.transform.parent = Ts;
            go.transform.localScale = scal;
        }
        // The object must carry a SpriteRenderer and a TweenPosition.
        go.GetComponent<SpriteRenderer>().enabled = true;
        go.GetComponent<TweenPosition>().PlayForward();
        go.SetActive(true);
    }
    /// <summary>
    /// Stores the object under its current name, creating the list on first use, then deactivates
    /// it until GetObjectFromPool takes it again.
    /// </summary>
    public void ReturnTopool(GameObject go)
    {
        string Name = go.name;
        if (PoolList.ContainsKey(Name))
        {
            PoolList[Name].Add(go);
        }
        else
        {
            PoolList[Name] = new List<GameObject>() { go };
        }
        go.SetActive(false);
    }
    #endregion


    /// <summary>
    /// Acts only on crossings: moving left of _LeftPos restores the original limits and plays the
    /// speed-up sound once, and reaching or passing it applies the harvest limits once.
    /// </summary>
    private void SpeedTranslate()
    {
        if (transform.position.x< _LeftPos)
        {
            if (!AudioControl)
            {
                NormalSpeedAndForce();
                App.MgrAudio.MultPlay("tractor_speed_up",1f,1f);
                AudioControl = true;
            }
        }
        else
        {
            if (AudioControl)
            {
                AudioControl = false;
                GrowSeedSpeedAndForce();
            }

        }
    }
    /// <summary>
    /// Harvest limits: force 20 and speed 5.
    /// </summary>
    private void GrowSeedSpeedAndForce()
    {
        CarController._instance.MaxForce = 20f;
        CarController._instance.MaxSpeed = 5f;
    }
    private void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }
    /// <summary>
    /// Starts the loop only if it is silent, so that repeated OldSeed hits do not restart it.
    /// </summary>
    public void PlayGetSeedAudio()
    {
        if (PlayGetAudio)
        {
            GetAd.Play(); PlayGetAudio = false;
        }
    }
    /// <summary>
    /// Stops the loop only if it is playing; it is called on every idle step of the coroutines.
    /// </summary>
    public void StopGetSeedAudio()
    {
        if (!PlayGetAudio)
        {
            PlayGetAudio = true;
            GetAd.Stop();
        }
    }
}
