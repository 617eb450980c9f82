using UnityEngine;

/// <summary>
/// Base of the cow, sheep and deer: holds the Animator and the state, and AniamActive runs the
/// handler of the current state each FixedUpdate, as ExPlaneParent.PlaneMove does for the plane.
/// </summary>
public class AnimalAnimationParent : MonoBehaviour
{
    protected Animator _am;
    public AnimalState AmState;
    protected float timer;
    protected float TimeSumlate;
    //来回走动的范围
    public float LeftLimit;
    public float RightLimit;
    //移动速度
    public float Smooth = 1;

    protected void Start()
    {
        _am = GetComponent<Animator>();
    }

    //动画状态切换
    protected void AniamActive()
    {
        switch (AmState)
        {
            case AnimalState.DownFoot:
                DownFoot();
                break;
            case AnimalState.Sleep:
                Sleep();
                break;
            case AnimalState.Walk:
                Walk();
                break;
            case AnimalState.Eat:
                Eat();
                break;
            case AnimalState.UpFoot:
                UpFoot();
                break;
            case AnimalState.GotoRoom:
                GotoRoom();
                break;
            case AnimalState.BackToPos:
                BackToPos();
                break;
            case AnimalState.Jump:
                Jump();
                break;
            default:
                break;
        }
    }

    protected virtual void DownFoot()
    { }
    protected virtual void Sleep()
    { }
    protected virtual void Walk()
    { }
    protected virtual void Eat()
    { }
    protected virtual void UpFoot()
    { }
    protected virtual void GotoRoom()
    { }
    protected virtual void BackToPos()
    { }
    protected virtual void Jump()
    { }
}
