// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not here): the owner object, the
// GetComponent* shortcuts, legacy renderer/rigidbody/audio getters, enabled, StartCoroutine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        // Bookkeeping: owner; Awake sent, Start sent, OnEnable sent (and not yet OnDisable); being destroyed.
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, started, enabledSent, dying;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        /// <summary>Whether this component wants messages (a Behaviour's enabled; always for others).</summary>
        internal virtual bool IsOn
        {
            get { return true; }
        }

        internal override void Fresh()
        {
            base.Fresh();
            owner = null;
            awoken = started = enabledSent = dying = false;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        /// <summary>Setting it on a running object sends OnEnable / OnDisable at once.</summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                lock (Engine.Gate)
                {
                    if (m_enabled == value)
                        return;
                    m_enabled = value;
                    if (owner != null)
                        Engine.Sync(this);
                }
            }
        }

        internal override bool IsOn
        {
            get { return m_enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }
}
