/*
 * Lays soil blocks behind the tractor's plow while the car drives over a field marked by SpwanSoil
 * and StopSpwanSoil triggers. Entering the start marker spawns the first block, slows the car to a
 * plowing speed and force, and starts the SpwanSoil coroutine, which on every physics step lays
 * more blocks by distance and handles stopping, reversing and dragging. The stop marker spawns a
 * last block, restores the car's saved speed and ends the coroutine. Separate SoilGround triggers
 * drive the plow tweens, dust particles and a looping plow sound. The car's limits are shared
 * state: this class overwrites CarController.MaxSpeed and MaxForce and restores values cached at
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SoilSpwan : MonoBehaviour {
    /// <summary>
    /// Key passed to SceneData.GetSoil at Start to choose the soil prefab this plow lays.
    /// </summary>
    [SerializeField]
    string Name2;
    [HideInInspector]
    public Transform SoilParent;
    GameObject Soil2;
    [HideInInspector]
    public bool _IsOut;
    /// <summary>
    /// Last block laid outside the drag path; the non-drag branch measures spacing from its
    /// position, so it must be set by the start marker before the coroutine runs.
    /// </summary>
    [HideInInspector]
    public GameObject go;
    /// <summary>
    /// Car limits cached at Start before this class changes them, so NormalSpeedAndForce can put
    /// them back.
    /// </summary>
    [HideInInspector]
    public float MaxSpeed;
    /// <summary>
    /// Set when the car stops or reverses in the DrafCar state; while true, the DrafCar branch and
    /// the spacing spawn are skipped until the car moves forward past Xdis again.
    /// </summary>
    public bool IsDrag;
    /// <summary>
    /// Tweens played forward while over SoilGround and reversed on leaving it.
    /// </summary>
    public TweenRotation[] GouTs;
    [HideInInspector]
    public ParticleSystem LandPs;
    [HideInInspector]
    public GameObject NowSoilLand;
    public SpriteRenderer AnRender;
    /// <summary>
    /// X of the start marker; the coroutine only lays blocks to its right, and SpeedTranslate
    /// restores normal speed to its left.
    /// </summary>
    [HideInInspector]
    public float LeftSpwanSpoilXpos;
    //每生成一个土块的距离
    public float SpwanDis = 1;


    /// <summary>
    /// X of the last block laid in the DrafCar branch; Start sets it 1 unit left of this object.
    /// </summary>
    float Xdis;

    [HideInInspector]
    public float MaxForce;
    /// <summary>
    /// Allows a single block at the left edge in the coroutine's fallback branch; cleared after
    /// that block and set again on forward movement.
    /// </summary>
    public bool IsLandLeftBorder = true;
    public void Start()
    {
        // Reads the car's current MaxSpeed and MaxForce here, so this must run before either is
        // overridden for plowing.
        SoilParent = GameObject.Find("SoilParent").transform;
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        Soil2 = Camera.main.GetComponent<SceneData>().GetSoil(Name2);

        LandPs = GetComponentInChildren<ParticleSystem>();
        AnRender = GetComponent<SpriteRenderer>();
        Xdis = transform.position.x - 1;
        // Starts the looping plow sound only to get its AudioSource, then stops it; PlayLidiAudio
        // and StopLidiAudio reuse that source.
        LidiAd = App.MgrAudio.Play("tractor-plowing_loop", true);
        LidiAd.Stop();
    }

    /// <summary>
    /// Markers are deactivated once hit, so each fires only once; SoilGround only records the field
    /// under the plow.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "SpwanSoil")
        {
            LeftSpwanSpoilXpos = other.transform.position.x;
            other.gameObject.SetActive(false);
            AnRender.enabled = true;
            LandPs.Play();
            go = Instantiate(Soil2, transform.position, Quaternion.identity);
            go.name = Soil2.name;
            go.transform.parent = SoilParent;
            GrowSeedSpeedAndForce();
            // Started by name so that the StopCoroutine call with the same string in the stop
            // branch can end it.
            StartCoroutine("SpwanSoil");
            DriverAnimation._instance.BeHappy();
           
        }

        if (other.tag == "StopSpwanSoil" && !_IsOut)
        {
            if(NowSoilLand!=null)
            {
                // Marks the last SoilGround entered as farmed, which lets OnTriggerStay2D play
                // dust over it.
                NowSoilLand.GetComponent<SoilLand>().farming = true;
            }
            _IsOut = true;
            GameObject go2 = Instantiate(Soil2, transform.position, Quaternion.identity);
            go2.name = Soil2.name;
            go2.transform.parent = SoilParent;
            if (LandPs.isPlaying)
            {
                LandPs.Stop();
            }
            AnRender.enabled = false;
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up", false, 1f);
            StopCoroutine("SpwanSoil");
            other.gameObject.SetActive(false);
            _IsOut = false;
            DriverAnimation._instance.BeHappy();
        }
        if(other.tag=="SoilGround")
        {
            NowSoilLand = other.gameObject;
       
        }
    }


    /// <summary>
    /// Over soil, the plow tweens play forward on every physics step; dust and the plow sound run
    /// only when the car moves right faster than 1 and this object is past the field's
    /// LeftTriggerTs, and dust only on a field marked farming.
    /// </summary>
    public void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
           
            TSPlayOrTsResver(true);
            if (CarController._instance.CarBody.velocity.x > 1)
            {
                if (transform.position.x > other.GetComponent<SoilLand>().LeftTriggerTs.position.x)
                {
                    PlayLidiAudio();
                    if (other.GetComponent<SoilLand>().farming)
                    {
                        if (LandPs.isStopped)
                        {
                            LandPs.Play();
                        }
                    }
                }
                else
                {
                    LandPs.Stop();
                    StopLidiAudio();

                }
            }
            else
            {
                LandPs.Stop();
                StopLidiAudio();
            }
        }
    }
    /// <summary>
    /// Leaving the soil stops the sound and dust and reverses the tweens.
    /// </summary>
    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "SoilGround")
        {
            StopLidiAudio();
            LandPs.Stop();
            TSPlayOrTsResver();

        }
    }
    /// <summary>
    /// Runs once per FixedUpdate until stopped. There are three branches: the DrafCar state while
    /// not dragging, any other car state, and a fallback that covers positions left of the start
    /// marker and DrafCar while dragging.
    /// </summary>
    public virtual IEnumerator SpwanSoil()
    {
        bool AddSpeed = true; ;

        GameObject temgo = null;
        // Blocks laid since the car last moved forward; limits the reverse branch to one block.
        int laidSinceForward = 0;
        while (true)
        {
            SpeedTranslate(ref AddSpeed);

            if (CarController._instance.carstate == CarState.DrafCar && !IsDrag && transform.position.x > LeftSpwanSpoilXpos)
            {
                if (CarController._instance.CarBody.velocity.x > 0.05f)
                {
                    // Moving right, a block is laid each time the plow is SpwanDis past the last
                    // one: with SpwanDis 1 and Xdis 3.0, nothing is laid at x 3.6 and one is laid
                    // at x 4.0, which then becomes Xdis.
                    if ((transform.position.x) - Xdis >= SpwanDis)
                    {
                        temgo = Instantiate(Soil2, transform.position, Quaternion.identity);
                        temgo.name = Soil2.name;
                        temgo.transform.parent = SoilParent;
                        Xdis = temgo.transform.position.x;
                    }
                }
                else
                {
                    // Stopped or reversing: a block is laid only if the plow has not gone back
                    // left of Xdis; then the plow sprite is hidden, dust stops and IsDrag is set,
                    // which turns this branch off.
                    if(CarController._instance.CarBody.velocity.x<= 0.05f)
                    {
                        if ((transform.position.x) - Xdis >= 0)
                        {
                          
                            temgo = Instantiate(Soil2, transform.position, Quaternion.identity);
                            temgo.name = Soil2.name;
                            temgo.transform.parent = SoilParent;
                            Xdis = temgo.transform.position.x;
                            laidSinceForward++;
                        }
                    }
                    transform.GetComponent<SpriteRenderer>().enabled = false;
                    IsDrag = true;
                    if (LandPs.isPlaying)
                    {
                        LandPs.Stop();
                    }
                }
            }
            else if (CarController._instance.carstate != CarState.DrafCar && transform.position.x > LeftSpwanSpoilXpos)
            {
                // AddGrainCar only stops the dust here; the forward, reverse and spacing rules
                // below apply to every state other than DrafCar.
                if (CarController._instance.carstate == CarState.AddGrainCar)
                {
                    if (LandPs.isPlaying)
                    {
                        LandPs.Stop();
                    }
                }
                if(IsDrag && temgo!=null)
                {
                    temgo.transform.parent = SoilParent;
                }
                // Moving forward faster than 0.5 and past Xdis clears IsDrag and the reverse
                // counter; the plow sprite returns once the plow is no more than 0.02 left of the
                // last block.
                if (CarController._instance.CarBody.velocity.x > 0.5f)
                {
                    if (LandPs.isStopped)
                    {
                        LandPs.Play();
                    }
                    if ((transform.position.x) - Xdis > 0)
                    {

                        IsLandLeftBorder = true;
                        IsDrag = false;
                        laidSinceForward = 0;
                        if((transform.position.x)-go.transform.position.x>=-0.02f)
                        {
                            AnRender.enabled = true;
                        }

                    }
                }
                else
                {
                    if (CarController._instance.CarBody.velocity.x < -0.5f)
                    {
                        // When reversing, laidSinceForward lets just one block be laid per reversal.
                        // It is reset when the car moves forward again.
                        if (laidSinceForward < 1)
                        {
                          
                            go = Instantiate(Soil2, transform.position, Quaternion.identity);
                            go.name = Soil2.name;
                            go.transform.parent = SoilParent;
                            laidSinceForward++;
                        }
                    
                        AnRender.enabled = false;
                    }
                    if (LandPs.isPlaying)
                    {
                        LandPs.Stop();
                    }
                }

                // Spacing here is measured from the last block go, not from Xdis, and is skipped
                // while IsDrag is still set.
                if ((transform.position.x) - go.transform.position.x >= SpwanDis && !IsDrag)
                {
                    if (LandPs.isStopped)
                    {
                        LandPs.Play();
                    }
                    go = Instantiate(Soil2, transform.position, Quaternion.identity);
                    go.name = Soil2.name;
                    go.transform.parent = SoilParent;
                }
            }
            else
            {
                // The left-edge block is laid only while the plow sprite is showing, and clearing
                // IsLandLeftBorder then stops repeats.
                if (IsLandLeftBorder)
                {
                    if (AnRender.enabled)
                    {
                        go = Instantiate(Soil2, transform.position, Quaternion.identity);
                        go.transform.parent = SoilParent;
                        IsLandLeftBorder = false;
                    }
                }

                if (LandPs.isPlaying)
                {
                    LandPs.Stop();
                }
                if (CarController._instance.CarBody.velocity.x < 0)
                {
                    AnRender.enabled = false;
                }
            }
            // Waiting for the fixed update keeps block laying in step with the car's physics.
            yield return new WaitForFixedUpdate();
        }

    }

    /// <summary>
    /// IsPlay defaults to false, so a call without an argument reverses every tween.
    /// </summary>
    public void TSPlayOrTsResver(bool IsPlay = false)
    {
        if (IsPlay)
        {
            for (int i = 0; i < GouTs.Length; i++)
            {
                GouTs[i].PlayForward();
            }
        }
        else
        {
            for (int i = 0; i < GouTs.Length; i++)
            {
                GouTs[i].PlayReverse();
            }
        }
    }

    /// <summary>
    /// Left of the start marker the car gets its normal limits back and the speed-up sound plays
    /// once; the ref flag stays true until the car is right of the marker again, where it is
    /// cleared and the slow limits are applied on each step.
    /// </summary>
    void SpeedTranslate(ref bool AudioControl)
    {
        if (transform.position.x < LeftSpwanSpoilXpos)
        {
            NormalSpeedAndForce();
            if (AudioControl == false)
            {
                App.MgrAudio.MultPlay("tractor_speed_up");
                AudioControl = true;
            }
    
        }
        else
        {
          
            AudioControl = false;
            GrowSeedSpeedAndForce();
        }
    }

    /// <summary>
    /// Plowing limits of force 25 and speed 4, written straight into the shared CarController.
    /// </summary>
    void GrowSeedSpeedAndForce()
    {
        CarController._instance.MaxForce = 25;
        CarController._instance.MaxSpeed = 4;
    }

    void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }

    public AudioSource LidiAd;
    [HideInInspector]
    public bool PlayLidiAu = true;
    /// <summary>
    /// PlayLidiAu makes repeated calls from OnTriggerStay2D start the sound only once, until
    /// StopLidiAudio sets it back to true.
    /// </summary>
    public void PlayLidiAudio()
    {
        if (PlayLidiAu)
        {
            LidiAd.Play();
            PlayLidiAu = false;
        }
    }

    public void StopLidiAudio()
    {
        LidiAd.Stop();
         PlayLidiAu= true;
    }
}
