using System;
using UnityEngine;

/// <summary>
/// Creates prefabs from Resources "Prefab/" at a position and hands the new object on.
/// </summary>
public class MgrPrefab : MonoBehaviour
{
    public void Create(string name, Vector3 position, Action<GameObject> done, PrefabFrom from = PrefabFrom.Auto)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/" + name);
        GameObject go = Instantiate(prefab, position, Quaternion.identity);
        go.name = name;
        if (done != null)
            done(go);
    }
}
