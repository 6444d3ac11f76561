// Stand-in for UnityEngine.SceneManagement: scenes that the host registers by name and build
// index, built by code; single and additive loads, merging and the active scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal bool isLoaded;
    }

    public class AsyncOperation
    {
        internal SceneData scene;
        public float progress;
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Additive exists. There is no Single value as in Unity, so a single load goes through
    /// LoadScene.
    /// </summary>
    public enum LoadSceneMode { Additive }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data == null ? null : data.name; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public bool IsValid() { return data != null; }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> registry = new List<KeyValuePair<string, Action>>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static SceneData active;
        static int pending = -1;
        internal static SceneData building;
        internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };

        internal static SceneData BuildingOrActive { get { return Engine.prefabMode ? null : building ?? active; } }

        /// <summary>Host: adds a scene to the build list; its index is the order of registration.</summary>
        public static void Register(string name, Action build) { registry.Add(new KeyValuePair<string, Action>(name, build)); }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static void SetActiveScene(Scene scene) { active = scene.data; }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.LastOrDefault(s => s.name == name)); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(loaded.LastOrDefault(s => s.buildIndex == index)); }

        static int IndexOf(string name)
        {
            int index = registry.FindIndex(r => r.Key == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build list.");
            return index;
        }

        public static void LoadScene(string name) { LoadScene(IndexOf(name)); }

        /// <summary>As in the engine, a single load takes place at the end of the frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= registry.Count) throw new ArgumentException("No scene at build index " + buildIndex);
            pending = buildIndex;
            if (!Engine.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            foreach (GameObject go in Engine.gameObjects.ToArray())
                if (go.transform.parent == null && loaded.Contains(go.ownScene)) Engine.Destroy(go);
            loaded.Clear();
            operations.Clear();
            active = New(index);
            Build(active);
        }

        static SceneData New(int index)
        {
            var data = new SceneData { name = registry[index].Key, buildIndex = index };
            loaded.Add(data);
            return data;
        }

        static void Build(SceneData data)
        {
            Console.WriteLine("[scene] " + data.name + " loaded");
            building = data;
            try { registry[data.buildIndex].Value(); }
            finally { building = null; }
            data.isLoaded = true;
            foreach (Component c in Engine.components.Where(c => c.gameObject.scene.data == data).ToList())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Engine.Awaken(c);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(name), mode); }

        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation { scene = New(buildIndex) };
            operations.Add(op);
            return op;
        }

        internal static void StepAsync()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                // Progress rises by a fixed 0.3 per step, so a load finishes on the third step at
                // the earliest (0.3, 0.6, 0.9). Unity's progress follows the actual loading.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    operations.Remove(op);
                    Build(op.scene);
                    op.progress = 1f;
                }
            }
        }

        public static void MergeScenes(Scene source, Scene destination)
        {
            foreach (GameObject go in Engine.gameObjects)
                if (go.ownScene == source.data) go.ownScene = destination.data;
            loaded.Remove(source.data);
            if (active == source.data) active = destination.data;
        }

        internal static void Reset()
        {
            loaded.Clear();
            operations.Clear();
            active = null;
            pending = -1;
        }
    }
}
