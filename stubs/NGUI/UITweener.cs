// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenRotation):
// each enabled tween moves its value frame by frame from `from` to `to` (or back); a Once tween
// that ends disables itself and calls its finished callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;

    float mFactor;
    float mDirection = 1;
    bool mStarted;
    float mStartTime;
    readonly List<Action> mOnFinished = new List<Action>();

    public void AddOnFinished(Action callback) => mOnFinished.Add(callback);

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1 : 0;
        Sample(mFactor);
    }

    void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;
        // Steps by game time; NGUI's tweens by default step by real time, ignoring Time.timeScale.
        mFactor += duration > 0 ? mDirection * Time.deltaTime / duration : mDirection * 1000;
        if (style == Style.Loop)
        {
            if (mFactor > 1) mFactor -= (float)Math.Floor(mFactor);
            else if (mFactor < 0) mFactor += 1 - (float)Math.Floor(mFactor + 1);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1) { mFactor = 2 - mFactor; mDirection = -mDirection; }
            else if (mFactor < 0) { mFactor = -mFactor; mDirection = -mDirection; }
        }
        if (style == Style.Once && (mFactor > 1 || mFactor < 0 || duration == 0))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            enabled = false;
            foreach (Action done in mOnFinished.ToArray()) done();
            return;
        }
        Sample(mFactor);
    }

    void Sample(float factor) => OnUpdate(factor);
    protected abstract void OnUpdate(float factor);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0;
        comp.mDirection = 1;
        comp.style = Style.Once;
        comp.enabled = true;
        if (duration <= 0) { comp.Sample(1); comp.enabled = false; }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float f) { value = from * (1 - f) + to * f; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0) comp.value = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f) { value = from * (1 - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from * (1 - f) + to * f); }
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    /// <summary>
    /// Only a SpriteRenderer's alpha; NGUI's TweenAlpha uses the object's UIRect first, then a
    /// sprite renderer or material.
    /// </summary>
    public float value
    {
        get { SpriteRenderer sr = GetComponent<SpriteRenderer>(); return sr == null ? 1 : sr.color.a; }
        set { SpriteRenderer sr = GetComponent<SpriteRenderer>(); if (sr != null) { Color c = sr.color; c.a = value; sr.color = c; } }
    }
    protected override void OnUpdate(float f) { value = from * (1 - f) + to * f; }
}
