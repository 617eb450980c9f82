using UnityEngine;

/// <summary>
/// Base of a scene's controller (LogoControl, mgrExp).
/// </summary>
public class MgrScene : MonoBehaviour
{
}
