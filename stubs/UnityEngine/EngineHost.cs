// Stand-in for the Unity player loop: the host program (the example, the tests) registers scenes
// and prefabs built in code, runs frames, releases keys, sends the app to the background and sets
// the network state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool buildingAsset;

        public static float FrameTime = 0.1f;
        public static bool QuitRequested;

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Resources.prefabs[path] = build;
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.pending.Add(key);
        }

        public static void SetReachability(NetworkReachability reachability)
        {
            Application.internetReachability = reachability;
        }

        /// <summary>
        /// Sends OnApplicationPause to every live behaviour.
        /// </summary>
        public static void SetPaused(bool paused)
        {
            foreach (var mb in Live()) mb.Send("OnApplicationPause", paused);
        }

        /// <summary>
        /// Every scene object, active or not, with this name (prefab assets left out).
        /// </summary>
        public static GameObject FindAny(string name)
        {
            return SceneObjects().FirstOrDefault(g => g.name == name);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.asset && !g.destroyed).ToArray();
        }

        static MonoBehaviour[] Live()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(mb => mb.enabled && mb.awoken).ToArray();
        }

        static void Call(string message)
        {
            foreach (var mb in Live())
            {
                // Behaviours created during this frame get their Start first, in the next frame.
                if (mb && mb.isActiveAndEnabled && mb.started) mb.Send(message);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameCount++;
            Input.released.UnionWith(Input.pending);
            Input.pending.Clear();
            SceneManager.LoadPending();
            foreach (var mb in Live().Where(m => !m.started))
            {
                mb.started = true;
                if (mb.Send("Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            Physics.Simulate(Time.deltaTime);
            Call("FixedUpdate");
            Call("Update");
            foreach (var c in Live().SelectMany(mb => mb.coroutines).ToArray()) c.Step(false);
            Call("LateUpdate");
            foreach (var c in Live().SelectMany(mb => mb.coroutines).ToArray()) c.Step(true);
            Input.released.Clear();
        }
    }
}
