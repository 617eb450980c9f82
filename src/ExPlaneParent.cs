/*
 * Base class for the plane controllers: it holds the shared animator, state, particles and
 * steering angle, and PlaneMove routes each call to the virtual handler for planeState. Finger
 * down starts takeoff from idle, and finger up resets the angle and returns low or high flight to
 * middle flight. The two helpers turn a screen touch into a pitch target relative to the plane's
 * on-screen position. Awake stores the most recently awakened instance in _instance.
 */
using UnityEngine;

public class ExPlaneParent : MonoBehaviour {

	//单例
	public static ExPlaneParent _instance;

	public enum ControlPlaneCameraState
	{
		Uping,
		Normal,
		addSpeed,
		Loading,
		Stop
	}

	//飞机对象
	public Animator Am;
	//飞机状态
	public ExPlaneState planeState;
	//粒子特效
	public ParticleSystem PSt;
	//粒子颜色
	public Color PtColor;

	//控制相机状态
	public ControlPlaneCameraState planeCamrea = ControlPlaneCameraState.Normal;
	//飞机控制角度
	public float Angle;
	//飞机中心位置X坐标
	public float CenterPosx;
	//飞机旋转角度
	private float angle;
	//左右轮离开地面最远点
	private float MaxRecore;
	//减速状态
	public bool IsReduce;

	protected void Awake ()
	{
		_instance = this;

	}
	//飞机移动
	protected void PlaneMove()
	{

		// States with no case, such as Stop or WatchPaste, fall to default and apply no motion.
		switch (planeState) {
		case ExPlaneState.PlaneIdel:
			break;
		case ExPlaneState.Uping:
			PlaneUping ();
			break;
		case ExPlaneState.LowFly:
			PlaneLowFly ();
			break;
		case ExPlaneState.MiddleFly:
			PlaneMiddleFly ();
			break;
		case ExPlaneState.HighFly:
			PlaneHighFly ();
			break;
		case ExPlaneState.Landing:
			PlaneLoading ();
			break;
		case ExPlaneState.controller:
			ControllerFly ();
			break;
		default:
			break;
		}


	}
	protected void PlaneIdel ()
	{

	}
	protected virtual void PlaneUping()
	{}
	protected virtual void PlaneLowFly()
	{}
	protected virtual void PlaneHighFly()
	{}
	protected virtual void PlaneLoading()
	{}
	protected virtual void PlaneMiddleFly()
	{}
	protected virtual void ControllerFly()
	{}

	//按下修改飞机状态
	public void OnFingerDown(FingerEvent finger)
	{
		//飞机尾部粒子颜色修改
		PSt.startColor = PtColor;
		//若飞机的状态正在上扬、降落或者飞机走完时跳出方法
		if (this.planeState == ExPlaneState.Uping||planeState == ExPlaneState.Landing
			||planeState == ExPlaneState.WatchPaste) {
			// The trail colour is already set before this early return.
			return;
		}
		//若此时飞机状态为空模式开启启动键
		if (this.planeState == ExPlaneState.PlaneIdel) {

			//飞机刚体设置为动力学
			this.GetComponent<Rigidbody2D>().isKinematic = false;
			//设置飞机状态为启动
			this.planeState = ExPlaneState.Uping;
		}
	}
	//抬起修改飞机状态
	public void OnFingerUp()
	{
		//飞行角度为0
		this.Angle = 0;
		//飞机粒子颜色修改
		PSt.startColor = Color.white;
		//若飞机状态为低飞或者高飞，状态修改为中飞状态
		if (this.planeState == ExPlaneState.LowFly || this.planeState == ExPlaneState.HighFly) {
			this.planeState = ExPlaneState.MiddleFly;
		}
	}
	//角度计算方法
	public float AngleSumlate(Vector2 fingerpos)
	{	float TempX = this.CenterPosx;

		//获得并转换飞机在世界坐标系的位置并世界坐标系的标准重置为屏幕坐标系标准
		Vector2 tempvector = Camera.main.WorldToScreenPoint (transform.position - new Vector3(0,0,Camera.main.transform.position.z));
		
		Vector3 tempscreenpoint = new Vector3(fingerpos.x,fingerpos.y);
		tempscreenpoint -= new Vector3(0,0,Camera.main.transform.position.z);
		
		
		// The threshold moves right, halfway between CenterPosx and the plane's screen x, whenever
		// the plane passes both it and MaxRecore. For example, CenterPosx 400 and plane x 600 give
		// 500.
		if (TempX < tempvector.x && MaxRecore < tempvector.x) {
			
			TempX = (tempvector.x + this.CenterPosx) / 2;
			
			if (TempX < this.CenterPosx) {
				TempX = this.CenterPosx;
			}
			
			MaxRecore = tempvector.x;
			
			
		}
		
		angle = 0;

		if (fingerpos.x > TempX) {
			
			
			// Vector2.Angle is unsigned, 0 to 180. The sign comes from whether the finger is below
			// the plane, and the result is clamped to ±90.
			angle = Vector2.Angle(fingerpos - tempvector,Vector2.right);
			
			if (fingerpos.y < tempvector.y) {
				angle = -angle;
				
				if (angle <= -90) {
					angle = -90;
				}
				
			}else{
				
				if (angle >= 90) {
					angle = 90;
				}
			}
			
		}else{
			angle = 0;
		}

		return angle;
		
		
	}
	public float newAngleSumlate(Vector2 fingerpos)
	{
		
		float angle = 0;
		//获得并转换飞机在世界坐标系的位置并世界坐标系的标准重置为屏幕坐标系标准
		Vector2 tempvector = Camera.main.WorldToScreenPoint (transform.position - new Vector3(0,0,Camera.main.transform.position.z));
		
		
		//求出手指的x轴距离飞机的x轴位置（左负右正）
		float tempx = fingerpos.x - tempvector.x;

		//负的时候减速
		if (tempx < 0) {
			// Read by ForceSumalte to choose braking values.
			IsReduce = true;
		}else
		{
			IsReduce = false;
		}

		//重新赋值位置（重新定义一个x轴坐标，此坐标永远在飞机的右方）
		fingerpos = new Vector2(tempvector.x + Mathf.Abs(tempx),fingerpos.y);
		
		angle = Vector2.Angle(fingerpos - tempvector,Vector2.right);
		
		if (fingerpos.y < tempvector.y) {
			angle = -angle;
			
			if (angle <= -90) {
				angle = -90;
			}
			
		}else{
			
			if (angle >= 90) {
				angle = 90;
			}
		}
		
		return angle;
		
		
	}





}
