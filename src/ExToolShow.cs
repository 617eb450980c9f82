/*
 * Activates each tool in Tools whose name matches the stored ToolName, using the first tool's name
 * when none is stored. A match with the third or fourth tool also shifts LeftSpwanTrigger 0.7
 * units left.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExToolShow : MonoBehaviour
{
    public List<GameObject> Tools = new List<GameObject>();
    void Start()
    {
        ToolShow();
    }
    /// <summary>
    /// tools根据数据中的字段显示
    /// </summary>
    void ToolShow()
    {
        if (App.MgrData.ToolName == string.Empty)
        {
            App.MgrData.ToolName = Tools[0].name;
        }
        foreach (var item in Tools)
        {
            if (item.name == App.MgrData.ToolName)
            {
                // Reads Tools[2] and Tools[3], so Tools needs at least four entries.
                if(item.name == Tools[2].name || item.name == Tools[3].name)
                {
                    GameObject.Find("LeftSpwanTrigger").transform.position -=new Vector3(0.7f,0,0);
                }
                item.SetActive(true);
            }
        }
    }

  
}
