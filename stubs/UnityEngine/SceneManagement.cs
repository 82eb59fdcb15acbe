// Stand-in for the Unity engine's SceneManager: loads by build index; a load destroys every root not kept by DontDestroyOnLoad (scenes hold nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Built from the build index in this stub; Unity gives the name of the scene asset.
        /// </summary>
        public string name => "Scene" + buildIndex;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Action<int> SceneBuilder;
        static int active;
        static List<(int index, AsyncOperation op, int frame)> pending = new List<(int, AsyncOperation, int)>();

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex) =>
            pending.Add((sceneBuildIndex, new AsyncOperation { progress = 0.9f }, Time.frameCount));
        /// <summary>
        /// The mode is ignored and every load acts as Single, while Unity's Additive mode keeps the
        /// scenes already loaded.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneBuildIndex, op, Time.frameCount));
            return op;
        }

        internal static void Tick()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.frame >= Time.frameCount) continue;
                if (p.op.progress < 0.9f) { p.op.progress = 0.9f; continue; }
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.index);
                p.op.progress = 1f;
                p.op.isDone = true;
            }
        }

        static void Load(int index)
        {
            foreach (var g in Headless.objects.ToArray())
                if (!g.destroyed && g.tr.parentTr == null && !g.dontDestroy) Headless.DestroyNow(g);
            active = index;
            Time.levelLoad = Time.t;
            SceneBuilder?.Invoke(index);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void ResetState() { active = 0; pending.Clear(); }
    }
}
