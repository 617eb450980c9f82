// Stand-in for Unity's built-in components and assets: Rigidbody2D (velocity moves the body;
// forces and torque change velocity; no gravity, drag or collisions), colliders, joints and
// materials (fields only), renderers, ParticleSystem, Animator, AudioSource, Camera and the assets
// they hold. They keep the state the scripts set so a host or test can read it; a burst or a sound
// that does not loop ends by itself, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        public float angularVelocity;
        public float mass = 1;
        public float inertia = 1;
        public float gravityScale = 1;
        public bool isKinematic;
        public bool fixedAngle;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector2 centerOfMass;
        [SerializeField] Vector2 m_Force;
        [SerializeField] float m_Torque;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) { if (!isKinematic) m_Velocity += force / mass; }
            else m_Force += force;
        }
        public void AddTorque(float torque) => m_Torque += torque;
        public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * (Vector3)force, mode);
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 arm = position - (Vector2)transform.TransformPoint(centerOfMass);
            AddTorque(arm.x * force.y - arm.y * force.x);
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                m_Velocity += m_Force / mass * dt;
                if (!fixedAngle) angularVelocity += m_Torque / inertia * dt * Mathf.Rad2Deg;
            }
            m_Force = Vector2.zero;
            m_Torque = 0;
            transform.position += (Vector3)(m_Velocity * dt);
            if (!fixedAngle && angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    /// <summary>What a collision message carries; the host fills it in.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider == null ? null : collider.gameObject;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }
    public class Joint2D : Behaviour { public Rigidbody2D connectedBody; }
    public class HingeJoint2D : Joint2D { public bool useMotor; public JointMotor2D motor; }

    public class Sprite : Object { }
    public class Mesh : Object { }
    public class MeshFilter : Component { }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class LineRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
        public float startLifetime = 5;
        public float gravityModifier;
        public Color startColor = Color.white;
        public bool loop = true;
        public float duration = 5;
        [SerializeField] bool m_Playing;
        [SerializeField] double m_PlayedAt;
        /// <summary>A system that does not loop stops once its duration and its particles' lifetime have passed.</summary>
        public bool isPlaying => m_Playing && (loop || World.time < m_PlayedAt + duration + startLifetime - 1e-4);
        public bool isStopped => !isPlaying;
        public void Play()
        {
            if (isPlaying) return;
            m_Playing = true;
            m_PlayedAt = World.time;
        }
        public void Stop() { m_Playing = false; }
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimationClip this[string name]
        {
            get { return overrides.TryGetValue(name, out AnimationClip c) ? c : null; }
            set { overrides[name] = value; }
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        [SerializeField] List<string> m_TrueBools = new List<string>();
        /// <summary>Stand-in only: the triggers set and the states played, in order.</summary>
        public List<string> triggers = new List<string>();
        public string playing;

        /// <summary>
        /// Any name is accepted and remembered here. Unity's Animator sets only parameters that its
        /// controller defines, so there a bool never defined reads back false.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            m_TrueBools.Remove(name);
            if (value) m_TrueBools.Add(name);
        }
        public bool GetBool(string name) => m_TrueBools.Contains(name);
        public void SetTrigger(string name) => triggers.Add(name);
        public void Play(string stateName) { playing = stateName; }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; a blank placeholder clip lasts 1 s.</summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        [SerializeField] bool m_Playing;
        [SerializeField] double m_PlayedAt;
        /// <summary>A source that does not loop stops once its clip has played through at its pitch.</summary>
        public bool isPlaying => m_Playing && (loop || World.time < m_PlayedAt + (clip == null ? 0 : clip.length) / Math.Abs(pitch) - 1e-4);
        public void Play()
        {
            m_Playing = true;
            m_PlayedAt = World.time;
        }
        public void Stop() { m_Playing = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>A plain perspective view along +z from the camera's position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float scale = Screen.height / 2f / (Math.Abs(d.z) < 1e-4f ? 1e-4f : d.z) / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(Screen.width / 2f + d.x * scale, Screen.height / 2f + d.y * scale, d.z);
        }
    }
}
