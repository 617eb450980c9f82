/*
 * Holds the body, the wheels and the centre-of-mass marker that CarController drives.
 */
using UnityEngine;

public class CarControllerParent : MonoBehaviour
{
    public Transform Masscenter;
    public Rigidbody2D CarBody;
    public Rigidbody2D[] Wheels;//小车轮子
}
