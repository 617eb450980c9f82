/*
 * Runs a one-time start sequence when the object is clicked. It plays a scale tween, then reverses
 * a position tween, then puts the car in AutoMove and loads App.MgrData.SceneName once the car
 * reaches x = 26. IsClick latches the first click so later clicks do nothing. The same click also
 * hides every active LinkSign-tagged object.
 */
using UnityEngine;
using System.Collections;

public class GOClick : MonoBehaviour {

    bool IsClick = false;

    TweenScale Ts;

    TweenPosition Tp;

    void Start () 
	{
        Ts = gameObject.GetComponent<TweenScale>();
        Tp = GetComponent<TweenPosition>();
        AssemblyControl.Get(gameObject).OnClickEnent += delegate (GameObject go) {

            if (IsClick)
                return;
            StartCoroutine(Click());
            IsClick = true;
            CantPinjie();
        };
	}

    IEnumerator CarMOve()
    {
        App.MgrAudio.Play("tractor_loop", true, 1.0f, 1.0f);
        CarController._instance.carstate = CarState.AutoMove;
        while (true)
        {
            // The loop has no exit, so Load is called on each 0.1-second check while the car stays
            // at or past x = 26.
            if(CarController._instance.transform.position.x >= 26f)
            {
                App.MgrLevel.Load(App.MgrData.SceneName, 0.5f, LoadType.LoadingCacheStreamFadeInAsync);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator Click()
    {
        App.MgrAudio.Play("select-button", false, 1.0f, 1.0f);
        Ts.ResetToBeginning();
        Ts.PlayForward();
        // Waiting the scale tween's full duration makes the position tween start only after the
        // scale tween ends.
        yield return new WaitForSeconds(Ts.duration);
        App.MgrAudio.Play("tractor_speed_up", false, 1.0f, 1.0f);
        Tp.PlayReverse();
        yield return new WaitForSeconds(Tp.duration);
        StartCoroutine(CarMOve());
    }

    void CantPinjie()
    {
        // FindGameObjectsWithTag returns only active objects, so signs that are already hidden are
        // not found again.
        GameObject[] linkSigns = GameObject.FindGameObjectsWithTag("LinkSign");
        for (int i = 0; i < linkSigns.Length; i++)
        {
            linkSigns[i].SetActive(false);
        }
    }
}
