// Stand-in for the Unity engine: the player loop that the host drives (scenes, frames, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Touch[] touches = new Touch[0];
        internal static bool dirty;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>
        /// Call knows only these five messages, so it never sends OnDisable, OnDestroy or
        /// FixedUpdate, which Unity does send.
        /// </summary>
        static readonly string[] messageNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate" };
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static string pendingScene;
        static AsyncOperation loading;
        static bool building;
        static int frame;
        internal static float time;

        // Where OpenURL prints.
        public static TextWriter output = Console.Out;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void SetTouches(params Touch[] frameTouches) => touches = frameTouches;

        // The root objects of the loaded scene and of the kept ones, in order.
        public static GameObject[] Roots => roots.ToArray();

        // Starts afresh: every object goes, kept ones too, and the scene is built.
        public static void Boot(string scene)
        {
            foreach (GameObject go in roots) MarkDestroyed(go);
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            loading = null;
            Load(scene);
            DestroyQueued();
        }

        public static void Frame(float deltaTime)
        {
            DestroyQueued(); // what the host's commands destroyed
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, 2);
                }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Call(b, 3);
            foreach (Coroutine co in coroutines.ToArray())
            {
                // A coroutine is dropped as soon as its behaviour is disabled. Unity keeps running
                // the coroutines of a disabled behaviour and stops them only when its object is
                // deactivated or destroyed.
                if (co.owner == null || !co.owner.isActiveAndEnabled) coroutines.Remove(co);
                else if (Ready(co) && !Step(co)) coroutines.Remove(co);
            }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Call(b, 4);
            if (loading != null)
            {
                if (loading.progress >= 0.9f)
                {
                    pendingScene = loading.sceneName;
                    loading.progress = 1f;
                    loading.isDone = true;
                    loading = null;
                }
                else loading.progress += 0.3f;
            }
            if (pendingScene != null) Load(pendingScene);
            DestroyQueued();
            touches = new Touch[0];
        }

        internal static void LoadScene(string name) => pendingScene = name;

        internal static AsyncOperation LoadSceneAsync(string name) => loading = new AsyncOperation { sceneName = name };

        static void Load(string name)
        {
            pendingScene = null;
            foreach (GameObject go in roots.ToArray())
                if (!go.kept)
                {
                    MarkDestroyed(go);
                    roots.Remove(go);
                }
            int first = roots.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in roots.GetRange(first, roots.Count - first)) Activate(go);
        }

        // Awake (once) and OnEnable for the behaviours that have just become active.
        internal static void Activate(GameObject root)
        {
            if (building || !root.activeInHierarchy) return;
            foreach (GameObject go in Walk(root, true))
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                    if (b.enabled && !b.live)
                    {
                        b.live = true;
                        if (!b.awoken)
                        {
                            b.awoken = true;
                            Call(b, 0);
                        }
                        Call(b, 1);
                    }
        }

        static void Call(MonoBehaviour b, int message)
        {
            if (b.messages == null)
            {
                b.messages = new Action[messageNames.Length];
                for (int i = 0; i < messageNames.Length; i++)
                {
                    MethodInfo m = b.GetType().GetMethod(messageNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                    if (m != null && m.ReturnType == typeof(void)) b.messages[i] = (Action)Delegate.CreateDelegate(typeof(Action), b, m);
                }
            }
            try { b.messages[message]?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds w: return time >= co.until;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, a nested Coroutine included, resumes on the next frame.
                // Unity instead waits for a yielded Coroutine to finish.
                default: return frame > co.frame;
            }
        }

        // Runs a coroutine to its next yield; false when it has ended.
        internal static bool Step(Coroutine co)
        {
            co.frame = frame;
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
            return true;
        }

        static List<MonoBehaviour> Behaviours()
        {
            if (dirty)
            {
                dirty = false;
                var list = new List<MonoBehaviour>();
                foreach (GameObject go in All(true))
                    list.AddRange(go.GetComponents<MonoBehaviour>());
                behaviours = list;
            }
            return behaviours;
        }

        internal static List<GameObject> All(bool activeOnly)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in roots.ToArray()) Add(go, activeOnly, list);
            return list;
        }

        // The object and its children depth-first.
        internal static List<GameObject> Walk(GameObject go, bool activeOnly)
        {
            var list = new List<GameObject>();
            if (!activeOnly || go.activeInHierarchy) Add(go, activeOnly, list);
            return list;
        }

        static void Add(GameObject go, bool activeOnly, List<GameObject> list)
        {
            if (activeOnly && !go.activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.transform.children) Add(child.gameObject, activeOnly, list);
        }

        static void DestroyQueued()
        {
            foreach (GameObject go in destroyQueue)
            {
                if (go.destroyed) continue;
                go.transform.SetParent(null, false);
                roots.Remove(go);
                MarkDestroyed(go);
            }
            destroyQueue.Clear();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            dirty = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
    }
}
