// Stand-in for the Unity engine's Time: a simulated clock advanced by Headless.RunFrame.
namespace UnityEngine
{
    /// <summary>
    /// Returns the simulated unscaled clock here, unlike Unity, where it reads the real clock.
    /// </summary>
    public static class Time
    {
        internal static double t, ut, ft, levelLoad;
        internal static float dt, udt;
        internal static bool inFixed;
        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime => udt;
        public static float realtimeSinceStartup => (float)ut;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => (float)ft;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => (float)((inFixed ? ft : t) - levelLoad);
        public static int frameCount { get; internal set; }
    }
}
