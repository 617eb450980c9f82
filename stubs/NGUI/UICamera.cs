// Stand-in for NGUI's UICamera: the host sets currentObject to the touched object before it sends
// OnClick, OnPress or OnDrag.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject currentObject;
}
