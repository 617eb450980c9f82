/*
 * Runs the conveyor scene for the current land state. On Start it plays the conveyor sound and
 * spawns that state's car prefab. Once the car is created, zhunbei hooks UseDrag to the end of
 * this object's position tween, then gathers the LinkSign objects and hides their children. When
 * the tween finishes, dragging is enabled and those children appear. GoShow separately slides and
 * scales Go in or out, and OnEnable activates the tool group that matches the land state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 传送带
/// </summary>
public class Transfer : MonoBehaviour
{

    #region Fields  
    /// <summary>
    /// Object whose TweenPosition and TweenScale GoShow plays.
    /// </summary>
    public GameObject Go;
    /// <summary>
    /// Transforms tagged LinkSign. They are collected only in zhunbei, so LinkGameShow depends on
    /// that having run.
    /// </summary>
    private Transform[] LinkGameObject;
    private TweenPosition TrsferTp;
    /// <summary>
    /// Set only by UseDrag, once this object's position tween finishes.
    /// </summary>
    public bool CanDrag;

    /// <summary>
    /// 存储拖动的工具
    /// </summary>
    [HideInInspector]
    public List<DragObject> ToolDragList = new List<DragObject>();
    /// <summary>
    /// 按下抬起
    /// </summary>
    public List<ToolsDragAndPress> ToolDragAndPressList = new List<ToolsDragAndPress>();
    #region Tools

 

    public GameObject RedCarTool;
    public GameObject YellowCarTool;
    public GameObject BlueTool;
    #endregion
    TweenPosition Tp;
    TweenScale Ts;
    bool PlayAudio = true;
    #region Audios

    /// <summary>
    /// Random.Range(0, 3) with ints picks index 0, 1 or 2, covering all three clips.
    /// </summary>
    string[] Audios = new string[] {
        "item_appear_1","item_appear_2","item_appear_3"
    };
    #endregion

    #endregion Fieds
    #region Unity methods
    private void OnEnable()
    {
        // Each enable activates the tool group for the current land state; other groups are not
        // hidden here.
        ToolActiove();
    }

    void Start()
    {
        App.MgrAudio.Play("factory_conveyor1", false, 1, 1.25f);
        WhitchCarAndToolSChoose();
        Tp = Go.GetComponent<TweenPosition>();
        Ts = Go.GetComponent<TweenScale>();
    }

    #endregion Unity mthods
    #region Self mthods

    void UseDrag()
    {
        CanDrag = true;
        LinkGameShow(true);
    }

    /// <summary>
    /// 工具归位
    /// </summary>
    public void ToolsSatyBeBack()
    {
        if (ToolDragAndPressList.Count > 0)
        {
            for (int i = 0; i < ToolDragAndPressList.Count; i++)
            {
                // Each tool is reactivated before its ToolBack routine starts, and the routine
                // runs on this component.
                ToolDragAndPressList[i].gameObject.SetActive(true);
                StartCoroutine(ToolDragAndPressList[i].ToolBack());
            }
            // Cleared afterwards, so a second call with nothing added does nothing.
            ToolDragAndPressList.Clear();
        }
    }
    /// <summary>
    /// 传送带显隐
    /// </summary>
    public void GoShow(bool IsShow = true)
    {
        StartCoroutine(GoSHow(IsShow));
    }

    IEnumerator GoSHow(bool IsShow)
    {
        if (IsShow == true)
        {
            // Only the first show after each hide plays a random appear clip, 0.2 s later.
            if (PlayAudio == true)
            {
                App.MgrTool.YieldMethod(0.2f, () =>
                {
                    App.MgrAudio.Play(Audios[Random.Range(0, 3)], false, 1, 1);
                });
                PlayAudio = false;
            }
            Tp.PlayForward();
            // The scale tween starts after the position tween's duration has passed; hiding plays
            // both in reverse, in the same order.
            yield return new WaitForSeconds(Tp.duration);
            Ts.PlayForward();
        }
        else
        {
            PlayAudio = true;
            Tp.PlayReverse();
            yield return new WaitForSeconds(Tp.duration);
            Ts.PlayReverse();
        }
    }
    /// <summary>
    /// tooled影藏控制
    /// </summary>
    public void LinkGameShow(bool Ishow = false)
    {
        for (int i = 0; i < LinkGameObject.Length; i++)
        {
            // The children of each LinkSign object are shown or hidden, not the object itself.
            for (int j = 0; j < LinkGameObject[i].childCount; j++)
            {
                LinkGameObject[i].GetChild(j).gameObject.SetActive(Ishow);
            }
        }
    }

    void WhitchCarAndToolSChoose()
    {
        // Each land state spawns its own car prefab at a fixed position, and prepares the conveyor
        // and fades in once it exists. Any other state spawns nothing, so zhunbei never runs.
        switch (App.MgrData.landState)
        {
            case LandState.Waste:
                App.MgrPrefab.Create("amredcar", new Vector2(3.38f, 2.84f), (go) =>
                {
                    zhunbei();
                    FadeScene.FadeIn();
                });
                break;
            case LandState.Already:
                App.MgrPrefab.Create("amyellowcar", new Vector2(3.26f, 2.58f), (go) =>
                {
                    zhunbei();
                    FadeScene.FadeIn();
                });
                break;
            case LandState.harvest:
                App.MgrPrefab.Create("ambluecar", new Vector2(-2.55f, 2.71f), (go) =>
                {
                    zhunbei();
                    FadeScene.FadeIn();
                });
                break;
            default:
                break;
        }

    }
    void zhunbei()
    {
        TrsferTp = GetComponent<TweenPosition>();
        // When this object's position tween finishes, UseDrag enables dragging and reveals the
        // LinkSign children.
        TrsferTp.AddOnFinished(UseDrag);

        GameObject[] gos = GameObject.FindGameObjectsWithTag("LinkSign");
        LinkGameObject = new Transform[gos.Length];
        for (int i = 0; i < gos.Length; i++)
        {
            LinkGameObject[i] = gos[i].transform;
        }
        // The children stay hidden until UseDrag shows them.
        LinkGameShow(false);
    }
    #endregion Self mthods
    void ToolActiove()
    {
        switch (App.MgrData.landState)
        {
            case LandState.Waste:
                RedCarTool.SetActive(true);
                break;
            case LandState.Already:
                YellowCarTool.SetActive(true);
                break;
            case LandState.harvest:
          
                BlueTool.SetActive(true);
                break;
            default:
                break;
        }
    }
}
