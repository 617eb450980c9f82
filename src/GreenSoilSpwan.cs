/*
 * Lays a row of soil tiles behind a moving tractor while it is right of a left border. It reuses
 * the OrangeSoliSpwan setup but has its own trigger handling, tile spacing and speed caps. A
 * collider tagged SpwanSoil records the border and starts the plowing animation and particles.
 * AnimationStarSpwan then places the first tile and starts the SpwanSoil coroutine, which runs
 * each physics step until a StopSpwanSoil collider stops it by name. The coroutine reads the car's
 * state and horizontal velocity to decide whether to place forward tiles, place one end tile when
 * the car stops or reverses, or hide the spawner, spacing tiles from _xdis and from the last tile
 * in go.
 */
using UnityEngine;
using System.Collections;

public class GreenSoilSpwan : OrangeSoliSpwan
{
    /// <summary>
    /// X of the last tile placed by the drag and normal passes of SpwanSoil; forward tiles there
    /// need the spawner at least SpwanDis past it, and coming back to or past it is what ends
    /// dragging in the resume pass.
    /// </summary>
    float _xdis;
    /// <summary>
    /// Vertical offset subtracted from the spawner's y for the first tile and for tiles placed by
    /// the resume pass.
    /// </summary>
    public float YDIs=0.28f;
    // Use this for initialization
    void Start()
    {
        // Runs the base setup first, which fills SoilParent, the captured car caps, LandPs,
        // LastIndex and SoilNamesGm used throughout this class.
        base.Start();
        // Starts one unit behind the spawner, so with SpwanDis 0.8 the first forward check gives 1
        // >= 0.8 and a tile can be placed at once.
        _xdis = transform.position.x-1f;//一開始就有一個土
    }

    /// <summary>
    /// Places the first tile YDIs below the spawner and raises the car's caps for planting. It
    /// starts SpwanSoil by name so the StopSpwanSoil branch can stop it by the same name, and go
    /// becomes the spacing reference for the resume pass.
    /// </summary>
    public void AnimationStarSpwan()
    {
        go = Instantiate(SoilNamesGm[0], transform.position-new Vector3(0,YDIs,0),Quaternion.identity);
        go.transform.parent = SoilParent;
        GrowSeedSpeedAndForce();
        StartCoroutine("SpwanSoil");
    }

    /// <summary>
    /// Unlike the base handler, the SpwanSoil branch only records the border and starts the
    /// effects; tile placement begins in AnimationStarSpwan.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag=="SpwanSoil")
        {
            // SpwanSoil and SpeedTranslate compare the spawner's x against this border on every
            // step.
            LeftSpwanSpoilXpos=other.transform.position.x;
            other.gameObject.SetActive(false);
            AnRender.enabled=true;
            _AM.Play("Lidi");
            LandPs.Play();
				DriverAnimation._instance.BeHappy();
        }

        // Ends planting. The plot, which must have been set by an earlier SoilGround contact, is
        // marked farming, and an end tile is placed. The effects are then hidden, the car's caps
        // are restored and the coroutine is stopped.
        if(other.tag=="StopSpwanSoil"&&!_IsOut)
        {
            NowSoilLand.GetComponent<SoilLand>().farming=true;
            _IsOut=true;
            // SoilNamesGm holds SoilNames.Length prefabs and LastIndex is that count minus one, so
            // LastIndex-1 is the next to last prefab and LastIndex the last.
            var endTile=Instantiate(SoilNamesGm[LastIndex-1],transform.position,Quaternion.identity);
            endTile.name=SoilNames[LastIndex-1];
            endTile.transform.parent = SoilParent;
            if (LandPs.isPlaying)
            {
                LandPs.Stop();
            }
            AnRender.enabled=false;
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up");
            // Stopping by name works only because the coroutine was started with the string
            // overload.
            StopCoroutine("SpwanSoil");
            other.gameObject.SetActive(false);
            _IsOut=false;
				DriverAnimation._instance.BeHappy();
        }

        // Starts the plowing loop and keeps the plot for the StopSpwanSoil branch.
        if(other.tag=="SoilGround")
        {
            LidiAd.Play();
            NowSoilLand=other.gameObject;
        }


    }

    /// <summary>
    /// Each physics step goes through the passes in order, and the first whose conditions hold
    /// waits and continues. The code after them runs only when the spawner is at or left of the
    /// border, or while dragging in the DrafCar state.
    /// </summary>
    public override IEnumerator SpwanSoil()
    {
        // Starts true, so no speed-up sound plays until the car has been right of the border and
        // then comes back left of it.
        bool AddSpeed=true;
        GameObject lastTile=null;
        // Counts end tiles placed since the last forward move back past _xdis.
        int endCount = 0;
        while (true)
        {
            SpeedTranslate(ref AddSpeed);

            // Drag pass: moving right faster than 0.05 places the last prefab every SpwanDis. Any
            // slower or leftward motion places one end tile if the spawner is at or past _xdis,
            // then hides the spawner and sets IsDrag so this pass stops running.
            if (CarController._instance.carstate==CarState.DrafCar&&!IsDrag) //Drag空白灑水
            {

                if(transform.position.x > LeftSpwanSpoilXpos)
                {
                    if (CarController._instance.CarBody.velocity.x>0.05f)	//從左邊灑到右邊
                    {
                        if (transform.position.x-_xdis>=SpwanDis)
                        {

                            lastTile = Instantiate(SoilNamesGm[LastIndex],new Vector3(transform.position.x,transform.position.y,transform.position.z),
                                                              Quaternion.identity);
                            lastTile.name=SoilNames[LastIndex];
                            lastTile.transform.parent = SoilParent;
                            _xdis = lastTile.transform.position.x;
                        }
                    }
                    else //從右到左灑
                    {
                        
                        if (CarController._instance.CarBody.velocity.x<=0.05f)
                        {
                            // After this tile _xdis equals the spawner's x, so the car must come
                            // back to this point before the resume pass ends dragging.
                            if (transform.position.x-_xdis>=0)
                            {

                                lastTile = Instantiate(SoilNamesGm[LastIndex-1],new Vector3(transform.position.x,transform.position.y,transform.position.z),
                                                             transform.rotation);
                                lastTile.name=SoilNames[LastIndex-1];
                                lastTile.transform.parent = SoilParent;
                                _xdis = lastTile.transform.position.x;
                                endCount++;
                            }
                        }
                        AnRender.enabled=false;
                        IsDrag=true;

                        if (LandPs.isPlaying)
                        {
                            LandPs.Stop();
                        }

                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }
            // Normal pass: the same steps as the drag pass for a car in Normal state, hiding the
            // spawner through its SpriteRenderer instead of AnRender.
            if (CarController._instance.carstate==CarState.Normal && !IsDrag)
            {
                if (transform.position.x > LeftSpwanSpoilXpos)
                {
                    if (CarController._instance.CarBody.velocity.x>0.05f)
                    {
                        if (transform.position.x-_xdis>=SpwanDis)
                        {
                            lastTile = Instantiate(SoilNamesGm[LastIndex],new Vector3(transform.position.x,transform.position.y,transform.position.z),
                                                              Quaternion.identity);
                            lastTile.name=SoilNames[LastIndex];
                            lastTile.transform.parent = SoilParent;
                            _xdis = lastTile.transform.position.x;
                        }
                    }
                    else
                    {
                        
                        if (CarController._instance.CarBody.velocity.x<=0.05f)
                        {
                            if (transform.position.x-_xdis>=0)
                            {

                                lastTile = Instantiate(SoilNamesGm[LastIndex-1],new Vector3(transform.position.x,transform.position.y,transform.position.z),
                                                             transform.rotation);
                                lastTile.name=SoilNames[LastIndex-1];
                                lastTile.transform.parent = SoilParent;
                                _xdis = lastTile.transform.position.x;
                                endCount++;
                            }
                        }
                        if (LandPs.isPlaying)
                        {
                            LandPs.Stop();
                        }
                        transform.GetComponent<SpriteRenderer>().enabled=false;
                        IsDrag=true;
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }
            // Resume pass, reached right of the border in Normal state while dragging, or in a
            // state other than DrafCar and Normal. Moving right faster than 0.1 at or past _xdis
            // ends dragging, and moving left faster than 0.1 places one end tile. When not
            // dragging, a forward tile follows every SpwanDis from go.
            if (CarController._instance.carstate!=CarState.DrafCar)
            {
                if (transform.position.x > LeftSpwanSpoilXpos)
                {
                    if (IsDrag && lastTile!=null)//利用境界條件解決重複設置 parent
                    {
                        lastTile.transform.parent=SoilParent;
                    }


                    if (CarController._instance.CarBody.velocity.x > 0.1f)
                    {
                        if (LandPs.isStopped)
                        {
                            LandPs.Play();
                        }
                        if (transform.position.x-_xdis>=0)
                        {
                            IsLandLeftBorder=true;
                            IsDrag=false;
                            endCount=0;
                            // The spawner shows again only once it is no more than 0.01 left of
                            // go; at 4.995 with go at 5.0 the difference is -0.005, so it shows.
                            if (transform.position.x-go.transform.position.x >= -0.01f)
                            {
                                AnRender.enabled=true;
                            }
                        }
                    }
                    else //往左邊灑
                    {
                        if (CarController._instance.CarBody.velocity.x<-0.1f)
                        {
                            // endCount limits the reverse tile to one per reversal; endCount is reset
                            // when the car moves forward past _xdis.
                            if (endCount<1)
                            {
                                go = Instantiate(SoilNamesGm[LastIndex-1],transform.position,transform.rotation);
                                go.name=SoilNames[LastIndex-1];
                                go.transform.parent = SoilParent;
                                endCount++;
                            }

                            AnRender.enabled=false;
                        }
                        if (LandPs.isPlaying)
                        {
                            LandPs.Stop();
                        }
                    }

                    // Example with SpwanDis 0.5: go at 3.0 and the spawner at 3.5 give 0.5, so a
                    // tile is placed at x 3.4, YDIs below, and becomes the new go.
                    if (transform.position.x-go.transform.position.x >= SpwanDis && !IsDrag)
                    {
                        if (LandPs.isStopped)
                        {
                            LandPs.Play();
                        }
                        go = Instantiate(SoilNamesGm[LastIndex],transform.position-new Vector3(0.1f,YDIs,0),Quaternion.identity);
                        go.name=SoilNames[LastIndex];
                        go.transform.parent = SoilParent;
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }


            // Left-border pass: when the spawner is visible and moving left at or past the border,
            // one end tile is placed and the flag clears, so this happens once per crossing.
            if (IsLandLeftBorder)
            {
                if (transform.position.x<=LeftSpwanSpoilXpos && AnRender.enabled==true)
                {
                    if (CarController._instance.CarBody.velocity.x<0)
                    {
                        Instantiate(SoilNamesGm[LastIndex-1],transform.position,Quaternion.identity);
                        IsLandLeftBorder=false;
                    }
                }
            }
            if (LandPs.isPlaying)
            {
                LandPs.Stop();
            }

            //關閉Anrender渲染

            if (CarController._instance.CarBody.velocity.x<0)
            {
                // Hides the spawner while it moves left at or past the border.
                if (transform.position.x<=LeftSpwanSpoilXpos)
                {
                    AnRender.enabled=false;
                }
            }
            yield return new WaitForFixedUpdate();				
        }
    }
    /// <summary>
    /// Left of the border the car's own caps return and the speed-up sound plays once per crossing,
    /// tracked through AudioControl. Right of it the planting caps apply and the flag clears, so
    /// the next return plays the sound again.
    /// </summary>
    void SpeedTranslate(ref bool AudioControl)
    {
        if (transform.position.x < LeftSpwanSpoilXpos)//草以內
        {
            NormalSpeedAndForce();
            if (!AudioControl)
            {
                App.MgrAudio.MultPlay("tractor_speed_up");
                AudioControl=true;
            }
        }
        else//草以外
        {
            AudioControl=false;
            GrowSeedSpeedAndForce();
        }
    }

    /// <summary>
    /// Fixed planting caps that replace the car's own while the spawner is right of the border.
    /// </summary>
    void GrowSeedSpeedAndForce()
    {
        CarController._instance.MaxForce=25f;
        CarController._instance.MaxSpeed=4;
    }
    /// <summary>
    /// Restores the car caps captured by the base Start.
    /// </summary>
    void NormalSpeedAndForce()
    {
        CarController._instance.MaxForce=this.MaxForce;
        CarController._instance.MaxSpeed=this.MaxSpeed;
    }


}
