// Stand-in for Unity's sample-asset CrossPlatformInputManager (Standard Assets are not here): hands on to UnityEngine.Input.
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }
    }
}
