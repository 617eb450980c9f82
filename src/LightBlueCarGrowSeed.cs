/*
 * Runs a sowing tool that drops a batch of seeds, one per OutPOss outlet, while the car crosses a
 * soil strip. The soil-start trigger brakes the car and caps its limits. On the first entry it
 * fades the shade in and sets the seed-picking state, leaving SelectSeed to start GrowSeed by
 * name; on later entries it starts GrowSeed directly. GrowSeed runs once per physics step. It
 * drops a batch when the car has moved DropSpacing past the last drop and the tool's position
 * tween is low enough, or after two units regardless. It swings the tween only while the car moves
 * forward on land. The stop trigger ends the coroutine, restores the limits and re-arms AddSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightBlueCarGrowSeed : MonoBehaviour
{
    /// <summary>
    /// One seed is spawned at each of these transforms per batch; an empty array drops nothing but
    /// still runs the timing.
    /// </summary>
    public Transform[] OutPOss;
    private Transform _SeedParent;
    /// <summary>
    /// Fade tween on "SpriteShade", played only on the first soil entry, before a seed is picked.
    /// </summary>
    private TweenAlpha _ShaderTa;
    private bool IsSelectedSeed;
    /// <summary>
    /// X position that drop distance is measured from: the soil trigger's x at first, then the
    /// car's x at each batch.
    /// </summary>
    private float _StartXPos;
    /// <summary>
    /// Position tween for the tool; its local y decides whether a batch drops early.
    /// </summary>
    public TweenPosition Tp;
    /// <summary>
    /// Force limit copied from the car in Start and given back by NormalSpeedAndForce.
    /// </summary>
    private float _Maxforce;

    private GameObject SeedPrefaGm;
    private bool IsInLand;
    private AudioSource GrowAudio;
    /// <summary>
    /// Soil trigger x; while the car is behind it, the normal limits apply.
    /// </summary>
    private float _LeftPos;


    /// <summary>
    /// This field is not read anywhere in this class.
    /// </summary>
    public float DisTance = 0.5f;
    /// <summary>
    /// Overwritten in Start with the car's own top speed.
    /// </summary>
    private float MaxSpeed = 10f;

    /// <summary>
    /// One-based index of the land container for the next GrowSeed run.
    /// </summary>
    private int LandNumber = 1;


    /// <summary>
    /// Field, unlike the other car scripts' local; it lets the stop trigger re-arm the speed-up
    /// sound guard.
    /// </summary>
    private bool AddSpeed = true;
    // Use this for initialization
    void Start()
    {
        _ShaderTa = GameObject.Find("SpriteShade").GetComponent<TweenAlpha>();
        MaxSpeed = CarController._instance.MaxSpeed;
        _Maxforce = CarController._instance.MaxForce;

        // Also fetched again in GrowSeed so a newly selected seed is used.
        SeedPrefaGm = Camera.main.GetComponent<SceneData>().GetGrowSeed();

        // Play then Stop yields a looping source held silent until sowing.
        GrowAudio = App.MgrAudio.Play("tractor-sowing_loop", true);
        GrowAudio.Stop();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "SpwanSoil")
        {
            // Disabling the trigger makes it fire once.
            other.gameObject.SetActive(false);
            _LeftPos = other.transform.position.x;
            GrowSeedSpeedAndForce();
            StartCoroutine(CarSpeedRecude());
            _StartXPos = other.transform.position.x;
            // On the first soil entry GrowSeed is not started here; SelectSeed starts it after a
            // seed is picked.
            if (!IsSelectedSeed)
            {
                _ShaderTa.PlayForward();
                CarController._instance.carstate = CarState.GrowSeed;
            }
            else
            {
                StartCoroutine("GrowSeed");
            }
            IsSelectedSeed = true;
            DriverAnimation._instance.BeHappy();
        }
        if (other.tag == "StopSpwanSoil")
        {
            other.gameObject.SetActive(false);
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up");
            AddSpeed = true;
            // The string form matches the string-based starts, so this stops the running GrowSeed.
            StopCoroutine("GrowSeed");
            GrowAudio.Stop();
            Tp.style = UITweener.Style.Once;
            Tp.PlayReverse();
            DriverAnimation._instance.BeHappy();
        }
    }
    /// <summary>
    /// 加载种子
    /// </summary>
    /// <param name="SeedName"></param>
    /// <returns></returns>
    private GameObject LoadSeedPrefab(string SeedName)
    {
        return Resources.Load("Seed/"+SeedName) as GameObject;
    }

    /// <summary>
    /// 种植种子
    /// </summary>
    /// <returns></returns>
    IEnumerator GrowSeed()
    {
        bool play = true;
        // For example, LandNumber 1 finds "ToolGm/LandSeedShow/Land1SeedShow", and the increment
        // makes the next run use Land2.
        _SeedParent = GameObject.Find("ToolGm/LandSeedShow/Land" + LandNumber.ToString() + "SeedShow").transform;
        LandNumber++;
        SeedPrefaGm = Camera.main.GetComponent<SceneData>().GetGrowSeed();
        // DropSpacing starts at 0 so the first batch can drop at once. After any drop it becomes
        // 1.5, the spacing between later batches.
        float DropSpacing = 0;
        bool PlayAnimation = false;

        List<GameObject> LightBlueSeedList = new List<GameObject>();
        bool StartGrow = false;
        GameObject go = null;
        while (true)
        {
            // Swaps between sowing and normal limits each step, depending on which side of
            // _LeftPos the car is on.
            SpeedTranslate();
            // Any forward move past the start latches StartGrow for the rest of this run.
            if (transform.position.x-_StartXPos>0)
            {
                StartGrow = true;
            }

            if (transform.position.x-_StartXPos>=DropSpacing)
            {
                PlayGrowAudio(ref play);
                // A batch drops early only when the tween has moved the tool to local y of -1.95
                // or lower.
                if (Tp.transform.localPosition.y<=-1.95f)
                {
                    DropSpacing = 1.5f;
                    _StartXPos=transform.position.x;
                    for (int i = 0; i < OutPOss.Length; i++)
                    {
                         // Each seed inherits the car velocity plus (1, -1), forward and downward.
                         go = MonoBehaviour.Instantiate(SeedPrefaGm, OutPOss[i].transform.position, Quaternion.identity);
                        go.GetComponent<Rigidbody2D>().velocity = CarController._instance.CarBody.velocity + new Vector2(1f, -1);
                        go.name = SeedPrefaGm.name;
                        go.transform.parent = _SeedParent;
                        go.GetComponent<SpriteRenderer>().sortingOrder = 27;
                        LightBlueSeedList.Add(go);
                    }

                    // Seeds stay at sorting order 27 for 0.2 s, then go to 30; the whole loop
                    // pauses during the wait.
                    yield return new WaitForSeconds(0.2f);
                   
                    for (int i = 0; i < LightBlueSeedList.Count; i++)
                    {
                        LightBlueSeedList[i].GetComponent<SpriteRenderer>().sortingOrder = 30;
                    }
                    LightBlueSeedList.Clear();
                }
                else
                {

                    // Fallback when the tween is high. For example, after a drop at x 5, a car at
                    // 6.6 drops only if the tool is low; otherwise it waits until x passes 7.
                    if (transform.position.x - _StartXPos > 2)
                    {


                        // Same batch as the branch above, so DropSpacing and _StartXPos advance
                        // the same way.
                        DropSpacing = 1.5f;
                        _StartXPos = transform.position.x;
                        for (int i = 0; i < OutPOss.Length; i++)
                        {
                            go = MonoBehaviour.Instantiate(SeedPrefaGm, OutPOss[i].transform.position, Quaternion.identity);
                            go.GetComponent<Rigidbody2D>().velocity = CarController._instance.CarBody.velocity + new Vector2(1f, -1);
                            go.name = SeedPrefaGm.name;
                            go.transform.parent = _SeedParent;
                            go.GetComponent<SpriteRenderer>().sortingOrder = 27;
                            LightBlueSeedList.Add(go);
                        }
                        yield return new WaitForSeconds(0.2f);
                        for (int i = 0; i < LightBlueSeedList.Count; i++)
                        {
                            LightBlueSeedList[i].GetComponent<SpriteRenderer>().sortingOrder = 30;
                        }
                        LightBlueSeedList.Clear();
                    }
                    
                 }
            }
            // PlayAnimation keeps PlayForward from restarting every step while sowing goes on.
            if (CarController._instance.CarBody.velocity.x > 0.2f && StartGrow && IsInLand)
            {
                if (!PlayAnimation)
                {

                    Tp.style = UITweener.Style.PingPong;
                    Tp.PlayForward();
                    PlayAnimation = true;
                }
            }
            else
            {
                // Runs on each step the car is slow, has not moved past the start, or is off the
                // land. It silences audio, re-arms play and reverses the tween.
                StopGrowAudio(ref play);
                Tp.style = UITweener.Style.Once;
                Tp.PlayReverse();
                PlayAnimation = false;
            }
            yield return new WaitForFixedUpdate();
        }
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
            // IsInLand is true only strictly between the SoilLand's left and right trigger x.
            if (transform.position.x > other.GetComponent<SoilLand>().LeftTriggerTs.position.x)
            {
                if (transform.position.x < other.GetComponent<SoilLand>().RightTriggerTs.position.x)
                {
                    IsInLand = true;
                    return;
                }

            }
            IsInLand = false;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
            IsInLand = false;
        }
    }
    /// <summary>
    /// 减速穿越
    /// </summary>
    /// <returns></returns>
    IEnumerator CarSpeedRecude()
    {
        // Takes 0.7 off the x velocity every 0.05 s while it is above 2; 3.0 goes to 2.3, then
        // 1.6, and the loop stops.
        while (CarController._instance.CarBody.velocity.x > 2)
        {
            CarController._instance.CarBody.velocity -= new Vector2(0.7f, 0f);
            yield return new WaitForSeconds(0.05f);
        }
    }
    /// <summary>
    /// The speed-up sound plays once per roll back behind _LeftPos; staying ahead clears AddSpeed
    /// so the next roll back plays it.
    /// </summary>
    private void SpeedTranslate()
    {
        if (transform.position.x < _LeftPos)
        {
            NormalSpeedAndForce();
            if (!AddSpeed)
            {
                App.MgrAudio.MultPlay("tractor_speed_up",1,1);
                AddSpeed = true;
            }
        }
        else
        {
            AddSpeed = false;
            GrowSeedSpeedAndForce();
        }
    }
    /// <summary>
    /// 播种过程
    /// </summary>
    private void GrowSeedSpeedAndForce()
    {
        // Sowing limits: force 15, top speed 2.
        CarController._instance.MaxForce = 15;
        CarController._instance.MaxSpeed = 2;
    }
    private void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = _Maxforce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }
    /// <summary>
    /// Starts the loop only while the flag is armed, then disarms it.
    /// </summary>
    private void PlayGrowAudio(ref bool Play)
    {
        if (Play)
        {
            GrowAudio.Play();
            Play = false;
        }
    }
    private void StopGrowAudio(ref bool play)
    {
        GrowAudio.Stop();
        play = true;
    }
}
