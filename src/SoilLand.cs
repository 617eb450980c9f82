using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoilLand : MonoBehaviour {
    int _ToolNumbe;
    public List<Transform> ToolTs;
    string[] _ToolsNames ={"Coin","Key","Ring","Screw","Screwdriver","Trowel","Wood"};
    [HideInInspector]public List<int>SaveRandomIndex;
    public Transform LeftTriggerTs;
    public Transform RightTriggerTs;

    public bool farming;
    public float AddScareScrowY;
    public bool Growed;
    SceneData data;
    // Use this for initialization
    void Start () 
    {
        // Random.Range with ints excludes the top, so each plot hides 1 or 2 tools (no more than it
        // has slots, see RandomPos).
        _ToolNumbe = Random.Range (1, 3);
        data=Camera.main.GetComponent<SceneData>();
        if(App.MgrData.landState==LandState.Waste)
        {
            StartCoroutine(RandomPos());
        }
        if(App.MgrData.landState==LandState.harvest)
        {
            SpwanScareCrow();
        }
    }


    public void SpwanToolTs()//某些土地會有工具生成
    {
        // One new parent object is created per call to group these tools.
        var toolParent=new GameObject();
        toolParent.transform.position=Vector3.zero;
        toolParent.name="TooParent";
        for(int i=0;i<_ToolNumbe;i++)
        {
            var ran=Random.Range(0,7);
            // SaveRandomIndex must hold at least _ToolNumbe entries, which RandomPos makes sure of
            // before calling.
            var tool=Instantiate(data.GetUnderTool(_ToolsNames[ran]) ,ToolTs[SaveRandomIndex[i]].position,
    											Quaternion.identity);

            tool.transform.parent=toolParent.transform;
        }
    }
    /// <summary>
    /// Draws distinct tool slots, at most one per physics step, until there are _ToolNumbe of them
    /// (no more than there are slots); ends early if there are no slots.
    /// </summary>
    IEnumerator RandomPos()
    {
        if(_ToolNumbe>ToolTs.Count)
        {
            _ToolNumbe=ToolTs.Count;
        }

        while(true)
        {
            if(ToolTs.Count==0)
            {
                yield break;
            }

            var ran = Random.Range(0, ToolTs.Count);
            if(!SaveRandomIndex.Contains(ran))
            {
                SaveRandomIndex.Add(ran);
            }
            if(SaveRandomIndex.Count==_ToolNumbe)
            {
                SpwanToolTs();
                break;
            }


            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Half the time a scarecrow goes on a random tool slot, raised by AddScareScrowY; ToolTs must
    /// not be empty.
    /// </summary>
    void SpwanScareCrow()
    {
        var ran = Random.Range(0, 2);
        if(ran==0)
        {
            var ranLcation = Random.Range(0, ToolTs.Count);
            Instantiate(data.ScareCrow, new Vector3(ToolTs[ranLcation].position.x, ToolTs[ranLcation].position.y + AddScareScrowY, 0.0f)
                , Quaternion.identity);
        }
    }
}
