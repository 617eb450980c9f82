/*
 * When a GetSeed-tagged collider enters, it may play child particles and set an animator flag
 * based on that collider's parent name. It then snaps to the collider's y, parents itself to it,
 * enables its Animator, and destroys itself 1.05 s later.
 */
using UnityEngine;

public class SeedBeget : MonoBehaviour {
    public bool IsCarrot;
    public bool IsSaccharumLand;
    /// <summary>
    /// GetSeed.Start reads this as its base emission rate.
    /// </summary>
    public int speed = 10;

    private void OnTriggerEnter2D(Collider2D Other)
    {
        if (Other.tag == "GetSeed")
        {
            if (IsCarrot)
            {
                transform.GetComponentInChildren<ParticleSystem>().Play();
            }

            if (IsSaccharumLand)
            { 
                if (Other.transform.parent.name == "收割4")
                {
                    transform.GetComponent<Animator>().SetBool("IsGreenTool", true);
                }

                if (Other.transform.parent.name == "收割5")
                {
                    transform.GetComponent<Animator>().SetBool("IsPurpleTool", true);
                }
            }
            transform.position = new Vector3(transform.position.x, Other.transform.position.y, 0);
            transform.parent = Other.transform;
            transform.GetComponent<Animator>().enabled = true;
            Destroy(gameObject, 1.05f);
        }

    }
}
