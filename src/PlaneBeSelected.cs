/*
 * Handles selection of one plane in a menu. Clicks are ignored for 0.3 s after Start and after any
 * plane has been chosen, because IsSelected is static and shared by every instance. A click plays
 * a sound and scales the button. If the plane is free or CheckUnlock returns true, it stores the
 * plane name and loads the level scene.
 */
using UnityEngine;

public class PlaneBeSelected : MonoBehaviour {

    private TweenScale TS;

    private PlaneIsFree _plane;

    private bool IsClick = true;

    private static bool IsSelected = false;

    void Start()
    {
        _plane = GetComponent<PlaneIsFree>();
        TS = GetComponent<TweenScale>();
        IsSelected = false;

        // Invoke calls the method by its name string, so renaming IsClickBefalse breaks the delay.
        Invoke("IsClickBefalse", 0.3f);
    }

    void OnClick()
    {
        if (IsClick || IsSelected)
            return;

        App.MgrAudio.Play("select-button");

        CheckFree();
        TS.PlayForward();
    }

    private void IsClickBefalse()
    {
        IsClick = false;
    }

    void CheckFree()
    {
        //判断是否为免费
        if (!_plane.IsFree)
        {
            //判断是否已解锁
            bool result = App.MgrUnlock.CheckUnlock(null, () =>
            {
                // The callback passed to CheckUnlock rewinds the scale tween.
                TS.ResetToBeginning();
            });

            if (result)
            {
                App.MgrData.PlaneName = gameObject.name;
                App.MgrLevel.Load(App.MgrData.SceneName, 0.8f, LoadType.LoadingCacheStreamFadeInAsync);
                IsSelected = true;
            }
        }
        else
        {
            App.MgrData.PlaneName = gameObject.name;
            App.MgrLevel.Load(App.MgrData.SceneName, 0.8f, LoadType.LoadingCacheStreamFadeInAsync);
            IsSelected = true;
        }

    }

}
