// Stand-in for the community KeyframeUtil script: reads a keyframe's left or right tangent mode.
using UnityEngine;

namespace CurveExtended
{
    public enum TangentMode
    {
        Editable = 0,
        Smooth = 1,
        Linear = 2,
        Stepped = 3
    }

    public static class KeyframeUtil
    {
        /// <summary>
        /// leftRight 0 reads the left (in) side, 1 the right (out) side. Keyframe.tangentMode holds
        /// bit 0 = broken, bits 1-2 = left mode, bits 3-4 = right mode.
        /// </summary>
        public static TangentMode GetKeyTangentMode(Keyframe key, int leftRight)
        {
            int shift = leftRight == 0 ? 1 : 3;
            return (TangentMode)((key.tangentMode >> shift) & 3);
        }
    }
}
