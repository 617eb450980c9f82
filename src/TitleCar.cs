/*
 * Drives the title car by applying torque to its wheels every physics step. Torque is scaled by 10
 * over each wheel's collider radius, cut to a third above 5 units per second, and skipped once the
 * body's x velocity exceeds MaxSpeed.
 */
using UnityEngine;

public class TitleCar : MonoBehaviour {
    public float MaxSpeed;
    public Rigidbody2D[] Wheels;
    public float speed;
    public float velocity;
    public Rigidbody2D CarBody;
    public float MaxForce=50;
    private float WheelForce=10f;
    private float[] WheelsRadiu = new float[2];

    void Start()
    {
        // Only two radii are cached, while AutoMove reads one for every wheel, so Wheels needs
        // exactly two entries.
        for (int i = 0; i < 2; i++)
        {
            WheelsRadiu[i] = Wheels[i].GetComponent<CircleCollider2D>().radius;
        }

    }
    void FixedUpdate()
    {
        AutoMove();
    }

    void AutoMove()
    {
        WheelForce = MaxForce;
        if (CarBody.velocity.x > MaxSpeed)
        {
            return;
        }
        if (CarBody.velocity.x>5)
        {
            WheelForce = MaxForce/3;
        }
            for (int i = 0; i < Wheels.Length; i++)
            {
                Wheels[i].fixedAngle = false;
                Wheels[i].angularDrag = 20;
                // For example, MaxForce 50 and radius 0.5 give -50 / 0.5 * 10 = -1000. Negative
                // torque turns the wheel clockwise, rolling the car toward +x.
                Wheels[i].AddTorque(-WheelForce / WheelsRadiu[i] * 10);
            }
    }
}
