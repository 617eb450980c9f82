/*
 * Ends a drive when the car enters this trigger: it stops the car, plays the end sounds, shows a
 * victory overlay parented to the camera and, after a delay, loads the selectscene level. On that
 * finish it also moves the per-scene land state kept in the main camera's SceneData on: Waste
 * becomes Already, Already becomes Pesticide, and harvest becomes Waste. In Text mode the last two
 * steps are handed to CamereaTest.WriteLandState instead. Start works the other way: it reads
 * App.MgrData.landState with the SceneData name fields for SceneNumber and instantiates the
 * matching soil, seeded and harvest prefabs. The plow tool in use is stored as a soil prefab name,
 * which later loads match by colour substring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;
using System.Linq;

public class SoilParentPosRecord : MonoBehaviour {

    /// <summary>
    /// Chooses how the Already and harvest transitions are saved: Text calls
    /// CamereaTest.WriteLandState, while PlayerPrefabs writes the SceneData strings directly. The
    /// Waste transition ignores this setting and always writes SceneData.
    /// </summary>
    public enum RecoreMode
    {
        PlayerPrefabs, Text
    }
    public GameObject LiDiVictory;
    public GameObject Cultivate;
    public GameObject GetVictory;
    /// <summary>
    /// Set once a Car contact has been handled for the Waste, Already or harvest state; later
    /// contacts then return at once, so the overlay, sounds and scene load are not started twice.
    /// </summary>
    bool IsRecored = false;
    /// <summary>
    /// Scene objects that are only switched on, not instantiated, when Start finds the harvest
    /// state.
    /// </summary>
    public GameObject[] harvestLand;
    public GameObject Starts;
    public GameObject GroundFill;
    /// <summary>
    /// Defaults to Text, so unless changed in the Inspector the Already and harvest transitions go
    /// through CamereaTest.
    /// </summary>
    public RecoreMode recoremodel = RecoreMode.Text;
    public GameObject RedLand;
    public GameObject BlueLand;
    public GameObject PurpleSoilLand;
    public GameObject OrangeLand;
    public GameObject GreenLand;
    /// <summary>
    /// Seeded-land prefabs; Start instantiates each one whose name exactly equals the scene's
    /// stored seed name.
    /// </summary>
    public GameObject[] PasteicLand;
    /// <summary>
    /// Harvest prefabs; Start instantiates each one whose name contains the scene's stored seed
    /// name, so several can match.
    /// </summary>
    public GameObject[] HarvestLand;
    /// <summary>
    /// Picks which of the four SceneData field groups (Scene1 to Scene4) is read and written; any
    /// other value matches no branch, so nothing is recorded or loaded.
    /// </summary>
    public string SceneNumber = "1";
    //存储土块名字
    List<string> _SoilNameInfoList = new List<string>();
    //存储土块的pos
    List<Vector3> _SoilPosInfoList = new List<Vector3>();

    /// <summary>
    /// Builds the land for the current state as soon as the scene starts, before any car contact.
    /// </summary>
    void Start()
    {
        LandType();
    }
    /// <summary>
    /// Only the Car tag reacts. The three state checks are separate ifs, each reading
    /// App.MgrData.landState; Pesticide matches none of them, so IsRecored stays false and only the
    /// collider change, car stop, sounds and driver animation run.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (IsRecored)
            return;

        if (other.CompareTag("Car"))
        {
            // Turns off the collider on the object named BG as soon as the car arrives.
            GameObject.Find("BG").GetComponent<Collider2D>().enabled = false;
            CarController._instance.CarStop();
            App.MgrAudio.Play("tractor_off", false);
            App.MgrAudio.Play("end_cheers", false);
            // First pass over waste land: the plow tool is stored alongside the state string so
            // the next Start can rebuild the right colour of soil.
            if (App.MgrData.landState == LandState.Waste)
            {
                StartCoroutine(LidiVictory());
                RecordLandInfoByPrefabs();
                if (SceneNumber == "1")
                {
                    Camera.main.GetComponent<SceneData>().Scene1LandState = "Already";
                }
                else if (SceneNumber == "2")
                {
                    Camera.main.GetComponent<SceneData>().Scene2LandState = "Already";
                }
                else if (SceneNumber == "3")
                {
                    Camera.main.GetComponent<SceneData>().Scene3LandState = "Already";
                }
                else if (SceneNumber == "4")
                {
                    Camera.main.GetComponent<SceneData>().Scene4LandState = "Already";
                }
                IsRecored = true;
            }
            if (App.MgrData.landState == LandState.Already)
            {
                CarController._instance.CarStop();
                StartCoroutine(CultivateVictory());
                // In Text mode the state write is left to CamereaTest and no SceneData string is
                // set; otherwise the scene's field becomes Pesticide.
                if (recoremodel == RecoreMode.Text)
                {
                    CamereaTest._instance.WriteLandState();
                }
                else if (SceneNumber == "1")
                {
                    Camera.main.GetComponent<SceneData>().Scene1LandState = "Pesticide";
                }
                else if (SceneNumber == "2")
                {
                    Camera.main.GetComponent<SceneData>().Scene2LandState = "Pesticide";
                }
                else if (SceneNumber == "3")
                {
                    Camera.main.GetComponent<SceneData>().Scene3LandState = "Pesticide";
                }
                else if (SceneNumber == "4")
                {
                    Camera.main.GetComponent<SceneData>().Scene4LandState = "Pesticide";
                }
                IsRecored = true;
            }
            if (App.MgrData.landState == LandState.harvest)
            {
                // Harvest closes the cycle: after the harvest overlay starts, the scene's state
                // string is set back to Waste outside Text mode.
                StartCoroutine(getVictory());
                if (recoremodel == RecoreMode.Text)
                {
                    CamereaTest._instance.WriteLandState();
                }
                else if (SceneNumber == "1")
                {
                    Camera.main.GetComponent<SceneData>().Scene1LandState = "Waste";
                }
                else if (SceneNumber == "2")
                {
                    Camera.main.GetComponent<SceneData>().Scene2LandState = "Waste";
                }
                else if (SceneNumber == "3")
                {
                    Camera.main.GetComponent<SceneData>().Scene3LandState = "Waste";
                }
                else if (SceneNumber == "4")
                {
                    Camera.main.GetComponent<SceneData>().Scene4LandState = "Waste";
                }
                IsRecored = true;
            }
            // Runs for every Car contact that passes the IsRecored check, whether or not a state
            // branch matched.
            DriverAnimation._instance.BeHappy();
        }
    }

    /// <summary>
    /// Maps the five plow tool names in App.MgrData.ToolName to soil prefab names, e.g. 犁工具3 stores
    /// BlueSoilLand; an unlisted tool stores nothing, so the scene keeps whatever land name it had.
    /// </summary>
    void RecordLandInfoByPrefabs()
    {
        switch (App.MgrData.ToolName)
        {
            case "犁工具1":
                RecordPrefabs("RedSoilLand");
                break;
            case "犁工具2":
                RecordPrefabs("PurpleSoilLand");
                break;
            case "犁工具3":
                RecordPrefabs("BlueSoilLand");
                break;
            case "犁工具4":
                RecordPrefabs("GreenSoilLand");
                break;
            case "犁工具5":
                RecordPrefabs("OrangeSoilLand");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Writes the prefab name into the SceneData field chosen by SceneNumber, e.g. SceneNumber 2
    /// sets Scene2LandName.
    /// </summary>
    void RecordPrefabs(string fabName)
    {
        if (SceneNumber == "1")
        {
            Camera.main.GetComponent<SceneData>().Scene1LandName = fabName;
        }
        else if (SceneNumber == "2")
        {
            Camera.main.GetComponent<SceneData>().Scene2LandName = fabName;
        }
        else if (SceneNumber == "3")
        {
            Camera.main.GetComponent<SceneData>().Scene3LandName = fabName;
        }
        else if (SceneNumber == "4")
        {
            Camera.main.GetComponent<SceneData>().Scene4LandName = fabName;
        }
    }

    /// <summary>
    /// Instantiates one coloured soil prefab from the scene's stored land name, testing substrings
    /// in the order Red, Purple, Blue, Orange, Green so the first hit wins; e.g. PurpleSoilLand
    /// contains Purple and spawns the PurpleSoilLand prefab. A name with none of these spawns
    /// nothing. Scene 4 is checked in its own if, but SceneNumber holds one value, so at most one
    /// block runs.
    /// </summary>
    void LoadSoilByPrefab()
    {
        if (SceneNumber == "1")
        {
            if (Camera.main.GetComponent<SceneData>().Scene1LandName.Contains("Red"))
            {
                Instantiate(RedLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene1LandName.Contains("Purple"))
            {
                Instantiate(PurpleSoilLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene1LandName.Contains("Blue"))
            {
                Instantiate(BlueLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene1LandName.Contains("Orange"))
            {
                Instantiate(OrangeLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene1LandName.Contains("Green"))
            {
                Instantiate(GreenLand);
            }
        }
        else if (SceneNumber == "2")
        {
            if (Camera.main.GetComponent<SceneData>().Scene2LandName.Contains("Red"))
            {
                Instantiate(RedLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene2LandName.Contains("Purple"))
            {
                Instantiate(PurpleSoilLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene2LandName.Contains("Blue"))
            {
                Instantiate(BlueLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene2LandName.Contains("Orange"))
            {
                Instantiate(OrangeLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene2LandName.Contains("Green"))
            {
                Instantiate(GreenLand);
            }
        }
        else if (SceneNumber == "3")
        {
            if (Camera.main.GetComponent<SceneData>().Scene3LandName.Contains("Red"))
            {
                Instantiate(RedLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene3LandName.Contains("Purple"))
            {
                Instantiate(PurpleSoilLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene3LandName.Contains("Blue"))
            {
                Instantiate(BlueLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene3LandName.Contains("Orange"))
            {
                Instantiate(OrangeLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene3LandName.Contains("Green"))
            {
                Instantiate(GreenLand);
            }
        }
        if (SceneNumber == "4")
        {
            if (Camera.main.GetComponent<SceneData>().Scene4LandName.Contains("Red"))
            {
                Instantiate(RedLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene4LandName.Contains("Purple"))
            {
                Instantiate(PurpleSoilLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene4LandName.Contains("Blue"))
            {
                Instantiate(BlueLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene4LandName.Contains("Orange"))
            {
                Instantiate(OrangeLand);
            }
            else if (Camera.main.GetComponent<SceneData>().Scene4LandName.Contains("Green"))
            {
                Instantiate(GreenLand);
            }
        }
    }

    /// <summary>
    /// Spawns every PasteicLand prefab whose name equals the scene's stored seed name, each at the
    /// position saved in the prefab; with no match nothing appears.
    /// </summary>
    void LoadPasticeLandByPrefab()
    {
        if (SceneNumber == "1")
        {
            for (int i = 0; i < PasteicLand.Length; i++)
            {
                if (PasteicLand[i].name == Camera.main.GetComponent<SceneData>().Scene1SeedName)
                {
                    Instantiate(PasteicLand[i]);
                }
            }
        }
        else if (SceneNumber == "2")
        {
            for (int i = 0; i < PasteicLand.Length; i++)
            {
                if (PasteicLand[i].name == Camera.main.GetComponent<SceneData>().Scene2SeedName)
                {
                    Instantiate(PasteicLand[i]);
                }
            }
        }
        else if (SceneNumber == "3")
        {
            for (int i = 0; i < PasteicLand.Length; i++)
            {
                if (PasteicLand[i].name == Camera.main.GetComponent<SceneData>().Scene3SeedName)
                {
                    Instantiate(PasteicLand[i]);
                }
            }
        }
        else if (SceneNumber == "4")
        {
            for (int i = 0; i < PasteicLand.Length; i++)
            {
                if (PasteicLand[i].name == Camera.main.GetComponent<SceneData>().Scene4SeedName)
                {
                    Instantiate(PasteicLand[i]);
                }
            }
        }
    }

    /// <summary>
    /// Like LoadPasticeLandByPrefab but with Contains, so a seed name that is part of a prefab name
    /// matches it; e.g. Corn would match a prefab named OldCorn.
    /// </summary>
    void LoadHarvestLandByPrefab()
    {
        if (SceneNumber == "1")
        {
            for (int i = 0; i < HarvestLand.Length; i++)
            {
                if (HarvestLand[i].name.Contains(Camera.main.GetComponent<SceneData>().Scene1SeedName))
                {
                    Instantiate(HarvestLand[i]);
                }
            }
        }
        else if (SceneNumber == "2")
        {
            for (int i = 0; i < HarvestLand.Length; i++)
            {
                if (HarvestLand[i].name.Contains(Camera.main.GetComponent<SceneData>().Scene2SeedName))
                {
                    Instantiate(HarvestLand[i]);
                }
            }
        }
        else if (SceneNumber == "3")
        {
            for (int i = 0; i < HarvestLand.Length; i++)
            {
                if (HarvestLand[i].name.Contains(Camera.main.GetComponent<SceneData>().Scene3SeedName))
                {
                    Instantiate(HarvestLand[i]);
                }
            }
        }
        else if (SceneNumber == "4")
        {
            for (int i = 0; i < HarvestLand.Length; i++)
            {
                if (HarvestLand[i].name.Contains(Camera.main.GetComponent<SceneData>().Scene4SeedName))
                {
                    Instantiate(HarvestLand[i]);
                }
            }
        }
    }

    /// <summary>
    /// Fills the two lists in parallel from NameInfo and PosInfo, where each position is an "x,y"
    /// string; e.g. "1.5,-2" becomes (1.5, -2, 0). PosInfo needs at least as many entries as
    /// NameInfo, and each entry needs two numbers, or the indexing throws. Each call adds to what
    /// the lists already hold.
    /// </summary>
    void NameValueToDictory(string[] NameInfo, string[] PosInfo)
    {
        for (int i = 0; i < NameInfo.Length; i++)
        {
            _SoilNameInfoList.Add(NameInfo[i]);
            string[] temp = PosInfo[i].Split(new char[] { ',' });
            float x = float.Parse(temp[0]);
            float y = float.Parse(temp[1]);
            _SoilPosInfoList.Add(new Vector3(x, y, 0));
        }
    }

    /// <summary>
    /// Loads a prefab from the Resources folder under Soil/, e.g. name Red gives the path Soil/Red;
    /// the as cast yields null if the asset is missing or not a GameObject.
    /// </summary>
    GameObject LoadSource(string name)
    {
        return Resources.Load("Soil/" + name) as GameObject;
    }


    /// <summary>
    /// Only Already, Pesticide and harvest are handled; any other land state, Waste included,
    /// spawns nothing at Start.
    /// </summary>
    void LandType()
    {
        //判断土块状态加载对应的土块
        switch (App.MgrData.landState)
        {
            case LandState.Already:
                //非荒地
                GroundFill.SetActive(true);
                LoadSoilByPrefab();
                break;
            case LandState.Pesticide:
                //播种
                LoadPasticeLandByPrefab();
                LoadSoilByPrefab();
                // The seeded state adds the Starts object at its prefab position on top of the
                // soil and seed prefabs.
                Instantiate(Starts);
                break;
            case LandState.harvest:
                //收割
                transform.position += new Vector3(-5, 0, 0);
                LoadSoilByPrefab();
                LoadHarvestLandByPrefab();
                // harvestLand, in lower case, holds scene objects that are switched on here,
                // unlike HarvestLand, whose prefabs are instantiated above.
                for (int i = 0; i < harvestLand.Length; i++)
                {
                    harvestLand[i].SetActive(true);
                }
                GroundFill.SetActive(true);
                break;
        }
    }

    #region 弃用
    //播种土块的加载
    void LoadPestSeedLand()
    {
        // Reads the seed from PlayerPrefs under SeedLandName plus SceneNumber, e.g. SeedLandName3,
        // and loads the matching prefab from Resources/SceneSeedLand; an unlisted name spawns
        // nothing.
        switch (PlayerPrefs.GetString("SeedLandName" + SceneNumber))
        {
            case "Corn":
                Instantiate(Resources.Load("SceneSeedLand/Corn"));
                break;
            case "Wheat":
                Instantiate(Resources.Load("SceneSeedLand/Wheat"));
                break;
            case "Carrot":
                Instantiate(Resources.Load("SceneSeedLand/Carrot"));
                break;
            case "Chili":
                Instantiate(Resources.Load("SceneSeedLand/Chili"));
                break;
            case "Saccharum":
                Instantiate(Resources.Load("SceneSeedLand/Saccharum"));
                break;
            case "Cotton":
                Instantiate(Resources.Load("SceneSeedLand/Cotton"));
                break;
            case "Soybean":
                Instantiate(Resources.Load("SceneSeedLand/Soybean"));
                break;
            case "Sunflower":
                Instantiate(Resources.Load("SceneSeedLand/Sunflower"));
                break;
        }
    }

    /// <summary>
    /// Uses the same key as LoadPestSeedLand, but loads the grown-crop prefab for the seed from
    /// Prefab/OldSeed with the Old prefix, e.g. Wheat loads OldWheat.
    /// </summary>
    void LoadHarvestLand()
    {
        switch (PlayerPrefs.GetString("SeedLandName" + SceneNumber))
        {
            case "Corn":
                Instantiate(Resources.Load("Prefab/OldSeed/OldCorn"));
                break;
            case "Wheat":
                Instantiate(Resources.Load("Prefab/OldSeed/OldWheat"));
                break;
            case "Carrot":
                Instantiate(Resources.Load("Prefab/OldSeed/OldCarrot"));
                break;
            case "Chili":
                Instantiate(Resources.Load("Prefab/OldSeed/OldChili"));
                break;
            case "Cotton":
                Instantiate(Resources.Load("Prefab/OldSeed/OldCotton"));
                break;
            case "Saccharum":
                Instantiate(Resources.Load("Prefab/OldSeed/OldSaccharum"));
                break;
            case "Soybean":
                Instantiate(Resources.Load("Prefab/OldSeed/OldSoybean"));
                break;
            case "Sunflower":
                Instantiate(Resources.Load("Prefab/OldSeed/OldSunflower"));
                break;
        }
    }
    #endregion

    /// <summary>
    /// Shows the waste-land victory overlay, waits 6.1 seconds, then loads selectscene, passing 0.5
    /// and the cached fading async load type to the level loader.
    /// </summary>
    IEnumerator LidiVictory()
    {
        GameObject go = Instantiate<GameObject>(LiDiVictory, Vector3.zero, Quaternion.identity);
        // Parenting to the main camera and setting local z to 10 keeps the overlay in front of the
        // camera wherever the camera has moved.
        go.transform.parent = Camera.main.transform;
        go.transform.localPosition = new Vector3(0, 0.25f, 10);
        yield return new WaitForSeconds(6.1f);
        App.MgrLevel.Load("selectscene", 0.5f, LoadType.LoadingCacheStreamFadeAsync);

    }

    /// <summary>
    /// Same pattern for the Already state, centred with no vertical offset and a 4.7 second wait.
    /// </summary>
    IEnumerator CultivateVictory()
    {
        GameObject go = Instantiate<GameObject>(Cultivate, Vector3.zero, Quaternion.identity);
        go.transform.parent = Camera.main.transform;
        go.transform.localPosition = new Vector3(0, 0, 10);
        yield return new WaitForSeconds(4.7f);
        App.MgrLevel.Load("selectscene", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
    }

    /// <summary>
    /// Same pattern for the harvest state, with a 4.5 second wait.
    /// </summary>
    IEnumerator getVictory()
    {
        GameObject go = Instantiate<GameObject>(GetVictory, Vector3.zero, Quaternion.identity);
        go.transform.parent = Camera.main.transform;
        go.transform.localPosition = new Vector3(0, 0, 10);
        yield return new WaitForSeconds(4.5f);
        App.MgrLevel.Load("selectscene", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
    }

}
