/*
 * Runs a duck as a state machine stepped in FixedUpdate with one shared timer. It swims between
 * LeftLimt and RightLimt until clicked. A click picks the upper or lower row from DurkHouse, and
 * the duck flies to the row's pool exit, lands, walks to the reserved entry and rests 5 to 8
 * seconds. It then walks back out, flies to where it was clicked, dives and frees the entry before
 * swimming again. Becoming visible while swimming starts the short CarShow hop, and presence in
 * CamereaTest.DontMoveGameObject, kept by the visibility callbacks, decides whether some sounds
 * play.
 */
using System.Collections.Generic;
using UnityEngine;

public class DurkAnimation : MonoBehaviour
{
    private Animator _Am;

    /// <summary>
    /// Sticky swim direction: DirAutoChoose only changes it at a limit, so the duck keeps heading
    /// the same way between the limits.
    /// </summary>
    private Vector2 dir = -Vector2.right;
    /// <summary>
    /// Shared by every timed state, each of which zeroes it when it moves on.
    /// </summary>
    private float timer;

    public float LeftLimt;

    public float RightLimt;

    private bool IsGoRoom;

    private bool _IsCarShow; //控制鸭子只播放一次相关声音

    /// <summary>
    /// Entry reserved in DurkHouse at click time; the walk in ends here and DowmWater marks it free
    /// again.
    /// </summary>
    private Transform TargetTs;

    /// <summary>
    /// World position at the moment of the click; the return flight in DurkWalkFly ends here.
    /// </summary>
    private Vector3 StartTs;

    /// <summary>
    /// Pool exit of the chosen row: the outbound flight lands here and the walk back out ends here.
    /// </summary>
    private Transform _PreSatrtHouse;

    /// <summary>
    /// Per-axis speeds passed to Durkmove; the flying and CarShow states overwrite them each step.
    /// </summary>
    public float Xsmooth = 1.5f;

    public float Ysmooth = 1.5f;

    /// <summary>
    /// Redrawn in DurkDownFoot with the int Random.Range(5, 9), so the rest lasts 5, 6, 7 or 8
    /// seconds.
    /// </summary>
    private float SleepTime = 5f; //睡眠时间

    /// <summary>
    /// Tween targets 15% larger, with the x sign matching the current facing so the pop does not
    /// flip the duck.
    /// </summary>
    private Vector2 RightBigScal = new Vector2(1.15f, 1.15f);
    private Vector2 LeftBigScal = new Vector2(-1.15f, 1.15f);
    private TweenScale Ts;

    private bool JumpWater; //跳水只能进入一次
    /// <summary>
    /// Chooses whether DowmWater frees the entry in DownTs or UpTs.
    /// </summary>
    private bool IsLowDurk;
    private string[] ClickDurkAudio = new string[5] { "duck_1", "duck_2", "duck_3", "duck_4","duck_5" };
    /// <summary>
    /// With flytimer, limits FlyAudio to one sound per second of flight; both reset on landing.
    /// </summary>
    private bool IsFly;
    private float flytimer;
    public DurkState durkstate;

  
    private CamereaTest CmTs;
    public enum DurkState
    {
        Swming,
        WaterFly,
        WalkFly,
        DownLoad,
        DownFoot,
        UpFoot,
        Sleep,
        DowmWater,
        Walk,
        CarShow
    }



    void Start()
    {
       timer = 0;
        _Am = GetComponent<Animator>();
        Ts = GetComponent<TweenScale>();
        Ts.duration = 0.2f;
        CmTs = FindObjectOfType<CamereaTest>();
    }

    private void FixedUpdate()
    {
        DurkActiveMove();
    }

    /// <summary>
    /// 小鸭子的状态
    /// </summary>
    private void DurkActiveMove()
    {
        switch (durkstate)
        {
            case DurkState.Swming:
                DurkSwming();
                break;
            case DurkState.WaterFly:
                DurkWaterFly();
                break;
            case DurkState.WalkFly:
                DurkWalkFly();
                break;
            case DurkState.DownLoad:
                DurkDownLoad();
                break;
            case DurkState.DownFoot:
                DurkDownFoot();
                break;
            case DurkState.UpFoot:
                DurkUpFoot();
                break;
            case DurkState.Sleep:
                DurkSleep();
                break;
            case DurkState.DowmWater:
                DurkDowmWater();
                break;
            case DurkState.Walk:
                DurkWalk();
                break;
            case DurkState.CarShow:
                CarShow();
                break;

        }
    }

    /// <summary>
    /// 左右游动
    /// </summary>
    private void DurkSwming()
    {
        Durkmove(DirAutoChoose(LeftLimt, RightLimt), 0.5f, 0);
    }

    /// <summary>
    /// 在水中游动飞起来
    /// </summary>
    private void DurkWaterFly()
    {
        // Each step restarts at X 1.5 and Y 0.5; after 0.4 s X rises to 2.5, and the upward drift
        // stops only on steps where the duck is more than 0.1 above TargetTs.
        _Am.SetBool("WaterFly", true);
        Xsmooth = 1.5f;
        Ysmooth = 0.5f;
        FlyAudio();
       
        timer += Time.fixedDeltaTime;
        if (timer >= 0.4f)
        {
            Xsmooth = 2.5f;

            if (transform.position.y >= TargetTs.position.y + 0.1f)
            {
                Ysmooth = 0;
            }
        }
        if (IsGoRoom)
        {
            Durkmove((_PreSatrtHouse.position - transform.position), Xsmooth, Ysmooth);
        }
        else
        {
            Durkmove(Vector2.right, Xsmooth, Ysmooth);
        }

        float distance = Vector2.Distance(_PreSatrtHouse.position, transform.position);

        // Within 0.05 of the exit the fly counters reset and the duck lands through DownLoad.
        if (distance <= 0.05f)
        {
            flytimer = 0;
            IsFly = false;
            timer = 0;
            _Am.SetBool("WaterFly", false);
            durkstate = DurkState.DownLoad;
        }

    }

    private void DurkWalkFly()
    {
        _Am.SetBool("WalkFly", true);
        Xsmooth = 0.8f;
        Ysmooth = 0;
        timer += Time.fixedDeltaTime;

        FlyAudio();
        // For the first 1.4 s the duck lifts off rightward at 0.8; after that it heads for StartTs
        // at 2.5, with the scale forced to -1 because Durkmove resets it to 1 for any direction
        // but exactly right.
        if (timer >= 1.4f)
        {
            Xsmooth = 2.5f;
            Durkmove(StartTs - transform.position, Xsmooth, Ysmooth);
            transform.localScale = new Vector3(-1, 1, 1);

        }
        else
        {
            Durkmove(Vector3.right, Xsmooth, Ysmooth);
        }

        float distance = Vector2.Distance(StartTs, transform.position);
        if (distance <= 0.05f)
        {
            flytimer = 0;
            IsFly = false;
            timer = 0;
            _Am.SetBool("WalkFly", false);
            durkstate = DurkState.DowmWater;
        }

    }

    /// <summary>
    /// 行走加载动作
    /// </summary>
    private void DurkDownLoad()
    {
        _Am.SetBool("DownLoad", true);
        timer += Time.fixedDeltaTime;
        if (timer >= 1)
        {
            _Am.SetBool("DownLoad", false);
            timer = 0;
            durkstate = DurkState.Walk;

        }
    }

    /// <summary>
    /// 进房间之前落脚动作
    /// </summary>
    private void DurkDownFoot()
    {
        _Am.SetBool("DownFoot", true);
        timer += Time.fixedDeltaTime;
        if (timer >= 0.8f)
        {
            _Am.SetBool("DownFoot", false);
            timer = 0;
            SleepTime = UnityEngine.Random.Range(5, 9);
            durkstate = DurkState.Sleep;

        }
    }

    /// <summary>
    /// 睡醒后抬脚动作
    /// </summary>
    private void DurkUpFoot()
    {
        _Am.SetBool("UpFoot", true);
        timer += Time.fixedDeltaTime;
        // Clearing IsGoRoom makes the next Walk head back out to the pool exit instead of to the
        // entry.
        if (timer >= 0.8f)
        {
            timer = 0;
            _Am.SetBool("UpFoot", false);
            IsGoRoom = false;
            durkstate = DurkState.Walk;
        }
    }

    /// <summary>
    /// 进屋睡觉状态
    /// </summary>
    private void DurkSleep()
    {
        timer += Time.fixedDeltaTime;
        if (timer >= SleepTime)
        {
            timer = 0;
            durkstate = DurkState.UpFoot;
        }
    }

    /// <summary>
    /// 睡醒后跳入水个
    /// </summary>
    private void DurkDowmWater()
    {
        if (!JumpWater)
        {
            // The splash sound plays once per dive and only while the duck is registered as
            // visible.
            if (CmTs.DontMoveGameObject.Contains(this.gameObject))
            {
                App.MgrAudio.Play("jump_water", false, 1, 1);
            }
            JumpWater = true;
        }
        _Am.SetBool("WaterDown", true);
        timer += Time.fixedDeltaTime;
        if (timer >= 0.4f)
        {
            timer = 0;
           
            _Am.SetBool("WaterDown", false);
            // Frees the reserved entry in its row's dictionary so DurkHouse can hand it out again.
            if (IsLowDurk)
            {
                DurkHouse._instance.DownTs[TargetTs] = true;
            }
            else
            {
                DurkHouse._instance.UpTs[TargetTs] = true;
            }
            JumpWater = false;
            durkstate = DurkState.Swming;
        }
    }

    /// <summary>
    ///  加载完后开始行走行为
    /// </summary>
    private void DurkWalk()
    {
        //是否要进入房间
        if (IsGoRoom) 
        {
            //目标位置
            Durkmove((TargetTs.position - transform.position), 0.8f, 0);

            //位置差距
            float distance = Vector3.Distance(TargetTs.position, transform.position);

            //进入房间
            if (distance <= 0.05f)
            {
                // At 0.8 per second and a 0.02 s step the duck moves 0.016 per step, finer than
                // the 0.05 arrival window, so it settles inside it.
                durkstate = DurkState.DownFoot;
            }
        }
        //不进房间了
        else
        {
            //朝房间外面移动
            Durkmove((_PreSatrtHouse.position - transform.position), 0.8f, 0);

            //改变朝向
            if (_PreSatrtHouse.position.x - transform.position.x >= 0)
            {
                // Durkmove has just set the scale to 1 because the direction is not exactly right,
                // so facing is flipped back here when the exit lies to the right.
                transform.localScale = new Vector3(-1, 1, 1);
            }

            //判断位置差距
            float distance = Vector2.Distance(_PreSatrtHouse.position, transform.position);
            //开始飞
            if (distance <= 0.05f)
            {
                durkstate = DurkState.WalkFly;
            }
        }
    }


    private void OnClick()
    {
        ClickEvent();
        // ClickEvent runs in every state; only a swimming duck starts the trip to a house.
        if (durkstate == DurkState.Swming)
        {
            //让小鸭子离开水面
            DriverAnimation._instance.BeHappy();
            StartTs = transform.position;
            //随机决定进入哪一排
            int result = Random.Range(0, 2);
            if (result == 0)//进入上排房间
            {
                IsLowDurk = false;
                _PreSatrtHouse = DurkHouse._instance.UpPosStart;
                // Reading HouseUPPosSelect or HouseDownPosSelect reserves an entry, so each click
                // reads exactly one of them.
                TargetTs = DurkHouse._instance.HouseUPPosSelect;
            }
            else//进入下排房间
            {
                IsLowDurk = true;
                _PreSatrtHouse = DurkHouse._instance.DownPosStart;
                TargetTs = DurkHouse._instance.HouseDownPosSelect;
            }
            IsGoRoom = true;
            durkstate = DurkState.WaterFly;
        }
    }

    /// <summary>
    /// 点击缩放
    /// </summary>
    private void ClickEvent()
    {
        // Pops from ±1 to ±1.15 over the 0.2 s tween, keeping the sign of the current x scale.
        if (transform.localScale.x >= 0)
        {
            Ts.ResetToBeginning();
            Ts.from = new Vector2(1, 1);
            Ts.to = RightBigScal;
            Ts.PlayForward();
        }
        else
        {
            Ts.ResetToBeginning();
            Ts.from = new Vector2(-1, 1);
            Ts.to = LeftBigScal;
            Ts.PlayForward();
        }
        App.MgrAudio.Play(ClickDurkAudio[Random.Range(0, 5)], false, 1, 1);
        DriverAnimation._instance.BeHappy();

    }

    /// <summary>
    ///当鸭子出现在车的视野中所做的动作
    /// </summary>
    private void CarShow()
    {
        if (!_IsCarShow)
        {
            _Am.SetTrigger("CarShow");
            _IsCarShow = true;
        }

        Xsmooth = 1.5f;
        Ysmooth = 1.5f;
        timer += Time.fixedDeltaTime;
        // Timeline: until 0.4 s the duck rises at 1.5 while moving along its swim direction, from
        // 0.4 to 1.2 s it travels level, from 1.2 s it sinks at -1.5 with WaterDown set, and at
        // 1.6 s it splashes, clears its latches and resumes swimming.
        if (timer >= 0.4f)
        {
            Xsmooth = 1.5f;
            Ysmooth = 0;
            if (timer >= 1.2f)
            {
                _Am.SetBool("WaterDown", true);
                Xsmooth = 1.5f;
                Ysmooth = -1.5f;

                if (timer>=1.6f)
                {
                    if (!JumpWater)
                    {
                        App.MgrAudio.MultPlay("jump_water", 1, 1);
                        JumpWater = true;
                    }
                    _Am.SetBool("WaterDown", false);
                    Xsmooth = 1.5f;
                    Ysmooth = 1.5f;
                    timer = 0;
                    _IsCarShow = false;
                    JumpWater = false;
                    durkstate = DurkState.Swming;
                }
            }

                Durkmove(DirAutoChoose(LeftLimt, RightLimt), Xsmooth, Ysmooth);
             
            
        }
        else
        {
            Durkmove(DirAutoChoose(LeftLimt, RightLimt), Xsmooth, Ysmooth);
        }
    }


    #region  位移操作
    /// <summary>
    /// 鸭子进入摄像机视野
    /// </summary>
    private void OnBecameVisible()
    {
        // Registration here is what the sound checks treat as being on screen; the Contains test
        // keeps it to one entry.
        if (!CmTs.DontMoveGameObject.Contains(this.gameObject))
        {
            CmTs.DontMoveGameObject.Add(this.gameObject);
        }
        if (durkstate == DurkState.Swming)
        {
            App.MgrAudio.MultPlay("duck_fly_away", 1, 1);
            durkstate = DurkState.CarShow;

        }

    }

    private void OnBecameInvisible()
    {
        if (CmTs.DontMoveGameObject.Contains(this.gameObject))
        {
            CmTs.DontMoveGameObject.Remove(this.gameObject);
        }
    }
    /// <summary>
    /// 基本移动函数
    /// </summary>
    /// <param name="Direct"></param>
    /// <param name="XSpeed"></param>
    /// <param name="YSpeed"></param>
    private void Durkmove(Vector2 Direct, float XSpeed, float YSpeed)
    {
        // Facing flips to -1 only when Direct equals Vector2.right exactly; a diagonal toward a
        // target resets it to 1, which is why some callers set the scale again afterward.
        if (Direct == Vector2.right)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
        // Direct is normalized, so XSpeed is the speed along it and YSpeed adds a separate upward
        // drift. Example: Direct (3, 4), XSpeed 2 and a 0.02 s step move (0.024, 0.032) before the
        // Y term.
        transform.Translate(Direct.normalized * XSpeed * Time.fixedDeltaTime);
        transform.Translate(Vector2.up * YSpeed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// 左右自动寻址这
    /// </summary>
    /// <param name="left"></param>
    /// <param name="Right"></param>
    /// <returns></returns>
    private Vector2 DirAutoChoose(float left, float Right)
    {
        // Example: with limits -2 and 2, passing -2 turns the duck right, and it keeps going right
        // until x reaches 2.
        if (transform.localPosition.x <= left)
        {
            dir = Vector2.right;
        }
        if (transform.localPosition.x >= Right)
        {
            dir = -Vector2.right;
        }
        return dir;
    }

    private void FlyAudio()
    {
        // The first call plays at once because IsFly starts false; after that it plays again each
        // time flytimer passes 1 s.
        flytimer += Time.fixedDeltaTime;
        if (flytimer >= 1)
        {
            flytimer = 0;
            IsFly = false;
        }
        if (!IsFly)
        {
            if (CmTs.DontMoveGameObject.Contains(this.gameObject))
            {
                App.MgrAudio.MultPlay("duck_fly_away", 1, 1.5f);
            }

            IsFly = true;
        }
    }
    #endregion
}
