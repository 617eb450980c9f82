/*
 * While on screen the frog is registered in CamereaTest.DontMoveGameObject, and after a random 0.4
 * to 1.5 s wait its Scar bool is set. Leaving the screen unregisters it, stops a pending wait and
 * clears the bool, so the sequence repeats the next time it appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Frog : MonoBehaviour
{
    private Animator _ForgAm;

    private CamereaTest CmTs;
    void Start()
    {
        _ForgAm = GetComponent<Animator>();
        CmTs = FindObjectOfType<CamereaTest>();
    }

    private void OnBecameVisible()
    {
        if (!CmTs.DontMoveGameObject.Contains(this.gameObject))
        {
            CmTs.DontMoveGameObject.Add(this.gameObject);
        }
        StartCoroutine("Jump");
    }

    private void OnBecameInvisible()
    {
        if (CmTs.DontMoveGameObject.Contains(this.gameObject))
        {
            CmTs.DontMoveGameObject.Remove(this.gameObject);
        }
        StopCoroutine("Jump");
        _ForgAm.SetBool("Scar", false);
    }

    private IEnumerator Jump()
    {
        
        yield return new WaitForSeconds(Random.Range(0.4f, 1.5f));
        _ForgAm.SetBool("Scar", true);
    }

    public void JumpToWaterAudio()
    {
        App.MgrAudio.MultPlay("jump_water", 1, 1);
    }
}
