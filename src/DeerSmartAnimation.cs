/*
 * Runs a deer sprite as a physics-step state machine of Walk, Eat and Jump, driven from
 * FixedUpdate through the inherited AniamActive. Coming into view schedules a jump that carries
 * the deer between MaxLeftBorder and MaxRightBorder until it leaves view. A coroutine then sets
 * Isgo, after which only a click starts a jump, and that jump ends after 0.8 s. A gray deer gets
 * its eat clip swapped at start, and the public methods one to six change the jump speed.
 */
using UnityEngine;
using System.Collections;

public class DeerSmartAnimation : AnimalAnimationParent
{
    public AnimationClip Clip;
    public bool IsGrayDeer;
    public float AnimationDis = 0.02f;
    public float distance = 0.1f;
    public Sprite HalfGalss;
    public Sprite FullGlass;
    public SpriteRenderer[] GlassRenders;

    /// <summary>
    /// False while a jump started on becoming visible runs; DeerJumpTimer sets it true, which
    /// enables click jumps.
    /// </summary>
    private bool Isgo = false;
    private Vector3 dir = -Vector3.right;
    private int times = 0;

    /// <summary>
    /// Set true by Walk whenever the deer is between LeftLimit and RightLimit; DeerWaitJump needs
    /// it to start a new jump and then clears it.
    /// </summary>
    private bool IsBack = true;
    public float MaxLeftBorder, MaxRightBorder;
    /// <summary>
    /// Jump speed in units per second; set by one to six.
    /// </summary>
    private int JumpSmooth = 10;
    private Vector2 RightBigScal = new Vector2(1.3f, 1.3f);
    private Vector2 LeftBigScal = new Vector2(-1.3f, 1.3f);

    private TweenScale Ts;
    private CamereaTest _cameraT;

    void Start()
    {
        base.Start();
        this._cameraT = FindObjectOfType<CamereaTest>();
        // Random.Range(1, 5) with ints gives 1–4 s before the first GlassRenders check.
        TimeSumlate = Random.Range(1, 5);
        timer = 0;
        if (IsGrayDeer)
        {
            // Replaces only the clip in the DeerEatAnimation slot with Clip; other states keep the
            // base controller's clips.
            AnimatorOverrideController overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = _am.runtimeAnimatorController;
            overrideController["DeerEatAnimation"] = Clip;
            _am.runtimeAnimatorController = overrideController;
        }

        Ts = GetComponent<TweenScale>();
        Ts.duration = 0.2f;
    }
    void FixedUpdate()
    {
        AniamActive();
    }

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
    public void GlassFull()
    {
        for (int i = 0; i < GlassRenders.Length; i++)
        {
            GlassRenders[i].sprite = FullGlass;
        }
    }

    /// <summary>
    /// True only for a GlassRenders sprite within AnimationDis whose x scale exactly matches the
    /// deer's.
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
    protected override void Walk()
    {
        _am.SetBool("Walk", true);
        _am.SetBool("Eat", false);
        _am.SetBool("Jump", false);
        timer += Time.fixedDeltaTime;
        if (timer >= TimeSumlate) 
        {
            bool canEat = SumalteDis();
            if (canEat)
            {
                timer = 0;
                _am.SetBool("Walk", false);
                TimeSumlate = Random.Range(3, 8);
                AmState = AnimalState.Eat;
            }          
        }

        // Facing changes only at a limit, so a heading set by Eat is kept until the deer reaches
        // one.
        if (transform.localPosition.x <= LeftLimit)
        {
            transform.localScale = new Vector3(-1, 1);
            dir = Vector3.right;
        }
        else if (transform.localPosition.x >= RightLimit)
        {
            transform.localScale = Vector3.one;
            dir = -Vector3.right;
        }
        else 
        { 
            IsBack = true;
        }
        transform.Translate(dir * Smooth * Time.deltaTime);

    }

    protected override void Eat()
    {
        _am.SetBool("Walk", false);
        _am.SetBool("Eat", true);
        _am.SetBool("Jump", false);
        timer += Time.fixedDeltaTime;
        if (timer >= TimeSumlate)
        {
            timer = 0;
            _am.SetBool("Eat", false);
            // Random facing for the next walk; Vector2.right widens to a Vector3 with z 0.
            int index = Random.Range(0, 2);
            if (index > 0)
            {
                transform.localScale = new Vector3(-1, 1);
                dir = Vector2.right;
            }
            else
            {
                transform.localScale = Vector3.one;
                dir = -Vector2.right;
            }
            TimeSumlate = Random.Range(1, 5);
            AmState = AnimalState.Walk;
        }
    }

    protected override void Jump()
    {       
        _am.SetBool("Walk", false);
        _am.SetBool("Eat", false);
        _am.SetBool("Jump", true);
        // In this mode timer drops to 0 each time it passes 0.8 s, so the jump never ends by
        // itself; only DeerJumpTimer moves the deer out of it.
        if (!Isgo)
        {
            // JumpSpeedChange adds one step to timer and returns it, so calling it is what
            // advances the timer.
            if (JumpSpeedChange() >= 0.8f)
            {
                timer = 0;
            }
            if (transform.localPosition.x <= MaxLeftBorder || transform.localPosition.x >= MaxRightBorder)
            {
                // Heads inward from the border it passed, so a slowed step back keeps its way.
                dir = transform.localPosition.x <= MaxLeftBorder ? Vector3.right : -Vector3.right;
                if (dir == Vector3.right)
                {
                    transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    transform.localScale = Vector3.one;
                }
            }

            // At JumpSmooth 10 and a 0.02 s step the deer moves 0.2 units per step.
            transform.Translate(dir * JumpSmooth * Time.fixedDeltaTime);
        }
        else
        {
            // After a click TimeSumlate is 0.8, so the jump lasts 0.8 s, 40 steps at a 0.02 s
            // step.
            if (JumpSpeedChange() >= TimeSumlate)
            {
                timer = 0;
                _am.SetBool("Jump", false);
                AmState = AnimalState.Walk;
            }
            transform.Translate(dir * JumpSmooth * Time.fixedDeltaTime);

        }
    }

    void OnBecameVisible()
    {
        if (!_cameraT.DontMoveGameObject.Contains(gameObject))
        {
            _cameraT.DontMoveGameObject.Add(gameObject);
        }
        // The float overload picks a delay from 0.5 to 1 s before DeerWaitJump.
        Invoke("DeerWaitJump", Random.Range(0.5f, 1));
        if (IsBack) 
        {
            Isgo = false;
        }
    }
    private void DeerWaitJump()
    {
        if (IsBack) 
        { 
             AmState = AnimalState.Jump;
            IsBack = false;
        }
    }

    void OnBecameInvisible()
    {
        if (_cameraT.DontMoveGameObject.Contains(gameObject))
        {
            _cameraT.DontMoveGameObject.Remove(gameObject);
        }
        // The 0.5 s countdown starts only if the deer left view during a visible-triggered jump.
        if (!Isgo && AmState == AnimalState.Jump) 
        {
            StartCoroutine(DeerJumpTimer());
        }
    }
    IEnumerator DeerJumpTimer()
    {
        yield return new WaitForSeconds(0.5f);
        Isgo = true;
        AmState = AnimalState.Walk;
    }

    void OnClick()
    {  
        ClickEvent();
        // The tween plays on every click, but the jump waits until Isgo is set.
        if (!Isgo)
        {
            return;
        }
       times ++;
       timer = 0;
       TimeSumlate = 0.8f;
       AmState = AnimalState.Jump;
        DriverAnimation._instance.BeHappy();
    }

    private void ClickEvent()
    {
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
        DriverAnimation._instance.BeHappy();
    }

    private float JumpSpeedChange()
    {
        timer += Time.fixedDeltaTime;
        return timer;
    }

    /// <summary>
    /// The sound plays only while the deer is in the camera's DontMoveGameObject list, which
    /// OnBecameVisible adds to and OnBecameInvisible removes from.
    /// </summary>
    public void one()
    {
        if (_cameraT.DontMoveGameObject.Contains(gameObject))
        {
            App.MgrAudio.MultPlay("deer_run_away", 0.35f, 1f);
        }

        JumpSmooth = 4;
    }
    /// <summary>
    /// Speeds set by two to six are 4, 4, 6, 9 and 10.
    /// </summary>
    public void two()
    {
        JumpSmooth = 4;
    }
    public void three()
    {
        JumpSmooth = 4;
    }
    public void four()
    {
        JumpSmooth = 6;
    }
    public void five()
    {
        JumpSmooth = 9;
    }
    public void six()
    {
        JumpSmooth = 10;
    }
}
