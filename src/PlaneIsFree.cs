using UnityEngine;

/// <summary>
/// Set on a plane's button: whether that plane can be flown without buying the game.
/// </summary>
public class PlaneIsFree : MonoBehaviour
{
    public bool IsFree;
}
