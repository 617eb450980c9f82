/*
 * Lays soil tiles behind a moving tractor from a left border until a stop collider, and is the
 * base that GreenSoilSpwan extends. Start resolves each name in SoilNames to a prefab through
 * SceneData, records the car's speed and force caps and prepares the plowing loop. A SpwanSoil
 * collider places the first tile, raises the caps and starts the SpwanSoil coroutine. A
 * StopSpwanSoil collider places the last prefab as an end tile, restores the caps and stops the
 * coroutine. Between them the coroutine runs once per physics step, using the car's state and
 * horizontal velocity to place tiles, enter or leave dragging, or hide the spawner.
 */
using UnityEngine;
using System.Collections;

public class OrangeSoliSpwan : SoilSpwan
{
    /// <summary>
    /// Prefab names in order: index 0 is the starting tile and LastIndex the tile used while
    /// dragging, when reversing and at the end. A subclass that indexes LastIndex-1 needs at least
    /// two names.
    /// </summary>
    public string[] SoilNames;
    /// <summary>
    /// Last valid index into SoilNames; with 5 names LastIndex is 4.
    /// </summary>
    protected int LastIndex;
    /// <summary>
    /// Index that the forward prefab cycle restarts at after reaching LastIndex.
    /// </summary>
    [SerializeField]int First;

    public Animator _AM;
    protected TweenScale Ts;
    /// <summary>
    /// X of the last tile placed by the drag and normal passes; the resume pass spaces its tiles
    /// from go instead.
    /// </summary>
    float xdis;
    /// <summary>
    /// Filled by Start with one prefab per name at the same index, so any array set in the
    /// Inspector is replaced.
    /// </summary>
    public GameObject[] SoilNamesGm;
    /// <summary>
    /// Must run before any trigger, since the handlers and the coroutine read the fields it fills;
    /// GreenSoilSpwan reaches it through base.Start.
    /// </summary>
    public void Start()
    {
        // Needs an object named SoilParent in the scene: Find returns null otherwise, and reading
        // its transform then throws.
        SoilParent = GameObject.Find("SoilParent").transform;

        // The car's own caps at start; NormalSpeedAndForce puts these back after planting.
        MaxSpeed = CarController._instance.MaxSpeed;
        MaxForce = CarController._instance.MaxForce;
        LandPs = GetComponentInChildren<ParticleSystem>();
        // Five names give LastIndex 4; a single name gives 0, so index 0 then serves as both the
        // start tile and the last tile.
        LastIndex = SoilNames.Length - 1;
        // With SpwanDis up to 1, the first forward drag or normal step can place a tile at once.
        xdis = transform.position.x - 1f;//一開始就有一個土



        SoilNamesGm = new GameObject[SoilNames.Length];
        for(int i=0;i<SoilNames.Length;i++)
        {
            SoilNamesGm[i] = Camera.main.GetComponent<SceneData>().GetSoil(SoilNames[i]);
        }

        // Playing the loop and stopping it at once keeps a handle that the SoilGround and
        // StopSpwanSoil branches start and stop later.
        LidiAd = App.MgrAudio.Play("tractor-plowing_loop", true);
        LidiAd.Stop();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "SpwanSoil")
        {
            other.gameObject.SetActive(false);
            LeftSpwanSpoilXpos = other.transform.position.x;//獲取spwan左邊的座標
            transform.GetComponent<SpriteRenderer>().enabled = true;//開啟專型顯示
            LandPs.Play();//打開

            // The first tile becomes go, the reference from which the resume pass of SpwanSoil
            // spaces later tiles.
            go = Instantiate(SoilNamesGm[0], transform.position, Quaternion.identity);
            go.name=SoilNames[0];
            go.transform.parent = SoilParent;
            GrowSeedSpeedAndForce();
            StartCoroutine("SpwanSoil");//繁殖土壤
			DriverAnimation._instance.BeHappy();								
        }

        if (other.tag == "StopSpwanSoil" && !_IsOut)//紅框雙保險
        {
            // NowSoilLand must have been set by an earlier SoilGround contact.
            NowSoilLand.GetComponent<SoilLand>().farming=true;
            _IsOut=true;//踩到框框
			LidiAd.Stop();
			
            // The end tile is the last prefab, the same one placed while dragging.
            var endTile = Instantiate(SoilNamesGm[LastIndex],transform.position, Quaternion.identity);
            endTile.name=SoilNames[LastIndex];
            endTile.transform.parent = SoilParent;
            if (LandPs.isPlaying)
            {
                LandPs.Stop();
            }
            transform.GetComponent<SpriteRenderer>().enabled = false;//關閉專型顯示
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up");
            StopCoroutine("SpwanSoil");
			
            LidiAd.Stop();
            other.gameObject.SetActive(false);
            _IsOut=false;
				DriverAnimation._instance.BeHappy();
        }
        // Keeps the plot so StopSpwanSoil can mark it farming, and starts the plowing loop.
        if (other.tag == "SoilGround")
        {
			LidiAd.Play();
            NowSoilLand=other.gameObject;
        }
    }


    /// <summary>
    /// Same state passes as the subclass, but both directions use the last prefab and forward tiles
    /// cycle through prefabs tileIndex to LastIndex.
    /// </summary>
    public virtual IEnumerator SpwanSoil()
    {
        var AddSpeed = true;
        GameObject lastTile = null;
        // Index 0 was used for the trigger's starting tile, so forward tiles begin at 1.
        int tileIndex = 1;
        int endCount = 0;
        while (true)
        {

            SpeedTranslate(ref AddSpeed);

            // Drag pass: in DrafCar state before dragging, moving right faster than 0.05 places
            // the last prefab every SpwanDis from xdis. Any other motion places one more tile at
            // or past xdis, hides the spawner and sets IsDrag so this pass stops running.
            if (CarController._instance.carstate == CarState.DrafCar && !IsDrag)
            {
                if (transform.position.x > LeftSpwanSpoilXpos)
                {
                    if (CarController._instance.CarBody.velocity.x > 0.05f)	//從左到右灑
                    {
                        if (transform.position.x - xdis >= SpwanDis)
                        {

                            lastTile = 
                            Instantiate(SoilNamesGm[LastIndex], new Vector3(transform.position.x, transform.position.y, 
                                transform.position.z), Quaternion.identity);
                            lastTile.name=SoilNames[LastIndex];
                            lastTile.transform.parent = SoilParent;
                            xdis = lastTile.transform.position.x;
                        }
                    }
                    else
                    {
                        if (CarController._instance.CarBody.velocity.x <= 0.05f)
                        {
                            if (transform.position.x - xdis >= 0)
                            {

                                lastTile =
                                  Instantiate(SoilNamesGm[LastIndex], new Vector3(transform.position.x, transform.position.y, 
                                      transform.position.z), Quaternion.identity);//調整velocity的誤差作出判斷
                                lastTile.name=SoilNames[LastIndex];
                                lastTile.transform.parent = SoilParent;
                                xdis = lastTile.transform.position.x;
                                endCount++;
                            }
                        }
                        transform.GetComponent<SpriteRenderer>().enabled = false;
                        IsDrag = true;
                        if (LandPs.isPlaying)
                        {
                            LandPs.Stop();
                        }
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }
            // Normal pass: the same steps for a car in Normal state.
            if (CarController._instance.carstate == CarState.Normal && !IsDrag)
            {
                if (transform.position.x > LeftSpwanSpoilXpos)
                {
                    if (CarController._instance.CarBody.velocity.x > 0.05f)
                    {
                        if (transform.position.x - xdis >= SpwanDis)
                        {
                            lastTile = 
                            Instantiate(SoilNamesGm[LastIndex], new Vector3(transform.position.x, transform.position.y, 
                                transform.position.z), Quaternion.identity);
                            lastTile.name=SoilNames[LastIndex];
                            lastTile.transform.parent = SoilParent;
                            xdis = lastTile.transform.position.x;
                        }
                    }
                    else
                    {
                        if (CarController._instance.CarBody.velocity.x <= 0.05f)
                        {
                            if (transform.position.x - xdis >= 0)
                            {

                                lastTile =
                                  Instantiate(SoilNamesGm[LastIndex], new Vector3(transform.position.x, transform.position.y,
                                      transform.position.z), Quaternion.identity);//調整velocity的誤差作出判斷
                                lastTile.name=SoilNames[LastIndex];
                                lastTile.transform.parent = SoilParent;
                                xdis = lastTile.transform.position.x;
                                endCount++;
                            }
                        }
                        if (LandPs.isPlaying)
                        {
                            LandPs.Stop();
                        }
                        transform.GetComponent<SpriteRenderer>().enabled = false;
                        IsDrag = true;
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }



            // Resume pass, reached right of the border in Normal state while dragging, or in a
            // state other than DrafCar and Normal. Its thresholds are 0.5 in both directions, so
            // motion between -0.5 and 0.5 only stops the particles.
            if (CarController._instance.carstate != CarState.DrafCar)
            {
                if (transform.position.x > LeftSpwanSpoilXpos)
                {
                    if (IsDrag && lastTile != null)//利用境界條件解決重複設置 parent
                    {
                        lastTile.transform.parent = SoilParent;
                    }
                    if (CarController._instance.CarBody.velocity.x > 0.5f)
                    {
                        if (transform.position.x > LeftSpwanSpoilXpos && LandPs.isStopped)
                        {
                            LandPs.Play();
                        }

                        // Strictly past xdis: at exactly xdis the car stays in dragging.
                        if (transform.position.x - xdis > 0)
                        {
                            IsLandLeftBorder = true;
                            IsDrag = false;
                            endCount = 0;
                            // Shows the spawner once it is no more than 0.5 left of go; at 2.6
                            // with go at 3.0 the difference is -0.4, so it shows.
                            if (transform.position.x - go.transform.position.x >= -0.5f)
                            {
                                transform.GetComponent<SpriteRenderer>().enabled = true;
                            }

                        }

                    }
                    else
                    {
                        if (CarController._instance.CarBody.velocity.x < -0.5f)
                        {
                            if (endCount < 1)
                            {

                                go = Instantiate(SoilNamesGm[LastIndex], transform.position, Quaternion.identity);
                                go.name=SoilNames[LastIndex];
                                go.transform.parent = SoilParent;
                                endCount++;

                            }
                            transform.GetComponent<SpriteRenderer>().enabled = false;
                        }
                        if (LandPs.isPlaying)
                        {
                            LandPs.Stop();
                        }
                    }

                    // Spaced from go rather than xdis: with SpwanDis 0.5, go at 3.0 and the
                    // spawner at 3.5, a tile is placed at 3.5 and becomes the new go.
                    if (transform.position.x - go.transform.position.x >= SpwanDis && !IsDrag)
                    {
                        if (LandPs.isStopped)
                        {
                            LandPs.Play();
                        }
                        go =
                       Instantiate(SoilNamesGm[tileIndex], new Vector3(transform.position.x, transform.position.y,
                           transform.position.z), Quaternion.identity);
                        go.name=SoilNames[tileIndex];
                        // tileIndex starts at 1 and wraps to First after LastIndex; with LastIndex 4
                        // and First 2 it goes 1,2,3,4,2,3,4...
                        tileIndex++;
                        if (tileIndex > LastIndex)
                        {
                            tileIndex = First;
                        }
                        go.transform.parent = SoilParent;
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }




            // When the spawner is back at or left of the border after planting, one last-prefab
            // tile is placed there and the flag clears, so this happens once per crossing.
            if (IsLandLeftBorder)
            {
                if (transform.position.x<=LeftSpwanSpoilXpos)
                {
                    go = Instantiate(SoilNamesGm[LastIndex], transform.position, Quaternion.identity);
                    go.name=SoilNames[LastIndex];
                    go.transform.parent = SoilParent;
                    IsLandLeftBorder = false;
                }
            }

            if (LandPs.isPlaying)
            {
                LandPs.Stop();
            }


            // Any leftward motion in this pass hides the spawner.
            if (CarController._instance.CarBody.velocity.x < 0)
            {
                transform.GetComponent<SpriteRenderer>().enabled = false;
            }
            yield return new WaitForFixedUpdate();
        }

    }




    /// <summary>
    /// Loads a soil prefab by name from a Soil folder under Resources; the as cast gives null when
    /// nothing is found or the asset is not a GameObject.
    /// </summary>
    public GameObject LoadSource(string name)
    {
        return Resources.Load("Soil/"+name)as GameObject;
    }
    /// <summary>
    /// Left of the border the car's own caps return and the speed-up sound plays once per crossing.
    /// Right of it the planting caps apply and AudioControl clears, so the next return plays the
    /// sound again.
    /// </summary>
    void SpeedTranslate(ref bool AudioControl)
    {
        if (transform.position.x < LeftSpwanSpoilXpos)//草以內
        {
            NormalSpeedAndForce();
            if (!AudioControl)
            {
                App.MgrAudio.MultPlay("tractor_speed_up");
                AudioControl = true;
            }
        }
        else//草以外
        {
            AudioControl = false;
            GrowSeedSpeedAndForce();
        }
    }


    /// <summary>
    /// Fixed caps while planting, replacing the car's own.
    /// </summary>
    void GrowSeedSpeedAndForce()
    {
        CarController._instance.MaxForce = 25f;
        CarController._instance.MaxSpeed = 4;
    }
    /// <summary>
    /// Puts back the caps captured in Start.
    /// </summary>
    void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }
}
