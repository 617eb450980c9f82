/*
 * Handles a click on one seed button: it records the seed's name, fades the shade out and shrinks
 * the picker. When the fade ends, the car goes back to normal and the tool tagged "Grow" starts
 * sowing. The static Selected flag is shared by every seed button, so clicks are ignored until the
 * running selection finishes. The tool is chosen by a name substring, and the matching car
 * script's GrowSeed is started by name, so its stop trigger can end it with
 * StopCoroutine("GrowSeed").
 */
using UnityEngine;
using System;
using System.Collections;

public class SelectSeed : MonoBehaviour {
	
	TweenScale _Ts;
	TweenPosition _Tp;

	/// <summary>
	/// Static, so one pending selection blocks every SelectSeed instance; Start resets it to false.
	/// </summary>
	public static bool Selected = false;

	GameObject _Shade;

	public TweenScale ts;
	public TweenPosition tp;
	GameObject[] _SeedTexturesGo;
    string ToolName;
    /// <summary>
    /// Picks which SceneData field gets the seed name; values other than "1" to "4" store nothing
    /// there.
    /// </summary>
    public string SceneID;
     
	void Start () 
	{
		_Shade = GameObject.Find("SpriteShade");
		_Ts = GetComponent<TweenScale>();
		_Tp = GetComponent<TweenPosition>();
		Selected = false;
	}

	void OnClick()
	{
		
		// Ignores clicks while a selection's fade is still running.
		if(Selected)
			return;

        App.MgrAudio.Play("select-button");
        SaveSeedInfoByPrefab();
          StartCoroutine (Click ());
	}
    #region 保存种子信息
    /// <summary>
    /// 保存种子信息
    /// </summary>
    private void SaveSeedInfoByPrefab()
    {
        if (SceneID=="1")
        {
            Camera.main.GetComponent<SceneData>().Scene1SeedName = gameObject.name;
        }
        if (SceneID == "2")
        {
            Camera.main.GetComponent<SceneData>().Scene2SeedName = gameObject.name;
        }
        if (SceneID == "3")
        {
            Camera.main.GetComponent<SceneData>().Scene3SeedName = gameObject.name;
        }
        if (SceneID == "4")
        {
            Camera.main.GetComponent<SceneData>().Scene4SeedName = gameObject.name;
        }

    }
    #endregion
	IEnumerator Click()
	{
		Selected = true;
		// A temporary alpha tween is added to the shade and destroyed once the wait ends.
		TweenAlpha ta = _Shade.AddComponent<TweenAlpha>();
		ta.from = 0.4f;
		ta.to = 0;
		ta.PlayForward();
		ta.duration = 0.5f;

        _Tp.enabled = false;
        tp.enabled = false;
		_Tp.ResetToBeginning ();
		tp.ResetToBeginning ();
		
	
		ts.PlayReverse ();
		_Ts.PlayReverse ();

		App.MgrData.SeedName = gameObject.name;

		// Waits 0.5 s, the duration set just above, before handing control back to the car.
		yield return new WaitForSeconds (ta.duration);
        Selected = false;
        CarController._instance.carstate = CarState.Normal;
		Destroy (ta);
		_Shade.GetComponent<TweenAlpha>().ResetToBeginning ();
        WitchToolBeSelect();
         ColorBeSeed();
	}
    /// <summary>
    /// 种子颜色切换
    /// </summary>
    private void ColorBeSeed()
    {
        // For each object tagged "SeedTexture", its sprite and its child particles' start colour
        // are set to the chosen seed prefab's sprite colour, then the particles play.
        _SeedTexturesGo = GameObject.FindGameObjectsWithTag("SeedTexture");
        for (int i = 0; i < _SeedTexturesGo.Length; i++)
        {
            Color seedColor = Camera.main.GetComponent<SceneData>().GetGrowSeed().GetComponent<SpriteRenderer>().color;
            _SeedTexturesGo[i].GetComponent<SpriteRenderer>().color = seedColor;
            ParticleSystem particles=_SeedTexturesGo[i].GetComponentInChildren<ParticleSystem>();
            particles.startColor = seedColor;
            particles.Play();
        }
    
    }
    private GameObject LoadSeedPrefab(string SeedName)
    {
        return Resources.Load("Seed/" + SeedName) as GameObject;
    }
   
    /// <summary>
    /// 判断哪个工具
    /// </summary>
    private void WitchToolBeSelect()
    {
        // Order matters: "Light" is checked before "Blue", so a name containing both goes to
        // LightBlueCarGrowSeed.
        GameObject tool= GameObject.FindGameObjectWithTag("Grow");
        ToolName = tool.name;
        if (ToolName.Contains("Yellow"))
        {
            tool.GetComponent<YellowGrowSeedCar>().StartCoroutine("GrowSeed");
        }
        else
            if (ToolName.Contains("Green"))
            {
            tool.GetComponent<GreenCarGrowSeed>().StartCoroutine("GrowSeed");
            }
        else
                if (ToolName.Contains("Light"))
            {
                 tool.GetComponent<LightBlueCarGrowSeed>().StartCoroutine("GrowSeed");
            }
            else
        if (ToolName.Contains("Blue"))
        {
            // The Blue tool also recolours its seeds before sowing starts.
            tool.GetComponent<BlueCarGrowSeed>().SeedsColorChange();
            tool.GetComponent<BlueCarGrowSeed>().StartCoroutine("GrowSeed");
        }
        else
        if (ToolName.Contains("Purple"))
        {
            tool.GetComponent<PurpleCarGrowSeed>().StartCoroutine("GrowSeed");
        }
    }
}
