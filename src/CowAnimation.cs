/*
 * Runs a cow sprite as a timed state machine. FixedUpdate calls the inherited AniamActive, and
 * each state override (DownFoot, Sleep, Walk, Eat, UpFoot, GotoRoom, BackToPos) sets animator
 * bools, advances timers by fixedDeltaTime and picks the next AmState. Three flags break into the
 * idle states: IsCall is set when the cow becomes visible, IsGotoRoom is set by a click and walks
 * the cow via Room to RoomFinally, and IsBackRoom walks it via Room to its start position. The
 * static CwAmList holds clicked cows, which the next click or the Back coroutine sends back out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CowAnimation : AnimalAnimationParent
{
    public static bool IsInHoue = false;
    /// <summary>
    /// Shared by every CowAnimation, so one cow's click or Back coroutine can send all earlier
    /// clicked cows back out before this one is added.
    /// </summary>
    public static List<CowAnimation> CwAmList = new List<CowAnimation>();

    public SpriteRenderer[] GlassRenders;
    /// <summary>
    /// Walk only switches to Eat when the cow is this close to a GlassRenders sprite; at 0.02 the
    /// cow must almost stand on it.
    /// </summary>
    public float AnimationDis = 0.02f;
    public float distance = 0.1f;
    /// <summary>
    /// Seconds since the current call began; the 1.6, 2.1 and 3.7 thresholds in the state methods
    /// are measured against it.
    /// </summary>
    private float CallTimeSumalute;
    /// <summary>
    /// Both trip timers count the 2.1 s stand-up before a lying or sleeping cow starts moving;
    /// OnClick resets both to 0.
    /// </summary>
    private float GotoRoomTimer;
    private float BackRoomTimer;

    /// <summary>
    /// Sideways walking direction, starting leftward; GotoRoom and BackToPos also store the raw
    /// vector to their target here.
    /// </summary>
    private Vector3 dir = -Vector3.right;
    public Sprite HalfGalss;
    public Sprite FullGlass;
    /// <summary>
    /// Guards the one-shot Down trigger so it fires once per entry into DownFoot; every exit path
    /// clears it again.
    /// </summary>
    private bool IsDown = false;
    private bool IsCall = false;//牛是否叫过
    /// <summary>
    /// Remembers the posture before a trip: 0 when sent from DownFoot or Sleep, 1 from Walk, Eat or
    /// UpFoot; BackToPos uses it to pick DownFoot or Walk on return.
    /// </summary>
    private int StateNum = 1;

    public Transform Room;
    public Transform RoomFinally;
    /// <summary>
    /// Captured in Start and used as the final target of BackToPos.
    /// </summary>
    private Vector3 CowStarTs;

    /// <summary>
    /// Both targets are reset to Room.position after each trip, so the next trip starts at the
    /// waypoint.
    /// </summary>
    public Vector3 GotempTs;
    public Vector3 BacktempTs;
    public bool IsGotoRoom;
    public bool IsBackRoom;
    /// <summary>
    /// Sorting order read in Start and restored when a trip ends.
    /// </summary>
    private int RenderNumber;
    // tween动画的
    public Vector2 RightBigScal = new Vector2(1.2f, 1.2f);
    public Vector2 LeftBigScal = new Vector2(-1.2f, 1.2f);

    private TweenScale Ts;
    private CamereaTest CmTs;

    /// <summary>
    /// Picked with Random.Range(0, 3); the int overload excludes 3, so each of the three names can
    /// be chosen.
    /// </summary>
    private string[] CowClickAdudio = new string[]{
        "cow_moo_1",
        "cow_moo_2",
        "cow_moo_3"
    };

    void Start()
    {
        // The 0.2 s duration set here applies to every click tween in ClickEvent.
        Ts = GetComponent<TweenScale>();
        Ts.duration = 0.2f;
        this.GotempTs = Room.position;
        this.BacktempTs = Room.position;
        // Start position and sort order are captured before StartState, before any state can move
        // or reorder the sprite.
        this.CowStarTs = transform.position;
        this.RenderNumber = GetComponent<SpriteRenderer>().sortingOrder;
        base.Start();
        StartState();
        IsInHoue = false;
        // OnBecameVisible and OnBecameInvisible dereference CmTs, so they depend on this lookup
        // finding a CamereaTest.
        this.CmTs = FindObjectOfType<CamereaTest>();

    }

    void FixedUpdate()
    {
        // All state work runs on the physics step, which is why every timer here advances by
        // Time.fixedDeltaTime.
        AniamActive();
    }

    /// <summary>
    /// 动画的状态切换
    /// </summary>
    protected override void DownFoot()
    {
        if (!IsDown)
        {
            _am.SetTrigger("Down");
            IsDown = true;
        }
        // Calling while lying down: Up is held until 2.1 s, then dropped; at 3.7 s the call ends
        // and the cow walks for 1–5 s before its first check of GlassRenders.
        if (IsCall && !IsGotoRoom && !IsBackRoom)
        {
            _am.SetBool("Down", false);
            _am.SetBool("Up", true);
            CallTimeSumalute += Time.fixedDeltaTime;
            if (CallTimeSumalute >= 2.1f)
            {
                _am.SetBool("Up", false);
                if (CallTimeSumalute >= 3.7f)
                {
                    _am.SetBool("Call", false);
                    IsCall = false;
                    CallTimeSumalute = 0;
                    TimeSumlate = Random.Range(1, 6);
                    IsDown = false;
                    AmState = AnimalState.Walk;
                }
            }
        }
        else if (IsGotoRoom)
        {
            // Cancels a pending Back coroutine so its CwoBack cannot flip this cow's flags in the
            // middle of the new trip.
            StopCoroutine("Back");
            _am.SetBool("Down", false);
            // 0 marks a lying cow, so BackToPos later returns it to DownFoot instead of Walk.
            StateNum = 0;
            _am.SetBool("Walk", false);
            _am.SetBool("GotoRoom", true);
            _am.SetBool("Up", false);
            _am.SetBool("BackRoom", false);
            // The GotoRoom bool plays for 2.1 s before the GotoRoom state starts moving the cow.
            GotoRoomTimer += Time.fixedDeltaTime;
            if (GotoRoomTimer >= 2.1f)
            {
                IsDown = false;
                GotoRoomTimer = 0;
                _am.SetBool("GotoRoom", false);
                AmState = AnimalState.GotoRoom;
            }
        }
        else if (IsBackRoom)
        {
            StopCoroutine("Back");
            _am.SetBool("Down", false);
            _am.SetBool("Walk", false);
            _am.SetBool("BackRoom", true);
            _am.SetBool("GotoRoom", false);
            _am.SetBool("Up", false);
            BackRoomTimer += Time.fixedDeltaTime;
            if (BackRoomTimer >= 2.1f)
            {
                IsDown = false;
                GotoRoomTimer = 0;
                _am.SetBool("BackRoom", false);
                AmState = AnimalState.BackToPos;
            }
        }
        else
        {
            // With no flag set the cow lies 2.1 s, then sleeps for TimeSumlate, drawn from
            // Random.Range(2, 5), so 2, 3 or 4 s.
            timer += Time.fixedDeltaTime;
            if (timer >= 2.1f)
            {
                _am.SetBool("Down", false);
                IsDown = false;
                TimeSumlate = Random.Range(2, 5);
                timer = 0;
                AmState = AnimalState.Sleep;
            }
        }
    }

    //睡觉
    protected override void Sleep()
    {
        _am.SetBool("Sleep", true);
        _am.SetBool("Walk", false);
        _am.SetBool("Eat", false);
        // Same call sequence as in DownFoot, starting from Sleep instead of Down.
        if (IsCall && !IsGotoRoom && !IsBackRoom)
        {
            _am.SetBool("Sleep", false);
            _am.SetBool("Up", true);
            CallTimeSumalute += Time.fixedDeltaTime;
            if (CallTimeSumalute >= 2.1f)
            {
                _am.SetBool("Up", false);
                if (CallTimeSumalute >= 3.7f)
                {
                    _am.SetBool("Call", false);
                    IsCall = false;
                    IsDown = false;
                    CallTimeSumalute = 0;
                    TimeSumlate = Random.Range(1, 6);
                    AmState = AnimalState.Walk;
                }
            }
        }
        else if (IsGotoRoom)
        {
            StopCoroutine("Back");
            IsDown = false;
            _am.SetBool("Sleep", false);
            StateNum = 0;
            // A sleeping cow first stands up (Up) for 2.1 s before the trip state takes over.
            _am.SetBool("Up", true);
            GotoRoomTimer += Time.fixedDeltaTime;
            if (GotoRoomTimer >= 2.1f)
            {
                GotoRoomTimer = 0;
                _am.SetBool("GotoRoom", false);
                _am.SetBool("Up", false);

                AmState = AnimalState.GotoRoom;
            }
        }
        else if (IsBackRoom)
        {
            StopCoroutine("Back");
            _am.SetBool("Sleep", false);
            _am.SetBool("Up", true);
            BackRoomTimer += Time.fixedDeltaTime;
            if (BackRoomTimer >= 2.1f)
            {
                GotoRoomTimer = 0;
                _am.SetBool("Up", false);
                _am.SetBool("BackRoom", false);
                AmState = AnimalState.BackToPos;
            }
        }
        else
        {
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {
                _am.SetBool("Sleep", false);
                // UpFoot ends on its own 2.1 s timer and leaves TimeSumlate alone, so this 4–9 s
                // value becomes the delay before Walk's first GlassRenders check.
                TimeSumlate = Random.Range(4, 10);
                timer = 0;
                AmState = AnimalState.UpFoot;
            }
        }
    }

    //走路
    protected override void Walk()
    {
        _am.SetBool("Walk", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Up", false);
        _am.SetBool("Eat", false);
        // A walking cow keeps walking during a call; the Call bool is just cleared after 1.6 s.
        if (IsCall && !IsGotoRoom && !IsBackRoom)
        {
            CallTimeSumalute += Time.fixedDeltaTime;
            if (CallTimeSumalute >= 1.6f)
            {
                _am.SetBool("Call", false);
                IsCall = false;
                CallTimeSumalute = 0;
            }
        }
        else if (IsGotoRoom)
        {
            // Already standing, so the trip starts at once with no 2.1 s wait; StateNum 1 brings
            // the cow back walking.
            StopCoroutine("Back");
            StateNum = 1;
            timer = 0;
            _am.SetBool("GotoRoom", false);

            AmState = AnimalState.GotoRoom;
        }
        else if (IsBackRoom)
        {
            StopCoroutine("Back");
            timer = 0;
            _am.SetBool("BackRoom", false);
            AmState = AnimalState.BackToPos;
        }
        else
        {
            // Once TimeSumlate has passed, the GlassRenders check repeats every step until one is
            // in range; timer keeps growing meanwhile.
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {
                bool IsEatGrass = SumalteDis();
                if (IsEatGrass)
                {
                    timer = 0;
                    TimeSumlate = Random.Range(4, 9);
                    AmState = AnimalState.Eat;
                }
            }
            // Bounces between LeftLimit and RightLimit on localPosition.x; dir only flips at a
            // limit, so between them the cow keeps its heading.
            if (transform.localPosition.x <= LeftLimit)
            {
                dir = Vector3.right;
            }
            else if (transform.localPosition.x >= RightLimit)
            {
                dir = -Vector3.right;
            }
            // x scale is -1 when heading right and 1 when heading left; SumalteDis compares this
            // sign with the GlassRenders sprite's.
            if (dir == Vector3.right)
            {
                transform.localScale = new Vector3(-1, 1);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
            // Inside FixedUpdate Unity returns fixedDeltaTime from Time.deltaTime, so Smooth is a
            // speed in units per second.
            transform.Translate(dir * Smooth * Time.deltaTime);

        }

    }

    protected override void Eat()
    {
        _am.SetBool("Eat", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Walk", false);
        _am.SetBool("Up", false);
        if (IsCall && !IsGotoRoom && !IsBackRoom)
        {
            // A call while eating ends the meal after 1.6 s and switches to Walk with a 1–5 s
            // delay.
            CallTimeSumalute += Time.fixedDeltaTime;
            if (CallTimeSumalute >= 1.6f)
            {
                _am.SetBool("Call", false);
                _am.SetBool("Eat", false);
                IsCall = false;
                CallTimeSumalute = 0;
                TimeSumlate = Random.Range(1, 6);
                AmState = AnimalState.Walk;
            }
        }
        else if (IsGotoRoom)
        {
            StopCoroutine("Back");
            StateNum = 1;
            timer = 0;
            _am.SetBool("GotoRoom", false);
            AmState = AnimalState.GotoRoom;
        }
        else if (IsBackRoom)
        {
            StopCoroutine("Back");
            _am.SetBool("BackRoom", false);
            timer = 0;
            AmState = AnimalState.BackToPos;
        }
        else
        {
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {
                timer = 0;
                // Coin flip on Random.Range(0, 2), which yields 0 or 1: lie down or walk.
                int index = Random.Range(0, 2);
                if (index == 0)
                {
                    TimeSumlate = Random.Range(5, 12);
                    AmState = AnimalState.DownFoot;
                }
                else
                {
                    TimeSumlate = Random.Range(1, 6);
                    AmState = AnimalState.Walk;
                }
            }
        }

    }

    protected override void UpFoot()
    {
        _am.SetBool("Up", true);
        // Up is held while this state lasts; the flag branches and the 2.1 s timer all clear it
        // before leaving.
        if (IsCall && !IsGotoRoom && !IsBackRoom)
        {
            CallTimeSumalute += Time.fixedDeltaTime;
            if (CallTimeSumalute >= 2.1f)
            {
                _am.SetBool("Up", false);
                _am.SetBool("Call", false);
                IsCall = false;
                CallTimeSumalute = 0;
                AmState = AnimalState.Walk;
            }
        }
        else if (IsGotoRoom)
        {
            StopCoroutine("Back");
            StateNum = 1;
            _am.SetBool("GotoRoom", false);
            _am.SetBool("Up", false);
            AmState = AnimalState.GotoRoom;
        }
        else if (IsBackRoom)
        {
            StopCoroutine("Back");
            timer = 0;
            _am.SetBool("BackRoom", false);
            _am.SetBool("Up", false);
            AmState = AnimalState.BackToPos;
        }
        else
        {
            timer += Time.fixedDeltaTime;
            if (timer >= 2.1f)
            {
                _am.SetBool("Up", false);
                timer = 0;
                AmState = AnimalState.Walk;
            }
        }
    }
    /// <summary>
    /// Swaps each GlassRenders sprite within distance of the cow (0.1 by default) to HalfGalss;
    /// farther ones keep their sprite.
    /// </summary>
    public void GlassBeHalf()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            float dis = Vector2.Distance(transform.position, GlassRenders[i].transform.position);

            if (dis < distance)
            {
                GlassRenders[i].sprite = HalfGalss;
            }
        }
    }
    /// <summary>
    /// Restores every sprite regardless of distance.
    /// </summary>
    public void GlassFull()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            GlassRenders[i].sprite = FullGlass;
        }
    }
    /// <summary>
    /// 回窝
    /// </summary>
    protected override void GotoRoom()
    {
        IsCall = false;//不叫了
        _am.SetBool("Walk", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Eat", false);
        _am.SetBool("Call", false);
        // The target is re-chosen each step from the cow's x: right of Room it heads for Room,
        // otherwise for RoomFinally. With Room at x 1 and RoomFinally at x -2, a cow at x 3 walks
        // to Room, then on to RoomFinally.
        if (transform.position.x > Room.position.x)
        {
            this.GotempTs = Room.position;
        }
        else
        {

            this.GotempTs = RoomFinally.position;
        }
        dir = GotempTs - transform.position;
        if (dir.x >= 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
        // Normalised, so the speed stays Smooth however far the target is.
        transform.Translate(dir.normalized * Smooth * Time.deltaTime);
        float Distance = Vector3.Distance(GotempTs, transform.position);
        if (Distance <= 0.05f)
        {
            // Only arrival at RoomFinally ends the trip: the flag is cleared, Back starts its 6–8
            // s countdown, the sort order is restored and the cow lies down.
            if (GotempTs != Room.position)
            {
                IsGotoRoom = false;
                StartCoroutine("Back");
                GotempTs = Room.position;
                transform.GetComponent<SpriteRenderer>().sortingOrder = RenderNumber;
                AmState = AnimalState.DownFoot;
            }
            else
            {
                GotempTs = RoomFinally.position;
            }

        }
        else if (IsBackRoom)
        {
            StopCoroutine("Back");
            IsGotoRoom = false;
            GotempTs = Room.position;
            AmState = AnimalState.BackToPos;
        }

    }
    /// <summary>
    /// 出窝
    /// </summary>
    protected override void BackToPos()
    {
        IsCall = false;
        _am.SetBool("Walk", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Call", false);
        _am.SetBool("Eat", false);
        // Mirror of GotoRoom: left of Room it heads for Room, otherwise for CowStarTs, so a cow at
        // RoomFinally goes out through Room.
        if (Room.position.x > transform.position.x)
        {
            BacktempTs = Room.position;
        }
        else
        {
            BacktempTs = CowStarTs;
        }
        dir = BacktempTs - transform.position;

        Vector3 Dir1 = Vector3.right;
        if (dir.x >= 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            Dir1 = Vector3.right;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
        transform.Translate(dir.normalized * Smooth * Time.deltaTime);
        float Distance = Vector3.Distance(BacktempTs, transform.position);
        if (Distance <= 0.05f)
        {
            // Only arrival at CowStarTs ends the return; the cow walks for 1–5 s before its first
            // GlassRenders check, heading right, or lies down if StateNum is 0.
            if (BacktempTs != Room.position)
            {
                transform.GetComponent<SpriteRenderer>().sortingOrder = RenderNumber;
                IsBackRoom = false;
                timer = 0;
                TimeSumlate = Random.Range(1, 6);
                dir = Dir1;
                BacktempTs = Room.position;
                transform.GetComponent<SpriteRenderer>().sortingOrder = RenderNumber;
                if (StateNum == 1)
                {
                    AmState = AnimalState.Walk;
                }
                else
                {
                    AmState = AnimalState.DownFoot;
                }

            }
        }
        else if (IsGotoRoom)
        {
            IsDown = false;
            IsBackRoom = false;
            BacktempTs = Room.position;
            AmState = AnimalState.GotoRoom;
        }
    }

    void OnClick()
    {
        // ClickEvent runs first, so the tween and sound play whether or not the cow ends up going
        // in.
        ClickEvent();
        this.IsGotoRoom = true;
        // If this cow is already in CwAmList, CwoBack sets its IsGotoRoom false and IsBackRoom
        // true, so it is not added again; a second click sends it back out.
        CwoBack();
        if (IsGotoRoom)
        {
            CwAmList.Add(this);
        }
        // Both timers restart so the next stand-up waits a full 2.1 s.
        BackRoomTimer = 0;
        GotoRoomTimer = 0;
        DriverAnimation._instance.BeHappy();

    }
    private void CwoBack()
    {
        // Every listed cow is turned round and the list emptied; clearing IsDown lets each one
        // fire Down again on its next DownFoot entry.
        if (CwAmList.Count > 0)
        {
            for (int i = 0; i < CwAmList.Count; i++)
            {
                CwAmList[i].IsGotoRoom = false;
                CwAmList[i].IsBackRoom = true;
                CwAmList[i].IsDown = false;
            }
            CwAmList.Clear();
        }
        IsDown = false;
    }
    IEnumerator Back()
    {
        // The int overload yields 6, 7 or 8 s; afterwards CwoBack sends out every listed cow, this
        // one included.
        float t = Random.Range(6, 9);
        yield return new WaitForSeconds(t);
        CwoBack();
    }

    /// <summary>
    /// True only when a GlassRenders sprite is within AnimationDis and its x scale exactly equals
    /// the cow's, so a facing of the same sign and size is needed.
    /// </summary>
    private bool SumalteDis()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            float dis = Vector2.Distance(transform.position, GlassRenders[i].transform.position);
            if (dis < AnimationDis)
            {
                if (GlassRenders[i].transform.localScale.x == transform.localScale.x)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void StartState()
    {
        timer = 0;
        // Random.Range(0, 2) gives 0 or 1, so the cow starts lying with TimeSumlate 4–9 or walking
        // with 1–5.
        int index = Random.Range(0, 2);
        if (index == 0)
        {
            AmState = AnimalState.DownFoot;
            TimeSumlate = Random.Range(4, 10);
        }
        else
        {
            AmState = AnimalState.Walk;
            TimeSumlate = Random.Range(1, 6);
        }
    }

    private void OnBecameVisible()
    {
        // Registers the cow in CmTs's list without duplicates while it is on screen;
        // OnBecameInvisible takes it out.
        if (!CmTs.DontMoveGameObject.Contains(gameObject))
        {
            CmTs.DontMoveGameObject.Add(gameObject);
        }
        // Starts a call from zero unless one is already running, so going in and out of view does
        // not restart it.
        if (!IsCall)
        {
            this.CallTimeSumalute = 0;
            _am.SetBool("Call", true);
            IsCall = true;
        }
    }

    private void OnBecameInvisible()
    {
        if (CmTs.DontMoveGameObject.Contains(gameObject))
        {
            CmTs.DontMoveGameObject.Remove(gameObject);
        }
    }

    private void ClickEvent()
    {
        // Grows from the current facing to 1.2 times its size, keeping the sign so a mirrored cow
        // stays mirrored.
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
        App.MgrAudio.Play(CowClickAdudio[Random.Range(0, 3)], false, 1f, 1f);
        DriverAnimation._instance.BeHappy();
    }

    /// <summary>
    /// Uses the same three clip names as ClickEvent, but through MultPlay.
    /// </summary>
    public void CowCAllAudio()
    {
        App.MgrAudio.MultPlay(CowClickAdudio[Random.Range(0, 3)], 1f, 1f);
    }
}
