/*
 * Lets a tool be pressed and dragged onto a LinkSign-tagged trigger. Pressing enlarges the tool
 * and raises its sort order. Releasing either tweens it home or shrinks it in place. Touching a
 * LinkSign while pressed snaps it to LinkPos at full scale. After the snap, a tool that is not
 * free goes through App.MgrUnlock.CheckUnlock before HadPaidtool hands it to ToolsShow and
 * Transfer and deactivates it. The static IsPinjie lets only one tool snap at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ToolsDragAndPress : MonoBehaviour
{
    /// <summary>
    /// Static across all tools. It is set when a snap starts and cleared in HadPaidtool or in the
    /// unlock cancel callback; until then it blocks snaps by every tool.
    /// </summary>
    public static bool IsPinjie = false;

    public UnityEngine.Vector3 LinkPos;

    private SpriteRenderer ChildRender = null;

    private Vector3 _StartPos;

    public int RenderOrder = 15;

    /// <summary>
    /// Static, so changing it affects every tool. Snap tweens take twice this long.
    /// </summary>
    public static  float TsTime = 0.25f;

    public TweenScale ToolsTs;

    DragObject _ToolsDrag;

    TweenPosition _ToolTp;

    public Vector3 fromScal = new Vector3(0.5f, 0.5f, 0f);

    public Vector3 ToScal = new Vector3(0.7f, 0.7f, 0f);

    Transfer _tf;

    /// <summary>
    /// Starts true, so the tool ignores presses and triggers until ToolBack has run once.
    /// </summary>
    public bool _IsStay = true;

    private bool Press = false;
    private ToolsShow ToolShow;

    public MgrCarTools CarTools;

    void Start()
    {

        CarTools = GetComponent<MgrCarTools>();
        ToolsTs = GetComponent<TweenScale>();
        ToolsTs.duration = TsTime;
        _ToolsDrag = GetComponent<DragObject>();
        _tf = UnityEngine.Object.FindObjectOfType<Transfer>();
        // Each tool adds its DragObject to the scene's Transfer found here.
        _tf.ToolDragList.Add(_ToolsDrag);
        _ToolTp = GetComponent<TweenPosition>();
        _ToolTp.duration = TsTime;
        // ToolBack returns the tool to this local position.
        _StartPos = transform.localPosition;
        if (transform.childCount > 0)
        {
            ChildRender = transform.GetChild(0).GetComponent<SpriteRenderer>();
        }
    }

    void OnPress(bool IsPress)
    {
        // While dragging is allowed, the drag scale is set to one on every press and release, even
        // while _IsStay holds.
        if (_tf.CanDrag)
        {
            _ToolsDrag._DragScale = Vector2.one;
        }
        // Press is recorded before the _IsStay check, so OnTriggerStay2D always sees the current
        // press state.
        Press = IsPress;

        if (_IsStay)
        {
            return;
        }
        if (IsPress)
        {
            App.MgrAudio.MultPlay("factory_press",1.0f,1.0f);
            // Orders 102 and 101 lift the held tool and its child above the rest. Release restores
            // 100 and 99.
            GetComponent<SpriteRenderer>().sortingOrder = 102;
            if(ChildRender != null)
            {
                ChildRender.sortingOrder = 101;
            }
            ToolsTs.PlayForward();
        }
        else
        {
            // With dragging allowed, release tweens the tool home; otherwise it only shrinks where
            // it is.
            if(_tf.CanDrag)
            {
                StartCoroutine(ToolBack());
            }
            else
            {
                GetComponent<SpriteRenderer>().sortingOrder = 100;
                if (ChildRender != null)
                {
                    ChildRender.sortingOrder = 99;
                }
                ToolsTs.PlayReverse();
            }
        }

    }

    void OnTriggerStay2D(Collider2D other)
    {
       
        if (_IsStay  || !Press || IsPinjie)
        {
            return;
        }
        if (other.tag == "LinkSign")
        {
            // _IsStay is set before the coroutine starts, so later stay calls during the snap
            // return early.
            _IsStay = true;
            StartCoroutine(ToolScalBeOne());
            IsPinjie = true;
        }

    }

    IEnumerator ToolScalBeOne()
    {
        // With the default TsTime of 0.25, the snap takes 0.5 s. HadPaidtool restores the single
        // duration.
        ToolsTs.duration = TsTime*2;
        _ToolTp.duration = TsTime*2;

        _tf.LinkGameShow(false);
         

        ToolsTs.from = transform.localScale;
        ToolsTs.to = Vector3.one;

        _ToolTp.from = transform.localPosition;
        _ToolTp.to = LinkPos;

        _ToolsDrag._DragScale = Vector2.zero;

        ToolsTs.ResetToBeginning();
        _ToolTp.ResetToBeginning();

        ToolsTs.PlayForward();
        _ToolTp.PlayForward();

        ToolShow = UnityEngine.Object.FindObjectOfType<ToolsShow>();
        ToolShow.ToolGravityScalIsBezer0(false);
        // The unlock check waits until the snap tweens have finished.
        yield return new WaitForSeconds(TsTime*2f);

        if (CarTools != null)
        {
            if (!CarTools.IsFree)
            {
                // HadPaidtool is passed to CheckUnlock. The cancel callback sends the tool home
                // and reopens linking. When CheckUnlock returns false, ToolShow is set to "Null"
                // and this coroutine ends without calling HadPaidtool here.
                bool ret = App.MgrUnlock.CheckUnlock(HadPaidtool,
                () =>
                {
                    // canceled callback code
                    StartCoroutine(ToolBack());
                    _tf.LinkGameShow(true);
                    IsPinjie = false;
                    _ToolsDrag._DragScale = Vector2.one;
                });
                if (!ret)
                {
                    ToolShow.ToolShow("Null");
                    _tf.ToolsSatyBeBack();
                    ToolShow.ToolGravityScalIsBezer0(true);
                    _tf.GoShow(false);
                    yield break;
                }
            }

            // A free tool reaches this call directly, with no unlock check.
            HadPaidtool();

        }

      


    }

    /// <summary>
    /// Finishes a snap. It plays the weld sound and fire, shows this tool by name, sets the sort
    /// order to RenderOrder (the child to 15), adds the tool to Transfer's list, restores the tween
    /// durations and clears IsPinjie.
    /// </summary>
    void HadPaidtool()
    {
        App.MgrAudio.MultPlay("welding_short", 1.0f, 1.5f);
        ToolShow.AllFireShow();
        ToolShow.ToolShow(gameObject.name);
        _tf.ToolsSatyBeBack();
        _tf.GoShow(true);
        GetComponent<SpriteRenderer>().sortingOrder = RenderOrder;
        if (ChildRender != null)
        {
            ChildRender.sortingOrder = 15;
        }

        _tf.ToolDragAndPressList.Add(this);
        ToolsTs.duration = TsTime;
        _ToolTp.duration = TsTime;
        IsPinjie = false;
        ToolShow.ToolGravityScalIsBezer0(true);
        // Deactivation comes last, after the tool has been added to Transfer's list.
        gameObject.SetActive(false);
    }

    public IEnumerator ToolBack()
    {
        // Playing in reverse shrinks the tool from ToScal toward fromScal while the position tween
        // carries it to _StartPos.
        ToolsTs.from = fromScal;
        ToolsTs.to = ToScal;
        ToolsTs.PlayReverse();

        _ToolTp.from = transform.localPosition;
        _ToolTp.to = _StartPos;

        _ToolTp.ResetToBeginning();
        _ToolTp.PlayForward();

        yield return new WaitForSeconds(TsTime);
        GetComponent<SpriteRenderer>().sortingOrder =100;
        if (ChildRender != null)
        {
            ChildRender.sortingOrder = 99;
        }
        // _IsStay is cleared only after the return tween, so presses and triggers work again once
        // the tool is home.
        _IsStay = false;
        _ToolsDrag._DragScale = Vector2.one;
    }

    /// <summary>
    /// Sets gravityScale to 1 or 0 on every Rigidbody2D on this object and its children.
    /// </summary>
    void ToolSGrivacityBeZero(bool UseGravity = true)
    {
        if(UseGravity)
        {
            Rigidbody2D[] Rd2 = GetComponentsInChildren<Rigidbody2D>();
            for (int i = 0; i < Rd2.Length; i++)
            {
                Rd2[i].gravityScale = 1f;
            }
        }
        else
        {
            Rigidbody2D[] Rd2 = GetComponentsInChildren<Rigidbody2D>();
            for (int i = 0; i < Rd2.Length; i++)
            {
                Rd2[i].gravityScale = 0;
            }
        }
   
    }

}
