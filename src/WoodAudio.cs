/*
 * Plays the wood_crash sound on this object's first 2D collision only; First then stays true.
 */
using UnityEngine;
/// <summary>
/// 木头进货
/// </summary>
public class WoodAudio : MonoBehaviour
{
    bool First=false;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (First == false)
        {
            App.MgrAudio.Play("wood_crash", false, 1, 1.35f);
            First = true;
        }
    }
}
