// Stand-in for Unity's player loop: the host side that the example and the tests use to act as the
// engine (frames, input, scenes, the inspector, focus, reset). Unity itself has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Routine> Routines = new List<Routine>();
        private static readonly List<Scheduled> Invokes = new List<Scheduled>();
        private static readonly List<(Object Target, double At)> Destroys = new List<(Object, double)>();
        private static readonly List<(string Name, Action Build)> Scenes = new List<(string, Action)>();
        private static readonly List<AsyncOperation> AsyncLoads = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

        private static List<MonoBehaviour> _awakeQueue;
        private static bool _inFrame;
        private static int _pendingScene = -1;
        private static int _frameCount;
        private static Collider _hovered;

        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static int Clicked = -1;
        internal static double Now;
        internal static float DeltaTime = 1f / 60f;
        internal static int ActiveScene = -1;

        /// <summary>Every FMOD event instance created, in order, so a run can read what played where.</summary>
        public static readonly List<FMOD.Studio.EventInstance> Sounds = new List<FMOD.Studio.EventInstance>();

        /// <summary>Exceptions thrown by the game's callbacks; logged and passed over, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static Vector3[] GizmoLines { get; internal set; }
        public static bool IsPlaying { get; set; } = true;
        public static bool QuitRequested { get; internal set; }
        public static Vector3 Mouse { get; set; }

        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public object Wait;
            public double ResumeAt;
            public int Frame;
        }

        private sealed class Scheduled
        {
            public MonoBehaviour Owner;
            public string Method;
            public double At;
            public float Repeat;
        }

        // ---- the frame ----

        /// <summary>One frame in Unity's order.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            DeltaTime = deltaTime;
            _inFrame = true;
            List<MonoBehaviour> unstarted;
            while ((unstarted = Behaviours().Where(b => b._awoken && !b._started && b.enabled).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in unstarted)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame with that frame's delta
            // time, whereas Unity runs them on a fixed timestep, zero or several times per frame.
            SendAll("FixedUpdate");
            Physics.Step(deltaTime);
            Resume(r => r.Wait is WaitForFixedUpdate);
            MouseEvents();
            SendAll("Update");
            foreach (Scheduled call in Invokes.Where(i => i.At <= Now + 1e-6).OrderBy(i => i.At).ToList())
            {
                if (call.Repeat < 0f || !call.Owner)
                {
                    Invokes.Remove(call);
                }
                call.At += call.Repeat;
                if (call.Owner)
                {
                    Guard(() => Call(call.Owner, call.Method));
                }
            }
            Resume(r => !(r.Wait is WaitForFixedUpdate) && r.ResumeAt <= Now + 1e-6);
            DG.Tweening.Tween.UpdateAll(deltaTime);
            SendAll("LateUpdate");
            foreach (var due in Destroys.Where(d => d.At <= Now + 1e-6).ToList())
            {
                Destroys.Remove(due);
                DestroyNow(due.Target);
            }
            AsyncOperation ready = AsyncLoads.FirstOrDefault(a => a.allowSceneActivation);
            if (ready != null)
            {
                AsyncLoads.Clear();
                _pendingScene = ready.SceneIndex;
            }
            _inFrame = false;
            if (_pendingScene >= 0)
            {
                int scene = _pendingScene;
                _pendingScene = -1;
                LoadScene(scene);
            }
            Now += deltaTime;
            _frameCount++;
            Down.Clear();
            Clicked = -1;
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<MonoBehaviour>().ToList();

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b._started))
            {
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static void MouseEvents()
        {
            Camera camera = Camera.main;
            // Only box colliders under the pointer of Camera.main are seen, and only enter, exit
            // and down are ever sent; Unity also sends OnMouseOver, OnMouseDrag, OnMouseUp and
            // OnMouseUpAsButton.
            Collider hit = camera != null && Physics.Raycast(camera.ScreenPointToRay(Mouse), out RaycastHit info, Mathf.Infinity)
                ? info.collider
                : null;
            if (hit != _hovered)
            {
                if (_hovered)
                {
                    _hovered.SendMessage("OnMouseExit");
                }
                if (hit)
                {
                    hit.SendMessage("OnMouseEnter");
                }
                _hovered = hit;
            }
            if (hit && Clicked == 0)
            {
                hit.SendMessage("OnMouseDown");
            }
        }

        // ---- input, focus and the inspector ----

        public static void Press(KeyCode key)
        {
            Held.Add(key);
            Down.Add(key);
        }

        public static void Release(KeyCode key) => Held.Remove(key);
        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;
        public static void Click(int button = 0) => Clicked = button;

        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "OnApplicationFocus", hasFocus);
            }
        }

        /// <summary>Sets serialized fields, private ones too, by name, as the inspector does.</summary>
        public static T Set<T>(T target, params (string Field, object Value)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                FieldInfo info = null;
                for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
                {
                    info = type.GetField(field, Members);
                }
                (info ?? throw new MissingFieldException(target.GetType().Name, field)).SetValue(target, value);
            }
            return target;
        }

        /// <summary>Makes an object an asset, as a prefab: it is never updated or found, only copied.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject._isAsset = true;
            return gameObject;
        }

        // ---- scenes ----

        /// <summary>A scene's builder; its build index is its place in the order they are added.</summary>
        public static void AddScene(string name, Action build) => Scenes.Add((name, build));

        internal static int SceneIndex(string name) => Scenes.FindIndex(s => s.Name == name);
        internal static string SceneName(int index) => index >= 0 && index < Scenes.Count ? Scenes[index].Name : "";

        internal static void LoadScene(int index)
        {
            // Inside a frame the load waits for that frame's end, but between frames the old roots
            // are destroyed and the new scene is built at once, where Unity's LoadScene finishes
            // in a later frame.
            if (_inFrame)
            {
                _pendingScene = index;
                return;
            }
            foreach (GameObject root in LiveObjects().Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(root);
            }
            ActiveScene = index;
            _awakeQueue = new List<MonoBehaviour>();
            Scenes[index].Build();
            List<MonoBehaviour> queue = _awakeQueue;
            _awakeQueue = null;
            AwakenAll(queue);
        }

        internal static AsyncOperation LoadSceneAsync(int index)
        {
            var operation = new AsyncOperation { SceneIndex = index };
            AsyncLoads.Add(operation);
            return operation;
        }

        /// <summary>Clears every object, scene, routine, sound and input state.</summary>
        public static void Reset()
        {
            foreach (GameObject root in LiveObjects().Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(root);
            }
            Objects.Clear();
            Routines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            Scenes.Clear();
            AsyncLoads.Clear();
            Held.Clear();
            Down.Clear();
            Axes.Clear();
            Sounds.Clear();
            Errors.Clear();
            DG.Tweening.Tween.KillAll();
            FMODUnity.RuntimeManager.StudioSystem.Clear();
            Physics.Reset();
            ActiveScene = _pendingScene = Clicked = -1;
            Now = 0;
            _frameCount = 0;
            _hovered = null;
            GizmoLines = null;
            IsPlaying = true;
            QuitRequested = false;
            Mouse = Vector3.zero;
        }

        // ---- objects ----

        internal static void Register(GameObject gameObject) => Objects.Add(gameObject);

        internal static IEnumerable<GameObject> LiveObjects() => Objects.Where(g => !g._destroyed && !IsAsset(g)).ToList();

        private static bool IsAsset(GameObject g) => g._isAsset || (g.transform.parent != null && IsAsset(g.transform.parent.gameObject));

        internal static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour behaviour))
            {
                return;
            }
            if (_awakeQueue != null)
            {
                _awakeQueue.Add(behaviour);
            }
            else
            {
                AwakenAll(new[] { behaviour });
            }
        }

        private static void AwakenAll(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour && !behaviour._awoken && behaviour.gameObject.activeInHierarchy && !IsAsset(behaviour.gameObject))
                {
                    behaviour._awoken = true;
                    Send(behaviour, "Awake");
                    if (behaviour.enabled)
                    {
                        Send(behaviour, "OnEnable");
                    }
                }
            }
        }

        internal static void ActivationChanged(IEnumerable<GameObject> gameObjects, bool active)
        {
            if (_awakeQueue != null)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObjects.SelectMany(g => g._components).OfType<MonoBehaviour>().ToList())
            {
                if (active && !behaviour._awoken)
                {
                    AwakenAll(new[] { behaviour });
                }
                else if (behaviour.enabled && behaviour._awoken)
                {
                    Send(behaviour, active ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target)
            {
                Destroys.Add((target, Now + delay));
            }
        }

        private static void DestroyNow(Object target)
        {
            if (!target)
            {
                return;
            }
            IEnumerable<Component> components = target is GameObject g
                ? g.Tree().SelectMany(o => o._components).ToList()
                : new[] { (Component)target };
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b._awoken))
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "OnDisable");
                }
                Send(behaviour, "OnDestroy");
            }
            foreach (Component component in components)
            {
                component._destroyed = true;
                component.gameObject._destroyed |= target is GameObject;
            }
            if (target is GameObject root)
            {
                root.transform.SetParent(null);
            }
            else
            {
                ((Component)target).gameObject._components.Remove((Component)target);
            }
            Objects.RemoveAll(o => o._destroyed);
        }

        internal static RectTransform MakeRectTransform(GameObject gameObject)
        {
            if (gameObject.transform is RectTransform existing)
            {
                return existing;
            }
            Transform old = gameObject.transform;
            var rect = new RectTransform
            {
                _gameObject = gameObject, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale
            };
            rect._parent = old._parent;
            rect._children.AddRange(old._children);
            old._children.ForEach(c => c._parent = rect);
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = rect;
            }
            gameObject._components[0] = rect;
            return rect;
        }

        internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
            where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            List<MonoBehaviour> outerQueue = _awakeQueue;
            _awakeQueue = new List<MonoBehaviour>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.SetPositionAndRotation(position, rotation);
            }
            foreach (Component component in map.Values.OfType<Component>())
            {
                ForEachField(component, field => field.SetValue(component, Remap(field.GetValue(component), map)));
            }
            List<MonoBehaviour> queue = _awakeQueue;
            _awakeQueue = outerQueue;
            if (outerQueue != null)
            {
                outerQueue.AddRange(queue);
            }
            else
            {
                AwakenAll(queue);
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            if (source.transform is RectTransform rect)
            {
                RectTransform copyRect = MakeRectTransform(copy);
                copyRect.sizeDelta = rect.sizeDelta;
                copyRect.anchorMin = rect.anchorMin;
                copyRect.anchorMax = rect.anchorMax;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source._components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone._gameObject = copy;
                copy._components.Add(clone);
                // Every non-readonly field is copied, private unserialized ones too, and a list or
                // array stays shared with the original unless it holds an object of the copied
                // tree; Unity's Instantiate copies only serialized fields and gives the clone its
                // own collections.
                ForEachField(component, field => field.SetValue(clone, field.GetValue(component)));
                map[component] = clone;
                Awaken(clone);
            }
            foreach (Transform child in source.transform._children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void ForEachField(Component component, Action<FieldInfo> action)
        {
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                if (type != typeof(Transform))
                {
                    foreach (FieldInfo field in type.GetFields(Members).Where(f => !f.IsInitOnly))
                    {
                        action(field);
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is IList list && list.OfType<Object>().Any(map.ContainsKey))
            {
                IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
                for (int i = 0; i < copy.Count; i++)
                {
                    copy[i] = Remap(copy[i], map);
                }
                return copy;
            }
            return value;
        }

        /// <summary>Fills null serialized fields as Unity's scene loading does.</summary>
        internal static void Fill(object target, int depth = 0)
        {
            // Nested serializable classes are filled only four levels deep, while Unity's
            // serializer goes on to ten.
            for (Type type = target.GetType(); depth < 4 && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    bool serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute))) || field.IsDefined(typeof(SerializeField));
                    if (!serialized || field.IsInitOnly || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type t = field.FieldType;
                    object value = t == typeof(string) ? ""
                        : t.IsArray ? Array.CreateInstance(t.GetElementType()!, 0)
                        : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t)
                        : t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                          && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null
                            ? Activator.CreateInstance(t)
                            : null;
                    if (value != null)
                    {
                        field.SetValue(target, value);
                        if (!(value is string) && !(value is IList))
                        {
                            Fill(value, depth + 1);
                        }
                    }
                }
            }
        }

        // ---- messages, coroutines and invokes ----

        /// <summary>Sends a message found by name, private ones too; a missing method is passed over.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = Find(behaviour.GetType(), message, arguments.Length);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, arguments));
            }
        }

        internal static object Call(MonoBehaviour behaviour, string methodName, params object[] arguments) =>
            (Find(behaviour.GetType(), methodName, arguments.Length) ?? throw new MissingMethodException(behaviour.GetType().Name, methodName))
            .Invoke(behaviour, arguments);

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (!Methods.TryGetValue((type, name, parameters), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                Methods[(type, name, parameters)] = method;
            }
            return method;
        }

        private static bool Guard(Func<object> action)
        {
            try
            {
                return action() is true;
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
                Errors.Add(error);
                Console.Error.WriteLine(error);
                return false;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            Routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        private static void Advance(Routine routine)
        {
            if (!Guard(() => routine.Body.MoveNext()))
            {
                Routines.Remove(routine);
                return;
            }
            routine.Wait = routine.Body.Current;
            // Between frames counts as the end of the last one, so the next frame resumes it.
            routine.Frame = _inFrame ? _frameCount : _frameCount - 1;
            // A yielded Coroutine, like any value other than WaitForSeconds or WaitForFixedUpdate,
            // resumes on the next frame after Update, so a routine never waits for a nested
            // coroutine to finish as it would in Unity.
            routine.ResumeAt = routine.Wait is WaitForSeconds wait ? Now + wait.Seconds : Now;
        }

        private static void Resume(Func<Routine, bool> due)
        {
            foreach (Routine routine in Routines.ToList())
            {
                if (!routine.Owner || !routine.Owner.gameObject.activeInHierarchy)
                {
                    Routines.Remove(routine);
                }
                else if (Routines.Contains(routine) && routine.Frame < _frameCount && due(routine))
                {
                    Advance(routine);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner) => Routines.RemoveAll(r => r.Owner == owner);

        internal static void Schedule(MonoBehaviour owner, string method, float time, float repeat) =>
            Invokes.Add(new Scheduled { Owner = owner, Method = method, At = Now + time, Repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            Invokes.RemoveAll(i => i.Owner == owner && i.Method == method);
    }
}
