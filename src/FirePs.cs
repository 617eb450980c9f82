/*
 * Hides its own GameObject 0.3 seconds after each time it is enabled.
 */
using UnityEngine;


public class FirePs : MonoBehaviour
{

    void OnEnable()
    {
        Invoke("GmBeActiveFalse", 0.3f);
    }
    void GmBeActiveFalse()
    {
        gameObject.SetActive(false);
    }

}
