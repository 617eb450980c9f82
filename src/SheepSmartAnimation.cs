/*
 * Drives one sheep's animation and movement through overridden per-state methods. Each method sets
 * Animator bools and advances timer by Time.fixedDeltaTime against a limit before switching
 * AmState. A tap enlarges the sheep, plays a bleat and sets IsGotoRoom. The sheep then walks past
 * Room to one of two RoomFinally slots, lies down and sleeps there, and walks back to resume Walk
 * or DownFoot. The static FirstRoomIsEmpty is shared by all sheep so that only one of them holds
 * the first slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// State machine for one sheep. IsCall (set when it becomes visible) takes priority in every state
/// but the sleep in the shed, then a tap request to go to the shed, then the normal idle timers.
/// </summary>
public class SheepSmartAnimation : AnimalAnimationParent
{

    #region PublicVar

    /// <summary>
    /// When true, Start swaps the "SheepEatAnimation" clip for Clip.
    /// </summary>
    public bool IsGraySheep = false;

    public AnimationClip Clip;

    /// <summary>
    /// Maximum distance to a grass renderer at which a walking sheep may switch to Eat (see
    /// SumalteDis).
    /// </summary>
    public float AnimationDis = 0.02f;

    public SpriteRenderer[] GlassRenders;

    /// <summary>
    /// Radius within which GlassBeHalf swaps a grass sprite to HalfGalss.
    /// </summary>
    public float distance = 0.1f;
    #endregion

    #region PrivateVar
    /// <summary>
    /// Seconds counted while IsCall is set. Depending on the state, the call ends at 1.6, 2.1 or
    /// 3.7 seconds.
    /// </summary>
    private float CallTimeSumalute;

    /// <summary>
    /// Stand-up time before a tapped sheep starts its trip; the trip begins at 2.1 seconds.
    /// </summary>
    private float GotoRoomTimer = 0;

    /// <summary>
    /// Stand-up time after resting in the shed; the sheep heads back at 2.1 seconds. OnClick resets
    /// it.
    /// </summary>
    private float BackRoomTimer = 0;

    public Sprite HalfGalss;

    public Sprite FullGlass; 

    /// <summary>
    /// Walk direction. GotoRoom and BackToPos also store the full offset to their target here, and
    /// BackToPos turns it back into a unit left or right axis when the sheep arrives.
    /// </summary>
    private Vector3 dir = -Vector3.right;

    /// <summary>
    /// Static and shared by every sheep. It is claimed in GotoRoom when a sheep takes
    /// RoomFinally[0], and released in Sleep when that sheep leaves the slot.
    /// </summary>
    public static bool FirstRoomIsEmpty = true;

    /// <summary>
    /// Makes the "Down" trigger fire only once per lying-down phase; each exit from lying resets
    /// it.
    /// </summary>
    private bool IsDown = false;

    /// <summary>
    /// Set in OnBecameVisible. While it is true, most states run the call timing instead of their
    /// own logic.
    /// </summary>
    private bool IsCall = false;

    public Transform Room;

    public Transform[] RoomFinally;

    /// <summary>
    /// Position at Start. BackToPos walks here when the sheep is not left of Room.
    /// </summary>
    private Vector3 CowStarTs;

    /// <summary>
    /// Current target in GotoRoom. It starts as Room.position, which works as a waypoint before a
    /// slot is chosen.
    /// </summary>
    public Vector3 GotempTs;

    /// <summary>
    /// Current target in BackToPos. It is reset to Room.position after each arrival.
    /// </summary>
    public Vector3 BacktempTs;

    public bool IsGotoRoom = false;

    public static bool IsInHoue = false;

    public bool IsBackRoom = false;

    /// <summary>
    /// True from the moment the trip starts until the sheep is back. It stops the tap branches in
    /// every state from restarting the trip.
    /// </summary>
    private bool _IsGoingRoom = false;

    /// <summary>
    /// Makes the slot choice, and any claim on FirstRoomIsEmpty, happen only once per trip.
    /// </summary>
    private bool IsSelectRoom = false;

    private TweenScale Ts;

    /// <summary>
    /// State to resume after a trip: 1 resumes Walk, and 0 resumes DownFoot. It is set to 0 when
    /// the tap came while the sheep was lying down or sleeping.
    /// </summary>
    private int StateNum = 1;

    private CamereaTest CmTs;

    private string[] SheepAudio = new string[] { "sheep_1","sheep_2","sheep_3"};

    /// <summary>
    /// Tap tween target scales. The x sign matches the facing, so the sprite does not flip while it
    /// grows.
    /// </summary>
    public Vector2 RightBigScal = new Vector2(1.2f, 1.2f);

    public Vector2 LeftBigScal = new Vector2(-1.2f, 1.2f);
    #endregion 

    void Start()
    {
        // Both targets start at Room, so the first trip steps in GotoRoom and BackToPos treat it
        // as the waypoint.
        GotempTs = Room.position;
        BacktempTs = Room.position;
        CowStarTs = transform.position;
        base.Start();
        // StartState runs after base.Start, so its AmState, timer and TimeSumlate replace any
        // values base.Start may set.
        StartState();
        IsInHoue = false;
        if(IsGraySheep)
        {
            // The override controller keeps the sheep's controller but plays Clip wherever
            // "SheepEatAnimation" is used.
            AnimatorOverrideController Op = new AnimatorOverrideController();
            Op.runtimeAnimatorController = _am.runtimeAnimatorController;
            Op["SheepEatAnimation"] = Clip;
            _am.runtimeAnimatorController = Op;
        }
        Ts = GetComponent<TweenScale>();
        Ts.duration = 0.2f;
        CmTs =UnityEngine.Object.FindObjectOfType<CamereaTest>();
    }


    private void FixedUpdate()
    {
        AniamActive();
    }


    /// <summary>
    /// Lying-down state. A call stands the sheep up ("Up") until 2.1 s, keeps the call going until
    /// 3.7 s, and then switches to Walk.
    /// </summary>
    protected override void DownFoot()
    {
        if (!IsDown)
        {
            _am.SetTrigger("Down");
            IsDown = true;
        }
        if (IsCall)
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
                    // The integer Random.Range excludes its upper bound, so this gives 1 to 5
                    // seconds of walking.
                    TimeSumlate = UnityEngine.Random.Range(1, 6);
                    IsDown = false;
                    AmState = AnimalState.Walk;
                }
            }
        }
        else if (IsGotoRoom && !_IsGoingRoom)
        {
            _am.SetBool("Down", false);
            // A tap here first stands the sheep up for 2.1 s. StateNum 0 makes BackToPos return it
            // to DownFoot after the trip.
            StateNum = 0;
            _am.SetBool("Walk", false);
            _am.SetBool("GotoRoom",true);
            _am.SetBool("Up", false);
            _am.SetBool("BackRoom",false);
            GotoRoomTimer += Time.fixedDeltaTime;
            if (GotoRoomTimer >= 2.1f)
            {
                _IsGoingRoom = true;
                timer = 0;
                IsDown = false;
                GotoRoomTimer = 0;
                _am.SetBool("GotoRoom", false);
                AmState = AnimalState.GotoRoom;
            }
        }
        else
        {
            // Without a call or tap, lying down lasts 2.1 s. Sleep then runs for 2 to 4 s
            // (Range(2, 5)).
            timer += Time.fixedDeltaTime;
            if (timer >= 2.1f)
            {
                _am.SetBool("Down",false);
                IsDown = false;
                TimeSumlate = UnityEngine.Random.Range(2, 5);
                timer = 0;
                AmState = AnimalState.Sleep;
            }     
        }
    }
   
    /// <summary>
    /// Handles both a normal nap and the rest in the shed, told apart by IsBackRoom. A call never
    /// wakes a sheep that is resting in the shed.
    /// </summary>
    protected override void Sleep()
    {
        _am.SetBool("Sleep", true);
        _am.SetBool("Walk", false);
        _am.SetBool("Eat", false);
        
        if (IsCall && !IsBackRoom)
        {
            _am.SetBool("Sleep", false);
            _am.SetBool("Up",true);
            CallTimeSumalute += Time.fixedDeltaTime;
            if(CallTimeSumalute >= 2.1f)
            {
                 _am.SetBool("Up", false);
                if(CallTimeSumalute>=3.7f)
                {
                    _am.SetBool("Call", false);
                    IsCall = false;
                    IsDown = false;
                    CallTimeSumalute = 0;
                    TimeSumlate = UnityEngine.Random.Range(1, 6);
                    AmState = AnimalState.Walk;
                }
            }
        }
        else if (IsGotoRoom && !_IsGoingRoom)
        {
            IsDown = false;
            _am.SetBool("Sleep", false);
           // As in DownFoot, StateNum 0 sends the sheep back to lying down once the trip is over.
           StateNum = 0;
            _am.SetBool("Up", true);
            GotoRoomTimer += Time.fixedDeltaTime;
            if (GotoRoomTimer >= 2.1f)
            {
                timer = 0;
                GotoRoomTimer = 0;
                _am.SetBool("GotoRoom", false);
                _am.SetBool("Up", false);
                _IsGoingRoom = true;
                AmState = AnimalState.GotoRoom;
            }
        }
        else if(IsBackRoom)
        {
            // In the shed, after TimeSumlate seconds (5 to 8, set by GoRoomDown) the sheep stands
            // for a further 2.1 s, counted by BackRoomTimer, before it walks back.
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {
                _am.SetBool("Sleep", false);
                _am.SetBool("Up",true);
                BackRoomTimer += Time.fixedDeltaTime;
                if (BackRoomTimer >= 2.1f)
                {
                    timer = 0;
                    GotoRoomTimer = 0;
                    _am.SetBool("Up", false);
                    _am.SetBool("BackRoom", false);
                    // Leaving the first slot frees it for the next sheep.
                    if (GotempTs == RoomFinally[0].position)
                    {
                        FirstRoomIsEmpty = true;
                    }
                    AmState = AnimalState.BackToPos;
                }
            }
        }
        else
        {
            // A normal nap ends by standing up and clearing IsGotoRoom. UpFoot moves to Walk
            // without changing TimeSumlate, so the 4 to 9 s set here becomes the walk length.
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {
                _am.SetBool("Sleep",false);
                TimeSumlate = UnityEngine.Random.Range(4, 10);
                timer = 0f;
                IsGotoRoom = false;
                AmState = AnimalState.UpFoot;
            }
        }

    }
   
    /// <summary>
    /// Paces along local x between LeftLimit and RightLimit. Once TimeSumlate has passed, the sheep
    /// eats, but only when SumalteDis finds grass close by; otherwise it keeps walking.
    /// </summary>
    protected override void Walk()
    {
        _am.SetBool("Walk", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Up", false);
        _am.SetBool("Eat", false);
        if(IsCall)
        {
            // A call while walking lasts only 1.6 s and does not change the state.
            CallTimeSumalute += Time.fixedDeltaTime;
            if(CallTimeSumalute>=1.6f)
            {
                _am.SetBool("Call", false);
                IsCall = false;
                CallTimeSumalute = 0;
            }
        }
        else if (IsGotoRoom && !_IsGoingRoom)
        {
            // A tap while walking starts the trip at once, with no stand-up delay. StateNum 1
            // resumes walking afterward.
            _IsGoingRoom = true;
            StateNum = 1;
            timer = 0;
            _am.SetBool("GotoRoom", false);
           _IsGoingRoom = true;
            AmState = AnimalState.GotoRoom; 
        }
        else
        {
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {

                bool IsDis = SumalteDis();

                if (IsDis)
                {
                    timer = 0.0f;
                    TimeSumlate = UnityEngine.Random.Range(4, 9);
                    AmState = AnimalState.Eat;
                }

            }
            // The limits are compared with localPosition, so they are in the parent's space.
            if (transform.localPosition.x <= LeftLimit)
            {
                dir = Vector3.right;
            }
            else if (transform.localPosition.x >= RightLimit)
            {
                dir = -Vector3.right;
            }

            if (dir == Vector3.right)
            {
                // Facing right uses an x scale of -1. SumalteDis and ClickEvent read this sign as
                // the facing.
                transform.localScale = new Vector3(-1, 1, 0);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
            transform.Translate(dir * Smooth * Time.deltaTime);
        }
    }
  
    /// <summary>
    /// Eating. A call here lasts 1.6 s and then forces Walk.
    /// </summary>
    protected override void Eat()
    {
        _am.SetBool("Eat", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Walk", false);
        _am.SetBool("Up", false);
        if (IsCall)
        {
            CallTimeSumalute += Time.fixedDeltaTime;
            if (CallTimeSumalute >= 1.6f)
            {
                _am.SetBool("Call", false);
                _am.SetBool("Eat", false);
                IsCall = false;
                CallTimeSumalute = 0;
                TimeSumlate = UnityEngine.Random.Range(1, 6);
                AmState = AnimalState.Walk;
            }
        }
        else if (IsGotoRoom && !_IsGoingRoom)
        {
            _IsGoingRoom = true;
            StateNum = 1;
            timer = 0;
            _am.SetBool("GotoRoom", false);
            AmState = AnimalState.GotoRoom;
        }
        else
        {
            timer += Time.fixedDeltaTime;
            if (timer >= TimeSumlate)
            {
                timer = 0.0f;
                // Range(0, 2) yields 0 or 1, so DownFoot and Walk are equally likely; Walk gets 1
                // to 5 s.
                int RandomNum = UnityEngine.Random.Range(0, 2);
                if (RandomNum == 0)
                {
                   
                    TimeSumlate = UnityEngine.Random.Range(5, 12);
                    AmState = AnimalState.DownFoot;
                }
                else
                {
                    
                    TimeSumlate = UnityEngine.Random.Range(1, 6);
                    AmState = AnimalState.Walk;
                }

            }
        }
    }

    /// <summary>
    /// Standing up. Without a tap, both the call branch and the plain 2.1 s timer lead to Walk.
    /// </summary>
    protected override void UpFoot()
    {
        _am.SetBool("Up", true);
        if (IsCall)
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
        else if (IsGotoRoom && !_IsGoingRoom)
        {
            _IsGoingRoom = true ;
            timer = 0;
            StateNum = 1;
            _am.SetBool("GotoRoom", false);
            _am.SetBool("Up", false);
            AmState = AnimalState.GotoRoom;
        }
        else
        {
            timer += Time.fixedDeltaTime;
            if (timer >= 2.1f)
            {
                _am.SetBool("Up", false);
                timer = 0f;
                AmState = AnimalState.Walk;
            }
        }
    }
    /// <summary>
    /// Sets HalfGalss only on grass renderers within distance of the sheep. GlassFull sets
    /// FullGlass on every renderer.
    /// </summary>
    public void GlassBeHalf()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            // Vector2.Distance drops z, so only the x and y positions count.
            float Dis = Vector2.Distance(gameObject.transform.position, GlassRenders[i].transform.position);
            if (Dis < distance)
            {
                GlassRenders[i].sprite = HalfGalss;
            }
        }
    }

    public void GlassFull()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            GlassRenders[i].sprite = FullGlass;
        }
    }
    /// <summary>
    /// Walks toward GotempTs on each step. While the sheep is right of Room.x, the target is Room
    /// itself, which it passes without stopping. Once at or left of Room.x, it picks a slot once:
    /// RoomFinally[0] if free (claiming it), otherwise RoomFinally[1]. Coming within 0.05 of a slot
    /// starts GoRoomDown.
    /// </summary>
    protected override void GotoRoom()
    {
        // IsCall is cleared on every step, so becoming visible again does not interrupt the trip.
        IsCall = false;
        _am.SetBool("Walk", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Eat", false);
        _am.SetBool("Call",false);
        IsBackRoom = false;

        if (gameObject.transform.position.x > Room.position.x)
        {
            GotempTs = Room.position;
        }
        else
        {
           
            // Only slot 0 is tracked, so every sheep that finds it claimed goes to RoomFinally[1].
            if (!IsSelectRoom)
            {
                if (FirstRoomIsEmpty)
                {
                    GotempTs = RoomFinally[0].position;
                    FirstRoomIsEmpty = false;
                }
                else
                {
                    GotempTs = RoomFinally[1].position;
                }
                IsSelectRoom = true;
            }
        }

        dir = GotempTs - transform.position;
        // A non-negative dir.x means the target is to the right, so the sheep faces right with an
        // x scale of -1.
        if (dir.x >= 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
            transform.localScale = Vector3.one;

        float dis = Vector3.Distance(GotempTs, transform.position);
        if(dis <= 0.05f)
        {
            if (GotempTs != Room.position)
            {
                GoRoomDown();
            }
            else
            {
                // At the Room waypoint the sheep keeps moving, so it crosses Room.x and switches
                // to a slot target.
                transform.Translate(dir.normalized * Smooth * Time.deltaTime);
            }
        }
        else
        {
            transform.Translate(dir.normalized * Smooth * Time.deltaTime);
        }
        
    }

    /// <summary>
    /// Lies down in the slot for 2.1 s. It then enters Sleep with IsBackRoom set and a 5 to 8 s
    /// rest (Range(5, 9)).
    /// </summary>
    void GoRoomDown()
    {
        if (!IsDown)
        {
            _am.SetTrigger("Down");
            IsDown = true;
        }
        timer += Time.fixedDeltaTime;
        if (timer >= 2.1f)
        {
            _am.SetBool("Down", false);
            IsDown = false;
            TimeSumlate = UnityEngine.Random.Range(5, 9);
            timer = 0;
            IsBackRoom = true;
            AmState = AnimalState.Sleep;
        }
    }

    /// <summary>
    /// Returns the sheep. If it is left of Room.x it first heads for Room, otherwise for CowStarTs.
    /// Only arrival within 0.05 of CowStarTs ends the trip: the flags are cleared, a 1 to 5 s timer
    /// is set, and Walk or DownFoot resumes according to StateNum.
    /// </summary>
    protected override void BackToPos()
    {
        IsGotoRoom = false;
        IsCall = false;
        _am.SetBool("Walk", true);
        _am.SetBool("Sleep", false);
        _am.SetBool("Call", false);
        _am.SetBool("Eat", false);
        if(Room.position.x > transform.position.x )
        {
            BacktempTs = Room.position;
        }
        else
        {
            BacktempTs = CowStarTs;
        }

        dir = BacktempTs - transform.position;
        Vector3 dir1 = Vector3.right;
        if (dir.x >= 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            dir1 = Vector3.right;
        }
        else
        {
            transform.localScale = Vector3.one;
            dir1 = -Vector3.right;
        }
        transform.Translate(dir.normalized * Smooth * Time.deltaTime);
        float dis = Vector3.Distance(BacktempTs, transform.position);
        if(dis <= 0.05f && BacktempTs != Room.position )
        {
            IsSelectRoom = false;
            IsBackRoom = false;
            timer = 0;
            TimeSumlate = UnityEngine.Random.Range(1, 6);
            // dir held the full offset to the target, but Walk compares it with Vector3.right, so
            // it is reset here to a unit axis that matches the facing.
            dir = dir1;
            BacktempTs = Room.position;
            _IsGoingRoom = false;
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


    /// <summary>
    /// Every tap plays the tween and a bleat. Only the first tap per trip sets IsGotoRoom and
    /// zeroes the stand-up timers.
    /// </summary>
    void OnClick()
    {
        ClickEvent();
        if (IsGotoRoom)
            return;
        IsGotoRoom = true;
        BackRoomTimer = 0;
        GotoRoomTimer = 0;
    }

    /// <summary>
    /// Returns true for the first grass renderer that is within AnimationDis and has the same x
    /// scale sign as the sheep, so the sheep only eats grass that faces its way.
    /// </summary>
    bool SumalteDis()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            float Dis = Vector2.Distance(gameObject.transform.position, GlassRenders[i].transform.position);
            if (Dis < AnimationDis && GlassRenders[i].transform.localScale.x == gameObject.transform.localScale.x)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the first state with equal odds. A sheep that starts in Walk eats after 1 to 5 s.
    /// </summary>
    void StartState()
    {
        timer = 0;
        int RandomStartState = UnityEngine.Random.Range(0, 2);
        if(RandomStartState == 0)
        {
            AmState = AnimalState.DownFoot;
            TimeSumlate = UnityEngine.Random.Range(4, 10);
        }
        else
        {
            AmState = AnimalState.Walk;
            TimeSumlate = UnityEngine.Random.Range(1, 6);
        }
    }

    void OnBecameVisible()
    {
        // The list check keeps each sheep in DontMoveGameObject only once; OnBecameInvisible
        // removes it.
        if(!CmTs.DontMoveGameObject.Contains(gameObject))
        {
            CmTs.DontMoveGameObject.Add(gameObject);
        }
        // The check stops a repeated OnBecameVisible from restarting a call that is already
        // running.
        if (!IsCall)
        {
            CallTimeSumalute = 0;
            _am.SetBool("Call", true);
            IsCall = true; 
        }
    }

    void OnBecameInvisible()
    {
        if(CmTs.DontMoveGameObject.Contains(gameObject))
        {
            CmTs.DontMoveGameObject.Remove(gameObject);
        }
    }

    void ClickEvent()
    {
        // A non-negative x scale means facing left (Vector3.one). Each branch tweens between
        // signed scales for its facing, so the sprite does not flip.
        if(transform.localScale.x >=0f)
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

        // Range(0, 3) picks one of the three SheepAudio names.
        App.MgrAudio.Play(SheepAudio[UnityEngine.Random.Range(0, 3)], false, 1, 1f);
        DriverAnimation._instance.BeHappy();
      
    }

    public void SheepCallAudio()
    {
        App.MgrAudio.MultPlay(SheepAudio[UnityEngine.Random.Range(0, 3)], 1, 1f);
    }
    
}
