// Stand-in for the Unity engine: the frame loop. Engine is stand-in API, not Unity's: the host
// calls Engine.Step() once per frame and Engine.QueueEvent() to hand OnGUI its events. Messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) are found by name,
// private or public, on the class or its bases, and sent as Unity sends them. Also Coroutine,
// YieldInstruction, WaitForEndOfFrame and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const int Running = 0, NextFrame = 1, EndOfFrame = 2, Waiting = 3;

        // Every live GameObject, in creation order.
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Event> s_Events = new List<Event>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static List<GameObject> Objects { get { return s_Objects; } }

        /// <summary>Stand-in API: queues an event that OnGUI sees as Event.current in the next frame.</summary>
        public static void QueueEvent(Event e)
        {
            s_Events.Add(e);
        }

        /// <summary>
        /// Stand-in API: runs one frame. Time.frameCount goes up, then Start (once), Update,
        /// coroutines waiting for the next frame, LateUpdate, OnGUI (once per queued event, or
        /// once with a Repaint event), coroutines waiting for the end of the frame, the deferred
        /// Destroys, and Input's Down/Up state moves on.
        /// </summary>
        public static void Step()
        {
            Time.BeginFrame();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                EnsureStarted(mb);
            }
            // FixedUpdate is never sent in this stub, unlike Unity, which sends it from its
            // fixed-timestep loop before Update, zero or more times per frame.
            SendToLive("Update");
            foreach (Coroutine c in s_Coroutines.FindAll(c => c.m_Wait == NextFrame && c.m_Frame < Time.frameCount))
            {
                Advance(c);
            }
            SendToLive("LateUpdate");
            List<Event> events = new List<Event>(s_Events);
            s_Events.Clear();
            if (events.Count == 0)
            {
                events.Add(new Event { type = EventType.Repaint });
            }
            // Each event gets exactly one OnGUI call and no Layout pass runs before it, unlike
            // Unity, which calls OnGUI with a Layout event ahead of each other event, so GUILayout
            // code sees a different sequence here.
            foreach (Event e in events)
            {
                Event.current = e;
                SendToLive("OnGUI");
            }
            Event.current = null;
            foreach (Coroutine c in s_Coroutines.FindAll(c => c.m_Wait == EndOfFrame))
            {
                Advance(c);
            }
            while (s_PendingDestroy.Count > 0)
            {
                List<Object> pending = new List<Object>(s_PendingDestroy);
                s_PendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    DestroyNow(o);
                }
            }
            Input.EndFrame();
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb && mb.m_Live) list.Add(mb);
                }
            }
            return list;
        }

        static void SendToLive(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.m_Live) continue;
                EnsureStarted(mb);
                if (mb.m_Live) Send(mb, message);
            }
        }

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.m_Live && !mb.m_Started)
            {
                mb.m_Started = true;
                Send(mb, "Start");
            }
        }

        static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            MethodInfo m;
            if (!s_Methods.TryGetValue((type, message), out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Methods[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                // The value a message returns is ignored, so a Start declared to return
                // IEnumerator runs only to its first yield and is never resumed, unlike Unity,
                // which runs such a Start as a coroutine.
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Brings the messages of one behaviour up to date with its object's activity and its
        // enabled flag: Awake the first time the object is active, then OnEnable or OnDisable.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed) return;
                active = mb.gameObject.activeInHierarchy;
            }
            bool live = active && mb.enabled;
            if (live && !mb.m_Live)
            {
                mb.m_Live = true;
                Send(mb, "OnEnable");
            }
            else if (!live && mb.m_Live)
            {
                mb.m_Live = false;
                Send(mb, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(mb);
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) Refresh(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (immediate)
            {
                DestroyNow(obj);
            }
            else if (!obj.m_DestroyPending)
            {
                obj.m_DestroyPending = true;
                s_PendingDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                // The whole hierarchy is disabled first, then each component gets OnDestroy.
                Disable(go);
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_Live)
                    {
                        mb.m_Live = false;
                        Send(mb, "OnDisable");
                    }
                    EndBehaviour(mb);
                }
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Live)
                {
                    mb.m_Live = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Disable(child.gameObject);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            s_Objects.Remove(go);
            go.m_Destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.m_Awoken) Send(mb, "OnDestroy");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in s_Coroutines.FindAll(c => c.m_Owner == (object)mb))
            {
                StopCoroutine(c);
            }
        }

        // Runs a coroutine to its next yield and files it under what it waits for.
        static void Advance(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Wait = Running;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_Done) return;
            if (!more)
            {
                c.m_Done = true;
                s_Coroutines.Remove(c);
                foreach (Coroutine waiter in c.m_Waiters)
                {
                    Advance(waiter);
                }
                return;
            }
            object y = c.m_Routine.Current;
            if (y is IEnumerator nested)
            {
                y = StartCoroutine(c.m_Owner, nested);
            }
            if (y is WaitForEndOfFrame)
            {
                c.m_Wait = EndOfFrame;
            }
            else if (y is Coroutine other && !other.m_Done)
            {
                c.m_Wait = Waiting;
                other.m_Waiters.Add(c);
            }
            else
            {
                // null, a finished coroutine or a WWW (always done): the next frame.
                c.m_Wait = NextFrame;
                c.m_Frame = Time.frameCount;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal int m_Wait;
        internal int m_Frame;
        internal bool m_Done;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        // The time at the start of the current frame.
        public static float time { get; private set; }
        /// <summary>
        /// No time scale exists in this stub, so unscaledTime always equals time, unlike Unity,
        /// where time and deltaTime follow Time.timeScale.
        /// </summary>
        public static float unscaledTime { get { return time; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        // The first frame is frame 1; between frames frameCount is that of the last frame.
        internal static void BeginFrame()
        {
            float now = realtimeSinceStartup;
            // deltaTime is the raw wall-clock gap since the previous frame, with no upper cap,
            // unlike Unity, which clamps it to Time.maximumDeltaTime.
            deltaTime = now - time;
            time = now;
            frameCount++;
        }
    }
}
