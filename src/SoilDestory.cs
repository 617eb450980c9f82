using UnityEngine;

public class SoilDestory : MonoBehaviour {

    /// <summary>
    /// Destroys this object; has no caller in code.
    /// </summary>
    public void DestoryGm()
    {
        Destroy(this.gameObject);
    }
}
