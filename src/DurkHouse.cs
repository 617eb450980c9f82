/*
 * Keeps the duck house entries of an upper and a lower row with a free flag for each, filled in
 * Start by pairing UpTsAr[i] with DownTsAr[i]. Reading HouseUPPosSelect or HouseDownPosSelect
 * reserves an entry by marking it false, and DurkAnimation sets it back to true after its dive.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鸭子的家
/// </summary>
public class DurkHouse : MonoBehaviour
{
    public static DurkHouse _instance;

    public Transform[] UpTsAr;//房间口进入池
    public Transform[] DownTsAr;

    private Transform UpPOs;//上排可选入口


    private Transform DownPos;//下排入口

    public Transform DownPosStart;//下排出池口
    public Transform UpPosStart;//上排出池口



    public Dictionary<Transform, bool> UpTs = new Dictionary<Transform, bool>();//入口当前可否使用
    public Dictionary<Transform, bool> DownTs = new Dictionary<Transform, bool>();

    public Transform HouseUPPosSelect//上排房子入口
    {
        get
        {
            BegetUpPos();
            return UpPOs;
        }
    }

    public Transform HouseDownPosSelect//下排房子入口
    {
        get
        {
            BegetDownPos();
            return DownPos;
        }
    }

    private void Start()
    {
        _instance = this;
        // The loop runs over UpTsAr.Length for both rows, so DownTsAr needs at least that many
        // entries, and Dictionary.Add throws on a repeated Transform.
        for (int i=0;i<UpTsAr.Length;i++)
        {
            UpTs.Add(UpTsAr[i], true);
            DownTs.Add(DownTsAr[i], true);
        }
    }

    /// <summary>
    /// 上排进入选择
    /// </summary>
    public void BegetUpPos()
    {
        bool can = false;
        // Tries every entry; when all are busy the duck shares the one drawn.
        while (true)
        {
            int Index = UnityEngine.Random.Range(0, UpTsAr.Length);
            UpTs.TryGetValue(UpTsAr[Index], out can);
            if (can || !UpTs.ContainsValue(true))
            {
                UpPOs = UpTsAr[Index];
                UpTs[UpTsAr[Index]] = false;
                break;
            }
        }
    }

    /// <summary>
    ///  下排入口选择
    /// </summary>
    public void BegetDownPos()
    {
        bool can = false;
        while (true)
        {
            int Index = UnityEngine.Random.Range(0, DownTsAr.Length);
            DownTs.TryGetValue(DownTsAr[Index], out can);
            // Same draw as the upper row: random indices until a free one comes up, which is then
            // marked busy.
            if (can || !DownTs.ContainsValue(true))
            {
                DownPos = DownTsAr[Index];
                DownTs[DownTsAr[Index]] = false;
                break;
            }
        }
    }






}
