/*
 * Wanders an insect left and right within 0.1 of its starting x at a random speed, starting in a
 * random direction, from a coroutine that steps once per fixed update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InsectMove : MonoBehaviour
{
    /// <summary>
    /// 左边界
    /// </summary>
    public float LeftBorder;

    /// <summary>
    /// 右边界
    /// </summary>
    public float RightBorder;

    private float  XScal;

    private float Smooth = 0.1f;

    private Vector3 Dir = - Vector3.right;
    void Start()
    {
        // The float range gives 0.03 to 0.07 units per second; at 0.05, crossing the 0.2-wide
        // range takes 4 s.
        Smooth = Random.Range(0.03f, 0.07f);
        XScal = transform.localScale.x;
        int result= UnityEngine.Random.Range(0, 2);
        if (result>0)
        {
            transform.localScale = new Vector3(-XScal, transform.localScale.y, 0);
            Dir = Vector3.right;
        }
       
        // The borders are recomputed from the start position, replacing any inspector values.
        this.LeftBorder = transform.localPosition.x-0.1f;
        RightBorder = transform.localPosition.x + 0.1f;
        StartCoroutine(Move());
    }

    private IEnumerator Move()
    {
        while (true)
        {
           
            if (this.transform.localPosition.x < LeftBorder)
            {
                
                Dir = Vector3.right;

                this.transform.localScale = new Vector3(-XScal, this.transform.localScale.y, 0);
            }
            if (this.transform.localPosition.x > RightBorder )
            {
               
                Dir = -Vector3.right;

                this.transform.localScale = new Vector3(XScal, this.transform.localScale.y, 0);
            }



            transform.Translate(Dir * Smooth * Time.fixedDeltaTime);
            // Waiting for the fixed update makes Time.fixedDeltaTime the right step size for each
            // move.
            yield return new WaitForFixedUpdate();
        }
    }
}
