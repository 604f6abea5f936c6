// Engine stand-in (not Unity): the player loop. It loads the scenes that the example builds, calls the scripts'
// messages by name as Unity does, runs coroutines and Invoke, moves bodies, sends trigger messages, advances audio
// and takes clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class Engine
    {
        internal const float DeltaTime = 0.02f;
        const double Epsilon = 1e-4;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double until;
            public int frame;
            public bool done;
        }

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int? pendingScene;
        static bool building;
        static double time;
        static int frame;

        internal static int ActiveScene { get; private set; }
        internal static IEnumerable<GameObject> Objects => objects;
        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent is null).ToList();

        // Replaces whatever ran before (its objects are destroyed) and loads scene 0.
        public static void Boot(params (string name, Action build)[] buildScenes)
        {
            foreach (GameObject root in Roots) Destroy(root);
            routines.Clear();
            invokes.Clear();
            touching.Clear();
            scenes.Clear();
            scenes.AddRange(buildScenes);
            pendingScene = 0;
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / DeltaTime); i > 0; i--) Frame();
        }

        // A click reaches only an active, interactable button that no canvas group above it keeps from raycasts.
        public static bool Click(string buttonName)
        {
            Button button = objects.Where(o => o.name == buttonName && o.activeInHierarchy)
                .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null || !button.interactable || Blocked(button.transform)) return false;
            button.onClick.Invoke();
            return true;
        }

        static bool Blocked(Transform t) =>
            t != null && (t.GetComponent<CanvasGroup>() is CanvasGroup group && !group.blocksRaycasts || Blocked(t.parent));

        // A scene asked for during a frame loads at the start of the next one, before its Start and Update.
        static void Frame()
        {
            if (pendingScene is int index)
            {
                pendingScene = null;
                Load(index);
            }
            frame++;
            time += DeltaTime;
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started).ToList())
            {
                if (!Live(script)) continue;
                script.started = true;
                Send(script, "Start");
            }
            foreach (AudioSource source in Active<AudioSource>())
                source.Advance(DeltaTime);
            Physics();
            foreach (MonoBehaviour script in Scripts().ToList())
                if (Live(script) && script.started) Send(script, "Update");
            foreach (Routine r in routines.ToList())
                if (!r.done && r.frame < frame && !(r.wait is WaitForEndOfFrame) && (!(r.wait is WaitForSeconds) || time >= r.until - Epsilon))
                    Resume(r);
            foreach (var call in invokes.Where(i => i.at <= time + Epsilon).ToList())
            {
                invokes.Remove(call);
                if (call.owner != null) Send(call.owner, call.method);
            }
            foreach (Routine r in routines.ToList())
                if (!r.done && r.wait is WaitForEndOfFrame) Resume(r);
            routines.RemoveAll(r => r.done);
        }

        static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static IEnumerable<MonoBehaviour> Scripts() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>());

        static bool Live(MonoBehaviour script) => script != null && script.awoken && script.enabled && script.gameObject.activeInHierarchy;

        // ---- Scenes ----

        internal static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.name == name));

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException($"Scene {index} is not in the build");
            pendingScene = index;
        }

        static void Load(int index)
        {
            foreach (GameObject root in Roots.Where(o => !o.kept)) Destroy(root);
            ActiveScene = index;
            int before = objects.Count;
            building = true;
            scenes[index].build();
            building = false;
            foreach (GameObject root in objects.Skip(before).Where(o => o.transform.parent is null).ToList()) Activate(root);
        }

        internal static void Register(GameObject gameObject) => objects.Add(gameObject);

        internal static void Keep(UnityEngine.Object target)
        {
            Transform t = (target as GameObject)?.transform ?? ((Component)target).transform;
            while (t.parent is not null) t = t.parent;
            t.gameObject.kept = true;
        }

        // ---- Lifecycle ----

        static void Activate(GameObject gameObject)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList()) Wake(script);
            foreach (Transform child in gameObject.transform.children.ToList()) Activate(child.gameObject);
        }

        static void Wake(MonoBehaviour script)
        {
            if (script == null) return;
            if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            if (script != null && script.enabled && script.gameObject.activeInHierarchy) Send(script, "OnEnable");
        }

        internal static void Added(Component component)
        {
            if (!building && component is MonoBehaviour script && component.gameObject.activeInHierarchy) Wake(script);
        }

        internal static void Enabled(MonoBehaviour script)
        {
            if (!building && script.awoken && script.gameObject.activeInHierarchy) Send(script, "OnEnable");
        }

        internal static void ActiveChanged(GameObject gameObject, bool wasActive)
        {
            if (building) return;
            if (!wasActive && gameObject.activeInHierarchy) Activate(gameObject);
            if (wasActive && !gameObject.activeInHierarchy)
                foreach (Routine r in routines.Where(r => !r.owner.gameObject.activeInHierarchy)) r.done = true;
        }

        internal static void Destroy(UnityEngine.Object target)
        {
            if (target == null) return;
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList()) Destroy(child.gameObject);
                foreach (Component component in gameObject.components) component.destroyed = true;
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else
            {
                ((Component)target).gameObject.components.Remove((Component)target);
            }
            target.destroyed = true;
        }

        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try { method.Invoke(script, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // ---- Coroutines and Invoke ----

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, root = routine };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Routine r in routines)
                if (ReferenceEquals(r.owner, owner) && (routine == null || ReferenceEquals(r.root, routine))) r.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        static void Resume(Routine r)
        {
            if (r.owner == null || !r.owner.gameObject.activeInHierarchy) r.done = true;
            else Step(r);
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested, to its end, before the routine goes on.
        static void Step(Routine r)
        {
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    r.done = true;
                    return;
                }
                if (r.done) return;
                if (!more)
                {
                    r.stack.Pop();
                    r.done = r.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = top.Current;
                r.frame = frame;
                if (r.wait is WaitForSeconds wait) r.until = time + wait.seconds;
                return;
            }
        }

        // ---- Physics ----

        static void Physics()
        {
            foreach (Rigidbody body in Active<Rigidbody>())
                body.Move(DeltaTime);

            List<BoxCollider> colliders = Active<BoxCollider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));

            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Trigger("OnTriggerEnter", pair);
            // A pair that parts because a collider went off or away sends nothing, as in Unity.
            foreach (var pair in touching.Where(p => !now.Contains(p) && Present(p.Item1) && Present(p.Item2)).ToList())
                Trigger("OnTriggerExit", pair);
            touching = now;
        }

        static bool Present(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static void Trigger(string message, (Collider a, Collider b) pair)
        {
            foreach (MonoBehaviour script in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(script, message, pair.b);
            foreach (MonoBehaviour script in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(script, message, pair.a);
        }

        // ---- Instantiate ----

        // Clones the whole hierarchy; a field that pointed inside the original points to the matching part of the clone.
        internal static T Instantiate<T>(T original, Transform parent) where T : UnityEngine.Object
        {
            GameObject source = original as GameObject ?? ((Component)(UnityEngine.Object)original).gameObject;
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>(ReferenceEqualityComparer.Instance);
            building = true;
            Transform clone = Clone(source.transform, parent, map);
            foreach (Component copy in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(copy, map);
            building = false;
            clone.gameObject.name = source.name + "(Clone)";
            Activate(clone.gameObject);
            return (T)map[original];
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static Transform Clone(Transform source, Transform parent, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            GameObject from = source.gameObject;
            var to = new GameObject(from.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = from.tag, active = from.active };
            Transform t = to.transform;
            t.SetParent(parent, false);
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            map[from] = to;
            map[source] = t;
            foreach (Component component in from.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)memberwiseClone.Invoke(component, null);
                copy.gameObject = to;
                if (copy is MonoBehaviour script) script.awoken = script.started = false;
                to.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.children.ToList()) Clone(child, t, map);
            return t;
        }

        static void Remap(Component copy, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            for (Type type = copy.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(copy);
                    if (value is UnityEngine.Object reference && map.TryGetValue(reference, out var inside))
                        field.SetValue(copy, inside);
                    else if (value is IList list && list.Cast<object>().Any(e => e is UnityEngine.Object o && map.ContainsKey(o)))
                    {
                        IList copied = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                        for (int i = 0; i < copied.Count; i++)
                            if (copied[i] is UnityEngine.Object o && map.TryGetValue(o, out var mapped)) copied[i] = mapped;
                        field.SetValue(copy, copied);
                    }
                }
        }
    }
}
