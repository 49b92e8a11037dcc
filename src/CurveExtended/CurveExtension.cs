/*
 * Recomputes the tangents of an AnimationCurve key from each side's stored tangent mode. A linear
 * side gets the slope to the neighbouring key. If either side is smooth, Unity's SmoothTangents is
 * applied. UpdateAllLinearTangents runs every index through UpdateTangentsFromMode.
 */
using UnityEngine;

namespace CurveExtended
{
	public static class CurveExtension
	{
		public static void UpdateAllLinearTangents(this AnimationCurve curve)
		{
			for (int i = 0; i < curve.keys.Length; i++)
			{
				UpdateTangentsFromMode(curve, i);
			}
		}

		public static void UpdateTangentsFromMode(AnimationCurve curve, int index)
		{
			if (index < 0 || index >= curve.length)
				return;
			Keyframe key = curve[index];
			if (KeyframeUtil.GetKeyTangentMode(key, 0) == TangentMode.Linear && index >= 1)
			{
				key.inTangent = CalculateLinearTangent(curve, index, index - 1);
				curve.MoveKey(index, key);
			}
			// key still holds the inTangent written above, so this second MoveKey stores both
			// sides together; the first or last key skips the side that has no neighbour.
			if (KeyframeUtil.GetKeyTangentMode(key, 1) == TangentMode.Linear && index + 1 < curve.length)
			{
				key.outTangent = CalculateLinearTangent(curve, index, index + 1);
				curve.MoveKey(index, key);
			}
			if (KeyframeUtil.GetKeyTangentMode(key, 0) != TangentMode.Smooth && KeyframeUtil.GetKeyTangentMode(key, 1) != TangentMode.Smooth)
				return;
			curve.SmoothTangents(index, 0.0f);
		}

		private static float CalculateLinearTangent(AnimationCurve curve, int index, int toIndex)
		{
			// Slope between the two keys; for this key at time 1, value 2 and a neighbour at time
			// 0, value 0, the result is (2-0)/(1-0) = 2.
			return (curve[index].value - curve[toIndex].value) / (curve[index].time - curve[toIndex].time);
		}
	}
}
