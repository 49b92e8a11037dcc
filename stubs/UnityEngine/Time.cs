// Stand-in for UnityEngine.Time (Unity is not here): game time in fixed frames of 1/60 s, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now; // kept in double so that long runs do not drift

        /// <summary>Game time at the start of this frame, in seconds.</summary>
        public static float time
        {
            get { return (float)now; }
        }

        /// <summary>This frame's game time: 1/60 s times timeScale.</summary>
        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime
        {
            get { return Engine.FixedStep; }
        }

        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            now += delta;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }
}
