// Stand-in for the Unity engine's player loop, scene loading and Instantiate (Unity engine): the
// host registers scenes and steps frames; messages such as Awake and Update are found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> assets = new List<Object>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly LoopContext context = new LoopContext();
        private static bool building;
        private static int pendingScene = -1;
        private static float fixedTime;

        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static string ActiveSceneName { get; private set; } = "";

        public static IReadOnlyList<GameObject> SceneRoots
        {
            get { return roots.ToArray(); }
        }

        public static IReadOnlyList<Object> Assets
        {
            get { return assets; }
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        internal static int SceneIndex(string name)
        {
            return scenes.First(s => s.Value.name == name).Key;
        }

        internal static string SceneName(int buildIndex)
        {
            return scenes[buildIndex].name;
        }

        public static void MarkPrefab(GameObject root)
        {
            RemoveRoot(root);
            root.isAsset = true;
            RegisterAsset(root);
        }

        public static void RegisterAsset(Object asset)
        {
            if (!assets.Contains(asset))
            {
                assets.Add(asset);
            }
        }

        public static bool IsAsset(Object o)
        {
            if (o is Component component)
            {
                o = component.gameObject;
            }
            if (o is GameObject go)
            {
                return go.transform.root.gameObject.isAsset;
            }
            return assets.Contains(o);
        }

        public static GameObject PrefabOf(GameObject instance)
        {
            return instance.prefabSource;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.sceneRoot)
            {
                go.sceneRoot = true;
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            go.sceneRoot = false;
            roots.Remove(go);
        }

        internal static bool IsRoot(GameObject go)
        {
            return go.sceneRoot;
        }

        // Components on the scene's objects, depth first; inactive subtrees only when asked.
        public static IEnumerable<T> AllComponents<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, found, includeInactive);
            }
            return found;
        }

        public static IEnumerable<T> ActiveComponents<T>()
        {
            return AllComponents<T>(false);
        }

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf))
            {
                return;
            }
            foreach (Component component in go.components)
            {
                if (component is T match && !component.destroyed)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, found, includeInactive);
            }
        }

        private static MethodInfo FindMessage(Type type, string method)
        {
            if (!messages.TryGetValue((type, method), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(InstanceFields).FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
                }
                messages[(type, method)] = found;
            }
            return found;
        }

        public static void Send(Component target, string method, object arg = null)
        {
            MethodInfo info = FindMessage(target.GetType(), method);
            if (info == null || target.destroyed)
            {
                return;
            }
            try
            {
                info.Invoke(target, info.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException;
                string where = inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + target.GetType().Name + "." + method + " " + where + ")");
            }
        }

        public static void SendToObject(GameObject go, string method, object arg = null)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(behaviour, method, arg);
            }
        }

        // Awake for every behaviour of the hierarchy that is active in it and not yet woken.
        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            WakeTree(go);
        }

        /// <summary>
        /// Only Awake is sent here; Unity follows each Awake with OnEnable on enabled behaviours.
        /// </summary>
        private static void WakeTree(GameObject go)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                WakeTree(child.gameObject);
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, is returned itself, whereas Unity's Instantiate returns a copy of
            // it.
            if (source == null)
            {
                return original;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.prefabSource = source.isAsset ? source : null;
            if (parent != null)
            {
                copy.transform.AttachClone(parent);
            }
            else
            {
                AddRoot(copy);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            Wake(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false, source.transform.GetType());
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component twin = (Component)Activator.CreateInstance(component.GetType());
                twin.owner = copy;
                copy.components.Add(twin);
                map[component] = twin;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.AttachClone(copy.transform);
            }
            return copy;
        }

        // Serialized fields as the engine copies them: every field of engine types but the
        // [NonSerialized] ones, public or [SerializeField] fields of game types.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == engineAssembly;
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (field.IsNotSerialized || field.IsInitOnly)
                    {
                        continue;
                    }
                    // Unlike Unity, a game field's type need not carry [Serializable]: CloneValue
                    // deep-copies any plain class object and keeps a null reference null, where
                    // Unity would store a fresh instance.
                    if (!engineType && (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !IsSerializable(field.FieldType)))
                    {
                        continue;
                    }
                    field.SetValue(to, CloneValue(field.GetValue(from), map));
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            return !typeof(Delegate).IsAssignableFrom(type) && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) && !type.IsInterface;
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                case Delegate _:
                case Type _:
                    return value;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CloneValue(item, map));
                    }
                    return listCopy;
                case IDictionary dictionary:
                    IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        dictionaryCopy[entry.Key] = CloneValue(entry.Value, map);
                    }
                    return dictionaryCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == engineAssembly))
            {
                return value;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    field.SetValue(copy, CloneValue(field.GetValue(value), map));
                }
            }
            return copy;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target != null)
            {
                destroys.Add((target, Time.time + delay));
            }
        }

        private static void ProcessDestroys(bool all)
        {
            foreach ((Object target, float due) entry in destroys.ToArray())
            {
                if (all || entry.due <= Time.time + 1e-5f)
                {
                    destroys.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
        }

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyTree(go);
                go.transform.Detach();
                RemoveRoot(go);
            }
            else if (target is Component component && !(component is Transform))
            {
                // Here and in DestroyTree only OnDestroy is sent; Unity sends OnDisable before it
                // to enabled behaviours on active objects.
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                // Destroying a Transform lands here and only marks it destroyed; Unity refuses to
                // destroy a Transform and logs an error instead.
                target.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            go.destroyed = true;
        }

        internal static void StartRoutine(Coroutine coroutine)
        {
            coroutine.startFrame = FrameCount;
            routines.Add(coroutine);
            Advance(coroutine);
        }

        internal static void StopRoutines(Object owner)
        {
            foreach (Coroutine coroutine in routines)
            {
                if (coroutine.owner == owner || (owner is GameObject go && coroutine.owner.transform.IsChildOf(go.transform)))
                {
                    coroutine.done = true;
                }
            }
        }

        private static bool IsChildOf(this Transform child, Transform ancestor)
        {
            for (Transform t = child; t != null; t = t.parent)
            {
                if (t == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        // Runs a coroutine up to its next yield.
        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done && coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + coroutine.owner.GetType().Name + ")");
                    coroutine.done = true;
                    return;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                // Any other yielded value, null included, resumes when the timers of a later frame
                // run; Unity gives yields such as WaitForFixedUpdate or WaitForEndOfFrame their
                // own timing.
                coroutine.resumeAt = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
                return;
            }
            coroutine.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        private static void RunTimers(int frame)
        {
            foreach (Coroutine coroutine in routines.ToArray())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
                else if (!coroutine.done && coroutine.resumeAt <= Time.time + 1e-5f && coroutine.startFrame < frame)
                {
                    Advance(coroutine);
                }
            }
            routines.RemoveAll(c => c.done);
            foreach ((MonoBehaviour owner, string method, float due) entry in invokes.ToArray())
            {
                if (entry.owner == null)
                {
                    invokes.Remove(entry);
                }
                else if (entry.due <= Time.time + 1e-5f)
                {
                    invokes.Remove(entry);
                    Send(entry.owner, entry.method);
                }
            }
        }

        private static void Broadcast(string method, Func<MonoBehaviour, bool> filter = null)
        {
            foreach (MonoBehaviour behaviour in ActiveComponents<MonoBehaviour>())
            {
                if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy && (filter == null || filter(behaviour)))
                {
                    Send(behaviour, method);
                }
            }
        }

        public static void Frame(float seconds = 1f / 60f)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            FrameCount++;
            Time.Advance(seconds);
            Input.BeginFrame();
            fixedTime += Time.deltaTime;
            // Unlike Unity, which limits catch-up with Time.maximumDeltaTime, this loop has no
            // cap, so a long frame runs every fixed step it owes. Behaviours not yet started are
            // skipped, so an object gets no FixedUpdate in its first frame, though Unity runs
            // Start before the first FixedUpdate.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate", b => b.started);
                Physics.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            Broadcast("Start", b =>
            {
                bool first = !b.started;
                b.started = true;
                return first;
            });
            // This loop never sends LateUpdate, though Unity calls it every frame after Update.
            Broadcast("Update", b => b.started);
            context.Drain();
            RunTimers(FrameCount);
            context.Drain();
            NavMeshAgent.StepAll(Time.deltaTime);
            AudioSource.StepAll(Time.deltaTime);
            Animator.StepAll(Time.deltaTime);
            // OnGUI is sent once a frame here; Unity can call it several times a frame, once per
            // GUI event.
            Broadcast("OnGUI", b => b.started);
            ProcessDestroys(false);
            Debug.EndFrame();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
        }

        internal static void RequestScene(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        public static void LoadScene(int buildIndex)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Unload();
            ActiveSceneIndex = buildIndex;
            ActiveSceneName = scenes[buildIndex].name;
            building = true;
            try
            {
                scenes[buildIndex].build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                Wake(root);
            }
        }

        private static void Unload()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            assets.Clear();
            NavMesh.ClearAreas();
        }

        public static void Reset()
        {
            Unload();
            scenes.Clear();
            pendingScene = -1;
            fixedTime = 0;
            FrameCount = 0;
            QuitRequested = false;
            ActiveSceneIndex = -1;
            Time.Reset();
            HostInput.Reset();
            Screen.SetResolution(1920, 1080, true);
            QualitySettings.SetQualityLevel(2);
        }

        // Continuations of awaits in game code run on the loop's thread, drained each frame.
        private sealed class LoopContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((d, state));
                }
            }

            public void Drain()
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) next;
                    lock (queue)
                    {
                        if (queue.Count == 0)
                        {
                            return;
                        }
                        next = queue.Dequeue();
                    }
                    next.callback(next.state);
                }
            }
        }
    }
}
