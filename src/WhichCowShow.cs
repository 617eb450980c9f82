/*
 * Every 0.1 seconds it bubble-sorts Cow1Sp in place by world y, lowest first. It then gives the
 * i-th renderer the sorting order CowRenderNumber[i], so the lowest sprite gets the first number.
 * CowRenderNumber needs at least as many entries as Cow1Sp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhichCowShow : MonoBehaviour {

    public SpriteRenderer[] Cow1Sp;

    public int[] CowRenderNumber;


    void Start()
    {
        StartCoroutine(CowShowRender());
    }

    IEnumerator CowShowRender()
    {
        while (true)
        {
            for (int i = 0; i < Cow1Sp.Length - 1; i++)
            {
                for (int j = 0; j < Cow1Sp.Length - i - 1; j++)
                {
                    // The strict comparison keeps renderers of equal height in their current
                    // order.
                    if ((Cow1Sp[j]).transform.position.y > ((Cow1Sp[j + 1]).transform.position.y) )
                    {
                        SpriteRenderer Temp = Cow1Sp[j + 1];
                        Cow1Sp[j + 1] = Cow1Sp[j];
                        Cow1Sp[j] = Temp;
                    }
                }
            }

            ChangeOrder();
            yield return new WaitForSeconds(0.1f);
        }
    }

    void ChangeOrder()
    {
        for (int i  = 0 ; i < Cow1Sp.Length ; i++)
        {
            Cow1Sp[i].sortingOrder = CowRenderNumber[i];
        }
    }

}
