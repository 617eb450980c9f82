using UnityEngine;

/// <summary>
/// Static access to the game's managers. They live on one object kept across scenes, made on first
/// use; MgrTool lives in the scene, so its pending delays end with the scene.
/// </summary>
public static class App
{
    static GameObject m_Root;
    static MgrAudio m_Audio;
    static MgrTool m_Tool;
    static MgrLevel m_Level;
    static MgrPrefab m_Prefab;
    static MgrUnlock m_Unlock;
    static MgrData m_Data;

    public static MgrAudio MgrAudio { get { return Get(ref m_Audio); } }
    public static MgrLevel MgrLevel { get { return Get(ref m_Level); } }
    public static MgrPrefab MgrPrefab { get { return Get(ref m_Prefab); } }
    public static MgrUnlock MgrUnlock { get { return Get(ref m_Unlock); } }
    public static MgrData MgrData { get { return Get(ref m_Data); } }

    public static MgrTool MgrTool
    {
        get
        {
            if (m_Tool == null)
                m_Tool = new GameObject("MgrTool").AddComponent<MgrTool>();
            return m_Tool;
        }
    }

    static T Get<T>(ref T mgr) where T : Component
    {
        if (mgr == null)
        {
            if (m_Root == null)
            {
                m_Root = new GameObject("App");
                Object.DontDestroyOnLoad(m_Root);
            }
            mgr = m_Root.AddComponent<T>();
        }
        return mgr;
    }
}
