/*
 * Flies a 2D plane through a state machine: FixedUpdate calls the parent's PlaneMove, which
 * dispatches on planeState to one of the overrides here. Takeoff pushes the body and ramps the
 * animator speed until horizontal velocity passes 7 and 8, then hands over to the controller
 * state. ControllerFly turns the touch angle into rotation and thrust, and falls back to AutoMove
 * or HightAutoMove when there is no usable input. Overlap with layer 11 sets IsDanger, which
 * switches several methods from sinking to climbing. A "PlaneLoading" trigger stores the landing
 * point and enters Landing, where DownAutoMove steers the descent and starts the victory
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class ExPlane : ExPlaneParent
{
	/// <summary>
	/// WheelsTs and WheelsTr are walked with the same index up to WheelsTs.Length, so WheelsTr
	/// needs at least as many entries.
	/// </summary>
	public Collider2D[] WheelColliders;
	public TweenPosition[] WheelsTs;
	public TweenRotation[] WheelsTr;

	/// <summary>
	/// Set once the wheel tweens and trail have started on takeoff, so they start only once. A
	/// touch during takeoff gives control only after it is set.
	/// </summary>
	private bool _TsIsplay;

	/// <summary>
	/// These three points are looked up by scene object name in Start. Forces applied at them also
	/// turn the body.
	/// </summary>
	private Transform EnginePos;
	private Transform UpPos;
	private Transform DownPos;
	private Rigidbody2D Rg;

	//点火值变化
	float AddSpeedNormal;
	/// <summary>
	/// ForceSumalte copies either the Normal or the Reduce pair into AddSpeedForce and
	/// AutoSpeedNormal. The Normal values are snapshots taken in Start, before either field is
	/// overwritten.
	/// </summary>
	float AddSpeedReduce;
	float AutoAddSpeedForceNormal;
	float AutoAddSpeedForceReduce;

	public Transform Masscenter;

	/// <summary>
	/// Set while overlapping any layer-11 trigger (enter and stay) and cleared on exit.
	/// </summary>
	public bool IsDanger;
	bool IsDown;
	/// <summary>
	/// Set by UpMove. In ControllerFly a positive steering angle clears it, which routes the next
	/// input through the low-fly branch or the ceiling check.
	/// </summary>
	bool IsLowFly;

	CircleCollider2D CircleColider;

	/// <summary>
	/// Accumulates only while within 8 units horizontally of the landing point, and is never reset
	/// here.
	/// </summary>
	float timer;

	/// <summary>
	/// Guards the victory sequence so the coroutine and the Stop state are triggered once.
	/// </summary>
	private bool IsVictory;

	//降落点坐标
	Transform EndTs;

	//降落点的最大距离
	public float MaxDownDis;

	public float Speed = 25f;
	public float UpForce = 20f;
	public float DownForce = 5f;
	public float AddSpeedForce = 20f;
	/// <summary>
	/// Overwritten in Start by the camera's value, so the inspector value has no effect at runtime.
	/// </summary>
	public float MaxHight = 30f;
	public float AutoSpeedNormal = 35f;
	/// <summary>
	/// The last corrective pitch force. AutoMove and HightAutoMove reapply it while the pitch is
	/// inside their dead band.
	/// </summary>
	float Force = 2f;
	bool CanDown = true;
	public float RotateSmooth = 2f;
	/// <summary>
	/// Replaced by LoadSumlate when the landing trigger is entered. PlaneMiddleFly sets it to 50 on
	/// a lower-half touch.
	/// </summary>
	float MoveDownForce = 40f;
	public float DongTaiDownForce = 40f;
	public float DongTaiUpForce = 40f;

	/// <summary>
	/// Selects which SceneData land-state field VictoryAnimation marks. Only 1 to 4 are handled.
	/// </summary>
	int SceneId = 1;


	void Start () {

		// The animator starts stopped, and PlaneUping ramps it from zero.
		Am.speed = 0;
		

		// These snapshots must be taken before ForceSumalte first runs, because it overwrites
		// AutoSpeedNormal and AddSpeedForce.
		AutoAddSpeedForceNormal = AutoSpeedNormal;
		AutoAddSpeedForceReduce = 0;

		AddSpeedNormal = AddSpeedForce;
		AddSpeedReduce = -10;
		
		EnginePos = GameObject.Find("EnginePos").transform;
		UpPos = GameObject.Find("UpPos").transform;
		DownPos = GameObject.Find("DownPos").transform;

		Rg=GetComponent<Rigidbody2D>();
		Rg.centerOfMass = Masscenter.localPosition;

		CircleColider = GetComponent<CircleCollider2D>();

		SceneId = Camera.main.GetComponent<CamereaTest>().LineNUmber;
		MaxHight = Camera.main.GetComponent<CamereaTest>().MaxHight;

	}

	void FixedUpdate () {
		
		PlaneMove();

	}

	//启动中飞机开始上扬
	protected override void PlaneUping()
	{
		this.Am.enabled = true;
		this.Am.speed+=Time.fixedDeltaTime;

		if (this.Am.speed <= 1.84f) {
			App.MgrAudio.Play ("airplane_start");
		} else {
			App.MgrAudio.Play ("airplane_lowspeed_loop");
		}
		
		if (this.Am.speed > 2.5f) {
			this.Am.speed = 2.5f;
		}
		// eulerAngles.z is 0 to 360. Subtracting 360 above 180 gives a signed pitch, for example
		// 350 becomes -10.
		float Temp_eul_z = transform.eulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;
		
		Rg.AddForceAtPosition (transform.right * Speed, EnginePos.position);

		// Below 7 units/s horizontally the nose is pinned at 11 degrees. Above it, rotation is
		// released and the lift forces apply.
		if (Rg.velocity.x > 7) {

			this.Rg.fixedAngle = false;
			
			Rg.AddForceAtPosition (transform.up * UpForce, UpPos.position);
			Rg.AddForceAtPosition (transform.up * DownForce, DownPos.position);
			
			if (!_TsIsplay) {
				
				if (Rg.velocity.x > 8) {

					PSt.Play ();

					for(int i = 0; i < WheelsTs.Length;i ++)
					{
						this.WheelsTs[i].PlayForward();
						this.WheelsTr[i].PlayForward();
					}
					_TsIsplay = true;
				}
			}
			
			// With a finger down, control passes only when out of danger and after the wheel
			// tweens started. Without a touch, being out of danger is enough. In danger, a force
			// at DownPos trims the nose toward 11 degrees.
			if (FingerGestures.Touches.Count > 0) {

				if (IsDanger == false&&_TsIsplay) {
					
					planeState = ExPlaneState.controller;
				}
				
			} else {
				if (IsDanger) {

					if (Temp_eul_z > 11)
						Rg.AddForceAtPosition (transform.up * 8f, DownPos.position);
					else
						Rg.AddForceAtPosition (transform.up * -2f, DownPos.position);
					
				} else {

					planeState = ExPlaneState.controller;
				}
			}
			
		} else {

			transform.eulerAngles = new Vector3 (0, 0, 11);
		}

		// Compares against the pitch read before this step's forces and clamps the nose to 15
		// degrees.
		if (Temp_eul_z > 15) {
			transform.eulerAngles = new Vector3(0,0,15);
		}
	}
	
	//飞机低飞
	protected override void PlaneLowFly ()
	{
		// Each state sets its own collider radius: 9 low, 12 middle, 30 high, 8 autopilot, and 5,
		// 4 or 2.8 while landing.
		this.CircleColider.radius = 9f;
		// The animator speed eases down by 1 per second to a floor of 1.5. If it is already at or
		// below 1.5 it snaps to 1.5.
		if (this.Am.speed > 1.5f) {
			this.Am.speed-=Time.fixedDeltaTime;
			
			if (this.Am.speed <= 1.5f) {
				this.Am.speed = 1.5f;
			}
		} else 
		{
			this.Am.speed = 1.5f;
		}
		
		NormalMove ();
		
		if (IsDanger) {
			UpMove();
		} else {
			DownMove(this.DongTaiDownForce);
		}
	}
	
	//飞机中飞
	protected override void PlaneMiddleFly ()
	{	
		this.CircleColider.radius = 12f;
		if (this.Am.speed > 2.5f) {
			this.Am.speed-=Time.fixedDeltaTime;
			
			if (this.Am.speed <= 2.5f) {
				this.Am.speed = 2.5f;
			}
		} else 
		{
			this.Am.speed = 2.5f;
		}
		NormalMove ();
		
		
		// A touch in the upper half of the screen selects HighFly and a lower touch selects
		// LowFly. OnFingerUp returns both to MiddleFly.
		if (FingerGestures.Touches.Count >0) {
			
			if (FingerGestures.GetFinger(0).Position.y > Screen.height*0.5f) {
				
				planeState = ExPlaneState.HighFly; 
				
			}else
			{
				MoveDownForce = 50;
				planeState = ExPlaneState.LowFly;
			}
		}
		
		if (IsDanger) {
			UpMove();
		} else {
			DownMove(this.DongTaiDownForce);
		}
	}
	
	//飞机高飞
	protected override void PlaneHighFly ()
	{
		this.CircleColider.radius = 30f;
		Am.speed+=Time.fixedDeltaTime;
		if (Am.speed > 4)
			Am.speed = 4;
		
		NormalMove ();
		
		float Temp_eul_z = transform.eulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;
		
		// The pitch is capped at 15 degrees. Below that, a push of -15 along the plane's up axis
		// at DownPos tips the nose up.
		if (Temp_eul_z >= 15) {
			
			this.transform.eulerAngles = new Vector3(0,0,15);
			
		}else
		{
			this.Rg.AddForceAtPosition(transform.up*-15f,DownPos.position);
		}

		if (IsDanger) {
			this.Rg.AddForce(Vector3.up*this.DongTaiUpForce);
		} else {
			this.Rg.AddForce(Vector3.down*this.DongTaiDownForce);
		}

	}
	
	protected override void PlaneLoading ()
	{
		this.DownAutoMove();
	}
	protected override void ControllerFly ()
	{
		//判断是否触碰UI
		GameObject go = UICamera.currentObject;

		// Layer 5 is Unity's default UI layer. Touching the object named "Home" keeps the plane on
		// autopilot instead of steering.
		if (go != null && go.layer == 5 && go.name == "Home") {
			AutoMove ();
			return;
		}

		// Gravity is zeroed and a constant forward push of 10 is added before steering forces.
		ConTrollerFly ();
		
		// Besides returning the signed pitch, this triggers the driver's scared or happy animation
		// beyond ±30 degrees.
		float temp_angle = this.GetEulAngle();

		if (FingerGestures.Touches.Count > 0) {
			
			if (this.Am.speed > 4) {
				this.Am.speed-=1f*Time.fixedDeltaTime;

				if (this.Am.speed <= 4) {
					this.Am.speed = 4;
				}
			} else
			{
				this.Am.speed = 4;
			}
			
			// Returns -90 to 90, positive when the finger is above the plane on screen. It also
			// sets IsReduce when the finger is left of the plane.
			Angle = this.newAngleSumlate(FingerGestures.GetFinger(0).Position);

			if (Angle != 0){

				ForceSumalte();
				
				if (this.IsLowFly) {
					
					if (Angle > 0) {
						if (this.CanDown) {
							this.CanDown = false;
						}
						this.IsLowFly = false;

						if (this.IsDanger) {
							UpMove ();
						}
						if (this.planeCamrea == ControlPlaneCameraState.Normal) {
							this.planeCamrea = ControlPlaneCameraState.addSpeed;
						}
						
						// The rotation step is proportional to the angle error. For example, Angle
						// 45, pitch 15, RotateSmooth 2 and dt 0.02 give 1.2 degrees this step.
						this.transform.Rotate(Vector3.forward,(Angle - temp_angle)*RotateSmooth*Time.fixedDeltaTime,Space.Self);
						// The extra term is max(0, 40 - 500·dt): 30 at dt 0.02 and nothing once dt
						// reaches 0.08.
						this.Rg.AddRelativeForce(Vector2.right*(this.AddSpeedForce +Mathf.Max(0,40-500 * Time.fixedDeltaTime)),ForceMode2D.Force);
						
					}
					else if (Angle < 0) {
						
						this.planeCamrea = ControlPlaneCameraState.Normal;

						AutoMove ();
					}
					
				}else{
					
					 
					// At or above MaxHight an upward input only levels off through HightAutoMove.
					// Only a downward input steers.
					if (this.transform.position.y >= this.MaxHight) {
					
						this.IsLowFly = false;
						
						if (Angle > 0) {
						
							this.planeCamrea = ControlPlaneCameraState.Normal;
						
							HightAutoMove ();
						
						}else if (Angle < 0) {
							
							if (this.CanDown) {
								this.CanDown = false;
							}
							
							if (this.planeCamrea == ControlPlaneCameraState.Normal) {
								this.planeCamrea = ControlPlaneCameraState.addSpeed;
							}
							this.transform.Rotate(Vector3.forward,(Angle - temp_angle)*RotateSmooth*Time.fixedDeltaTime,Space.Self);
							this.Rg.AddRelativeForce(Vector2.right*(this.AddSpeedForce + Mathf.Max(0,40-500 * Time.fixedDeltaTime)),ForceMode2D.Force);
						}
						
					}else
					{
						if (this.CanDown) {
							this.CanDown = false;
						}

						// Below the ceiling in danger, IsLowFly is set so that later inputs take
						// the low-fly branch.
						if (this.IsDanger) {
							IsLowFly = true;
						}	

						if (this.planeCamrea == ControlPlaneCameraState.Normal) {
							this.planeCamrea = ControlPlaneCameraState.addSpeed;
						}
						this.transform.Rotate(Vector3.forward,(Angle - temp_angle)*RotateSmooth*Time.fixedDeltaTime,Space.Self);
						this.Rg.AddRelativeForce(Vector2.right*(this.AddSpeedForce + Mathf.Max(0,40-500 * Time.fixedDeltaTime)),ForceMode2D.Force);
					} 
				}
			}
			else
			{	
				// A touch at exactly zero angle still refreshes the forces, then holds altitude at
				// the ceiling or cruises below it.
				ForceSumalte();
				
				if (this.transform.position.y >= this.MaxHight) {

					this.planeCamrea = ControlPlaneCameraState.Normal;

					HightAutoMove ();
					
				}else
				{
					this.planeCamrea = ControlPlaneCameraState.Normal;

					AutoMove ();
				}
			}
			
			
		} else 
		{	
			// Releasing the screen restores normal cruise thrust and resets CanDown.
			this.planeCamrea = ControlPlaneCameraState.Normal;

			this.CanDown = true;
			this.AutoSpeedNormal = this.AutoAddSpeedForceNormal;
			AutoMove ();
		}
	}

	//遇到危险区域向上飞
	void UpMove()
	{
		this.IsLowFly = true;
		if(Am.speed < 4)
			Am.speed+=1*Time.fixedDeltaTime;

		if (Am.speed >= 4) {
			Am.speed = 4;
		}

		float Temp_eul_z = transform.eulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;
		
		// The push is in world up, independent of the plane's pitch. DownAutoMove lowers
		// DongTaiUpForce to 2 and it stays there.
		Rg.AddForce(Vector3.up * this.DongTaiUpForce);
	}

	//自动飞行
	void AutoMove()
	{
		this.CircleColider.radius = 8f;
		if (this.Am.speed > 2.5f) {
			this.Am.speed-=Time.fixedDeltaTime;
			
			if (this.Am.speed <= 2.5f) {
				this.Am.speed = 2.5f;
			}
		} else 
		{
			this.Am.speed = 2.5f;
		}
		
		if (IsDanger) {
			UpMove();
		} else {
			DownMove(this.DongTaiDownForce);
		}
		
		float Temp_eul_z = GetEulAngle();
		
		// Outside ±3 degrees, velocity gains |3 - pitch|·0.3·dt on both axes (pitch 13 at dt 0.02
		// adds 0.06 each). Then the plane is either pushed at UpPos in low flight or rotated
		// toward 3 degrees at four times the error.
		if (Mathf.Abs(Temp_eul_z) >= 3) {
		
			Rg.velocity += new Vector2(Mathf.Abs((3 - Temp_eul_z) * 0.3f * Time.fixedDeltaTime),Mathf.Abs((3 - Temp_eul_z) * 0.3f * Time.fixedDeltaTime));
		
			if (IsLowFly) {
				Rg.AddForceAtPosition(transform.up * (3 - Temp_eul_z),UpPos.position,ForceMode2D.Force);
			} else {
				this.transform.Rotate(Vector3.forward,(3 - Temp_eul_z)*4*Time.fixedDeltaTime,Space.Self);
			}
			
			
		} else if (Temp_eul_z > 3)
		{
			Rg.AddForceAtPosition(transform.up * 3,DownPos.position);
			Force = 3;
		}else if(Temp_eul_z < -3)
		{
			Rg.AddForceAtPosition(transform.up * -3,DownPos.position);
			Force = - 3;
		}else {
			// Inside the dead band, a force is applied only in low flight, and it reuses the
			// stored Force.
			if (IsLowFly) {

			Rg.AddForceAtPosition(transform.up * Force ,DownPos.position);
			}
		}
		
		
		// AutoSpeedNormal is 0 while IsReduce is set, so cruising with a left-side touch adds no
		// thrust here.
		Rg.AddRelativeForce(Vector2.right*this.AutoSpeedNormal,ForceMode2D.Force);
		
	}
	
	//自动降落
	void DownAutoMove()
	{
		this.CircleColider.radius = 5f;

		float disY = Mathf.Abs(transform.position.y - EndTs.position.y);
		float disX = Mathf.Abs(transform.position.x - EndTs.position.x);

		// The vertical gap is compared with the span between MaxHight and the landing point. With
		// MaxHight 30 and the target at y 0, a gap above 21 gets a 40 or 25 push, 15 to 21 gets 30
		// or 20, and below 15 gets none.
		if (disY > Mathf.Abs(MaxHight - EndTs.position.y) * 0.5f) {

			if (disY > Mathf.Abs(MaxHight - EndTs.position.y) * 0.7f) {

				if (Rg.velocity.x > 6f)
					Rg.AddForce(-Vector2.up * 40f,ForceMode2D.Force);
				else
					Rg.AddForce(-Vector2.up * 25f,ForceMode2D.Force);

			}else if (Rg.velocity.x > 6f)
			{
				Rg.AddForce(-Vector2.up * 30f,ForceMode2D.Force);
			}else
			{
				Rg.AddForce(-Vector2.up * 20f,ForceMode2D.Force);
			}
		}

		// Vertical velocity is kept between -15 and -0.1, so the plane always sinks while landing.
		if (Rg.velocity.y <= -15f) {
			Rg.velocity = new Vector2(Rg.velocity.x,-15f);
		}

		if (Rg.velocity.y >= -0.1f) {
			Rg.velocity = new Vector2(Rg.velocity.x,-0.1f);
		}

		// Horizontal speed may not exceed the remaining horizontal distance. It is raised to 3.5
		// below 3, and otherwise braked above 11 or sped up at or below 6, by 5 per second.
		if (Rg.velocity.x >= disX) {

			Rg.velocity = new Vector2(disX,Rg.velocity.y);

		}else if (Rg.velocity.x <= 3f)
		{
			Rg.velocity = new Vector2(3.5f,Rg.velocity.y);

		}else if (this.Rg.velocity.x >= 11f) {
		
			this.Rg.velocity -= new Vector2(5 * Time.fixedDeltaTime,0);
		
		}else if (this.Rg.velocity.x <= 6f)
		{
		
		this.Rg.velocity += new Vector2(5 * Time.fixedDeltaTime,0);
		}

		// Within 3 units vertically the wheels reverse their tweens. Within 2 horizontally as
		// well, the animator slows and then sets "Load".
		if (Mathf.Abs(transform.position.y - EndTs.position.y) <= 3) {

			for(int i = 0; i < WheelsTs.Length;i ++)
			{
				this.WheelsTs[i].PlayReverse();
				this.WheelsTr[i].PlayReverse();
			}

			if(	Mathf.Abs(transform.position.x - EndTs.position.x) <= 2)
			{
				if(Am.speed>0.1f)
					Am.speed-=1*Time.fixedDeltaTime;
				else
					Am.SetBool("Load",true);

				
			}
		}
		
		if (	Mathf.Abs(transform.position.x - EndTs.position.x) <= 8) {

			this.timer +=1*Time.fixedDeltaTime;
			
			// Victory needs 7 seconds of accumulated time near the target plus a close fit (0.5
			// vertical, 4 horizontal). The second check below accepts 1 horizontal and 3 vertical
			// instead.
			if (this.timer >= 7&&!IsVictory&&Mathf.Abs(transform.position.y - EndTs.position.y) <= 0.5f && Mathf.Abs(transform.position.x - EndTs.position.x) <= 4) {


				this.Rg.isKinematic = true;
				DriverAnimation._instance.BeHappy();
				StartCoroutine(VictoryAnimation());
				this.IsVictory = true;
				planeState = ExPlaneState.Stop;
			}
			// Restores gravity, which ConTrollerFly set to zero.
			Rg.gravityScale = 1;

			if (Mathf.Abs(transform.position.x - EndTs.position.x) <= 1&&!IsVictory) {
				if (Mathf.Abs(transform.position.y - EndTs.position.y) <= 3) {
				
					this.Rg.isKinematic = true;
					
					this.IsVictory = true;


					DriverAnimation._instance.BeHappy();

					StartCoroutine(VictoryAnimation());


					planeState = ExPlaneState.Stop;
				}
			}else
			{
				this.CircleColider.radius = 4f;	
				// The sink rate is capped at the remaining height. For example, 2 units above the
				// target limits velocity.y to -2.
				if (this.Rg.velocity.y <= -Mathf.Abs(transform.position.y - EndTs.position.y)) {

					if (this.Rg.velocity.y < 0) {
						this.Rg.velocity = new Vector2(this.Rg.velocity.x,-Mathf.Abs(transform.position.y - EndTs.position.y));
					}
				}
				
				Rg.AddRelativeForce(Vector2.right*this.AutoSpeedNormal,ForceMode2D.Force);
			}
		}else
		{
			App.MgrAudio.Play ("airplane_stop");
			if (this.IsDanger) {
				this.CircleColider.radius = 2.8f;	
				if (this.Rg.velocity.y <= -Mathf.Abs(transform.position.y - EndTs.position.y)) {
					
					this.Rg.velocity = new Vector2(this.Rg.velocity.x,-Mathf.Abs(transform.position.y - EndTs.position.y));
				}
				this.DongTaiUpForce = 2f;
				UpMove();
			}else
			{
				// The down force shrinks as the plane nears the target height, scaled by the
				// remaining gap over the gap recorded in LoadSumlate.
				Rg.AddForce(Vector3.down * this.MoveDownForce * Mathf.Abs(transform.position.y - EndTs.position.y)/MaxDownDis,ForceMode2D.Force);
			}
			// Trims the pitch toward the 9 to 11 degree band.
			LoadingAnleControl();
		}
	
	}

		
	
	void OldDownMove()
	{
		float disY = Mathf.Abs(transform.position.y - EndTs.position.y);
		
		Rg.AddForce(Vector3.down * this.MoveDownForce * disY/MaxDownDis,ForceMode2D.Force);
		
		if (IsDanger) {
			
			for(int i = 0; i < WheelsTs.Length;i ++)
			{
				this.WheelsTs[i].PlayReverse();
				this.WheelsTr[i].PlayReverse();
			}
			
			if(Am.speed>0.1f)
				Am.speed-=1*Time.fixedDeltaTime;
			else
				Am.SetBool("Load",true);

			this.CircleColider.radius = 4f;

			float tempdis = Mathf.Abs(transform.position.x - EndTs.position.x);
			
			if (tempdis <= 3&&!IsVictory) {
				
				// Changing sharedMaterial alters the physics material asset itself, so every
				// collider using it is affected.
				foreach(Collider2D wc in WheelColliders)
				{
					wc.sharedMaterial.friction = 1f;
				}
				
				DriverAnimation._instance.BeHappy();
				
				StartCoroutine(VictoryAnimation());
				
				this.IsVictory = true;
				
				
			}else if (!IsVictory) {
				
				
				if (Mathf.Abs(Rg.velocity.x) <= 1.5f) {
					
					foreach(Collider2D wc in WheelColliders)
					{
						wc.sharedMaterial.friction = 0;
					}
					
					Vector3 toEnd = EndTs.position - transform.position;
					
					Rg.AddForce(new Vector2(toEnd.normalized.x,0)*5,ForceMode2D.Force);
					
				}else
				{
					foreach(Collider2D wc in WheelColliders)
					{
						wc.sharedMaterial.friction = 0.5f;
					}
				}
				
				
			}
			else
			{
				foreach(Collider2D wc in WheelColliders)
				{
					wc.sharedMaterial.friction = 0.5f;
				}
			}
		}
		
		if (!IsDown)
		{
			
			
			LoadingAnleControl ();
			
			
			if (Am.speed > 1) {
				if (Am.speed <= 1) {
					Am.speed = 1;
				}
				
			} else
			{
				Am.speed = 1;
			}
		}
	}

	void HightAutoMove()
	{
		if (this.Am.speed > 2.5f) {
			this.Am.speed-=Time.fixedDeltaTime;
			
			if (this.Am.speed <= 2.5f) {
				this.Am.speed = 2.5f;
			}
		} else 
		{
			this.Am.speed = 2.5f;
		}
		
		float Temp_eul_z = transform.eulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;
		

		
		// Outside ±1 degree a corrective force of ±8 is applied and remembered. Inside, the
		// remembered value is reapplied.
		if(Temp_eul_z > 1f)
		{
			Rg.AddForceAtPosition(transform.up * 8,DownPos.position);
			Force = 8;
			
		}else if (Temp_eul_z < -1f)
		{
			Rg.AddForceAtPosition(transform.up * -8,DownPos.position);
			Force = -8;
			
		}else {
			Rg.AddForceAtPosition(transform.up * Force,DownPos.position);
			
		}
		
		// Climb speed above 0.5 is bled off at 5 per second, and smaller vertical speeds are
		// zeroed to hold altitude.
		if (Rg.velocity.y > 0.5f) {
			
			Rg.velocity -= new Vector2(0,5 * Time.fixedDeltaTime);
			
		}else if(Mathf.Abs(Rg.velocity.y) <= 0.5f)
		{
			Rg.velocity = new Vector2(Rg.velocity.x,0);
		}
		
		
		// The extra thrust term is max(0, 20 - 500·dt): 10 at dt 0.02.
		Rg.AddRelativeForce(Vector2.right*(this.AutoSpeedNormal + Mathf.Max(0,20-500 * Time.fixedDeltaTime)),ForceMode2D.Force);
	}
	
	void DownMove(float force = 40)
	{
		// There is no floor here. Callers clamp before calling, so the value can dip one step
		// below their floor.
		Am.speed-=1*Time.fixedDeltaTime;
		
		
		Rg.AddForce(Vector3.down * this.DongTaiDownForce);
		
		float Temp_eul_z = transform.eulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;

	}
	/// <summary>
	/// Forces at points away from the centre of mass add torque as well as push.
	/// </summary>
	void NormalMove()
	{
		
		Rg.AddForceAtPosition(transform.right*Speed,EnginePos.position);
		Rg.AddForceAtPosition(transform.up*UpForce,UpPos.position);
		Rg.AddForceAtPosition(transform.up * DownForce,DownPos.position);

	}
	
	void ConTrollerFly()
	{
		Rg.gravityScale = 0;
		
		Rg.AddRelativeForce(Vector2.right*10,ForceMode2D.Force);
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == 11) {
			this.IsDanger = true;
		}
		
		// Ignored once already Landing, so EndTs and MoveDownForce keep their first values.
		if (other.tag == "PlaneLoading"&&planeState != ExPlaneState.Landing) {
			
			EndTs = other.transform;
			
			PSt.Stop();
			
			Rg.drag = 0;
			
			MoveDownForce = LoadSumlate(other.transform);
			
			
			planeState = ExPlaneState.Landing;
			
		}
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.layer == 11) {
			this.IsDanger = true;
		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
				if (other.gameObject.layer == 11) {
					this.IsDanger = false;
				}
	}

	/// <summary>
	/// Waits 0.5 s, marks the land state for scenes 1 to 4, and shows the victory object 10 units
	/// in front of the camera. It then waits 5.3 s and loads "selectscene".
	/// </summary>
	IEnumerator VictoryAnimation ()
	{
		yield return new WaitForSeconds(0.5f);

		if (SceneId == 1) {
			
			Camera.main.GetComponent<SceneData>().Scene1LandState = "harvest";
		
		}else if (SceneId == 2) {

			Camera.main.GetComponent<SceneData>().Scene2LandState = "harvest";
			
		}else if (SceneId == 3) {
			
			Camera.main.GetComponent<SceneData>().Scene3LandState = "harvest";

		}else if (SceneId == 4) {
			
			Camera.main.GetComponent<SceneData>().Scene4LandState = "harvest";

		}

			GameObject go = GameObject.Instantiate(CamereaTest._instance.PastVictoryGm);


			go.transform.parent = Camera.main.transform;

			go.transform.localPosition = new Vector3(0,0,10);

		App.MgrAudio.Play("end_cheers");

			yield return new WaitForSeconds(5.3f);

		App.MgrLevel.Load("selectscene", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
	}
	
	/// <summary>
	/// Estimates the descent force. With t = dx / vx, the constant acceleration that covers the
	/// height gap in that time is a = 2(dy + vy·t) / t². For example, dx 40, vx 10, dy 20 and vy -1
	/// give t 4 and a = 2·16/16 = 2, times mass. It also stores dy in MaxDownDis.
	/// </summary>
	float LoadSumlate(Transform Target)
	{
		float tempDis = Mathf.Abs(transform.position.x - Target.position.x);
		
		MaxDownDis = Mathf.Abs(transform.position.y - Target.position.y);
		float tempTime = tempDis/Rg.velocity.x;
		
		float tempForceValue = ((MaxDownDis + Rg.velocity.y * tempTime) * 2f)/(tempTime * tempTime);
		
		return tempForceValue * Rg.mass;
	}
	
	void LoadingAnleControl()
	{
		float Temp_eul_z = transform.localEulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;

		// Uses local rotation. Above 11 degrees it pushes the nose down and below 9 it pushes it
		// up, leaving 9 to 11 untouched.
		if (Temp_eul_z > 11f) {
			
			Rg.AddForceAtPosition(transform.up * 6,DownPos.position);
			
		}

		if (Temp_eul_z < 9f) {
			
			Rg.AddForceAtPosition(transform.up * -6,DownPos.position);
		}
	}

	void ForceSumalte()
	{

		// In reduce mode the steering thrust becomes -10 and cruise thrust 0, so a touch left of
		// the plane brakes.
		if (this.IsReduce) {

			this.AddSpeedForce = this.AddSpeedReduce;
			this.AutoSpeedNormal = this.AutoAddSpeedForceReduce;

		}else
		{
			this.AddSpeedForce = this.AddSpeedNormal;
			this.AutoSpeedNormal = this.AutoAddSpeedForceNormal;
		}
	}

	float GetEulAngle()
	{
		float Temp_eul_z = transform.eulerAngles.z;
		
		if(Temp_eul_z > 180)
			Temp_eul_z -= 360;
		
		if (Temp_eul_z < -30) {
			DriverAnimation._instance.BeScare ();
		}

		if (Temp_eul_z > 30) {
			DriverAnimation._instance.BeHappy();
		}
		
		return Temp_eul_z;
	}
}
