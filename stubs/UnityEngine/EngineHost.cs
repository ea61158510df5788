// Stand-in for the Unity engine's player loop, driven by the host: frames, messages, coroutines,
// cloning and destruction. A plain stand-in that lets the game's code run; it is not a rebuilt engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host side: builds nothing itself, but runs frames over the objects the host has made.</summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        /// <summary>Exceptions thrown by the game's messages; the engine logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Clears every object, tween, coroutine, input and the clock, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray()) MarkDestroyed(go);
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            errors.Clear();
            Physics2D.Reset();
            DG.Tweening.DOTween.Clear();
            InputSystem.InputAction.Reset();
            SceneManagement.SceneManager.Reset();
            Naninovel.Engine.Destroy();
            Time.time = 0;
            Time.frameCount = 0;
            Time.deltaTime = Time.fixedDeltaTime;
        }

        /// <summary>Runs frames for the given number of seconds of game time.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>One frame: one fixed step (FixedUpdate, physics, triggers), then Start, Update, coroutines, animators, tweens, LateUpdate.</summary>
        public static void RunFrame()
        {
            // Every frame runs exactly one fixed step and sets Time.deltaTime to that step, unlike
            // Unity, where the frame delta varies and FixedUpdate may run zero or several times in
            // one frame.
            float step = Time.fixedDeltaTime;
            Time.frameCount++;
            CallStarts();

            Time.deltaTime = step;
            Broadcast("FixedUpdate");
            DG.Tweening.DOTween.Step(DG.Tweening.UpdateType.Fixed, step);
            Physics2D.Step(step);

            Time.time += step;
            CallStarts();
            Broadcast("Update");
            StepCoroutines();
            Animator.StepAll(Time.deltaTime);
            DG.Tweening.DOTween.Step(DG.Tweening.UpdateType.Normal, step);
            Broadcast("LateUpdate");

            InputSystem.Mouse.current.EndFrame();
            FlushDestroy();
            SceneManagement.SceneManager.FinishLoad();
        }

        static void CallStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                object result = SendMessage(b, "Start");
                if (result is IEnumerator routine && b is MonoBehaviour mono) StartCoroutine(mono, routine);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled) SendMessage(b, message);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message method by name, as the engine does, logging what it throws.</summary>
        internal static object SendMessage(Component target, string name, object argument = null)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Console.Error.WriteLine($"Exception in {target.GetType().Name}.{name}: {e.InnerException}");
                return null;
            }
        }

        /// <summary>Sends a message to every behaviour of an object, as animation events and triggers are sent.</summary>
        internal static void SendMessageToObject(GameObject go, string name, object argument = null)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.isActiveAndEnabled) SendMessage(b, name, argument);
            }
        }

        internal static void OnComponentAdded(Component component)
        {
            if (component is Behaviour b)
            {
                behaviours.Add(b);
                if (component.gameObject.activeInHierarchy) Awaken(b);
            }
            Physics2D.Register(component);
        }

        static void Awaken(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                SendMessage(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SendMessage(b, "OnEnable");
        }

        internal static void PropagateActivation(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed)
                {
                    if (active) Awaken(b);
                    else if (b.awoken && b.enabled) SendMessage(b, "OnDisable");
                }
            }
            if (!active) coroutines.RemoveAll(co => co.owner.gameObject == go);
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) PropagateActivation(child.gameObject, active);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co)) coroutines.Add(co);
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        static bool Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                errors.Add(e);
                Console.Error.WriteLine($"Exception in coroutine of {co.owner.GetType().Name}: {e}");
                return false;
            }
            co.waiting = co.routine.Current;
            if (co.waiting is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
            return true;
        }

        static void StepCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                // Any other yielded value resumes on the next frame here, a yielded IEnumerator or
                // Coroutine included; Unity instead waits for a yielded coroutine to finish, and
                // for WaitForFixedUpdate or WaitForEndOfFrame it resumes at those points in the
                // frame.
                bool ready = co.waiting switch
                {
                    WaitForSeconds _ => Time.time >= co.resumeTime - 1e-4f,
                    WaitUntil until => until.predicate(),
                    _ => true
                };
                if (ready && !Advance(co)) coroutines.Remove(co);
            }
        }

        static void FlushDestroy()
        {
            foreach (var obj in pendingDestroy.ToArray())
            {
                if (obj is GameObject go) DestroyGameObject(go);
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is Behaviour b && b.isActiveAndEnabled) SendMessage(b, "OnDisable");
                    SendMessage(c, "OnDestroy");
                    c.gameObject.components.Remove(c);
                    MarkDestroyed(c);
                }
            }
            pendingDestroy.Clear();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) go.SetActive(false);
            foreach (var child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var c in go.components.ToArray()) SendMessage(c, "OnDestroy");
            go.transform.parent = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                gameObjects.Remove(go);
                foreach (var c in go.components) MarkDestroyed(c);
            }
            else if (obj is Behaviour b) behaviours.Remove(b);
            if (obj is Component component) Physics2D.Unregister(component);
            coroutines.RemoveAll(co => co.owner == obj);
        }

        /// <summary>Scene objects that are not kept across loads are destroyed when a scene loads.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyGameObject(go);
            }
        }

        // ---- Serialized fields, as the engine loads and copies them ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            // Nested collections such as List<List<int>> count as serializable here, unlike Unity,
            // which does not serialize a list or array whose elements are themselves lists or
            // arrays.
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return true;
            if (type.IsGenericType || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)) return false;
            return type.IsSerializable;
        }

        /// <summary>Fills null strings, lists, arrays, events and serializable classes, as loading leaves them.</summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                Type type = f.FieldType;
                if (typeof(Object).IsAssignableFrom(type) || type.IsValueType) continue;
                if (f.GetValue(target) != null) continue;
                object value;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else
                {
                    try { value = Activator.CreateInstance(type, true); }
                    catch (MissingMethodException) { continue; }
                }
                if (!type.IsArray && !type.IsGenericType && !typeof(Events.UnityEventBase).IsAssignableFrom(type) && type != typeof(string))
                {
                    FillSerializedDefaults(value, depth + 1);
                }
                f.SetValue(target, value);
            }
        }

        internal static Dictionary<Object, Object> CloneHierarchy(GameObject source, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CreateClone(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.children.Add(root.transform);
            }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            ActivateClone(root, source);
            if (root.activeInHierarchy) PropagateActivation(root, true);
            return map;
        }

        static GameObject CreateClone(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false) { layer = source.layer, tag = source.tag };
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                FillSerializedDefaults(copy);
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CreateClone(child.gameObject, map);
                childClone.transform.m_Parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static void ActivateClone(GameObject clone, GameObject source)
        {
            foreach (var c in clone.components)
            {
                if (c is Behaviour b) behaviours.Add(b);
                Physics2D.Register(c);
            }
            for (int i = 0; i < clone.transform.children.Count; i++)
            {
                ActivateClone(clone.transform.children[i].gameObject, source.transform.children[i].gameObject);
            }
            clone.m_Active = source.m_Active;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            // A UnityEvent is cloned as a new empty event, so the clone gets none of the source's
            // listeners, unlike Unity's Instantiate, which copies the persistent listeners.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType(), true);
            if (value is Array array)
            {
                Type element = type.GetElementType();
                var copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list)
            {
                Type element = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            object result = type.IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return result;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
