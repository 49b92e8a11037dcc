// Stand-in for UnityEngine's AnimationCurve and Keyframe (Unity is not here): keys sorted by time,
// MoveKey and SmoothTangents as Unity does them (no evaluation: nothing here plays curves).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this()
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        /// Unity 4's editor tangent bits: bit 0 broken, bits 1-2 left mode, bits 3-4 right mode
        /// (Editable 0, Smooth 1, Linear 2, Stepped 3).
        public int tangentMode { get; set; }
    }

    public sealed class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            foreach (Keyframe key in keys)
            {
                Insert(key);
            }
        }

        /// A copy, as in Unity.
        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
        }

        public Keyframe this[int index]
        {
            get { return _keys[index]; }
        }

        public int length
        {
            get { return _keys.Count; }
        }

        /// Replaces the key at index; a key landing on another key's time keeps the old time. Returns its new index.
        public int MoveKey(int index, Keyframe key)
        {
            float oldTime = _keys[index].time;
            _keys.RemoveAt(index);
            if (_keys.Exists(k => k.time == key.time))
            {
                key.time = oldTime;
            }
            return Insert(key);
        }

        /// Sets both tangents of the key to the slope towards its neighbours: the one neighbour at the ends,
        /// else the two slopes blended by weight (0 = their mean), as Unity's RecalculateSplineSlope.
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= _keys.Count || _keys.Count < 2)
            {
                return;
            }
            float m;
            if (index == 0)
            {
                m = Slope(0, 1);
            }
            else if (index == _keys.Count - 1)
            {
                m = Slope(index - 1, index);
            }
            else
            {
                m = (1f + weight) * 0.5f * Slope(index - 1, index) + (1f - weight) * 0.5f * Slope(index, index + 1);
            }
            Keyframe key = _keys[index];
            key.inTangent = m;
            key.outTangent = m;
            _keys[index] = key;
        }

        private float Slope(int from, int to)
        {
            float dx = _keys[to].time - _keys[from].time;
            return Mathf.Abs(dx) > 0.00001f ? (_keys[to].value - _keys[from].value) / dx : 0f;
        }

        private int Insert(Keyframe key)
        {
            int i = 0;
            while (i < _keys.Count && _keys[i].time <= key.time)
            {
                i++;
            }
            _keys.Insert(i, key);
            return i;
        }
    }
}
