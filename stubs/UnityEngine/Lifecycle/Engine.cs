// Stand-in for the game engine: the scene registry, lifecycle messages, Instantiate copies and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool dropped;
        internal Engine.Wait wait;
        internal int stamp;
        internal float resumeAt;
        internal WWW www;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    internal static class Engine
    {
        internal enum Wait { None, NextFrame, Seconds, Www, EndOfFrame, Coroutine }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> pending = new List<Coroutine>();
        internal static bool building;

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // ---- registry ----

        internal static void RegisterObject(GameObject go) { objects.Add(go); }
        internal static void RegisterComponent(Component c) { components.Add(c); }

        internal static GameObject Root(GameObject go)
        {
            Transform t = go.rectTransform;
            while (t.parentTransform != null) t = t.parentTransform;
            return t.gameObject;
        }

        internal static bool IsLive(GameObject go)
        {
            return go != null && !go.destroyed && !Root(go).isPrefab;
        }

        internal static bool IsLive(Component c)
        {
            return c != null && !c.destroyed && IsLive(c.owner);
        }

        internal static IEnumerable<GameObject> SelfAndDescendants(GameObject go)
        {
            yield return go;
            foreach (var child in go.rectTransform.children.ToArray())
                foreach (var d in SelfAndDescendants(child.gameObject))
                    yield return d;
        }

        /// A component joined the scene (AddComponent or Instantiate): Awake now, or after the scene build.
        internal static void Joined(Component c)
        {
            if (building) return;
            // Unity skips Awake while the object is inactive; this stub awakes any live component,
            // active or not.
            if (IsLive(c)) Awake(c);
        }

        internal static void DestroyObject(GameObject go)
        {
            // Destruction is immediate and sends no OnDisable or OnDestroy, whereas Unity defers
            // Object.Destroy to the end of the frame and sends those messages.
            if (go == null || go.destroyed) return;
            foreach (var d in SelfAndDescendants(go))
            {
                d.destroyed = true;
                foreach (var c in d.components) c.destroyed = true;
            }
            if (go.rectTransform.parentTransform != null) go.rectTransform.parent = null;
            PruneCoroutines();
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyComponent(Component c)
        {
            // A Transform is skipped silently; Unity logs an error for it.
            if (c == null || c.destroyed || c is Transform) return;
            c.destroyed = true;
            c.owner.components.Remove(c);
            components.Remove(c);
            PruneCoroutines();
        }

        internal static void DropAll()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            foreach (var co in pending) co.dropped = true;
            pending.Clear();
        }

        // ---- messages ----

        static MethodInfo Message(Type type, string name)
        {
            var key = (type, name);
            if (messages.TryGetValue(key, out var found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                                       BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length == 0 &&
                        !candidate.IsGenericMethodDefinition)
                    {
                        m = candidate;
                        break;
                    }
                }
            }
            messages[key] = m;
            return m;
        }

        internal static void Send(Component c, string name)
        {
            var m = Message(c.GetType(), name);
            if (m == null) return;
            object result;
            try { result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Report(c.GetType().Name + "." + name, e); return; }
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        // like the engine, an exception in a script is logged and the frame goes on
        static void Report(string where, Exception e)
        {
            Host.Errors.Add(where + ": " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        internal static void RunStarts()
        {
            foreach (var c in components.ToArray())
            {
                // Unity withholds Start from a disabled behaviour; this check does not look at
                // enabled.
                if (c.started || !IsLive(c) || !c.owner.activeInHierarchy) continue;
                Awake(c);
                if (c.destroyed || c.started) continue;
                c.started = true;
                Send(c, "Start");
            }
        }

        static bool Ticks(Component c)
        {
            return c.started && IsLive(c) && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        internal static void Tick(string message)
        {
            foreach (var c in components.ToArray())
                if (Ticks(c)) Send(c, message);
        }

        internal static void SendToAllLive(string message)
        {
            foreach (var c in components.ToArray())
                if (IsLive(c)) Send(c, message);
        }

        // ---- Instantiate ----

        internal static GameObject CopyHierarchy(GameObject original)
        {
            if (original == null) throw new ArgumentNullException(nameof(original));
            var map = new Dictionary<Object, Object>();
            var copies = new List<Component>();
            GameObject root = CopyObject(original, map, copies, original.name + " (Clone)");

            foreach (var c in copies) Remap(c, map);
            foreach (var c in copies) Joined(c);
            return root;
        }

        static GameObject CopyObject(GameObject original, Dictionary<Object, Object> map, List<Component> copies, string name)
        {
            var copy = new GameObject(name);
            copy.tag = original.tag;
            copy.activeSelfValue = original.activeSelfValue;
            RectTransform from = original.rectTransform, to = copy.rectTransform;
            to.scale = from.scale;
            to.pos = from.pos;
            to.width = from.width;
            to.height = from.height;
            map[original] = copy;
            map[from] = to;

            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                // Every instance field is copied, private and non-serialized ones included;
                // Unity's Instantiate copies only serialized fields.
                var clone = (Component)memberwiseClone.Invoke(c, null);
                clone.owner = copy;
                clone.destroyed = false;
                clone.awoken = false;
                clone.started = false;
                copy.components.Add(clone);
                RegisterComponent(clone);
                map[c] = clone;
                copies.Add(clone);
            }

            foreach (var child in from.children.ToArray())
            {
                var childCopy = CopyObject(child.gameObject, map, copies, child.gameObject.name);
                childCopy.rectTransform.parent = to;
            }
            return copy;
        }

        static void Remap(Component clone, Dictionary<Object, Object> map)
        {
            for (Type t = clone.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                              BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    object value = f.GetValue(clone);
                    if (value == null) continue;
                    if (value is GameObject || value is Component)
                    {
                        if (map.TryGetValue((Object)value, out var mapped)) f.SetValue(clone, mapped);
                    }
                    else if (value is Array array && IsReferenceType(array.GetType().GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object o && map.TryGetValue(o, out var mapped))
                                copy.SetValue(mapped, i);
                        f.SetValue(clone, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType &&
                             value.GetType().GetGenericTypeDefinition() == typeof(List<>) &&
                             IsReferenceType(value.GetType().GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list)
                            copy.Add(item is Object o && map.TryGetValue(o, out var mapped) ? mapped : item);
                        f.SetValue(clone, copy);
                    }
                }
            }
        }

        static bool IsReferenceType(Type element)
        {
            return typeof(GameObject).IsAssignableFrom(element) || typeof(Component).IsAssignableFrom(element);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            return co;
        }

        static bool OwnerGone(Coroutine co)
        {
            // Only destruction ends a coroutine here; in Unity, deactivating the owning GameObject
            // also stops it.
            return co.owner.destroyed || co.owner.owner == null || co.owner.owner.destroyed;
        }

        static void Step(Coroutine co)
        {
            co.wait = Wait.None;
            if (co.dropped || OwnerGone(co))
            {
                co.dropped = true;
                return;
            }
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Report(co.routine.GetType().Name, e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                var waiters = co.waiters.ToArray();
                co.waiters.Clear();
                foreach (var w in waiters)
                {
                    if (w.wait != Wait.Coroutine) continue;
                    pending.Remove(w);
                    Step(w);
                }
                return;
            }

            object y = co.routine.Current;
            co.stamp++;
            if (y is WaitForSeconds s)
            {
                co.wait = Wait.Seconds;
                co.resumeAt = Time.time + s.seconds;
            }
            else if (y is WaitForEndOfFrame) co.wait = Wait.EndOfFrame;
            else if (y is WWW www)
            {
                co.wait = Wait.Www;
                co.www = www;
            }
            else if (y is Coroutine other && !other.done && !other.dropped)
            {
                co.wait = Wait.Coroutine;
                other.waiters.Add(co);
            }
            else co.wait = Wait.NextFrame;
            pending.Add(co);
        }

        static void PruneCoroutines()
        {
            foreach (var co in pending) if (OwnerGone(co)) co.dropped = true;
            pending.RemoveAll(co => co.dropped);
        }

        /// Resumes the coroutines waiting (at this moment) on the given kinds whose condition holds.
        internal static void ResumeCoroutines(bool endOfFrame)
        {
            PruneCoroutines();
            var snapshot = new List<(Coroutine co, int stamp)>();
            foreach (var co in pending)
            {
                bool match = endOfFrame
                    ? co.wait == Wait.EndOfFrame
                    : co.wait == Wait.NextFrame || co.wait == Wait.Seconds || co.wait == Wait.Www;
                if (match) snapshot.Add((co, co.stamp));
            }
            foreach (var (co, stamp) in snapshot)
            {
                if (co.stamp != stamp || co.dropped || !pending.Contains(co)) continue;
                bool ready = co.wait == Wait.Seconds ? Time.time >= co.resumeAt
                           : co.wait == Wait.Www ? co.www.isDone
                           : true;
                if (!ready) continue;
                pending.Remove(co);
                Step(co);
            }
        }

        internal static bool AnyWaiting()
        {
            PruneCoroutines();
            return pending.Count > 0;
        }
    }
}
