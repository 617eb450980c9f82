using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scarecrow : MonoBehaviour {

    public int GrivatyScal = 50;

    public float  timer = 1;

    private Vector2 Speed;

    private Vector2 Grivaty;
    public Transform TargetTs;
    void Start()
    {
        // Solves an arc so the scarecrow reaches TargetTs in timer seconds: the y speed subtracts
        // 0.5*g*t to cancel the upward push applied each step. With g=50 and t=1, vy = dy - 25.
        Speed = new Vector2((TargetTs.position.x - transform.position.x) / timer, (TargetTs.position.y - transform.position.y) / timer - 0.5f * GrivatyScal * timer);
        
    }

    IEnumerator  ScareCrowMove()
    {
       
            yield return new WaitForSeconds(1);
            App.MgrAudio.Play("blink-appear-ding", false, 1, 1f);
            Grivaty = Vector2.zero;
            float time = 0;
            while (true)
            {
                // The push grows linearly with elapsed time and is applied as a second translation,
                // so the path dips first and bends up over the flight.
                Grivaty.y = GrivatyScal * (time += Time.fixedDeltaTime);
                transform.Translate(Speed * Time.fixedDeltaTime);
            // drop keeps the fly-away sound to a single play at the halfway point.
            if (time >= timer * 0.5f && !drop )
                {
                    App.MgrAudio.Play("whoosh_fly_away", false,1,1f);
                    drop = true;
                }
                transform.Translate(Grivaty * Time.fixedDeltaTime);
                if (time >= (timer))
                {
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
            Destroy(gameObject);
        
    }

    private bool drop = false;
    private bool flying = false;

    /// <summary>
    /// The first time it becomes visible it starts its one flight and scares the driver; the
    /// object is destroyed once the flight ends.
    /// </summary>
    void OnBecameVisible()
    {
        if (flying)
            return;
        flying = true;
        StartCoroutine(ScareCrowMove());
        DriverAnimation._instance.BeScare();
    }

}
