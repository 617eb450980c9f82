/*
 * Lays a trail of Soil2 copies under SoilParent between two trigger markers. A SpwanSoil marker
 * shows the renderer, plays the particles, caps TitleCar.MaxSpeed at 4, places the first copy and
 * starts the coroutine. A StopSpwanSoil marker places a final copy, restores MaxSpeed from this
 * component's own field and stops the coroutine. Each marker is deactivated after use, so it fires
 * once.
 */
using UnityEngine;
using System.Collections;

public class TitleSoilSpwan : MonoBehaviour
{
    public SpriteRenderer AnRender;
    public ParticleSystem LandPs;
    public float MaxSpeed;
    private float SpwanDis = 1f;
    private GameObject lastSoil;
    public GameObject Soil2;
    private Transform SoilParent;

    void Start()
    {
        // Requires an active object named SoilParent in the scene when Start runs.
        SoilParent = GameObject.Find("SoilParent").transform;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "SpwanSoil")
        {
            other.gameObject.SetActive(false);
            AnRender.enabled = true;
            LandPs.Play();
            lastSoil = Instantiate(Soil2, transform.position, Quaternion.identity);
            lastSoil.name = Soil2.name;
            lastSoil.transform.parent = SoilParent;
            transform.root.GetComponent<TitleCar>().MaxSpeed = 4;
            // Starting the coroutine by name lets the string-based StopCoroutine in the stop
            // branch end it.
            StartCoroutine("SpwanSoil");
        }
        if (other.tag == "StopSpwanSoil")
        {
            // Kept in a local, so lastSoil still holds the copy the coroutine laid last.
            GameObject go = Instantiate(Soil2, transform.position, Quaternion.identity);
            go.name = Soil2.name;
            go.transform.parent = SoilParent;
            if (LandPs.isPlaying)
            {
                LandPs.Stop();
            }
            AnRender.enabled = false;
            transform.root.GetComponent<TitleCar>().MaxSpeed = MaxSpeed;
            StopCoroutine("SpwanSoil");
            other.gameObject.SetActive(false);
        }
    }
    IEnumerator SpwanSoil()
    {
        while (true)
        {
            // Compares x only; lastSoil is set by the SpwanSoil trigger before this starts.
            if (transform.position.x - lastSoil.transform.position.x >=SpwanDis)
            {
                if (LandPs.isStopped)
                {
                    LandPs.Play();
                }
                // For example, with SpwanDis at 1, a copy placed at x 3.0 gets the next one once
                // this object reaches x 4.0 or more, checked every physics step.
                lastSoil = Instantiate(Soil2, transform.position, Quaternion.identity);
                lastSoil.name = Soil2.name;
                lastSoil.transform.parent = SoilParent;
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
