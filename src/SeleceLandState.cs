/*
 * Shows one of four land objects for the plot chosen by LineNumber and keeps the matching
 * LandState in landstate, which RandomWheater copies into App.MgrData. Start takes the state
 * string from the SceneData component on the main camera; the public GetLandState reads it from
 * line LineNumber of LandState.txt instead. Both run the same switch: enable one land object and
 * disable the other three, and for Pesticide or harvest also reveal the plant named after the
 * plot's seed.
 */
using UnityEngine;
using System;
using System.IO;

public enum LandState
{
    /// <summary>
    /// Waste is set to 1, so Already, Pesticide and harvest follow as 2, 3 and 4. The loaders below
    /// match strings, not these numbers.
    /// </summary>
    Waste=0x01,Already,Pesticide,harvest
}

public class SeleceLandState : MonoBehaviour {
    /// <summary>
    /// Set in Start. PesticidePlantShow and harvestPlantShow read it, so GetLandState needs Start
    /// to have run first.
    /// </summary>
    private SceneData data;
    /// <summary>
    /// This is a 1-based plot number that selects both the Scene1 to Scene4 fields of SceneData and
    /// the line of LandState.txt. In GetLandStateByPrefab, a value outside 1 to 4 leaves the string
    /// empty, so no branch runs.
    /// </summary>
    public int LineNumber=1;
    public GameObject Waste;
    public GameObject Already;
    public GameObject Pesticide;
    public GameObject harvest;
    public GameObject[] PesticidePlant;
    public GameObject[] harvestPlant;
    public LandState landstate=LandState.Waste;

    void Start()
    {
        data = Camera.main.GetComponent<SceneData>();
        GetLandStateByPrefab();
    }
    /// <summary>
    /// Android, iPhone and both macOS targets use persistentDataPath. Any other platform, the
    /// Windows editor included, falls to dataPath plus /StreamingAssets.
    /// </summary>
    string GetDifferentSystemFilePath()
    {
        string filePath = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                filePath = Application.persistentDataPath;
                break;
            case RuntimePlatform.IPhonePlayer:
                filePath = Application.persistentDataPath;
                break;
            case RuntimePlatform.OSXEditor:
                filePath = Application.persistentDataPath;
                break;
            case RuntimePlatform.OSXPlayer:
                filePath = Application.persistentDataPath;
                break;
            default:
                filePath = Application.dataPath + "/StreamingAssets";
                break;
        }
        return filePath;
    }
    /// <summary>
    /// Returns line LineNumber of LandState.txt; for example, LineNumber 3 reads fileArr[2].
    /// LineNumber 0 skips the lookup and returns Waste. Only FileNotFoundException is caught, so a
    /// line past the file's end or any other IO error propagates.
    /// </summary>
    string ReadLandState()
    {
        string state="Waste";
        string path = GetDifferentSystemFilePath() + "/LandState.txt";
		try
		{
			string[] fileArr = File.ReadAllLines(path);
			if (LineNumber!=0)
			{
				state = fileArr[LineNumber-1];
			}
		}
		catch (FileNotFoundException)
		{
			// Writes one Waste line per plot; AppendAllText creates the missing file before it is
			// read back.
			string defaultStates = "Waste" + Environment.NewLine + "Waste" + Environment.NewLine + "Waste" + Environment.NewLine + "Waste";
			File.AppendAllText(path, defaultStates);
			string[] fileArr = File.ReadAllLines(path);
			if (LineNumber != 0)
			{
				state = fileArr[LineNumber - 1];
			}
		}
        return state;
    }

    /// <summary>
    /// Uses the same mapping as GetLandStateByPrefab but is fed from the text file. An unknown
    /// string leaves landstate and all objects untouched.
    /// </summary>
    public void GetLandState()
    {
        switch (ReadLandState())
        {
            case "Waste":
                landstate = LandState.Waste;
                Waste.SetActive(true);
                Pesticide.SetActive(false);
                harvest.SetActive(false);
                Already.SetActive(false);
                break;
            case "Already":
                landstate = LandState.Already;
                Already.SetActive(true);
                Waste.SetActive(false);
                Pesticide.SetActive(false);
                harvest.SetActive(false);
                break;
            case "Pesticide":
                
                landstate = LandState.Pesticide;
                Pesticide.SetActive(true);
                Already.SetActive(false);
                Waste.SetActive(false);
                harvest.SetActive(false);
                PesticidePlantShow();
                break;
            case "harvest":
                landstate = LandState.harvest;
                harvest.SetActive(true);
                Pesticide.SetActive(false);
                Already.SetActive(false);
                Waste.SetActive(false);
                harvestPlantShow();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Start's loader reads the state string for plots 1 to 4 from SceneData. For example,
    /// LineNumber 2 with Scene2LandState set to "harvest" enables harvest, disables the other three
    /// objects and runs harvestPlantShow.
    /// </summary>
    void GetLandStateByPrefab()
    {
        string state = string.Empty;
        if (LineNumber == 1)
        {
            state = Camera.main.GetComponent<SceneData>().Scene1LandState;
        }
        else if (LineNumber == 2)
        {
            state = Camera.main.GetComponent<SceneData>().Scene2LandState;
        }
        else if (LineNumber == 3)
        {
            state = Camera.main.GetComponent<SceneData>().Scene3LandState;
        }
        else if (LineNumber == 4)
        {
            state = Camera.main.GetComponent<SceneData>().Scene4LandState;
        }
        switch (state)
        {
            case "Waste":
                landstate = LandState.Waste;
                Waste.SetActive(true);
                Already.SetActive(false);
                Pesticide.SetActive(false);
                harvest.SetActive(false);
                break;
            case "Already":
                landstate = LandState.Already;
                Already.SetActive(true);
                Waste.SetActive(false);
                Pesticide.SetActive(false);
                harvest.SetActive(false);
                break;
            case "Pesticide":
                landstate = LandState.Pesticide;
                Pesticide.SetActive(true);
                Already.SetActive(false);
                Waste.SetActive(false);
                harvest.SetActive(false);
                PesticidePlantShow();
                break;
            case "harvest":
                landstate = LandState.harvest;
                harvest.SetActive(true);
                Pesticide.SetActive(false);
                Already.SetActive(false);
                Waste.SetActive(false);
                harvestPlantShow();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Enables every PesticidePlant entry whose object name equals this plot's seed name. Unlike
    /// harvestPlantShow, non-matching plants keep their current active state.
    /// </summary>
    void PesticidePlantShow()
    {
        string SeedName = string.Empty;

        if (LineNumber == 1)
        {
            SeedName = data.Scene1SeedName;
        }
        else if (LineNumber == 2)
        {
            SeedName = data.Scene2SeedName;
        }
        else if (LineNumber == 3)
        {
            SeedName = data.Scene3SeedName;
        }
        else if (LineNumber == 4)
        {
            SeedName = data.Scene4SeedName;
        }
        foreach (var item in PesticidePlant)
        {
            if (item.name==SeedName)
            {
                item.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Makes the matching harvestPlant entry the only active one: each entry is enabled if its name
    /// equals the seed name and disabled otherwise, so an empty or unknown name hides them all.
    /// </summary>
    void harvestPlantShow()
    {

        string SeedName = string.Empty;

        if (LineNumber == 1)
        {
            SeedName = data.Scene1SeedName;
        }
        else if (LineNumber == 2)
        {
            SeedName = data.Scene2SeedName;
        }
        else if (LineNumber == 3)
        {
            SeedName = data.Scene3SeedName;
        }
        else if (LineNumber == 4)
        {
            SeedName = data.Scene4SeedName;
        }
        foreach (var item in harvestPlant)
        {
            if (item.name == SeedName)
            {
                item.SetActive(true);
            }
            else
            {
                item.SetActive(false);
            }
        }
    }
}
