/*
 * Drops seeds behind the car while it drives across sowing strips marked by trigger colliders.
 * Entering a "SpwanSoil" trigger slows the car to an x velocity of 2 or less and lowers its force
 * and speed limits. On the first strip it only fades a shade in and sets the car state. On every
 * later strip it starts the GrowSeed coroutine, which spawns seeds at outlets that line up with
 * grow points as the car moves right. A "StopSpwanSoil" trigger puts back the limits captured in
 * Start, stops the coroutine and silences the sowing loop.
 */
using UnityEngine;
using System.Collections;
public class BlueCarGrowSeed : MonoBehaviour
{
    /// <summary>
    /// 播种
    /// </summary>
    public Transform[] GrowPos;

    /// <summary>
    /// Seed outlets; a seed spawns at an outlet whose x is within DisTance of some GrowPos x and
    /// whose y is below the car's own y.
    /// </summary>
    public Transform[] OutPOss;

    /// <summary>
    /// 存放种子的父物体
    /// </summary>
    private Transform _SeedParent;

    /// <summary>
    /// 挂载TweenAlHa的物体
    /// </summary>
    private TweenAlpha _ShaderTa;

    //判断是否算是这是第一次吃属性
    private bool IsSelectedSeed;

    /// <summary>
    /// 记录小车开始的地方，用于丢下种子
    /// </summary>
    private float _StartPos;

    /// <summary>
    /// 牛彩蛋的父物体
    /// </summary>
    public Transform CilunSeedParent;

    /// <summary>
    /// 小车最大力
    /// </summary>
    private float _maxforce;

    /// <summary>
    /// Fetched from SceneData each time GrowSeed starts; every seed is cloned from it and given its
    /// name.
    /// </summary>
    private GameObject SeedPrefaGm;
    /// <summary>
    /// Looping sowing sound that only plays while seeds are being dropped.
    /// </summary>
    private AudioSource GrowAudio;
    /// <summary>
    /// 加速停止点
    /// </summary>
    private float _LeftPos;

    /// <summary>
    /// Car limits captured in Start, before any soil trigger lowers them; NormalSpeedAndForce
    /// writes them back.
    /// </summary>
    private float MaxForce;
    private float MaxSpeed=10;

    /// <summary>
    /// 设置种子之间的距离
    /// </summary>
    public float DisTance=0.5f;
    /// <summary>
    /// 地图号
    /// </summary>
    private int LandNumber=1;
    /// <summary>
    /// False while the car is at or right of _LeftPos, so SpeedTranslate plays the speed-up sound
    /// once each time the car moves back left of it.
    /// </summary>
    private bool AddSpeed=true;
    /// <summary>
    /// Reads the car's limits before OnTriggerEnter2D can swap in the sowing limits, so the values
    /// restored later are the originals.
    /// </summary>
    void Start()
    {
        _ShaderTa = GameObject.Find("SpriteShade").GetComponent<TweenAlpha>();
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        _maxforce = CarController._instance.MaxForce;
        // Playing and then stopping at once leaves a looping source that PlayGrowAudio and
        // StopGrowAudio can switch on and off.
        GrowAudio = App.MgrAudio.Play("tractor-sowing_loop", true, 1, 1);
        GrowAudio.Stop();
    }
    GameObject LoadSeedPrefab(string SeedName)
    {
        return Resources.Load("Seed/" + SeedName) as GameObject;
    }
    /// <summary>
    /// Each trigger object is deactivated on entry so it fires only once.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        //加速碰撞
        if (other.tag == "SpwanSoil")
        {
            other.gameObject.SetActive(false);
            StartCoroutine(CarSpeedRecude());
            // _StartPos anchors the spacing between drops and _LeftPos marks the strip start for
            // SpeedTranslate; both begin at the trigger's x.
            _StartPos = other.transform.position.x;
            _LeftPos = other.transform.position.x;
            GrowSeedSpeedAndForce();
            
            // The first strip only fades the shade in and hands the car to the GrowSeed state;
            // seeds are dropped from the second strip on.
            if (!IsSelectedSeed)
            {
                _ShaderTa.PlayForward();
                CarController._instance.carstate = CarState.GrowSeed;
            }
            else
            {
                // Started by name so that StopCoroutine("GrowSeed") at the stop trigger can end
                // it, because Unity stops by name only coroutines that were started by name.
                StartCoroutine("GrowSeed");
            }
            IsSelectedSeed = true;
            DriverAnimation._instance.BeHappy();
        }
        // 停止碰撞
        if (other.tag == "StopSpwanSoil")
        {
            other.gameObject.SetActive(false);
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up", false, 1, 1);
            AddSpeed = true;
            StopCoroutine("GrowSeed");
            GrowAudio.Stop();
            DriverAnimation._instance.BeHappy();
        }
    }
    /// <summary>
    /// Runs once per fixed step until stopped by name, reapplying the speed limits and dropping
    /// seeds whenever the car has moved far enough right.
    /// </summary>
    IEnumerator GrowSeed()
    {
        bool play=true;
        // Each run sows under the next LandNSeedShow parent: the first run uses Land1SeedShow, the
        // next one Land2SeedShow.
        _SeedParent = GameObject.Find("ToolGm/LandSeedShow/Land" + LandNumber.ToString() + "SeedShow").transform;
        LandNumber++;
        SeedPrefaGm = Camera.main.GetComponent<SceneData>().GetGrowSeed();
        // The outlet/point pair that last dropped a seed is skipped until a different pair drops,
        // and this carries over between passes.
        int LastOutlet = -1;
        int LastSowPoint = -1;
        // The first drop needs 1 unit of travel past the trigger and later ones need 0.3. With the
        // trigger at x=10, the first seed falls past x=11, then after every further 0.3 units.
        float SowSpacing = 1;
        bool StartGrow = false;

        GameObject go = null;
        for (;;)
        {
            SpeedTranslate();
            if (transform.position.x - _StartPos > SowSpacing)
            {
                StartGrow = true;
                SowSpacing = 0.3f;
            }
            else
            {
                StartGrow = false;
            }

            // When the car's x velocity falls to 0.1 or less, the loop audio is cut and play is
            // reset, so the sound starts again on the next drop.
            if (CarController._instance.CarBody.velocity.x > 0.1f && StartGrow)//只有小车开始移动并且走的距离够的时候，才播种
            {
                PlayGrowAudio(ref play);
                _StartPos = transform.position.x;            //获取播种范围才放种子
                for (int i = 0; i < OutPOss.Length; i++)
                {
                    for (int j = 0; j < GrowPos.Length; j++)
                    {
                        float Xdis = Mathf.Abs(OutPOss[i].position.x - GrowPos[j].position.x);
                        bool CanDrop = OutPOss[i].position.y < transform.position.y;
                        if (Xdis <= DisTance && CanDrop)
                        {
                            if (LastOutlet==i&&LastSowPoint==j)
                            {
                                 continue;
                            }
                            go = Instantiate(SeedPrefaGm, OutPOss[i].position, OutPOss[i].rotation);
                            go.GetComponent<SpriteRenderer>().sortingOrder = 25;
                            go.name = SeedPrefaGm.name;
                            go.transform.parent = _SeedParent;
                            
                            if (j==0)
                            {
                                go.GetComponent<Rigidbody2D>().velocity = new Vector2(-0.5f, 1);
                            }
                            else if (j==2)
                            {
                                go.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 0.5f);
                            }
                            LastOutlet = i;
                            LastSowPoint = j;
                          
                            // Spawns are spaced 0.05 s apart; after the wait, the latest seed is
                            // raised from sorting order 25 to 30.
                            yield return new WaitForSeconds(0.05f);
                            go.GetComponent<SpriteRenderer>().sortingOrder = 30;
                        }
                    }
                }
            }
            else if (CarController._instance.CarBody.velocity.x <= 0.1f)
            {
                StopGrowAudio(ref play);
            }
            // Waiting for a fixed update keeps the loop in step with physics, where the car's
            // velocity is read.
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// The flag is the coroutine's local variable passed by ref, so the source starts only once per
    /// moving stretch.
    /// </summary>
    private  void PlayGrowAudio(ref bool Play)
    {
        if (Play)
        {
            GrowAudio.Play(); Play = false;
        }
    }
    private  void StopGrowAudio( ref bool play)
    {
        GrowAudio.Stop(); play = true;
    }
    /// <summary>
    /// //小车减速
    /// </summary>
    /// <returns></returns>
    IEnumerator CarSpeedRecude()
    {
        // Takes 0.7 off the x velocity every 0.05 s until it is 2 or less. From 5 it goes 4.3,
        // 3.6, 2.9, 2.2, 1.5 and stops after five steps.
        while (CarController._instance.CarBody.velocity.x > 2)
        {
            CarController._instance.CarBody.velocity -= new Vector2(0.7f, 0);
            yield return new WaitForSeconds(0.05f);
        }
    }
    /// <summary>
    ///种子颜色变更
    /// </summary>
    public void SeedsColorChange()
    {

        // The colour comes from the current grow seed prefab in SceneData.
        Color SeedColor = Camera.main.GetComponent<SceneData>().GetGrowSeed().GetComponent<SpriteRenderer>().color;
        for (int i = 0; i < CilunSeedParent.childCount; i++)
        {
            Transform child = CilunSeedParent.GetChild(i);
            child.GetComponent<SpriteRenderer>().color = SeedColor;
            child.GetComponent<TweenAlpha>().PlayForward();
            // Adds a light body (mass 0.2, half gravity, no drag) so that each child falls while
            // its TweenAlpha plays.
            Rigidbody2D Ri= CilunSeedParent.GetChild(i).gameObject.AddComponent<Rigidbody2D>();
            Ri.mass = 0.2f;
            Ri.gravityScale = 0.5f;
            Ri.drag = 0;
            Ri.angularDrag = 0;
        }
    }
    /// <summary>
    /// Left of _LeftPos the car gets its original limits back; otherwise the sowing limits of 15
    /// force and speed 2 are written again on every step.
    /// </summary>
    private void SpeedTranslate()
    {
        if (transform.position.x < _LeftPos)
        {
            NormalSpeedAndForce();
            if (!AddSpeed)
            {
                App.MgrAudio.MultPlay("tractor_speed_up", 1f, 1f);
                AddSpeed = true;
            }
        }
        else
        {
           AddSpeed = false;
             GrowSeedSpeedAndForce();
        }
    }
    private void GrowSeedSpeedAndForce()
    {
        CarController._instance.MaxForce = 15f;
        CarController._instance.MaxSpeed = 2f;
    }
    private void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }

}
