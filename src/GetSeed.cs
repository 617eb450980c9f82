/*
 * Drives a sowing vehicle's seed particle stream and how it affects the car. Start saves the car's
 * original top speed and force, picks one particle system from PsList by the current scene's seed
 * name, and keeps a looped audio source. Trigger contacts then drive the flow. A SpwanSoil contact
 * slows the car and starts the crop coroutine named after the seed, OldSeed contacts set the x
 * position around which emission may rise, and a StopSpwanSoil contact sets IsStopDrop so the
 * coroutine drains emission to zero and ends. Each coroutine tick also updates the car's limits
 * and the looped sound from these shared fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetSeed : MonoBehaviour
{
    public SeedPsTyep seedps;//播撒的种子类型
    /// <summary>
    /// Car's original top speed, saved in Start so NormalSpeedAndForce can restore it after sowing
    /// has slowed the car.
    /// </summary>
    protected float MaxSpeed;
    private ParticleSystem Ps;
    /// <summary>
    /// X of the last OldSeed contact. The coroutines only let emission rise while the vehicle is
    /// close to this position.
    /// </summary>
    protected float SeedXPos;
    /// <summary>
    /// Set by a StopSpwanSoil contact. The running coroutine drains emission while it is true, then
    /// clears it and exits.
    /// </summary>
    protected bool IsStopDrop;
    protected GameObject Ground;//土地空间
    /// <summary>
    /// Overwritten in Start with SeedBeget.speed. It is the floor applied on an OldSeed contact,
    /// the line between fast and slow decay in the slow car states, the cap applied when stopping,
    /// and one fifth of it is the audio threshold.
    /// </summary>
    protected float StartSpeed = 10f;//种子播撒开始时的速度倍数
    private SceneData data;//场景数据
    public List<ParticleSystem> PsList = new List<ParticleSystem>();//存储种子粒子类型1.胡萝卜 2.小米 3.辣椒 4.玉米 5.棉花 6.水稻 
                                                                     //7.甘蔗 8.向日葵 9.大豆
    private int SceneId = 1;
    /// <summary>
    /// X of the SpwanSoil trigger. While the vehicle is left of it and not stopping, SpeedTranslate
    /// gives the car back its normal limits.
    /// </summary>
    private float _LeftPos;
    /// <summary>
    /// True means the speed-up sound has already played for the current return to normal speed.
    /// SpeedTranslate clears it on every tick that keeps the car slowed.
    /// </summary>
    private bool AudioControl = true;//播种机的加速音效播放开关
    private bool PlayGetAudio = true;//播种机收获种子时的音效开关
    /// <summary>
    /// With the value 5, each coroutine tick waits 0.1 s, and every emission step is its base
    /// number times 5 times Time.fixedDeltaTime.
    /// </summary>
    private float SmoothBeishu = 5f;//平滑化固定倍数
    /// <summary>
    /// Car's original maximum force, saved together with MaxSpeed.
    /// </summary>
    private float MaxForce;
    /// <summary>
    /// True while the car has its original limits. It guards GrowSeedSpeedAndForce and
    /// NormalSpeedAndForce so each only writes to the car when the mode changes.
    /// </summary>
    private bool IsNormalSpeed = true;
    /// <summary>
    /// Set on an OldSeed contact and cleared on leaving a SoilGround collider. AudioSelect only
    /// plays the looped sound while it is true.
    /// </summary>
    private bool CanPlay;
    /// <summary>
    /// Looped audio source kept from Start, toggled through PlayGetSeedAudio and StopGetSeedAudio.
    /// </summary>
    AudioSource GetAd;

    protected void Start()
    {
        // Read before anything here changes the car's limits, so these are the values
        // NormalSpeedAndForce later restores.
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        // Takes speed from whichever SeedBeget FindObjectOfType returns. With that field's default
        // of 10, the OldSeed floor is 10 and the AudioSelect threshold is 2.
        StartSpeed =FindObjectOfType<SeedBeget>().speed;
        // The looped clip is started and stopped at once only to obtain its AudioSource. Later
        // code just calls Play and Stop on it.
        GetAd = App.MgrAudio.Play("tractor-havester_loop", true, 1, 1);
        GetAd.Stop();
        SceneId = Camera.main.GetComponent<CamereaTest>().LineNUmber;
        data = Camera.main.GetComponent<SceneData>();
        // PsSelect reads SceneId and data, so it must run after both are assigned.
        PsSelect();
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("SpwanSoil"))//进入土地生长区域
        {
            // Slows the car to the sowing limits before the coroutine's first tick.
            GrowSeedSpeedAndForce();
            // This must be set before SelectPs, because StartCoroutine runs the coroutine's first
            // tick immediately and SpeedTranslate compares against this value.
            _LeftPos = other.transform.position.x;
            // Deactivating the trigger means this branch runs once per soil area.
            other.gameObject.SetActive(false);
            SelectPs();
            DriverAnimation._instance.BeHappy();
        }

        if (other.CompareTag("StopSpwanSoil"))//在土地上方了
        {
            other.gameObject.SetActive(false);
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up", false, 1, 1);
            // The running coroutine sees this on its next tick, drains emission, and then ends.
            IsStopDrop = true;
            // Ground is assigned by an earlier SoilGround contact, so that contact has to happen
            // before this one.
            Ground.SetActive(false);//去掉汽车的土建
            // Setting this to true stops SpeedTranslate from playing the speed-up sound a second
            // time right after the one just played.
            AudioControl = true;
            DriverAnimation._instance.BeHappy();
        }

        if (other.CompareTag("OldSeed"))
        {
            CanPlay = true;
            SeedXPos = other.transform.position.x;
            // Lifts emission to at least StartSpeed. With StartSpeed 10, a rate of 3 jumps to 10,
            // while a rate of 15 is kept.
            if (Ps.emissionRate < StartSpeed)
            {
                Ps.emissionRate = StartSpeed;
            }
        }

        if (other.CompareTag("SoilGround"))
        {
            // Remembered so the StopSpwanSoil branch can hide it later.
            Ground = other.gameObject;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("SoilGround"))
        {
            // Leaving the soil ground stops the looped sound and keeps it off until the next
            // OldSeed contact.
            StopGetSeedAudio();
            CanPlay = false;
        }
    }
    /// <summary>
    /// 播撒小米
    /// </summary>
    /// <returns></returns>
    IEnumerator StartWheat()
    {
        // Restarts the particle system if it has stopped. Ps is the system chosen by PsSelect, and
        // every crop coroutine below shares this tick loop.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        // Decides each tick whether emission may rise. The position check sets it, and the slow
        // car states then force it to true.
        bool IsReduce = false;
        while (true)
        {
            // Audio and the car's limits are updated every tick, before the emission rate changes.
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                // Emission falls unless x minus SeedXPos is between -0.5 and 2. With SeedXPos 10,
                // it may only rise while x is between 9.5 and 12.
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    // With fixedDeltaTime at 0.02, each tick removes 8 × 5 × 0.02 = 0.8, clamped
                    // at zero.
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                // In these states emission never rises, whatever the position. It decays faster
                // above StartSpeed (12 per unit) than at or below it (6 per unit).
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 12 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }

                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    // Otherwise emission rises by 5 × 5 × fixedDeltaTime per tick, which is 0.5 at
                    // 0.02, capped at 20. From 10 the cap is reached after 20 ticks, about 2 s at
                    // 0.1 s per tick.
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 20)
                    {
                        Ps.emissionRate = 20;
                    }
                }
            }
            else
            {
                // When stopping, any rate above StartSpeed is first cut down to it and then
                // drained by 10 units per tick. From 10 at fixedDeltaTime 0.02, that is 1 per
                // tick, so 10 ticks.
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 10 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    // Clearing the flag before leaving means the next coroutine starts in sowing
                    // mode instead of stopping at once.
                    IsStopDrop = false;
                    break;
                }
            }
            // Waits 0.1 s of game time between ticks, while the step sizes are scaled by
            // Time.fixedDeltaTime.
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }
    /// <summary>
    /// 播撒玉米
    /// </summary>
    /// <returns></returns>
    IEnumerator StartCorn()
    {
        // Same tick loop as StartWheat with smaller numbers: slow-state decay 6 above and 3 at or
        // below StartSpeed, rise capped at 6, stop drain 3.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    // The cap is below the default StartSpeed of 10. A rate lifted to 10 by an
                    // OldSeed contact is clamped down to 6 on its first rising tick.
                    if (Ps.emissionRate >= 6)
                    {
                        Ps.emissionRate = 6;
                    }
                }
            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }
    /// <summary>
    /// 播撒大豆
    /// </summary>
    /// <returns></returns>
    IEnumerator StartSoybean()
    {
        // Same tick loop as StartWheat: slow-state decay 6 or 3, rise capped at 11, stop drain 3.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 11)
                    {
                        Ps.emissionRate = 11;
                    }
                }
            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }
    /// <summary>
    /// 播撒胡萝卜
    /// </summary>
    /// <returns></returns>
    IEnumerator StartCarrot()
    {
        // Same tick loop as StartWheat: slow-state decay 6 above StartSpeed and only 1 at or below
        // it, rise capped at 9, stop drain 3.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                // The approach side of the window is narrower here. With SeedXPos 10, emission may
                // only rise while x is between 9.9 and 12.
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.1f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 1 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 9)
                    {
                        Ps.emissionRate = 9;
                    }
                }
            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }

    /// <summary>
    /// 播撒辣椒
    /// </summary>
    /// <returns></returns>
    IEnumerator StartChili()
    {
        // Same tick loop as StartWheat: slow-state decay 6 or 3, rise capped at 11, stop drain 4.
        if (Ps.isStopped)
        {
            Ps.Play();
        }

        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 11)
                    {
                        Ps.emissionRate = 11;
                    }
                }
            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 4 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }
    /// <summary>
    /// 播撒棉花
    /// </summary>
    /// <returns></returns>
    IEnumerator StartCotton()
    {
        // Same tick loop as StartWheat: slow-state decay 6 or 3, rise capped at 7, stop drain 4.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 3 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 7)
                    {
                        Ps.emissionRate = 7;
                    }
                }

            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 4 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }

    /// <summary>
    /// 播撒向日葵
    /// </summary>
    /// <returns></returns>
    IEnumerator StartSunflower()
    {
        // Same numbers as StartWheat throughout: slow-state decay 12 or 6, rise capped at 20, stop
        // drain 10.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 12 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 20)
                    {
                        Ps.emissionRate = 20;
                    }
                }
            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 10 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }

    /// <summary>
    /// 播撒甘蔗
    /// </summary>
    /// <returns></returns>
    IEnumerator StartSaccharum()
    {
        // Same tick loop as StartWheat: slow-state decay 6 or 5, rise capped at 6, stop drain 5.
        if (Ps.isStopped)
        {
            Ps.Play();
        }
        bool IsReduce = false;
        while (true)
        {
            AudioSelect();
            SpeedTranslate();//播种机播种时转换速度倍数
            if (!IsStopDrop)
            {
                if (transform.position.x - SeedXPos > 2f || transform.position.x - SeedXPos < -0.5f)//播种机过了种子位置的时候或者还没到达种子位置的时候
                {
                    Ps.emissionRate -= 8 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (Ps.emissionRate <= 0f)
                {
                    IsReduce = true;
                }
                else
                {
                    IsReduce = false;
                }
                if (CarController._instance.carstate == CarState.DrafCar || CarController._instance.carstate == CarState.Idel
                    || CarController._instance.carstate == CarState.LeftMove)//当前状态是慢速倒退时
                {
                    if (Ps.emissionRate > StartSpeed)
                    {
                        Ps.emissionRate -= 6 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    else
                    {
                        Ps.emissionRate -= 5 * SmoothBeishu * Time.fixedDeltaTime;
                    }
                    if (Ps.emissionRate <= 0)
                    {
                        Ps.emissionRate = 0;
                    }
                    IsReduce = true;
                }
                else if (!IsReduce)
                {
                    IsReduce = false;
                }
                if (!IsReduce)
                {
                    Ps.emissionRate += 5 * SmoothBeishu * Time.fixedDeltaTime;
                    if (Ps.emissionRate >= 6)
                    {
                        Ps.emissionRate = 6;
                    }
                }
            }
            else
            {
                if (Ps.emissionRate > StartSpeed)
                {
                    Ps.emissionRate = StartSpeed;
                }
                Ps.emissionRate -= 5 * SmoothBeishu * Time.fixedDeltaTime;
                if (Ps.emissionRate <= 0)
                {
                    Ps.emissionRate = 0;
                    IsStopDrop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.02f * SmoothBeishu);
        }
    }
    /// <summary>
    /// 选择场景对应场景种子的方法
    /// </summary>
    void SelectPs()
    {
        // Builds the coroutine name from the scene's seed name. For example, a Scene1SeedName of
        // Corn starts StartCorn. The name has to equal one of the coroutine suffixes above to
        // resolve.
        if (SceneId == 1)
        {
            StartCoroutine("Start" + data.Scene1SeedName);
        }
        else if (SceneId == 2)
        {
            StartCoroutine("Start" + data.Scene2SeedName);
        }
        else if (SceneId == 3)
        {
            StartCoroutine("Start" + data.Scene3SeedName);
        }
        else if (SceneId == 4)
        {
            StartCoroutine("Start" + data.Scene4SeedName);
        }
    }

    private void PsSelect()
    {
        // Matches by substring of the particle system's object name. With no break, the last match
        // in PsList wins, and no match leaves Ps null. The seed name must also suit SelectPs.
        if (SceneId == 1)
        {
            foreach (var t in PsList)
            {
                if (t.name.Contains(data.Scene1SeedName))
                {
                    Ps = t;
                }
            }
        }

        if (SceneId == 2)
        {
            foreach (var t in PsList)
            {
                if (t.name.Contains(data.Scene2SeedName))
                {
                    Ps = t;
                }
            }
        }

        if (SceneId == 3)
        {
            foreach (var t in PsList)
            {
                if (t.name.Contains(data.Scene3SeedName))
                {
                    Ps = t;
                }
            }
        }
        if (SceneId == 4)
        {
            foreach (var t in PsList)
            {
                if (t.name.Contains(data.Scene4SeedName))
                {
                    Ps = t;
                }
            }
        }
    }

    void SpeedTranslate()
    {
        // Left of the area start and not stopping, the car gets its normal limits back. When
        // stopping it always does. Otherwise it is slowed.
        if (transform.position.x < _LeftPos && !IsStopDrop)//播种机到达 开始播种的土地区域  IsStopDrop  到达土地结束区域
        {
            NormalSpeedAndForce();
            if (!AudioControl)
            {
                // Played once per return to normal limits, because the else branch clears
                // AudioControl on every slowed tick.
                App.MgrAudio.MultPlay("tractor_speed_up", 1, 1);
                AudioControl = true;
            }
        }
        else if (IsStopDrop)
        {
            NormalSpeedAndForce();
        }
        else
        {
            AudioControl = false;
            GrowSeedSpeedAndForce();
        }
    }


    void GrowSeedSpeedAndForce()
    {
        if (IsNormalSpeed)
        {
            // Fixed sowing limits of 15 and 4. The flag means that repeated calls every tick only
            // write once per change.
            CarController._instance.MaxForce = 15f;
            CarController._instance.MaxSpeed = 4f;
            IsNormalSpeed = false;
        }
    }

    void NormalSpeedAndForce()
    {
        if (!IsNormalSpeed)
        {
            // Restores the values cached in Start.
            CarController._instance.MaxForce = MaxForce;
            CarController._instance.MaxSpeed = MaxSpeed;
            IsNormalSpeed = true;
        }
    }

    public void PlayGetSeedAudio()
    {
        // PlayGetAudio being true means the loop is not playing. Flipping it stops per-tick calls
        // from restarting the loop.
        if (PlayGetAudio)
        {
            GetAd.Play();
            PlayGetAudio = false;
        }
    }

    public void StopGetSeedAudio()
    {
        // Only stops the loop if PlayGetSeedAudio started it, and re-arms that method.
        if (!PlayGetAudio)
        {
            GetAd.Stop();
            PlayGetAudio = true;
        }
    }

    void AudioSelect()
    {
        // With StartSpeed 10, the loop plays while emission is above 2 and CanPlay is set;
        // otherwise it is stopped.
        if (Ps.emissionRate > StartSpeed / 5 && CanPlay)
        {
            PlayGetSeedAudio();
        }
        else
        {
            StopGetSeedAudio();
        }
    }
}
