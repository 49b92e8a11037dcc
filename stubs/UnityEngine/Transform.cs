// Stand-in for UnityEngine's Transform and RectTransform (Unity is not here): local and world position and
// rotation (scale is not modelled), parent and children, LookAt, RotateAround; a RectTransform adds sizeDelta.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
            set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// In Unity up, forward and right can also be set to turn the transform; here all three are
        /// read-only.
        /// </summary>
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        /// <summary>Setting it keeps the world position, as SetParent(p) does.</summary>
        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            lock (Engine.Gate)
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentT != null)
                    parentT.children.Remove(this);
                parentT = parent;
                if (parent != null)
                    parent.children.Add(this);
                if (worldPositionStays)
                {
                    position = p;
                    rotation = r;
                }
                Engine.SyncTree(gameObject);
            }
        }

        /// <summary>The child transforms (a snapshot, so children may be destroyed while enumerating).</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Unity's LookAt also takes a Transform target and lets worldUp default to Vector3.up;
        /// only this two-argument form exists in this stub.
        /// </summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Puts another transform (a RectTransform) in this one's place in the hierarchy.</summary>
        internal void ReplaceWith(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.parentT = parentT;
            if (parentT != null)
                parentT.children[parentT.children.IndexOf(this)] = t;
            t.children = children;
            foreach (Transform child in children)
                child.parentT = t;
            destroyed = true;
        }

        internal override void Fresh()
        {
            base.Fresh();
            parentT = null;
            children = new List<Transform>();
        }
    }

    /// <summary>A UI object's transform: go.AddComponent&lt;RectTransform&gt;() replaces its Transform.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
