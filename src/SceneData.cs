/*
 * Keeps settings for four plots and finds scene objects by name. Each plot has a land name, a seed
 * name and a land state, held in a field with a default and mirrored in PlayerPrefs. Setters write
 * both, while getters reread PlayerPrefs on every access and keep the field only when the stored
 * string is empty. Start takes the current plot number from a CamereaTest component, and
 * GetGrowSeed uses it to choose which seed name to match in GrowSeed. The other lookups scan their
 * inspector arrays by GameObject name.
 */
using UnityEngine;

/// <summary>
/// Scene数据
/// </summary>
public class SceneData : MonoBehaviour {
    public GameObject[] Soil;//有的土地

    #region
    //关于土地信息的属性
    private string scene1landname = "OrangeSoilLand1";

    public string Scene1LandName
    {
        get
        {
            // An empty stored string, as for a key never saved, keeps the field's current value.
            // Because the getter also copies any stored value into the field, a later empty read
            // returns that copy rather than the default.
            scene1landname = PlayerPrefs.GetString("Scene1LandName") == string.Empty ? scene1landname : PlayerPrefs.GetString("Scene1LandName");       
            return scene1landname;
        }
        set { scene1landname = value; PlayerPrefs.SetString("Scene1LandName", scene1landname); }
    }
    private string scene2landname = "OrangeSoilLand2";

    public string Scene2LandName
    {
        get 
        { 
            scene2landname =PlayerPrefs.GetString("Scene2LandName")==string.Empty?scene2landname:PlayerPrefs.GetString("Scene2LandName");
            return scene2landname; 
        }
        set { scene2landname = value; PlayerPrefs.SetString("Scene2LandName", scene2landname); }
    }
    private string scene3landname = "OrangeSoilLand3";

    public string Scene3LandName
    {
        get 
        { 
            scene3landname =PlayerPrefs.GetString("Scene3LandName")==string.Empty?scene3landname:PlayerPrefs.GetString("Scene3LandName");
            return scene3landname; 
        }
       set { scene3landname = value; PlayerPrefs.SetString("Scene3LandName", scene3landname); }
    }
    private string scene4landname = "OrangeSoilLand4";

    public string Scene4LandName
    {
        get
        {
            scene4landname =PlayerPrefs.GetString("Scene4LandName")==string.Empty?scene4landname:PlayerPrefs.GetString("Scene4LandName");
            return scene4landname; 
        }
        set { scene4landname = value; PlayerPrefs.SetString("Scene4LandName", scene4landname); }
    }
    #endregion 
    public GameObject ScareCrow;//稻草人喷药工具
    public GameObject[] GrowSeed;//种子

    #region  
    private string scene1seedname = "Corn";

    public string Scene1SeedName
    {
        get 
        {
            // This key is "Scene1SeedName" with a capital S, while scenes 2 to 4 use lowercase
            // keys. PlayerPrefs keys are case-sensitive, so any code sharing these values must use
            // the same spelling.
            if (PlayerPrefs.GetString("Scene1SeedName") != string.Empty)
            {
                scene1seedname = PlayerPrefs.GetString("Scene1SeedName");
            }
            return scene1seedname; }
        set { scene1seedname = value; PlayerPrefs.SetString("Scene1SeedName", scene1seedname); }
    }
    private string scene2seedname = "Soybean";

    public string Scene2SeedName
    {
        get 
        {
            if (PlayerPrefs.GetString("scene2seedname") != string.Empty)
            {
             scene2seedname =PlayerPrefs.GetString("scene2seedname");             
            }
            return scene2seedname; 
        }
        set { scene2seedname = value; PlayerPrefs.SetString("scene2seedname", scene2seedname); }
    }
    private string scene3seedname = "Sunflower";

    public string Scene3SeedName
    {
        get 
        {
            if (PlayerPrefs.GetString("scene3seedname") != string.Empty)
            {
            scene3seedname =PlayerPrefs.GetString("scene3seedname");             
            }
            return scene3seedname; }
        set { scene3seedname = value; PlayerPrefs.SetString("scene3seedname", scene3seedname); }
    }
    private string scene4seedname = "Corn";

    public string Scene4SeedName
    {
        get {
            if (PlayerPrefs.GetString("scene4seedname") != string.Empty)
            {
                scene4seedname = PlayerPrefs.GetString("scene4seedname");
            }
            return scene4seedname; }
        set { scene4seedname = value; PlayerPrefs.SetString("scene4seedname", scene4seedname); }
    }
    #endregion

    #region
    /// <summary>
    /// The defaults differ by plot: Waste, Pesticide, harvest and Already for plots 1 to 4.
    /// </summary>
    private string scene1LandState="Waste";
    public string Scene1LandState
    {
        get 
        { 
            // A never-saved plot reads as the field's default "Waste", as in the other scenes.
            scene1LandState = PlayerPrefs.GetString("scene1LandState")==string.Empty?scene1LandState:PlayerPrefs.GetString("scene1LandState");
            // A saved value other than the four known state names falls back to "Waste" here
            // without rewriting PlayerPrefs. For example, a stored "Harvest" reads as "Waste" on
            // every access.
            if (IsUnknownLandState(scene1LandState))
            {
                scene1LandState = "Waste";
            }
            return scene1LandState;
        }
        // Setting an empty string stores it. The getter then finds PlayerPrefs empty and keeps the
        // empty field, and IsUnknownLandState lets it through, so the state reads as empty.
        set { scene1LandState = value; PlayerPrefs.SetString("scene1LandState", scene1LandState); }
    }
    private string scene2LandState="Pesticide";

    public string Scene2LandState
    {
        get {
            scene2LandState = PlayerPrefs.GetString("scene2LandState")==string.Empty?scene2LandState:PlayerPrefs.GetString("scene2LandState");
            if (IsUnknownLandState(scene2LandState))
            {
                scene2LandState = "Waste";
            }
            return scene2LandState; }
        set {scene2LandState = value;  PlayerPrefs.SetString("scene2LandState", scene2LandState); }
    }
    private string scene3LandState="harvest";

    public string Scene3LandState
    {

        get {
            scene3LandState = PlayerPrefs.GetString("scene3LandState")==string.Empty?scene3LandState:PlayerPrefs.GetString("scene3LandState");
            if (IsUnknownLandState(scene3LandState))
            {
                scene3LandState = "Waste";
            }
            return scene3LandState; }
        set { scene3LandState = value; PlayerPrefs.SetString("scene3LandState", scene3LandState); }
    }
    private string scene4LandState="Already";

    public string Scene4LandState
    {
        get
        {
            scene4LandState = PlayerPrefs.GetString("scene4LandState")==string.Empty?scene4LandState:PlayerPrefs.GetString("scene4LandState");
            if (IsUnknownLandState(scene4LandState))
            {
                scene4LandState = "Waste";
            }
            return scene4LandState; }
        set { scene4LandState = value; PlayerPrefs.SetString("scene4LandState", scene4LandState); }
    }
    #endregion


    public GameObject[] UnderLandTool;//地下工具集合

    /// <summary>
    /// Stays 1 when no CamereaTest component is present; GetGrowSeed only recognizes 1 to 4.
    /// </summary>
    private int SceneId = 1;//当前所处于的地图ｉｄ
/// <summary>
/// 获取添加的地图ｉｄ
/// </summary>
    private void Start()
    {
        // LineNUmber is read once here, so GetGrowSeed calls made before Start runs use plot 1.
        if (GetComponent<CamereaTest>())
        {
            SceneId = GetComponent<CamereaTest>().LineNUmber;
        }
    }

    /// <summary>
    /// 土地种子集合
    /// </summary>
    public GameObject[] SecondToolGetSeeds;//播种获得种子工具


    /// <summary>
    /// 获取当前土地
    /// </summary>
    /// <returns></returns>
    public GameObject GetSoil(string SoilName)
    {
        GameObject soil = null;
        // The scan does not stop at a match, so with duplicate names the last matching element
        // wins; no match returns null.
        for (int i = 0; i < Soil.Length; i++)
        {
            if (Soil[i].name == SoilName)
            {
                soil = Soil[i];
            }
        }
        return soil;

    }

    /// <summary>
    /// ///获取当前地图的种子
    /// </summary>
    /// <returns></returns>
    public GameObject GetGrowSeed()
    {
        GameObject seed = null;
        // Each branch compares against one plot's seed-name getter, which rereads PlayerPrefs on
        // every loop step. A SceneId outside 1 to 4 returns null.
        if (SceneId == 1)
        {
            for (int i = 0; i < GrowSeed.Length; i++)
            {
                if (GrowSeed[i].name == Scene1SeedName)
                {
                    seed = GrowSeed[i];
                }
            }
        }
        else if (SceneId == 2)
        {
            for (int i = 0; i < GrowSeed.Length; i++)
            {
                if (GrowSeed[i].name == Scene2SeedName)
                {
                    seed = GrowSeed[i];
                }
            }
        }
        else if (SceneId == 3)
        {
            for (int i = 0; i < GrowSeed.Length; i++)
            {
                if (GrowSeed[i].name == Scene3SeedName)
                {
                    seed = GrowSeed[i];
                }
            }
        }
        else if (SceneId == 4)
        {
            for (int i = 0; i < GrowSeed.Length; i++)
            {
                if (GrowSeed[i].name == Scene4SeedName)
                {
                    seed = GrowSeed[i];
                }
            }
        }

        return seed;
    }

    public GameObject GetUnderTool(string ToolName)
    {
        GameObject tool = null;
        // Same last-match-wins scan as GetSoil, run over UnderLandTool.
        for (int i = 0; i < UnderLandTool.Length; i++)
        {
            if (UnderLandTool[i].name == ToolName)
            {
               tool= UnderLandTool[i];    
            }
        }
        return tool;
    }

    public GameObject GetSecondToolGm(string Gmname)
    {
        GameObject tool = null;
        // Same scan over SecondToolGetSeeds; returns null when no element has the name.
        for (int i = 0; i < SecondToolGetSeeds.Length; i++)
        {
            if (SecondToolGetSeeds[i].name == Gmname)
            {
                tool = SecondToolGetSeeds[i];
            }
        }
        return tool;
    }
    private bool IsUnknownLandState(string land)
    {
        bool unknown = false;
        // Empty counts as known, so only non-empty strings other than Waste, Already, Pesticide
        // and harvest return true. The comparison is case-sensitive.
        if (land != string.Empty && land != "Waste" && land != "Already" && land != "Pesticide" && land != "harvest")
        {
            unknown = true;
        }
        return unknown;        
    }
}
