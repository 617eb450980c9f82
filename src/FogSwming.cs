/*
 * Moves the object horizontally each frame at Smooth units per second, turning it at LeftBorder
 * and RightBorder before every move. A click plays a short scale pop and blocks further clicks for
 * one second through the Click flag and a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogSwming : MonoBehaviour
{
    /// <summary>
    /// 左边界
    /// </summary>
    public float LeftBorder;

    /// <summary>
    /// 右边界
    /// </summary>
    public float RightBorder;
    /// <summary>
    /// Starts moving left; IsBorder turns it around at the borders.
    /// </summary>
    private Vector3 dir = -Vector3.right;

    private float Smooth = 0.2f;

    private TweenScale Ts;
    private Vector2 RightBigScal = new Vector2(1.3f, 1.3f);
    private Vector2 LeftBigScal = new Vector2(-1.3f, 1.3f);
    private bool Click;
    void Start()
    {
        Ts = GetComponent<TweenScale>();
        Ts.duration = 0.2f;
    }

    // Update is called once per frame
    void Update()
    {
        IsBorder();
        FogSwmingMove();
    }

    private void FogSwmingMove()
    {
        // Using Time.deltaTime in Update keeps the pace in units per second whatever the frame
        // rate.
        transform.Translate(dir * Smooth * Time.deltaTime);

    }

    public void SwimSpeedChange()
    {
        // Both speed methods set a fixed value: 1 is the fast pace and 0.2 the starting pace.
        Smooth = 1;
    }

    public void SwimSpeedBeBack()
    {
        Smooth = 0.2f;
    }

    private void IsBorder()
    {
        // Strict comparisons on localPosition.x; between the borders dir stays as it was, and the
        // -1 x scale is used while moving right.
        if (transform.localPosition.x < LeftBorder)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            dir = Vector3.right;
        }
        else if (transform.localPosition.x > RightBorder)
        {
            transform.localScale = Vector3.one;
            dir = -Vector3.right;
        }
    }
    private void OnClick()
    {
        if (Click)
        {
            return;
        }
        StartCoroutine(ClickEvent());

    }

    private IEnumerator ClickEvent()
    {
        Click = true;
        if (transform.localScale.x >= 0)
        {
            Ts.ResetToBeginning();
            Ts.from = new Vector2(1, 1);
            Ts.to = RightBigScal;
            Ts.PlayForward();
        }
        else
        {
            Ts.ResetToBeginning();
            Ts.from = new Vector2(-1, 1);
            Ts.to = LeftBigScal;
            Ts.PlayForward();
        }
        // The one-second lockout outlasts the 0.2 s tween, so a quick second click is ignored
        // rather than restarting it.
        yield return new WaitForSeconds(1);
        Click = false;
    }
}
