/*
 * When an object tagged Car enters this trigger, every SoilTrigger object is activated and
 * TransLateTs moves 100 units along x. IsCanTranslate blocks re-entry for two seconds, so a single
 * pass moves it only once.
 */
using UnityEngine;
using System.Collections;

public class LandTranslate : MonoBehaviour {
    public Transform TransLateTs;
    public GameObject[] SoilTrigger;
    bool IsCanTranslate = true;
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag=="Car" && IsCanTranslate)
        {
            StartCoroutine(Translate());
        }
    }
    IEnumerator Translate()
    {
        IsCanTranslate = false;
        for (int i = 0; i < SoilTrigger.Length; i++)
        {
            SoilTrigger[i].SetActive(true);
        }
        TransLateTs.position += new Vector3(100, 0, 0);
        yield return new WaitForSeconds(2);
        IsCanTranslate = true;
    }
}
