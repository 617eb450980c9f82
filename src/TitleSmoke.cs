/*
 * Ramps a particle system toward its moving-smoke settings. About every 0.05 s, the emission rate
 * rises by 30 × fixedDeltaTime up to RateMove, and the start lifetime falls by 0.5 ×
 * fixedDeltaTime down to MoveLife. Gravity is reapplied from Grivatyscal on each pass.
 */
using UnityEngine;
using System.Collections;

public class TitleSmoke : MonoBehaviour {
    private ParticleSystem RedSmokePs;
    public float Grivatyscal = -0.2f;
    public float SatrtGrivatyScal = -0.2f;
    public float RateMove = 50;
    public float RateNormal = 20;
    public float NOrmalLife = 0.5f;
    public float MoveLife = 0.4f;

    void Start()
    {
        RedSmokePs = GetComponent<ParticleSystem>();
        StartCoroutine(PsControl());
    }

    IEnumerator PsControl()
    {
        while (true)
        {
            // With a 0.02 s fixed step, the rate grows by 0.6 per pass, about 12 per second.
            RedSmokePs.emissionRate += 30 * Time.fixedDeltaTime;
            if (RedSmokePs.emissionRate > RateMove)
            {
                RedSmokePs.emissionRate = RateMove;
            }
            RedSmokePs.startLifetime -= 0.5f * Time.fixedDeltaTime;
            if (RedSmokePs.startLifetime <= MoveLife)
            {
                RedSmokePs.startLifetime = MoveLife;
            }
            RedSmokePs.gravityModifier = Grivatyscal;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
