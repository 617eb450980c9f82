using UnityEngine;

public class SoilDestory : MonoBehaviour {

    /// <summary>
    /// Destroys this object; has no caller in the code shown.
    /// </summary>
    public void DestoryGm()
    {
        Destroy(this.gameObject);
    }
}
