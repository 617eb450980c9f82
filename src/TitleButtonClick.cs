/*
 * On the first click, plays a sound, shakes the button and loads selectscene. IsClick then blocks
 * later clicks on this instance.
 */
using UnityEngine;

public class TitleButtonClick : MonoBehaviour {
    bool IsClick = false;
    void OnClick()
    {
        if (IsClick)
            return;
        IsClick = true;
        App.MgrAudio.Play("button_press", false);
        App.MgrTool.TweenShake(gameObject, 0);
        App.MgrLevel.Load("selectscene", 1,LoadType.LoadingCacheStreamFadeAsync);
    }
}
