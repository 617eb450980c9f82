using UnityEngine;

/// <summary>
/// Set on a tool in car assembly: whether that tool can be fitted without buying the game.
/// </summary>
public class MgrCarTools : MonoBehaviour
{
    public bool IsFree;
}
