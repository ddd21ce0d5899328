// Stand-in for the game engine's player loop (not the engine itself). The host (the start, or a
// test) builds a scene in code, then calls Step to run one frame: Awake, Start, Update, due
// Invoke calls and coroutines, trigger events, and last the frame's Destroy calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 60f;

        sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static Dictionary<long, (Collider2D, Collider2D)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int nextColliderId;

        internal static double time;
        internal static int frameCount;
        internal static int exceptionCount;

        // A new, empty scene: the host calls this before building one.
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            timers.Clear();
            routines.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            time = 0;
            frameCount = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Screen.width = 1280;
            Screen.height = 800;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Input.Reset();
        }

        // Turns a built object into a prefab: an asset that gets no messages and no trigger events.
        public static GameObject MakePrefab(GameObject obj)
        {
            obj.isAsset = true;
            return obj;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            frameCount++;
            Time.deltaTime = FrameStep * Time.timeScale;
            time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // Awake runs here, at the first Step after a component exists; Unity calls it at
                // once, during AddComponent or Instantiate, when the object is active.
                if (!behaviour.isAwake && IsLive(behaviour))
                {
                    behaviour.isAwake = true;
                    Send(behaviour, "Awake", null);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isAwake && !behaviour.isStarted && behaviour.enabled && IsLive(behaviour))
                {
                    behaviour.isStarted = true;
                    Send(behaviour, "Start", null);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isStarted && behaviour.enabled && IsLive(behaviour))
                {
                    Send(behaviour, "Update", null);
                }
            }

            RunTimers();
            RunRoutines();
            RunTriggers();
            RunDestroys();
        }

        static bool IsLive(Component component)
        {
            return !component.isDestroyed && component.gameObject.inScene && component.gameObject.activeInHierarchy;
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
            }
            if (component is Collider2D collider)
            {
                collider.id = nextColliderId++;
                collider.bornFrame = frameCount;
                colliders.Add(collider);
            }
        }

        static void Send(MonoBehaviour behaviour, string message, object argument)
        {
            MethodInfo method = Find(behaviour.GetType(), message, argument == null ? 0 : 1);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As the engine does, a script's exception is logged and the frame goes on.
                exceptionCount++;
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameters)
                    {
                        found = method;
                    }
                }
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, due = time + delay, repeat = repeat });
        }

        internal static void CancelTimers(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == owner && t.method == method);
        }

        static void RunTimers()
        {
            foreach (Timer timer in timers.ToArray())
            {
                if (timer.owner.isDestroyed)
                {
                    timers.Remove(timer);
                }
                else if (timers.Contains(timer) && time >= timer.due)
                {
                    if (timer.repeat > 0)
                    {
                        timer.due += timer.repeat;
                    }
                    else
                    {
                        timers.Remove(timer);
                    }
                    Send(timer.owner, timer.method, null);
                }
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Advance(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                exceptionCount++;
                Console.Error.WriteLine(e);
                return false;
            }
            routine.frame = frameCount;
            // Any yield other than WaitForSeconds, a nested coroutine included, waits just one
            // frame here. Unity waits for a yielded coroutine to finish.
            routine.resumeAt = routine.steps.Current is WaitForSeconds wait ? time + wait.seconds : time;
            return true;
        }

        static void RunRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!IsLive(routine.owner))
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frameCount && time >= routine.resumeAt && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        // A live collider in the plane: a circle at its centre, or a box as a corner and two edges.
        sealed class Shape
        {
            public Collider2D collider;
            public Vector3 point;
            public float radius;
            public bool isBox;
            public Vector3 edgeX;
            public Vector3 edgeY;
            public float left;
            public float right;
        }

        static Shape Shape_Of(Collider2D collider)
        {
            // The shape sits at the object's position; Unity would also add the collider's offset.
            Shape shape = new Shape { collider = collider, point = collider.transform.position };
            if (collider is CircleCollider2D circle)
            {
                Vector3 scale = collider.transform.lossyScale;
                shape.radius = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                shape.left = shape.point.x - shape.radius;
                shape.right = shape.point.x + shape.radius;
                return shape;
            }
            // A box takes its size and pivot from the SpriteRenderer, not from the BoxCollider2D's
            // own size and offset as in Unity.
            SpriteRenderer renderer = collider.GetComponent<SpriteRenderer>();
            Vector2 pivot = renderer.sprite.pivot;
            Vector3 corner = new Vector3(-pivot.x * renderer.size.x, -pivot.y * renderer.size.y, 0);
            shape.isBox = true;
            shape.point = collider.transform.TransformPoint(corner);
            shape.edgeX = collider.transform.TransformPoint(corner + new Vector3(renderer.size.x, 0, 0)) - shape.point;
            shape.edgeY = collider.transform.TransformPoint(corner + new Vector3(0, renderer.size.y, 0)) - shape.point;
            shape.left = shape.point.x + Math.Min(shape.edgeX.x, 0) + Math.Min(shape.edgeY.x, 0);
            shape.right = shape.point.x + Math.Max(shape.edgeX.x, 0) + Math.Max(shape.edgeY.x, 0);
            return shape;
        }

        static float Along(Vector3 d, Vector3 edge)
        {
            return Mathf.Clamp((d.x * edge.x + d.y * edge.y) / (edge.x * edge.x + edge.y * edge.y), 0, 1);
        }

        // Circles meet circles and boxes; boxes don't meet boxes.
        static bool Overlap(Shape a, Shape b)
        {
            // Two boxes never meet in this stub, while Unity's 2D physics reports box against box.
            if (a.isBox && b.isBox)
            {
                return false;
            }
            Shape circle = a.isBox ? b : a;
            Shape other = a.isBox ? a : b;
            Vector3 nearest = other.isBox ? Nearest_Point(other, circle.point) : other.point;
            // A box's radius is 0.
            float reach = a.radius + b.radius;
            float dx = circle.point.x - nearest.x;
            float dy = circle.point.y - nearest.y;
            return dx * dx + dy * dy < reach * reach;
        }

        static Vector3 Nearest_Point(Shape box, Vector3 point)
        {
            Vector3 d = point - box.point;
            return box.point + Along(d, box.edgeX) * box.edgeX + Along(d, box.edgeY) * box.edgeY;
        }

        // Overlapping enabled colliders on active scene objects, found by a sweep along x.
        static void RunTriggers()
        {
            List<Shape> live = new List<Shape>();
            foreach (Collider2D collider in colliders)
            {
                // Neither a Rigidbody2D nor the trigger flag is checked, so any two enabled
                // colliders get trigger messages. Unity needs a Rigidbody2D on one of them, and a
                // trigger among them for OnTrigger messages.
                if (collider.enabled && collider.bornFrame < frameCount && IsLive(collider))
                {
                    live.Add(Shape_Of(collider));
                }
            }
            live.Sort((a, b) => a.left.CompareTo(b.left));

            Dictionary<long, (Collider2D, Collider2D)> current = new Dictionary<long, (Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                Shape a = live[i];
                for (int j = i + 1; j < live.Count && live[j].left <= a.right; j++)
                {
                    Shape b = live[j];
                    if (Overlap(a, b))
                    {
                        long key = Math.Min(a.collider.id, b.collider.id) * (long)int.MaxValue + Math.Max(a.collider.id, b.collider.id);
                        current[key] = (a.collider, b.collider);
                        if (!contacts.ContainsKey(key))
                        {
                            entered.Add((a.collider, b.collider));
                        }
                    }
                }
            }

            Dictionary<long, (Collider2D, Collider2D)> previous = contacts;
            contacts = current;
            foreach (var pair in previous)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    Notify(pair.Value.Item1, pair.Value.Item2, "OnTriggerExit2D");
                    Notify(pair.Value.Item2, pair.Value.Item1, "OnTriggerExit2D");
                }
            }
            foreach (var pair in entered)
            {
                Notify(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                Notify(pair.Item2, pair.Item1, "OnTriggerEnter2D");
            }
        }

        static void Notify(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.gameObject.isDestroyed)
            {
                return;
            }
            foreach (Component component in receiver.gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.isDestroyed)
                {
                    Send(behaviour, message, other);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null)
            {
                destroyQueue.Add(obj);
            }
        }

        static void RunDestroys()
        {
            if (destroyQueue.Count == 0)
            {
                return;
            }
            foreach (Object obj in destroyQueue.ToArray())
            {
                if (obj is GameObject gameObject && !gameObject.isDestroyed)
                {
                    gameObject.transform.SetParent(null);
                    MarkDestroyed(gameObject);
                }
                else if (obj is Component component && !(component is Transform))
                {
                    component.isDestroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            destroyQueue.Clear();
            objects.RemoveAll(o => o.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
            colliders.RemoveAll(c => c.isDestroyed);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.isDestroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.isDestroyed = true;
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // Instantiate: copies the whole hierarchy with its components. References that pointed
        // inside the original point at their copies, and lists and arrays are copied, not shared.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(original, copies, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field that is not readonly is copied, private ones too. Other
                        // objects, dictionaries among them, are shared by reference. Unity's
                        // Instantiate copies only serialized fields.
                        if (!field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                        {
                            field.SetValue(to, CopyValue(field.GetValue(from), copies));
                        }
                    }
                }
            }
            root.transform.SetParent(parent);
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> copies, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(original.name, original.transform.GetType());
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            pairs.Add((original.transform, copy.transform));
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                {
                    Component twin = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(twin);
                    copies[component] = twin;
                    pairs.Add((component, twin));
                }
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, copies, pairs).transform.SetParent(copy.transform);
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), copies), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, copies));
                }
                return copy;
            }
            return value;
        }
    }
}
