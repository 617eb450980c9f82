/*
 * Destroys every child of this object when something tagged Car enters its trigger. Destroy is
 * deferred to the frame's end, so childCount stays fixed and the loop reaches every child.
 */
using UnityEngine;

public class TitleSoilParent : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Car")
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
