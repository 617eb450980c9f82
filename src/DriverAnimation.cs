/*
 * Drives the driver sprite's Animator as a state machine stepped in FixedUpdate. DriverActive runs
 * the handler for Drivetype, which sets Animator bools, advances the shared timer and picks the
 * next Drivetype. That choice rests on elapsed time or on the horizontal speed of
 * CarController._instance.CarBody or ExPlaneParent._instance's Rigidbody2D, picked by IsCarDriver.
 * Idle waits a random time, then moves to SayHi or Sleep; a speed of 1 or more sends Idle, SayHi
 * and Sleep to Driver, and Driver falls back to Idle at 1 or less. BeHappy and BeScare interrupt
 * the current state, and each then waits out a 4-second cooldown counted in FixedUpdate.
 */
using UnityEngine;

public class DriverAnimation : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so it is null until a DriverAnimation has started; DurkAnimation calls
    /// BeHappy through it.
    /// </summary>
    public static DriverAnimation _instance;

    public bool IsCarDriver = true;

    /// <summary>
    /// Counts fixed-step seconds while IscanHappy is false; at 4 it resets to 0 and IscanHappy
    /// becomes true again, and the scare pair below works the same way.
    /// </summary>
    private float IscanHappyTime; //可高兴时间
    public bool IscanHappy = true; //自己是否可高兴
    private float IscanscareTime; //可惊讶时间
    public bool IscanScare = true; //自己是否可惊讶

    /// <summary>
    /// Set by BeHappy; DriverHappy fires the Happy trigger only while this is true and clears it at
    /// once, then sets it true again when the state ends.
    /// </summary>
    public bool Happy; //高兴
    public bool Scare; //惊讶

    public SpriteRenderer YiziSp; //司机屁股上的沙发
    /// <summary>
    /// Idle wait in seconds, redrawn by SumlateTimeRandom when Driver, SayHi or Sleep return to
    /// Idle; CommentIdle compares timer against it.
    /// </summary>
    private float TimeSumlate; //运转的时间
    public float maxIdleTime = 6;    //Idle状态计时最大值
    public float minIdleTime = 4;    //Idle状态计时最小值

    /// <summary>
    /// Latch for DriverDrive: while false, the next Driver step sets the Driver bool; DriverScare
    /// and the Driver branch of DriverHappy clear it so the bool is set again.
    /// </summary>
    private bool IsDriver; //自己是否在开车

    private Animator DriverAm; // 自己的动画器
    /// <summary>
    /// Single timer shared by every state; handlers zero it when they change Drivetype, and
    /// DriverHappy and DriverScare also zero it on entry because BeHappy and BeScare can switch
    /// state mid-count.
    /// </summary>
    private float timer;  // 控制触发条件计时

    private bool Sleep;  //触发睡觉条件
    /// <summary>
    /// With Idle below, a latch so the handler sets its Animator bool true only on the first step
    /// of a visit; every exit from the state clears it.
    /// </summary>
    private bool SayHi;  //触发打招呼条件
    private bool Idle; // 触发发呆条件
    /// <summary>
    /// Starts in Idle. DriverActive has no case for TitleDrive, so nothing runs while in it, and
    /// BeHappy ignores calls then.
    /// </summary>
    public  DriverType  Drivetype = DriverType.Idle; //决定司机的状态

    /// <summary>
    /// Looping snore source; the Driver, SayHi, Scare and Happy cases in DriverActive stop it every
    /// step, and CommentIdle starts it when choosing Sleep.
    /// </summary>
    private AudioSource SleepAd;
    /// <summary>
    /// 司机动画的状态
    /// </summary>
    public enum DriverType
    {
        Driver,
        SayHi,
        Scare,
        Sleep,
        Happy,
        Idle,
        TitleDrive,
    }

    #region
    // 存储司机对点击触发的相关音效，以数组形式---方便进行随机选择
    private string[] ScareAudio = new string[2] { "a01", "a02" };
    /// <summary>
    /// The play methods pick with Random.Range(0, n), whose int form excludes n, and each n is
    /// written out to match its array's length (2, 4, 3, 2), so resizing an array means changing
    /// its bound too.
    /// </summary>
    private string[]  HappyAudio = new string[4] { "m_aha_1", "m_aha_2", "m_aha_3", "m_aha_4" };
    private string[] CallAudio = new string[3] { "aou_1", "aou_2", "aou_3" };
    private string[] HitHandAudio = new string[2] { "hit_1","hit_2"};
    #endregion

    void Start()
    {
        _instance = this;
        DriverAm = GetComponent<Animator>();
        SumlateTimeRandom();
        // Created with looping on and stopped at once, so SleepAd exists before any handler stops
        // or replays it.
        SleepAd = App.MgrAudio.Play("snoring_kids_loop", true, 1, 1);
        SleepAd.Stop();
    }
    private void FixedUpdate()
    {
        // All three steps count with Time.fixedDeltaTime; at a 0.02 s step the 4-second cooldowns
        // take 200 steps.
        DriverActive();
        IsCanHappySumlate();
        IscanScareSumate();
    }

    /// <summary>
    /// 司机可高兴状态
    /// </summary>
    private void IsCanHappySumlate()
    {
        if (!IscanHappy)
        {
            IscanHappyTime += Time.fixedDeltaTime;
            if (IscanHappyTime >= 4)
            {
                IscanHappyTime = 0;
                IscanHappy = true;
            }
        }
    }

    /// <summary>
    ///司机可惊讶状态
    /// </summary>
    private void IscanScareSumate()
    {
        if (!IscanScare)
        {
            IscanscareTime += Time.fixedDeltaTime;
            if (IscanscareTime >= 4)
            {
                IscanscareTime = 0;
                IscanScare = true;
            }
        }
    }

    /// <summary>
    /// 司机与玩家交换驾驶座位准备期间
    /// </summary>
    public void DriveOrderChange()
    {
        // The seat is kept one sorting order above the driver (18 over 17 in the car, 28 over 27
        // otherwise), so within a shared sorting layer it draws in front.
        if (IsCarDriver)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 17;
            YiziSp.sortingOrder = 18;
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = 27;
            YiziSp.sortingOrder = 28;
        }
    }

    /// <summary>
    /// 司机与玩家交换驾驶座位已完成
    /// </summary>
    public void DriverChangeOver()
    {
        // Once the swap is done the car driver drops to 14/15; the non-car values match
        // DriveOrderChange.
        if (IsCarDriver)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 14;
            YiziSp.sortingOrder = 15;
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = 27;
            YiziSp.sortingOrder = 28;
        }
    }

    /// <summary>
    /// 司机状态激活
    /// </summary>
    private void DriverActive()
    {
        switch (Drivetype)
        {
            case DriverType.Driver:
                SleepAd.Stop();
                DriverDrive();
                break;
            case DriverType.SayHi:
                SleepAd.Stop();
                DriverSayHi();
                break;
            case DriverType.Scare:
                SleepAd.Stop();
                DriverScare();
                break;
            case DriverType.Sleep:
                DriverSleep();
                break;
            case DriverType.Happy:
                SleepAd.Stop();
                DriverHappy();
                break;
            case DriverType.Idle:
                DriverIdle();
                break;

        }
    }

    /// <summary>
    /// 司机开始或继续驾驶小车
    /// </summary>
    private void DriverDrive()
    {
        if (!IsDriver)
        {
            DriverAm.SetBool("Driver", true);
            IsDriver = true;
        }

        DriverAm.SetBool("Sleep", false);
        DriverAm.SetBool("SayHi", false);
        DriverAm.SetBool("Idle", false);
        // A speed of 1 or less returns to Idle with a freshly drawn idle wait; IsDriver is cleared
        // so the next visit sets the Driver bool again.
        if (IsCarDriver)
        {
            if (Mathf.Abs(CarController._instance.CarBody.velocity.x) <= 1)
            {
                timer = 0;
                IsDriver = false;
                DriverAm.SetBool("Driver", false);
                SumlateTimeRandom();
                Drivetype = DriverType.Idle;
            }
        }
        else
        {
            if (Mathf.Abs(ExPlaneParent._instance.GetComponent<Rigidbody2D>().velocity.x) <= 1)
            {
                timer = 0;
                IsDriver = false;
                DriverAm.SetBool("Driver", false);
                SumlateTimeRandom();
                Drivetype = DriverType.Idle;
            }
        }
    }

    /// <summary>
    ///司机打招呼
    /// </summary>
    private void DriverSayHi()
    {
        if (!SayHi)
        {
            DriverAm.SetBool("SayHi", true);
            SayHi = true;
        }
        DriverAm.SetBool("Sleep", false);
        DriverAm.SetBool("Idle", false);
        DriverAm.SetBool("Driver", false);
        timer += Time.fixedDeltaTime;
        // SayHi lasts 2 s before returning to Idle; a speed of 1 or more ends it early in Driver
        // without drawing a new wait, since Driver draws one when it stops.
        if (timer >= 2)
        {
            timer = 0;
            SayHi = false;
            DriverAm.SetBool("SayHi", false);
            SumlateTimeRandom();
            Drivetype = DriverType.Idle;
        }
        else
        {
            if (IsCarDriver)
            {
                if (Mathf.Abs(CarController._instance.CarBody.velocity.x) >= 1)
                {
                    timer = 0;
                    SayHi = false;
                    DriverAm.SetBool("SayHi", false);
                    Drivetype = DriverType.Driver;
                }
            }
            else
            {
                if (Mathf.Abs(ExPlaneParent._instance.GetComponent<Rigidbody2D>().velocity.x) >= 1)
                {
                    timer = 0;
                    SayHi = false;
                    DriverAm.SetBool("SayHi", false);
                    Drivetype = DriverType.Driver;
                }
            }
        }
    }

    /// <summary>
    /// 司机睡觉
    /// </summary>
    private void DriverSleep()
    {
        if (!Sleep)
        {
            DriverAm.SetBool("Sleep", true);
            Sleep = true;
        }
       
        DriverAm.SetBool("Idle", false);
        DriverAm.SetBool("SayHi", false);
        DriverAm.SetBool("Driver", false);
        timer += Time.fixedDeltaTime;
        // After 5 s the driver wakes alone: the snore stops, er_2 and a HitHand sound play and a
        // new idle wait is drawn. Movement at speed 1 or more instead wakes it into Driver with
        // er_2 only.
        if (timer >= 5)
        {
            SleepAd.Stop();
            App.MgrAudio.Play("er_2", false, 1, 1);
            HitHand();
            timer = 0;
            Sleep = false;
            DriverAm.SetBool("Sleep", false);
            SumlateTimeRandom();
            Drivetype = DriverType.Idle;
        }
        else
        {
          
             Sleep = false;
            if (IsCarDriver)
            {
                if (Mathf.Abs(CarController._instance.CarBody.velocity.x) >= 1)
                {
                    SleepAd.Stop();
                    App.MgrAudio.Play("er_2", false, 1, 1);
                    timer = 0;
                   
                    DriverAm.SetBool("Sleep", false);
                    Drivetype = DriverType.Driver;
                }
            }
            else
            {
                if (Mathf.Abs(ExPlaneParent._instance.GetComponent<Rigidbody2D>().velocity.x) >= 1)
                {
                    SleepAd.Stop();
                    App.MgrAudio.Play("er_2", false, 1, 1);
                    timer = 0;
                   
                    DriverAm.SetBool("Sleep", false);
                    Drivetype = DriverType.Driver;
                }
            }
        }
        
    }

    /// <summary>
    /// 司机高兴
    /// </summary>
    private void DriverHappy()
    {

        
        if (Happy)
        {
            timer = 0;
            DriverAm.SetBool("Driver", false);
            DriverAm.SetBool("SayHi", false);
            DriverAm.SetBool("Sleep", false);
            DriverAm.SetTrigger("Happy");
            Happy = false;
        }
        timer += Time.fixedDeltaTime;
        // After 1.6 s the Driver bool is raised and Happy restored. This state never clears the
        // Idle bool, so it shows where Happy began: clicked while idling, Idle is still set and
        // the driver goes back to Idle; clicked while driving, it is false and the state returns
        // to Driver with IsDriver cleared.
        if (timer >= 1.6f)
        {
            DriverAm.SetBool("Driver", true);
            Happy = true;
            if (DriverAm.GetBool("Idle"))
            {
                timer = 0;
                Idle = false;
                DriverAm.SetBool("Driver", true);
                Drivetype = DriverType.Idle;
            }
            else
            {
                timer = 0;
                IsDriver = false;
                Drivetype = DriverType.Driver;
            }
        }

    }

    /// <summary>
    /// 司机惊讶
    /// </summary>
    private void DriverScare()
    {
        // Scare is true on entry, set by BeScare; it is cleared after firing the trigger so the
        // trigger fires once per visit.
        if (Scare)
        {
            DriverAm.SetBool("Driver", false);
            timer = 0;
            DriverAm.SetTrigger("Scare");
            Scare = false;
        }
        timer += Time.fixedDeltaTime;
        // The scare ends in Driver after 1.6 s; if the vehicle is standing still, DriverDrive then
        // drops back to Idle on its next step.
        if (timer >= 1.6f)
        {
            IsDriver = false;
            Idle = false;
            Scare = true;
            timer = 0;
            Drivetype = DriverType.Driver;
        }
    }

    /// <summary>
    /// 司机发呆
    /// </summary>
    private void DriverIdle()
    {
        if (!Idle)
        {
            DriverAm.SetBool("Idle", true);
            Idle = true;
        }
        DriverAm.SetBool("Sleep", false);
        DriverAm.SetBool("SayHi", false);
        DriverAm.SetBool("Driver", false);
        // Moving at 1 or more ends idling in Driver; otherwise CommentIdle counts toward the drawn
        // wait.
        if (IsCarDriver)
        {
            if (Mathf.Abs(CarController._instance.CarBody.velocity.x) >= 1)
            {
                timer = 0;
                DriverAm.SetBool("Idle", false);
                Idle = false;
                Drivetype = DriverType.Driver;
            }
            else
            {
                CommentIdle();
            }
        }
        else
        {
            if (Mathf.Abs(ExPlaneParent._instance.GetComponent<Rigidbody2D>().velocity.x) >= 1)
            {
                timer = 0;
                DriverAm.SetBool("Idle", false);
                Idle = false;
                Drivetype = DriverType.Driver;
            }
            else
            {
                CommentIdle();
            }
        }
    }

    /// <summary>
    /// 普通发呆动作
    /// </summary>
    private void CommentIdle()
    {
        timer += Time.fixedDeltaTime;
        // Example: with TimeSumlate 4.7, after 4.7 s Random.Range(0, 2) returns 0 or 1 with equal
        // odds, choosing SayHi or Sleep. The Sleep branch starts the snore here because
        // DriverSleep only stops it.
        if (timer >= TimeSumlate)
        {
            timer = 0;
           
            int result = Random.Range(0, 2);
            if (result == 0)
            {
                DriverAm.SetBool("Idle", false);
                Idle = false;
                SayHi = false;
                Drivetype = DriverType.SayHi;
            }
            else
            {
                DriverAm.SetBool("Idle", false);
                Idle = false;
                Sleep = false;
                SleepAd.Play();
                Drivetype = DriverType.Sleep;
            }
        }
    }
    #region 音效



    /// <summary>
    /// 司机高兴音效事件
    /// </summary>
    public void PlayHappyAudio()
    {
        App.MgrAudio.MultPlay(HappyAudio[Random.Range(0, 4)], 1, 1);
    }

    /// <summary>
    /// 司机惊讶音效事件
    /// </summary>
    public void PlayScareAduio()
    {
        App.MgrAudio.MultPlay(ScareAudio[Random.Range(0, 2)], 1, 1);
    }

    /// <summary>
    /// 司机打招呼音效事件
    /// </summary>
    public void PlaySayHiAudio()
    {
        App.MgrAudio.Play(CallAudio[Random.Range(0, 3)], false, 1, 1);
    }

    /// <summary>
    /// 司机打哈欠把手打开
    /// </summary>
    public void HitHand()
    {
        App.MgrAudio.Play(HitHandAudio[Random.Range(0, 2)], false, 1, 1);
    }
    #endregion

    #region 司机状态的改变
    /// <summary>
    /// 让司机进入高兴状态
    /// </summary>
    public void BeHappy()
    {
        // Ignored in TitleDrive and during the cooldown; otherwise it replaces whatever state is
        // running, and the Happy case of DriverActive then stops the snore if it was playing.
        if (Drivetype == DriverType.TitleDrive)
        {
            return;
        }
        if (IscanHappy)
        {
            Happy = true;
            Drivetype = DriverType.Happy;
            IscanHappy = false;
        }
    }

    /// <summary>
    /// 让司机进入惊讶状态
    /// </summary>
    public void BeScare()
    {
        // Unlike BeHappy it has no TitleDrive check, so only the cooldown limits it.
        if (IscanScare)
        {
            Scare = true;
            Drivetype = DriverType.Scare;
            IscanScare = false;
        }
    }
    #endregion

    /// <summary>
    /// 司机发呆状态的时间初始化
    /// </summary>
    private void SumlateTimeRandom()
    {
        // Float Random.Range includes both ends; with the defaults 4 and 6 the wait falls between
        // 4 and 6 seconds.
        TimeSumlate = Random.Range(minIdleTime, maxIdleTime);
    }
}
