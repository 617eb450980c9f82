/*
 * Picks one of three weather displays at random on Start. On click, it records the weather, the
 * linked land's state and this object's name into App.MgrData, then loads the next scene. IsClick
 * is static and shared by every instance, so the first click on any one locks out the rest until a
 * Start clears it. Pesticide land goes to planeselect; every other state goes to carassembly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class RandomWheater : MonoBehaviour
{
    private static bool IsClick=false;
    public GameObject SunGm;
    public GameObject WindGm;
    public GameObject RainGm;
    public WheaterType wheater;
    public SeleceLandState SceneLandState;

    void Start()
    {
		IsClick = false;
        // The int overload of Range excludes its maximum, so i is 0, 1 or 2. Each branch activates
        // one weather object and deactivates the other two.
        int i = UnityEngine.Random.Range(0, 3);
        if (i == 0)
        {
            SunGm.SetActive(true);
            WindGm.SetActive(false);
            RainGm.SetActive(false);
            wheater = WheaterType.Sun;
        }
        else if(i == 1)
        {
            WindGm.SetActive(true);
            SunGm.SetActive(false);
            RainGm.SetActive(false);
            wheater = WheaterType.Wind;
        }
        else if(i == 2)
        {
            RainGm.SetActive(true);
            WindGm.SetActive(false);
            SunGm.SetActive(false);
            wheater = WheaterType.Rain;
        }
    }
    void OnClick()
    {
		if (IsClick)
			return;
        App.MgrAudio.Play("click_touch_cartoon", false);
        StartCoroutine(Shake());
    }
    IEnumerator Shake()
    {
		IsClick = true;
        App.MgrData.wheater = wheater;
        App.MgrData.landState = SceneLandState.landstate;
        App.MgrData.SceneName = gameObject.name;
        App.MgrTool.TweenShake(gameObject, 0);
        yield return new WaitForSeconds(1);
        switch (App.MgrData.landState)
        {
            case LandState.Pesticide:
                App.MgrLevel.Load("planeselect", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
                break;
            default:
				App.MgrLevel.Load("carassembly", 0.5f, LoadType.LoadingCacheStreamFadeInAsync);
                break;
        }
    }
}
