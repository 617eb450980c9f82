/*
 * Sets up the level's camera and follows the spawned car or plane. Awake sets the singleton and
 * picks this scene's land state from SceneData by LineNUmber. It then applies the weather, asks
 * App.MgrPrefab to create the matching vehicle and adjusts UpDis for wide screens; the creation
 * callback runs Init, fades in and turns on following. In each LateUpdate, CameraCloser first
 * eases the depth of the follow offset and, for some plane states, places the camera itself;
 * otherwise the camera is set to the target plus follow and clamped at leftPos. A separate path
 * reads and advances a per-scene land state kept as lines of LandState.txt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System.IO;

public class CamereaTest : MonoBehaviour {

    public Transform StartTs;   //起点

    TweenPosition _Tp;

    public static CamereaTest _instance;
    public CamreaType cameraType;  //摄像机有限制与无限制  
    public TargertType targettype; //跟随目标
    public WheaterType wheater;    //游戏需要的天气
    /// <summary>
    /// LineNUmber picks which SceneData state is used and which line of LandState.txt is read and
    /// written, counted from 1. A value of 0 reads as Waste and leaves the file unchanged.
    /// </summary>
    [HideInInspector]
    public int LineNUmber = 1;   //场景值

    public GameObject WindGm;   //风天气对象
    public GameObject SunGm;    //普通天气对象
    public GameObject RainGm;    //雨天气对象
    public GameObject Rian;       //雨



    /// <summary>
    /// The camera never goes left of this x, and CarController is told through IsBeLeft when the
    /// clamp holds.
    /// </summary>
    public float leftPos;   //移动边界
    public float Hight = 15.2f;       //最大高度
    public float Smooth = 2;         //移动速度
    public float UpDis = 1.5f;        //提升高度

    public Transform Targets;       //摄像机跟随目标
    float timer = 0;                //限定时间
    /// <summary>
    /// Offset from the target to the camera; its z is the zoom that CameraCloser eases each frame.
    /// </summary>
    public Vector3 follow;          //目标点

    public GameObject PastVictoryGm;   //胜利粒子效果

    public float PlaneSmooth = 2;           //飞行速度
    public float MaxHight = 50;             //飞行Y轴限制
    public GameObject SunCloud;
    public GameObject WindCloud;
    public GameObject RainCloud;
    /// <summary>
    /// Sideways shift in plane view: the camera sits this far left of target plus follow, and a
    /// negative value puts it to the right.
    /// </summary>
    float offset = 0;


    public TweenAlpha TA;            //开场渐出渐入


    string[] BackMusic = new string[] { "loop11_8bit-dino", "loop12_8bit-dino" };   //背景音乐
    private string[] SeedShowMusic = new string[] { "item_appear_1", "item_appear_2", "item_appear_3" };

    /// <summary>
    /// While this list holds any object, the car view stays zoomed out at z -10.
    /// </summary>
    public List<GameObject> DontMoveGameObject = new List<GameObject>();     //不能移动对象

    bool m_isFollow;         //是否跟随
    AudioSource PlaneHightAudio;     //飞机加速音效
    AudioSource PlaneLowAudio;       //飞机减速音效

    /// <summary>
    /// These flags make ControlPlaneCamera switch the plane sounds once per change instead of every
    /// frame.
    /// </summary>
    bool UpReduce;
    bool UpAdd;
    bool normal;
    bool Isreduce;


    void Awake() {
        _instance = this;
        m_isFollow = false;

        // The land state must be set before InitCar, which picks the vehicle from it; it can also
        // switch targettype to the plane.
        GetLandStateByPrefab();
        WheaterSelect();
        InitCar();
        // Runs after InitCar; UpDis is read only later, by ControlPlaneCamera.
        Screendistinguish();
    }

    //初始化摄像机
    void Init() {
        _Tp = GetComponent<TweenPosition>();
        if (targettype == TargertType.Plane) {
            // The plane view starts at the tween's from point; ONTweenAlphaFinished later jumps it
            // to the to point.
            transform.position = _Tp.from;
            // Transform.Find with a plain name searches only the direct children of the tagged
            // object.
            Targets = GameObject.FindGameObjectWithTag("Plane").transform.Find("CameraTarget");

            // Both loops are created and stopped at once, so ControlPlaneCamera can play and stop
            // them later.
            PlaneHightAudio = App.MgrAudio.Play("airplane_highspeed_loop", true, 1, 1);//飞机加速音
            PlaneLowAudio = App.MgrAudio.Play("airplane_lowspeed_loop", true, 1, 1);//飞机减速音

            PlaneHightAudio.Stop();
            PlaneLowAudio.Stop();
            StartCoroutine(ONTweenAlphaFinished());
        } else {
            Targets = GameObject.FindGameObjectWithTag("Car").transform.Find("CameraTarget");
            // A found target keeps the camera's scene height and depth as its offset, lined up on
            // the target's x; a missing target gets the fixed offset (0, 0, -10).
            if (Targets) {
                // Lines the camera up on the target's x, so following starts without a sideways
                // jump.
                transform.position = new Vector3(Targets.position.x, transform.position.y, transform.position.z);
                follow = transform.position - Targets.position;
            } else {
                follow = new Vector3(0, 0, -10);
            }
        }

        // Random.Range with int bounds excludes 2, so one of the two tracks is picked.
        App.MgrAudio.Play(BackMusic[Random.Range(0, 2)], true, 0.2f, 1);
    }


    void LateUpdate() {

        // Following starts only after the prefab callback has run Init, so Targets and follow are
        // set first.
        if (!m_isFollow)
            return;

        // CameraCloser runs first, so this frame's zoom is already in follow when the position is
        // set.
        CameraCloser();

        switch (cameraType) {
            case CamreaType.normal:
                if (Targets != null) {
                    switch (targettype) {
                        case TargertType.Car:
                            transform.position = Targets.position + follow;
                            // IsBeLeft tells CarController whether the left clamp held this frame.
                            if (transform.position.x < leftPos) {
                                transform.position = new Vector3(leftPos, transform.position.y, transform.position.z);
                                CarController._instance.IsBeLeft = true;
                            } else {
                                CarController._instance.IsBeLeft = false;

                            }
                            break;
                        case TargertType.Plane:
                            // In controller and landing states the position, with its sideways
                            // offset, is written by ControlPlaneCamera inside CameraCloser instead.
                            if (ExPlaneParent._instance.planeState == ExPlaneState.Uping) {
                                transform.position = Targets.position + follow;
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
            case CamreaType.LimitHight:
                // Same follow and left clamp as the car case, for any target type, with y also
                // capped at Hight below.
                transform.position = Targets.position + follow;
                if (transform.position.x <= leftPos) {
                    transform.position = new Vector3(leftPos, transform.position.y, transform.position.z);
                    CarController._instance.IsBeLeft = true;
                } else {
                    CarController._instance.IsBeLeft = false;
                }
                if (transform.position.y >= Hight) {
                    transform.position = new Vector3(transform.position.x, Hight, transform.position.z);
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 读取不通土地的状态
    /// </summary>
    void GetLandState() {
        // Maps the text from LandState.txt to App.MgrData.landState. Pesticide also switches to
        // the plane view and loads the land named by the SeedLandName preference. Unknown text
        // leaves the state unchanged.
        switch (ReadLandState()) {
            case "Waste":
                App.MgrData.landState = LandState.Waste;
                break;
            case "Already":
                App.MgrData.landState = LandState.Already;
                break;
            case "Pesticide":
                App.MgrData.landState = LandState.Pesticide;
                targettype = TargertType.Plane;
                LoadLand(PlayerPrefs.GetString("SeedLandName"));

                break;
            case "harvest":
                App.MgrData.landState = LandState.harvest;
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Reads this scene's state text from SceneData for LineNUmber 1 to 4; any other number or
    /// unknown text falls back to Waste. For harvest, the start point is lowered by 0.3 before the
    /// vehicle is created there.
    /// </summary>
    void GetLandStateByPrefab() {

        string state = string.Empty;
        if (LineNUmber == 1) {
            state = GetComponent<SceneData>().Scene1LandState;
        } else if (LineNUmber == 2) {
            state = GetComponent<SceneData>().Scene2LandState;
        } else if (LineNUmber == 3) {
            state = GetComponent<SceneData>().Scene3LandState;
        } else if (LineNUmber == 4) {
            state = GetComponent<SceneData>().Scene4LandState;
        }

        switch (state) {
            case "Waste":
                App.MgrData.landState = LandState.Waste;
                break;
            case "Already":
                App.MgrData.landState = LandState.Already;
                break;
            case "Pesticide":
                App.MgrData.landState = LandState.Pesticide;
                targettype = TargertType.Plane;
                break;
            case "harvest":
                App.MgrData.landState = LandState.harvest;
                StartTs.position -= new Vector3(0, 0.3f, 0);
                break;
            default:
                App.MgrData.landState = LandState.Waste;
                break;
        }

    }




    void ReadTargetType() {
        // Only Pesticide picks the plane; every other file state picks the car.
        switch (ReadLandState()) {
            case "Pesticide":
                targettype = TargertType.Plane;
                break;
            default:
                targettype = TargertType.Car;
                break;
        }
    }


    string ReadLandState() {
        // Reads line LineNUmber of LandState.txt, counted from 1, and stays Waste when LineNUmber
        // is 0.
        string state = "Waste";
        string path = GetDifferentSystemFilePath() + "/LandState.txt";
        string[] AllData;

        try {
            AllData = File.ReadAllLines(path);
            if (LineNUmber != 0) {
                state = AllData[LineNUmber - 1];
            }

        } catch (FileNotFoundException) {
            // A missing file is created with four Waste lines, one per scene, and then read the
            // same way; other exceptions are not caught here.
            File.AppendAllText(path, "Waste" + System.Environment.NewLine + "Waste" + System.Environment.NewLine + "Waste" + System.Environment.NewLine + "Waste");
            AllData = File.ReadAllLines(path);
            if (LineNUmber != 0) {
                state = AllData[LineNUmber - 1];
            }
        }

        return state;
    }

    public void WriteLandState() {
        // Advances this scene's state one step through the cycle Waste, Already, Pesticide,
        // harvest and back to Waste; unknown text resets it to Waste.
        switch (ReadLandState()) {
            case "Waste":
                Write("Already");
                break;
            case "Already":
                Write("Pesticide");
                break;
            case "Pesticide":
                Write("harvest");
                break;
            case "harvest":
                Write("Waste");
                break;
            default:
                Write("Waste");
                break;
        }
    }

    void Write(string State) {
        string filePath = GetDifferentSystemFilePath() + "/LandState.txt";
        // Rewrites the whole file with only this scene's line replaced. The file must already
        // exist, which the ReadLandState call in WriteLandState ensures.
        string[] currentData = File.ReadAllLines(filePath);
        if (LineNUmber != 0) {
            currentData[LineNUmber - 1] = State;
            File.WriteAllLines(filePath, currentData);
        }
    }


    public void CameraCloser() {
        if (Targets != null) {
            switch (targettype) {
                case TargertType.Car:
                    // Example: with Smooth 2 at 60 fps, z moves about 0.033 per frame, so going
                    // from -10 to -7 takes 1.5 s after the one-second wait.
                    if (CarController._instance.carstate == CarState.Normal || CarController._instance.carstate == CarState.DrafCar) {
                        // Runs from LateUpdate, so the timer and zoom advance by the frame time.
                        timer += Time.deltaTime;
                        // The timer counts only in Normal or DrafCar state. Leaving those states,
                        // or any blocking object, resets it, so zooming in waits a fresh second.
                        if (timer >= 1.0f && DontMoveGameObject.Count <= 0) {
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -7f), Smooth * Time.deltaTime);
                        } else if (DontMoveGameObject.Count > 0) {
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -10), Smooth * Time.deltaTime);
                            timer = 0;
                        }
                    } else {
                        timer = 0;
                        follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -10f), Smooth * Time.deltaTime);
                    }

                    break;
                case TargertType.Plane:
                    // Depth grows with flight height: -10 idle, -12 rising or low, -14 middle and
                    // -20 high. Landing, stop and controller states hand over to
                    // ControlPlaneCamera, which also sets the position.
                    switch (ExPlaneParent._instance.planeState) {
                        case ExPlaneState.PlaneIdel:
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -10f), Smooth * Time.deltaTime);
                            break;
                        case ExPlaneState.Uping:
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -12f), Smooth * Time.deltaTime);
                            break;
                        case ExPlaneState.LowFly:
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -12f), Smooth * Time.deltaTime);
                            break;
                        case ExPlaneState.MiddleFly:
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -14f), Smooth * Time.deltaTime);
                            break;
                        case ExPlaneState.HighFly:
                            follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -20f), Smooth * Time.deltaTime);
                            break;
                        case ExPlaneState.Landing:
                            ExPlaneParent._instance.planeCamrea = ExPlaneParent.ControlPlaneCameraState.Loading;
                            ControlPlaneCamera();
                            break;
                        case ExPlaneState.Stop:
                            ExPlaneParent._instance.planeCamrea = ExPlaneParent.ControlPlaneCameraState.Stop;
                            ControlPlaneCamera();
                            break;
                        case ExPlaneState.controller:
                            ControlPlaneCamera();
                            break;
                        default:
                            break;
                    }

                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// 更新摄像机属性
    /// </summary>
    public void OnTweenFinished() {
        // Takes the offset from wherever the tween left the camera, so following continues from
        // there without a jump.
        follow = transform.position - Targets.position;
        ExPlaneParent._instance.planeState = ExPlaneState.PlaneIdel;
        // CenterPosx gets the screen x of this object's position shifted along z by the main
        // camera's z.
        ExPlaneParent._instance.CenterPosx = Camera.main.WorldToScreenPoint(transform.position - new Vector3(0, 0, Camera.main.transform.position.z)).x;
    }


    /// <summary>
    /// 开场摄像渐出渐入
    /// </summary>
    /// <returns></returns>
    IEnumerator ONTweenAlphaFinished() {
        // Waits 2 s and fades TA forward, moves the camera to the tween's to point while it is
        // hidden, fades back, then sets the same state as OnTweenFinished.
        yield return new WaitForSeconds(2f);
        TA.PlayForward();
        yield return new WaitForSeconds(TA.duration);
        transform.position = _Tp.to;
        TA.PlayReverse();

        yield return new WaitForSeconds(TA.duration);
        follow = transform.position - Targets.position;
        ExPlaneParent._instance.planeState = ExPlaneState.PlaneIdel;
        ExPlaneParent._instance.CenterPosx = Camera.main.WorldToScreenPoint(transform.position - new Vector3(0, 0, Camera.main.transform.position.z)).x;
    }

    public void DestoryGm(GameObject go) {
        Destroy(go);
    }


    /// <summary>
    /// 判断操作设备
    /// </summary>
    /// <returns></returns>
    string GetDifferentSystemFilePath() {
        string path = string.Empty;
        switch (Application.platform) {
            case RuntimePlatform.Android:
                // The app's own folders are read-only on a device (on Android a jar: URL that File
                // I/O cannot open), so the file is kept in the writable persistentDataPath.
                path = Application.persistentDataPath;
                break;
            case RuntimePlatform.IPhonePlayer:
                path = Application.persistentDataPath;
                break;
            case RuntimePlatform.OSXEditor:
                path = Application.persistentDataPath;
                break;
            case RuntimePlatform.OSXPlayer:
                path = Application.persistentDataPath;
                break;
            default:
                // Every other platform keeps the file in StreamingAssets under dataPath.
                path = Application.dataPath + "/StreamingAssets";
                break;
        }

        return path;
    }


    void LoadLand(string LandName) {
        Resources.Load("SceneSeedLand/" + LandName);
    }


    //根据天气选择动作
    void WheaterSelect() {

        // The weather comes from App.MgrData. For each known type, one cloud prefab is spawned and
        // only the matching weather object is left active; other values change nothing.
        wheater = App.MgrData.wheater;

        switch (wheater) {
            case WheaterType.Sun:
                Instantiate(SunCloud);
                SunGm.SetActive(true);
                WindGm.SetActive(false);
                RainGm.SetActive(false);
                break;
            case WheaterType.Wind:
                Instantiate(WindCloud);
                WindGm.SetActive(true);
                RainGm.SetActive(false);
                SunGm.SetActive(false);
                break;
            case WheaterType.Rain:
                // The rain loop sound is handed to App.MgrTool.YieldMethod with 0.8 rather than
                // played at once.
                App.MgrTool.YieldMethod(0.8f, () => {
                    App.MgrAudio.Play("rain_loop", true, 1, 1);
                });
                Instantiate(RainCloud);
                SunGm.SetActive(false);
                WindGm.SetActive(false);
                RainGm.SetActive(true);
                Rian.SetActive(true);
                break;
            default:
                break;
        }

    }


    //根据农作物状态加载相应汽车
    void InitCar() {
        switch (App.MgrData.landState) {
            case LandState.Waste:
                LoadExCar("redcar");
                break;
            case LandState.Already:
                LoadExCar("yellowcar");
                break;
            case LandState.Pesticide:
                LoadPlane();
                break;
            case LandState.harvest:
                LoadExCar("bluecar");
                break;
            default:
                break;
        }
    }


    void LoadExCar(string CarName) {
        // Init runs in the creation callback because it finds the target by the Car or Plane tag,
        // which needs the spawned object.
        App.MgrPrefab.Create(CarName, StartTs.position, (GameObject go) => {

            Init();
            FadeScene.FadeIn();
            m_isFollow = true;
        }, PrefabFrom.Auto);
    }


    void LoadPlane() {
        App.MgrPrefab.Create(App.MgrData.PlaneName, StartTs.position, (GameObject go) => {
            Init();
            FadeScene.FadeIn();
            m_isFollow = true;
        }, PrefabFrom.Auto);
    }

    void ControlPlaneCamera() {
        // Each plane-camera state eases offset and follow.z, then writes the camera position as
        // target plus follow, minus offset on x.
        switch (ExPlaneParent._instance.planeCamrea) {
            case ExPlaneParent.ControlPlaneCameraState.Uping:
                Isreduce = ExPlaneParent._instance.IsReduce;
                if (Isreduce) {
                    if (!UpReduce) {
                        PlaneHightAudio.Stop();
                        PlaneLowAudio.Play();

                        UpReduce = true;
                        UpAdd = false;
                        normal = false;
                    }
                } else {
                    if (!UpAdd) {
                        PlaneHightAudio.Play();
                        PlaneLowAudio.Stop();

                        UpReduce = false;
                        UpAdd = true;
                        normal = false;
                    }

                }

                // Rising slides the camera to the right of the target, as far as UpDis (1.5 by
                // default, 3 on wide screens).
                offset -= PlaneSmooth * Time.deltaTime;
                if (offset <= -UpDis) {
                    offset = -UpDis;
                }
                // Plane states ease depth at a fifth of Smooth, slower than the car view.
                follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -12), Smooth * 0.2f * Time.deltaTime);
                transform.position = Targets.position + follow - new Vector3(offset, 0, 0);
                break;
            case ExPlaneParent.ControlPlaneCameraState.Normal:
               
                if (!normal) {
                    PlaneHightAudio.Stop();
                    PlaneLowAudio.Play();

                    normal = true;
                    UpReduce = false;
                    UpAdd = false;

                }

                // Example: PlaneSmooth 2 at 0.02 s per frame steps 0.04. From 1.97 the offset
                // reaches 2.01, which is within 0.05 of 2, so it snaps to 2.
                if (offset > 2) {
                    offset -= PlaneSmooth * Time.deltaTime;
                } else if (offset < 2) {
                    offset += PlaneSmooth * Time.deltaTime;

                }
                if (Mathf.Abs(offset - 2) <= 0.05f) {
                    offset = 2;
                }
                follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -10), Smooth * 0.2f * Time.deltaTime);
                transform.position = Targets.position + follow - new Vector3(offset, 0, 0);
                break;
            case ExPlaneParent.ControlPlaneCameraState.addSpeed:
                Isreduce = ExPlaneParent._instance.IsReduce;
                if (Isreduce) {
                    if (!UpReduce) {
                        PlaneHightAudio.Stop();
                        PlaneLowAudio.Play();

                        UpReduce = true;
                        UpAdd = false;
                        normal = false;
                    }
                } else {
                    if (!UpAdd) {
                        PlaneHightAudio.Play();
                        PlaneLowAudio.Stop();

                        UpReduce = false;
                        UpAdd = true;
                        normal = false;
                    }

                }
                // Speeding up pushes the camera left until offset reaches 5, then hands over to
                // Uping once the plane's AddSpeedForce is positive.
                offset += PlaneSmooth * Time.deltaTime;
                if (offset >= 5) {
                    offset = 5;
                    if (Targets.root.GetComponent<ExPlane>().AddSpeedForce > 0) {
                        ExPlaneParent._instance.planeCamrea = ExPlaneParent.ControlPlaneCameraState.Uping;
                    }
                }
                follow = Vector3.MoveTowards(follow, new Vector3(follow.x, follow.y, -10), Smooth * 0.2f * Time.deltaTime);
                transform.position = Targets.position + follow - new Vector3(offset, 0, 0);
                break;
            case ExPlaneParent.ControlPlaneCameraState.Loading:

                PlaneHightAudio.Stop();
                PlaneLowAudio.Stop();

                if (offset > 0) {
                    offset -= PlaneSmooth * Time.deltaTime;

                } else if (offset < 0) {
                    offset += PlaneSmooth * Time.deltaTime;

                }
                if (Mathf.Abs(offset) <= 0.05f) {
                    offset = 0;
                }
                // Landing also returns follow.x to 0, so with offset at 0 the camera sits on the
                // target's x.
                follow = Vector3.MoveTowards(follow, new Vector3(0, follow.y, -10), Smooth * 0.2f * Time.deltaTime);
                transform.position = Targets.position + follow - new Vector3(offset, 0, 0);
                break;
            case ExPlaneParent.ControlPlaneCameraState.Stop:

                // Stop leaves the camera where it is.
                break;
            default:
                break;
        }
    }




    void Screendistinguish() {
        // Example: 1920x1080 gives 1.78, above 1.7, so UpDis becomes 3; 1024x768 gives 1.33 and
        // keeps its set value.
        float aspect = (float)Screen.width / (float)Screen.height;

        if (aspect > 1.7f)
            UpDis = 3;
    }


    //播放种子出现音效
    public void SeedShowAudio() {
        // Random.Range with int bounds excludes 3, so one of the three clips is picked.
        App.MgrAudio.Play(SeedShowMusic[Random.Range(0, 3)], false, 1, 1);
    }
}
