// Stand-in for UnityEngine.SceneManagement: scenes hold nothing; loading swaps the active scene at the end of a Host.Frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) => this.name = name;
    }

    public static class SceneManager
    {
        static Scene active = new Scene("");
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly List<AsyncOperation> unloads = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
        /// <summary>
        /// Any name is accepted here, while Unity logs an error and returns null for a scene that
        /// is not in the build.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            loads.Add((sceneName, mode, op));
            return op;
        }
        /// <summary>
        /// Unloading destroys nothing here; the operation just finishes at the next EndOfFrame,
        /// while Unity destroys the scene's objects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            unloads.Add(op);
            return op;
        }

        /// <summary>Finishes the loads asked for (a held one stops at progress 0.9): a single load destroys every root object not kept by DontDestroyOnLoad.</summary>
        internal static void EndOfFrame()
        {
            foreach (var load in loads.ToArray())
            {
                if (!load.op.allowSceneActivation) { load.op.progress = 0.9f; continue; }
                loads.Remove(load);
                var scene = new Scene(load.name);
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (var go in Host.objects.ToArray())
                        if (go.transform.parent == null && !go.keepOnLoad) Host.DestroyNow(go);
                    active = scene;
                }
                load.op.Finish();
                sceneLoaded?.Invoke(scene, load.mode);
            }
            foreach (var op in unloads) op.Finish();
            unloads.Clear();
        }

        internal static void Reset()
        {
            active = new Scene("");
            loads.Clear();
            unloads.Clear();
            sceneLoaded = null;
        }
    }
}
