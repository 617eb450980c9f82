/*
 * Drives a two-wheeled 2D vehicle from touch input. OnFingerDown splits the screen at a point and
 * turns the side that was touched into a CarState. The split point is the car's own screen x when
 * IsBeLeft is set, and the screen centre otherwise. FixedUpdate then runs CarMove, which turns the
 * current state into wheel torque, wheel locking or velocity changes. Two trigger objects report
 * whether each wheel touches ground, and those flags gate the brake effect and the landing sounds.
 * carstate is public and other scripts read it, and the static _instance points at the last car to
 * wake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class CarController : CarControllerParent
{

    #region Fields  
    public float UpForce = 100; //向上加的拉力
    public float MaxForce = 50;
    /// <summary>
    /// Each move method recomputes this at its start, so only the latest value matters.
    /// </summary>
    private float WheelForce = 10;
    public bool CanLeftMove= true;
    /// <summary>
    /// Set in Awake, so a car that wakes later replaces the reference.
    /// </summary>
    public static CarController _instance;
    public CarState carstate;
    public bool IsBeLeft;
    /// <summary>
    /// Filled in Start from the CircleCollider2D of the first two wheels. The torque loops index it
    /// by wheel index, so they expect exactly two wheels.
    /// </summary>
    private float[] WheelsRadiu = new float[2];
    private GameObject BigWheelTrigger;
    private GameObject SmallTrigger;
    /// <summary>
    /// Ground flags for the big wheel and the small wheel: set true on every trigger stay and false
    /// on exit.
    /// </summary>
    private bool BeWheelIsOnGround;
    private bool BhWheelIsOnGround;
    public float speed;
    public float velocity;
    public float MaxSpeed;
    /// <summary>
    /// True while the car is inside a DownSoil trigger; LeftMove applies no torque then.
    /// </summary>
    private bool IsDownSoil;
    /// <summary>
    /// 向右拖动显示出来的车
    /// </summary>
    public GameObject[] RightDragCars;
    /// <summary>
    /// 向左拖动显示出来的车
    /// </summary>
	public GameObject[] LeftDragCars;
    /// <summary>
    /// 检测拖动是否成功(是否达到最大值)
    /// </summary>
    public bool ISExCar;
    #endregion 
    #region Unity methods
    private void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// Counts hits that land while both wheels are off the ground. The squash sound plays on the
    /// third such hit and every one after it.
    /// </summary>
    int LandingHitCount;
    /// <summary>
    /// Set when the speed-up sound plays and cleared 0.7 s later by AddSpeedAudio, so the sound
    /// repeats at most once per 0.7 s.
    /// </summary>
    bool AddSpeedAudioPlayed;
    void Start()
    {
        if (ISExCar == true)
        {
            // Schedules the speed-up clip at 0.2 s and the looping tractor clip at 0.32 s.
            App.MgrTool.YieldMethod(0.2f, () =>{
                App.MgrAudio.Play("tractor_speed_up", false , 1, 1);
            });
            App.MgrTool.YieldMethod(0.32f, () => {
                App.MgrAudio.Play("tractor_loop", true, 1, 1);
            });
        }
  
        // Both trigger objects are looked up by name. If either is missing, no ground tracking is
        // wired, both flags stay false and the brake effect never shows.
        BigWheelTrigger =GameObject.Find("BigWheelTrigger");
        SmallTrigger = GameObject.Find("SmallWheelTrigger");
        if (BigWheelTrigger != null && SmallTrigger!=null)
        {
            Collider2DEvent.Get(BigWheelTrigger).Event_TriggerStay2D += (go, other) =>
            {
                BeWheelIsOnGround = true;
            };
            Collider2DEvent.Get(BigWheelTrigger).Event_TriggerExit2D += (go, other) =>
            {
                BeWheelIsOnGround = false;
            };
            Collider2DEvent.Get(SmallTrigger).Event_TriggerStay2D += (go, other) =>
            {
                BhWheelIsOnGround = true;
            };
            Collider2DEvent.Get(SmallTrigger).Event_TriggerExit2D += (go, other) =>
            {
                BhWheelIsOnGround = false;
            };
            Collider2DEvent.Get(BigWheelTrigger).Event_TriggerEnter2D += (go, other) =>
            {
                // Hitting ToonStone plays the squash sound on every big-wheel entry, whatever the
                // landing count.
                if (other.name == "ToonStone")
                {
                    App.MgrAudio.MultPlay("cartoon_squash_hit", 0.35f, 1);
                }
                // Objects on layer 9 never count as landings.
                if (BeWheelIsOnGround == false && BhWheelIsOnGround == false && other.gameObject.layer != 9)
                {
                    LandingHitCount++;
                    if (LandingHitCount >= 3)
                    {
                        App.MgrAudio.Play("cartoon_squash_hit", 0.35f);
                    }

                }
            };
            Collider2DEvent.Get(SmallTrigger).Event_TriggerEnter2D += (go, other) =>
            {
                if (other.gameObject.layer != 9 && BeWheelIsOnGround == false && BhWheelIsOnGround == false)
                {
                    LandingHitCount++;
                    if (LandingHitCount >= 3)
                    {
                        App.MgrAudio.Play("cartoon_squash_hit", 0.35f);
                    }
                }

            };
        }
     
        // The marker's localPosition is assigned as the body's centre of mass.
        CarBody.centerOfMass = Masscenter.localPosition;
        for (int i = 0; i < 2; i++)
        {
            WheelsRadiu[i] = Wheels[i].GetComponent<CircleCollider2D>().radius;
        }
    }
    private void FixedUpdate()
    {

        CarMove();
    }
    #endregion Unity mthods
    #region car control methods
    void OnFingerDown(FingerEvent fingerGesture)
    {
        // Touches are ignored while the car is stopped or growing seeds.
        if (carstate == CarState.LoseControl || carstate == CarState.GrowSeed)
        {
            return;
        }
         GameObject go = UICamera.currentObject;
        // Touches on objects tagged AirFan, UnderGroundTool or Animal, or on the object named
        // Home, do not steer the car.
        if (go != null && (go.CompareTag("AirFan") || go.CompareTag("UnderGroundTool")|| go.CompareTag("Animal") || go.name== "Home") )
        {
            return;
        }
        float LeftOrRightScreenPos;
        if (IsBeLeft == true)
        {
            LeftOrRightScreenPos = CarPosToScreenPos();
        }
        else
        {
            LeftOrRightScreenPos = Screen.width * 0.5f;
        }

        // A touch exactly on the split point matches neither branch and changes nothing.
        if (fingerGesture.Position.x < LeftOrRightScreenPos)
        {
            if (CanLeftMove==false)
            {
                return;
            }
            if (carstate == CarState.RightMove || carstate == CarState.Normal || carstate == CarState.Init)
            {
                // Touching the left side while rolling right faster than 1 brakes instead of
                // reversing. DrafCar locks the wheels in CarMove, and the right drag cars appear
                // only when both wheels are grounded. For example, a velocity.x of 3 gives
                // DrafCar, while 0.5 falls through to LeftMove.
                if(CarBody.velocity.x>1)
                {
                    carstate = CarState.DrafCar;
                    if (BeWheelIsOnGround == true && BhWheelIsOnGround == true)
                    {
                        App.MgrAudio.MultPlay("tractor_air_brakes", 1, 1);
                        DragSHow(true, true);
                    }
                    return;
                } 
            }
            if (AddSpeedAudioPlayed == false)
            {
                App.MgrAudio.MultPlay("tractor_speed_up", 1, 1.25f);
                AddSpeedAudioPlayed = true;
                StartCoroutine(AddSpeedAudio());
            }
            // Both drag-car sets are hidden, which clears any brake effect.
            carstate = CarState.LeftMove;
            DragSHow(false, true);
            DragSHow(false, false);
        }
        if (fingerGesture.Position.x > LeftOrRightScreenPos)
        {
          
            if (carstate == CarState.LeftMove || carstate == CarState.RightMove || carstate == CarState.Normal || carstate == CarState.Init)
            {
              // Rolling left faster than 1 in LeftMove, RightMove, Normal or Init brakes and shows
              // the left drag cars instead of driving right.
              if(CarBody.velocity.x < -1)
                {
                    carstate = CarState.DrafCar;
                    if (BeWheelIsOnGround == true && BhWheelIsOnGround == true)
                    {
                        App.MgrAudio.MultPlay("tractor_air_brakes", 1, 1);
                        DragSHow(true, false);
                    }
                    return;
                }  
            }
            if (AddSpeedAudioPlayed == false)
            {
                App.MgrAudio.MultPlay("tractor_speed_up", 1, 1.25f);
                AddSpeedAudioPlayed = true;
                StartCoroutine(AddSpeedAudio());
            }
            carstate = CarState.RightMove;
            DragSHow(false, false);
            DragSHow(false, true);
        }
    }
    void OnFingerUp(FingerEvent fingerGesture)
    {
        // Releasing the finger returns the car to Normal coasting except in these states, so a
        // brake (DrafCar) stays locked after the finger lifts.
        if (carstate == CarState.DrafCar || carstate == CarState.Jump || carstate == CarState.GrowSeed || carstate== CarState.LoseControl || carstate == CarState.Init)
        {
            return;
        }
        carstate = CarState.Normal;
    }
    /// <summary>
    /// 小车控制方式
    /// </summary>
    void CarMove()
    {
        // States with no case here, such as LoseControl, Jump and Init, apply nothing; the car
        // then moves only under physics.
        switch (carstate)
        {
            case CarState.Idel:
                break;
            case CarState.Normal:
                NormalMove();
                break;
            case CarState.LeftMove:
                 LeftMove();//往左边走带动一下小车
                break;
            case CarState.RightMove:
                RightMove();
                break;
            case CarState.DrafCar:
                DragCar(true);
                break;
            case CarState.AutoMove:
                AutoMove();
                break;
            case CarState.GrowSeed:
                CarGrowSeedState();
                break;
        }
        // The tilt check runs on every fixed step, in every state.
        CarAngelTest();
    }
    void CarAngelTest()
    {
        // localEulerAngles.z runs from 0 to 360, and values above 180 are mapped to negative. So
        // 330 becomes -30, which is below -25 and scares the driver; BeScare is called again on
        // every step the tilt lasts.
        float Z_angel = transform.localEulerAngles.z;
        if (Z_angel > 180)
        {
            Z_angel -= 360;
        }
        if (Z_angel <-25)
        {
            DriverAnimation._instance.BeScare();
        }
    }
    void AutoMove()
    {
        WheelForce = MaxForce;
        if (CarBody.velocity.x > MaxSpeed)
        {
            return;
        }
        // Above 5 the force drops to a fifth, so a MaxForce of 50 becomes 10; above MaxSpeed no
        // torque is added at all.
        if (CarBody.velocity.x > 5)
        {
            WheelForce = MaxForce / 5;
        }
        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].fixedAngle = false;
            Wheels[i].angularDrag = 20;
            // Negative torque turns the wheels clockwise, which rolls the car right. For example,
            // WheelForce 10 with radius 0.5 gives a torque of -200.
            Wheels[i].AddTorque(-WheelForce / WheelsRadiu[i] * 10);
        }
    }
    
    IEnumerator AddSpeedAudio()
    {
        yield return new WaitForSeconds(0.7f);
        AddSpeedAudioPlayed = false;
    }
    void RightMove()
    {
        // Full force applies below 5. Force is halved above 5, or whenever MaxSpeed is 3 or less,
        // and no torque is added once velocity.x reaches MaxSpeed. With a MaxForce of 50 and
        // radius 0.5, the torque is -1000 at full force and -500 at half.
        WheelForce = MaxForce;
        if (CarBody.velocity.x >= MaxSpeed)
        {
           return;
        }
        if (CarBody.velocity.x > 5)
        {
            WheelForce = MaxForce / 2;
           
        }
      
        if (MaxSpeed <= 3)
        {
            WheelForce = MaxForce / 2;
           
        }
        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].fixedAngle = false;
            Wheels[i].angularDrag = 10;
            Wheels[i].AddTorque(-WheelForce/WheelsRadiu[i] * 10);
        }
    }
    /// <summary>
    /// 左移
    /// </summary>
    void LeftMove()
    {
        if (IsDownSoil == true)//从低谷里加速很慢
        {
            return;
        }
        // Mirrors RightMove using positive (leftward) torque. Near the left border (IsBeLeft) the
        // force drops to a quarter while the body is pushed right.
        WheelForce = MaxForce;
        if (CarBody.velocity.x <= - MaxSpeed )
        {
            return;
        }
        if (CarBody.velocity.x < -5)
        {
            WheelForce = MaxForce / 2;
        }
        if (MaxSpeed <= 3)
        {
            WheelForce = MaxForce / 2;
        }
        if (IsBeLeft == true)
        {
            WheelForce = MaxForce / 4;
            CarLeftBorderMove();//将小车往右拖动
        }

        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].fixedAngle = false;
            Wheels[i].angularDrag = 10;
            Wheels[i].AddTorque(WheelForce / WheelsRadiu[i] * 10);
        }
    }
    /// <summary>
    /// 车体拖动
    /// </summary>
    public void DragCar(bool fix = true)
    {
        for (int i = 0; i < Wheels.Length; i++)
        {
            // Setting fixedAngle to true stops the wheels rotating; CarMove calls this with true
            // on every step in DrafCar.
            Wheels[i].fixedAngle = fix;
        }
    }
    void NormalMove()
    {
        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].fixedAngle = false;
            // High angular drag slows the freed wheels. Once speed is below 1 in either direction
            // the state becomes Idel, which applies nothing further.
            Wheels[i].angularDrag = 30;
        }
        if (Mathf.Abs(CarBody.velocity.x) < 1)
        {
            carstate = CarState.Idel;
        }
        
    }
    //到达左边临界点时将小车往右拉
    void CarLeftBorderMove()
    {
        // With a fixedDeltaTime of 0.02, this adds 0.4 per step below -4 and 0.2 per step between
        // -4 and -2; nothing is added at -2 or above.
        if (CarBody.velocity.x < -4)
        {
            CarBody.velocity += new Vector2(20 * Time.fixedDeltaTime, 0);
        }
        else if (CarBody.velocity.x < -2)
        {
            CarBody.velocity += new Vector2(10 * Time.fixedDeltaTime, 0);
        }
    }
    //小车种子错位
    void CarGrowSeedState()
    {
        // Runs on every fixed step, zeroing the body's velocity and keeping the wheels locked,
        // which pins the car in place.
        CarBody.velocity = Vector2.zero;
        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].fixedAngle = true;
        }
    }

    /// <summary>
    /// 车尾到车的左边距离
    /// </summary>
    float CarPosToScreenPos()
    {
        // Screen-space x of the car's transform, used as the left/right split when IsBeLeft is
        // set.
        return Camera.main.WorldToScreenPoint(this.transform.position).x;
    }
    #endregion
    private void OnTriggerEnter2D(Collider2D other)
    {
        // DownSoil triggers mark the car as in a dip until it leaves.
        if(other.tag== "DownSoil")//低谷检测
        {
            IsDownSoil = true;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "DownSoil")//低谷检测
        {
            IsDownSoil = false;
        }
    }
    /// <summary>
    /// 下车
    /// </summary>
    public void CarStop()
    {
        // OnFingerDown ignores LoseControl, OnFingerUp keeps it and CarMove has no case for it, so
        // the car stays stopped until other code sets another state.
        carstate = CarState.LoseControl;
        CarBody.velocity = Vector2.zero;
        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].fixedAngle = true;
        }
    }

    /// <summary>
    /// 拖动的车显隐
    /// </summary>
    /// <param name="Show"></param>
    /// <param name="IsRight"></param>
    void DragSHow(bool Show=true, bool  IsRight = true)
    {
        // IsRight picks RightDragCars, otherwise LeftDragCars; only the chosen set is changed.
        if (IsRight == true)
        {
            for (int i = 0; i < RightDragCars.Length; i++)
            {
                RightDragCars[i].SetActive(Show);
            }
        }
        else
        {
            for (int i = 0; i < LeftDragCars.Length; i++)
            {
                LeftDragCars[i].SetActive(Show);
            }
        }
    }
}
