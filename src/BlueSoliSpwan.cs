/*
 * Lays down a trail of soil pieces behind the car while it crosses a planting field, and sets the
 * car's speed limits for inside and outside the field. Entering the SpwanSoil trigger records the
 * field's left edge and shows the sprite. AnimationSpwan places the first piece into go and starts
 * the SpwanSoil coroutine. On each physics step that coroutine places Normal pieces at set
 * spacing, and End pieces when the car stops or backs up. The StopSpwanSoil trigger places a final
 * End piece, restores normal speed and stops the coroutine. LastPieceX, go, IsDrag and endCount
 * carry the trail state from one step to the next.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Blue Soli spwan.
/// </summary>
public class BlueSoliSpwan : SoilSpwan {

    public string Normal;          //生长对象
    public string End;             //结束对象

    GameObject NormalGm;//预加载对象
    GameObject EndGm;//预加载对象

    /// <summary>
    /// X of the most recently placed piece; in the dragging branches a new piece waits until the
    /// object is SpwanDis past it.
    /// </summary>
    float LastPieceX;//计算初始点

    /// <summary>
    /// Pieces tracked in go are placed this far below the object.
    /// </summary>
    public float Ydis;//间隔Y轴距离

    public Animator _Am;//透明对象的动画组件

    new void Start() {
        // Inherited setup runs first. LastPieceX then starts one unit left of the object, so the
        // first Normal piece appears once the object is SpwanDis - 1 past its start.
        base.Start();
        //计算出初始点
        LastPieceX = transform.position.x - 1;

        _Am = GetComponent<Animator>();

        // Both prefabs are looked up by the Normal and End names through the SceneData on the main
        // camera, so that component must be on it.
        EndGm = Camera.main.GetComponent<SceneData>().GetSoil(End);
        NormalGm = Camera.main.GetComponent<SceneData>().GetSoil(Normal);


    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void AnimationSpwan() {
        // The first piece goes into go, which the default branch of SpwanSoil reads for spacing,
        // so this must happen before that coroutine starts.
        go = Instantiate(NormalGm, transform.position - new Vector3(0, Ydis, 0), Quaternion.identity);
        go.name = Normal;
        go.transform.parent = SoilParent;
        GrowSeedSpeedAndForce();
        // Started by name so that StopCoroutine("SpwanSoil") in OnTriggerEnter2D can stop it; a
        // name-based stop does not reach a coroutine started from an IEnumerator.
        StartCoroutine("SpwanSoil");

    }
    //种植区碰撞检查
    public override void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "SpwanSoil") { //到达种植区
            // Pieces are placed only while the object is right of this x, and SpeedTranslate
            // switches the speed limits at it.
            LeftSpwanSpoilXpos = other.transform.position.x;
            // Deactivating the trigger makes it fire only once.
            other.gameObject.SetActive(false);
            transform.GetComponent<SpriteRenderer>().enabled = true;
            _Am.Play("Lidi");
            LandPs.Play();
            DriverAnimation._instance.BeHappy();
        }

        if (other.tag == "StopSpwanSoil" && !_IsOut) {//将要结束
            NowSoilLand.GetComponent<SoilLand>().farming = true;

            _IsOut = true;
            // The closing End piece sits at the object's own position, not shifted down by Ydis.
            GameObject gm = Instantiate(EndGm, transform.position, Quaternion.identity);
            gm.name = End;
            gm.transform.parent = SoilParent;

            if (LandPs.isPlaying) {
                LandPs.Stop();
            }

            transform.GetComponent<SpriteRenderer>().enabled = false;
            NormalSpeedAndForce();
            App.MgrAudio.Play("tractor_speed_up", false, 1, 1);
            // Ends the trail loop; the normal limits set above stay because SpeedTranslate no
            // longer runs.
            StopCoroutine("SpwanSoil");
            LidiAd.Stop();
            other.gameObject.SetActive(false);
            _IsOut = false;
            DriverAnimation._instance.BeHappy();
        }

        if (other.tag == "SoilGround") {
            NowSoilLand = other.gameObject;
        }

    }

    /// <summary>
    /// 核心功能
    /// </summary>
    /// <returns></returns>
    public override IEnumerator SpwanSoil() {
        // Runs each physics step while the tractor is in the field. LastPieceX marks the x of the
        // last piece, and endCount limits the end pieces to one for each reverse.
        bool AddSpeed = true;
        GameObject lastPiece = null;
        int endCount = 0;
        while (true) {
            // Runs every step before any branch, so the speed limits follow the object's side of
            // LeftSpwanSpoilXpos even when no piece is placed.
            SpeedTranslate(ref AddSpeed);

            // While IsDrag is off and the object is in the field, this branch and the Normal-state
            // one below handle the step and skip the rest of the loop.
            if (CarController._instance.carstate == CarState.DrafCar && !IsDrag) {
                if (transform.position.x > LeftSpwanSpoilXpos) {
                    if (CarController._instance.CarBody.velocity.x > 0.05f) {
                        // Example: with SpwanDis 0.5 and LastPieceX 2.0, no piece is placed at x
                        // 2.4; a piece is placed at x 2.5, which becomes the new LastPieceX.
                        if (transform.position.x - LastPieceX >= SpwanDis) {
                            lastPiece = Instantiate(NormalGm, transform.position, Quaternion.identity);
                            lastPiece.name = Normal;
                            lastPiece.transform.parent = SoilParent;
                            LastPieceX = lastPiece.transform.position.x;
                        }
                    } else {
                        if (CarController._instance.CarBody.velocity.x <= 0.05f) {
                            // The End piece closes the trail only if the object has not slid back
                            // behind the last piece.
                            if (transform.position.x - LastPieceX >= 0) {
                                lastPiece = Instantiate(EndGm, transform.position, Quaternion.identity);
                                lastPiece.name = End;
                                lastPiece.transform.parent = SoilParent;
                                LastPieceX = lastPiece.transform.position.x;
                                endCount++;
                            }
                        }

                        transform.GetComponent<SpriteRenderer>().enabled = false;
                        // IsDrag keeps both placing branches off until the default branch sees the
                        // car move right past LastPieceX faster than 0.5.
                        IsDrag = true;
                        //停止播放灰尘特效
                        if (LandPs.isPlaying) {
                            LandPs.Stop();
                        }
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }

            // Same as the branch above, except that End pieces take this object's rotation.
            if (CarController._instance.carstate == CarState.Normal && !IsDrag) {
                if (transform.position.x > LeftSpwanSpoilXpos) {
                    if (CarController._instance.CarBody.velocity.x > 0.05f) {
                        if (transform.position.x - LastPieceX >= SpwanDis) {
                            lastPiece = Instantiate(NormalGm, transform.position, Quaternion.identity);
                            lastPiece.name = Normal;
                            lastPiece.transform.parent = SoilParent;
                            LastPieceX = lastPiece.transform.position.x;
                        }
                    } else {
                        if (CarController._instance.CarBody.velocity.x <= 0.05f) {
                            if (transform.position.x - LastPieceX >= 0) {
                                lastPiece = Instantiate(EndGm, transform.position, transform.rotation);
                                lastPiece.name = End;
                                lastPiece.transform.parent = SoilParent;
                                LastPieceX = lastPiece.transform.position.x;
                                endCount++;
                            }
                        }

                        transform.GetComponent<SpriteRenderer>().enabled = false;
                        IsDrag = true;
                        //停止播放灰尘特效
                        if (LandPs.isPlaying) {
                            LandPs.Stop();
                        }
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }


            // Reached when IsDrag is set or the car is in another state. Here spacing is measured
            // from go rather than LastPieceX, and pieces sit Ydis lower.
            if (CarController._instance.carstate != CarState.DrafCar) {

                if (transform.position.x > LeftSpwanSpoilXpos) {
                    if (IsDrag) {
                        if (lastPiece != null) {
                            lastPiece.transform.parent = SoilParent;
                        }
                    }

                    // The thresholds here are 0.5 either way; between -0.5 and 0.5 only the dust
                    // stops.
                    if (CarController._instance.CarBody.velocity.x > 0.5f) {
                        if (transform.position.x > LeftSpwanSpoilXpos) { //播放灰尘特效

                            if (LandPs.isStopped) {
                                LandPs.Play();
                            }
                        }

                        // Moving right past LastPieceX resumes placing: IsDrag clears and endCount
                        // resets, so the next reverse may place one End piece again.
                        if (transform.position.x - LastPieceX >= 0) {
                            IsLandLeftBorder = true;
                            IsDrag = false;
                            endCount = 0;
                            // The sprite shows again only once the object is no more than 0.02
                            // left of go.
                            if ((transform.position.x - go.transform.position.x) >= -0.02f) {
                                transform.GetComponent<SpriteRenderer>().enabled = true;
                            }
                        }

                    } else if (CarController._instance.CarBody.velocity.x < -0.5f) {
                        // endCount caps this at one End piece per reverse; it resets only when the
                        // car moves right past LastPieceX.
                        if (endCount < 1) {
                            go = Instantiate(EndGm, transform.position - new Vector3(0, Ydis, 0), transform.rotation);
                            go.name = End;
                            go.transform.parent = SoilParent;
                            endCount++;

                        }
                        transform.GetComponent<SpriteRenderer>().enabled = false;
                        //停止播放灰尘特效
                        if (LandPs.isPlaying) {
                            LandPs.Stop();
                        }
                    } else {
                        if (LandPs.isPlaying) {
                            LandPs.Stop();
                        }
                    }

                    // Example: with SpwanDis 0.5 and go at x 3.0, a new Normal piece is placed
                    // once the object reaches x 3.5, and it becomes go.
                    if ((transform.position.x - go.transform.position.x) >= SpwanDis && !IsDrag) {
                        //播放灰尘特效
                        if (LandPs.isStopped) {
                            LandPs.Play();
                        }
                        go = Instantiate(NormalGm, transform.position - new Vector3(0, Ydis, 0), Quaternion.identity);
                        go.name = Normal;
                        go.transform.parent = SoilParent;
                    }
                    yield return new WaitForFixedUpdate();
                    continue;
                }
            }
            ////当耕地不在种植区边界时候播放输出状态
            if (IsLandLeftBorder) {
                // Leaving the field to the left while AnRender shows and the car reverses drops
                // one End piece and clears IsLandLeftBorder, which only the rightward branch above
                // sets again.
                if (transform.position.x <= LeftSpwanSpoilXpos) {
                    if (AnRender.enabled) {
                        if (CarController._instance.CarBody.velocity.x < 0) {
                            go = Instantiate(EndGm, transform.position, transform.rotation);
                            IsLandLeftBorder = false;
                        }
                    }


                }
            }

            if (LandPs.isPlaying) {
                LandPs.Stop();
            }


            if (CarController._instance.CarBody.velocity.x < 0) {
                // Outside the field, AnRender hides whenever the car moves left.
                AnRender.enabled = false;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Loads from the Soil folder under Resources; the as-cast gives null if nothing of GameObject
    /// type is found there.
    /// </summary>
    public GameObject LoadSource(string name) {
        return Resources.Load("Soil/" + name) as GameObject;
    }

    /// <summary>
    /// 销毁当前物体
    /// </summary>
    /// <param name="gm"></param>
    /// <param name="timer"></param>
    /// <returns></returns>
    IEnumerator DestoryGM(GameObject gm, float timer) {
        // Waits timer seconds of scaled time, then destroys gm; it runs only when started with
        // StartCoroutine.
        yield return new WaitForSeconds(timer);
        Destroy(gm);
    }

    /// <summary>
    /// 改变耕地的长势
    /// </summary>
    /// <param name="AudioControl"></param>
    void SpeedTranslate(ref bool AudioControl) {

        // AudioControl is the caller's flag: it goes false in the field and back to true after the
        // speed-up sound plays once on leaving. SpwanSoil starts it as true, so starting left of
        // the field plays no sound.
        if (transform.position.x < LeftSpwanSpoilXpos) {
            NormalSpeedAndForce();
            if (!AudioControl) {
                App.MgrAudio.MultPlay("tractor_speed_up", 1, 1);
                AudioControl = true;
            }

        } else {
            AudioControl = false;
            GrowSeedSpeedAndForce();
        }
    }


    /// <summary>
    /// 给出特别的速度和加速度
    /// </summary>
    void GrowSeedSpeedAndForce() {

        // These are fixed in-field limits; NormalSpeedAndForce restores this component's own
        // MaxForce and MaxSpeed.
        CarController._instance.MaxForce = 25;
        CarController._instance.MaxSpeed = 4;
    }



    /// <summary>
    /// 正常耕地速度和加速度
    /// </summary>
    void NormalSpeedAndForce() {

        CarController._instance.MaxForce = MaxForce;
        CarController._instance.MaxSpeed = MaxSpeed;
    }



}
