/*
 * Relays the 2D trigger and collision messages that Unity sends to this object into public
 * delegate fields, and passes the receiving object along so one handler can serve many objects.
 * Get returns the relay already on the object or adds one, so repeated calls share one component
 * and its handlers. There is no field for collision stay.
 */
using UnityEngine;

/// <summary>
/// Passes an object's trigger and collision messages on to whoever listens, with the object that
/// got them.
/// </summary>
public class Collider2DEvent : MonoBehaviour
{
    public delegate void TriggerDelegate(GameObject go, Collider2D other);
    public delegate void CollisionDelegate(GameObject go, Collision2D other);

    /// <summary>
    /// These are plain delegate fields: assigning with = replaces any handler set earlier, while +=
    /// chains another one.
    /// </summary>
    public TriggerDelegate Event_TriggerEnter2D;
    public TriggerDelegate Event_TriggerStay2D;
    public TriggerDelegate Event_TriggerExit2D;
    public CollisionDelegate Event_ColliderEnter2D;
    public CollisionDelegate Event_ColliderExit2D;

    static public Collider2DEvent Get(GameObject go)
    {
        Collider2DEvent comp = go.GetComponent<Collider2DEvent>();
        if (comp == null)
            comp = go.AddComponent<Collider2DEvent>();
        return comp;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // With no handler set the message is dropped. This check keeps the invoke from throwing on
        // a null delegate.
        if (Event_TriggerEnter2D != null)
            Event_TriggerEnter2D(gameObject, other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (Event_TriggerStay2D != null)
            Event_TriggerStay2D(gameObject, other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (Event_TriggerExit2D != null)
            Event_TriggerExit2D(gameObject, other);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (Event_ColliderEnter2D != null)
            Event_ColliderEnter2D(gameObject, other);
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (Event_ColliderExit2D != null)
            Event_ColliderExit2D(gameObject, other);
    }
}
