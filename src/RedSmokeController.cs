/*
 * Eases the smoke particle settings toward a driving profile or a resting profile according to the
 * car's state. Every 0.05 s it checks Car.carstate. While the car moves left or right, the
 * emission rate climbs toward RateMove, start lifetime falls toward MoveLife and gravity is set to
 * Grivatyscal. In any other state the values ease back toward RateNormal, NOrmalLife and
 * SatrtGrivatyScal.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 种子芽上面的烟雾的动画控制器
/// </summary>
public class RedSmokeController : MonoBehaviour {
    ParticleSystem RedSmokePs;
    public CarController Car;
    public float Grivatyscal = -0.2f;
    public float SatrtGrivatyScal = -0.2f;
    public float RateMove=50;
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
            if (Car.carstate == CarState.RightMove || Car.carstate == CarState.LeftMove)
            {
                // Each tick adds 30 * fixedDeltaTime, which is 0.6 at a step of 0.02. Rising from
                // 20 to 50 therefore takes 50 ticks, about 2.5 s.
                RedSmokePs.emissionRate += 30 * Time.fixedDeltaTime;
                if (RedSmokePs.emissionRate > RateMove)
                {
                    RedSmokePs.emissionRate = RateMove;
                }
                // Lifetime shrinks 0.5 * fixedDeltaTime per tick and is clamped at MoveLife.
                RedSmokePs.startLifetime -= 0.5f * Time.fixedDeltaTime;
                if (RedSmokePs.startLifetime <= MoveLife)
                {
                    RedSmokePs.startLifetime = MoveLife;
                }
                RedSmokePs.gravityModifier = Grivatyscal;
            }
            else
            {
                RedSmokePs.emissionRate -= 30 * Time.fixedDeltaTime;
                if (RedSmokePs.emissionRate <= RateNormal)
                {
                    RedSmokePs.emissionRate = RateNormal;
                }
                RedSmokePs.startLifetime += 0.5f * Time.fixedDeltaTime;
                if (RedSmokePs.startLifetime >= NOrmalLife)
                {
                    RedSmokePs.startLifetime = NOrmalLife;
                }
                RedSmokePs.gravityModifier = SatrtGrivatyScal;
            }
            // Ticks use real seconds, while the step sizes above use fixedDeltaTime.
            yield return new WaitForSeconds(0.05f);
        }
     }
}
