using UnityEngine;

/// <summary>
/// Moves the object with a drag, scaled by _DragScale; a zero scale locks it in place.
/// </summary>
public class DragObject : MonoBehaviour
{
    public Vector2 _DragScale = Vector2.one;

    void OnDrag(Vector2 delta)
    {
        transform.position += new Vector3(delta.x * _DragScale.x, delta.y * _DragScale.y, 0);
    }
}
