// Stand-in only (the engine's player loop): what the example and the tests call to play the
// engine's part. It keeps the objects, runs frames (Starts, Updates, coroutine steps, OnGUI, end of
// frame, destroys), advances Time, loads the scenes the host registered, and holds the folders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> PendingStarts = new List<Behaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> Destroys = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> TimedDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
        internal static readonly List<string> PendingScenes = new List<string>();

        /// <summary>Where Resources.Load reads its text assets (src/Resources).</summary>
        public static string ResourcesFolder;

        /// <summary>The StreamingAssets folder that WWW reads for the app's archive (src/StreamingAssets beside Resources).</summary>
        public static string StreamingAssetsFolder;

        internal static bool InFrame { get; private set; }

        /// <summary>Sets the folders the engine gives the game: data, persistent data (PlayerPrefs), cache, and StreamingAssets beside the resources.</summary>
        public static void SetFolders(string resourcesFolder, string dataFolder)
        {
            ResourcesFolder = resourcesFolder;
            StreamingAssetsFolder = Path.Combine(Path.GetDirectoryName(resourcesFolder), "StreamingAssets");
            Application.dataPath = dataFolder;
            Application.persistentDataPath = Path.Combine(dataFolder, "persistent");
            Application.temporaryCachePath = Path.Combine(dataFolder, "cache");
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            PlayerPrefs.Load();
        }

        /// <summary>Registers what a scene holds: the builder creates its root objects.</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            Scenes[sceneName] = build;
        }

        /// <summary>Registers a prefab that Resources.Load returns for its path. A prefab is an asset,
        /// not part of any scene: it gets no frames, FindObjectOfType doesn't see it and scene loads
        /// keep it.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            Prefabs[path] = prefab;
            foreach (var part in prefab.GetComponentsInChildren<Transform>(true))
                Objects.Remove(part.gameObject);
        }

        /// <summary>Registers an asset other than a prefab (an animator controller, say) that
        /// Resources.Load returns for its path.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            Prefabs[path] = asset;
        }

        /// <summary>Drops every object and coroutine and resets the clock (between tests).</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList())
                go.DestroyNow();
            Objects.Clear();
            PendingStarts.Clear();
            Coroutines.Clear();
            Destroys.Clear();
            TimedDestroys.Clear();
            Scenes.Clear();
            Prefabs.Clear();
            PendingScenes.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Input.acceleration = Vector3.zero;
            Gizmos.Reset();
            GL.Reset();
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void RunFrame(float deltaTime = 1f / 30f)
        {
            InFrame = true;
            try
            {
                Time.deltaTime = deltaTime;
                Time.time += deltaTime;
                while (PendingStarts.Count > 0)
                {
                    var starting = PendingStarts.ToList();
                    PendingStarts.Clear();
                    foreach (var b in starting.Where(b => b && !b._started && b.isActiveAndEnabled))
                    {
                        b._started = true;
                        var routine = b.Send("Start") as IEnumerator;
                        if (routine != null)
                            ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
                SendAll("Update");
                foreach (var c in Coroutines.ToList())
                    c.Step(false);
                SendAll("LateUpdate");
                GUIHost.BeginFrame();
                SendAll("OnGUI");
                GUIHost.EndFrame();
                foreach (var c in Coroutines.ToList())
                    c.Step(true);
                Coroutines.RemoveAll(c => c.Done);
            }
            finally
            {
                InFrame = false;
            }
            Destroys.AddRange(TimedDestroys.Where(d => Time.time >= d.Value).Select(d => d.Key));
            TimedDestroys.RemoveAll(d => Time.time >= d.Value);
            foreach (var o in Destroys.ToList())
                o.DestroyNow();
            Destroys.Clear();
            var scenes = PendingScenes.ToList();
            PendingScenes.Clear();
            foreach (var scene in scenes)
                SceneManagement.SceneManager.LoadScene(scene);
        }

        /// <summary>Runs frames until seconds have passed.</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 30f)
        {
            for (float end = Time.time + seconds; Time.time < end - 1e-4f;)
                RunFrame(deltaTime);
        }

        private static void SendAll(string message)
        {
            foreach (var b in Objects.ToList().SelectMany(go => go._components.OfType<Behaviour>().ToList()))
                if (b && b._started && b.isActiveAndEnabled)
                    b.Send(message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void QueueDestroy(Object obj)
        {
            Destroys.Add(obj);
        }

        internal static void QueueDestroy(Object obj, float at)
        {
            TimedDestroys.Add(new KeyValuePair<Object, float>(obj, at));
        }
    }
}
