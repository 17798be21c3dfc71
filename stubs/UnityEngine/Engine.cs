// Stand-in for the Unity engine's player loop: messages by name, Invoke, coroutines, physics and the frame order.
// The start program steps it in real time; tests step it with a fixed delta.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float at, rate;
        }

        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        public static IEnumerable<T> All<T>() => components.OfType<T>().ToList();

        // Forgets every object, call and setting of the last scene, as a fresh start of the player does.
        public static void Reset()
        {
            components.Clear();
            invokes.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            Time.time = Time.deltaTime = 0f;
            Input.Release();
        }

        // One frame: Start, Update, due Invokes, coroutines, physics, LateUpdate.
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour m in Live()) if (!m.started) { m.started = true; Send(m, "Start"); }
            foreach (MonoBehaviour m in Live()) if (m.started && Alive(m)) Send(m, "Update");
            foreach (Call call in invokes.ToList())
            {
                if (call.at > Time.time || !invokes.Contains(call)) continue;
                if (call.rate > 0f) call.at += call.rate; else invokes.Remove(call);
                Send(call.owner, call.method);
            }
            foreach (Coroutine c in coroutines.ToList()) if (!c.done && c.lastFrame < frame && Ready(c)) Resume(c);
            coroutines.RemoveAll(c => c.done);
            // Physics runs here once per frame with the frame's delta, after Update and
            // coroutines. Trigger and collision messages therefore come later in the frame than in
            // Unity, whose fixed-step physics runs before Update.
            Physics2D.Simulate(deltaTime);
            foreach (MonoBehaviour m in Live()) if (m.started && Alive(m)) Send(m, "LateUpdate");
            Input.EndFrame();
        }

        // Sends a message to every living behaviour, as the player does with OnApplicationFocus.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour m in Live()) Send(m, message, args);
        }

        private static List<MonoBehaviour> Live() => components.OfType<MonoBehaviour>().Where(Alive).ToList();
        private static bool Alive(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(mi => mi.Name == name);
                methods[(type, name)] = method;
            }
            return method;
        }

        // Calls a script's method by name if it has one; an exception is printed and the frame goes on, as in Unity.
        internal static object Send(object target, string name, params object[] args)
        {
            MethodInfo method = Method(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new Call { owner = owner, method = method, at = Time.time + time, rate = rate });

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because " + owner.name + " is inactive");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, bool invokesToo = false)
        {
            coroutines.FindAll(c => c.owner == owner).ForEach(c => c.done = true);
            if (invokesToo) invokes.RemoveAll(i => i.owner == owner);
        }

        /// <summary>
        /// Here any yielded value other than WaitForSeconds or a CustomYieldInstruction, a
        /// Coroutine included, waits only for the next frame; Unity waits for a yielded Coroutine
        /// to finish.
        /// </summary>
        private static bool Ready(Coroutine c) => c.waiting is CustomYieldInstruction y ? !y.keepWaiting : c.waiting is WaitForSeconds ? Time.time >= c.resumeAt : true;

        private static void Resume(Coroutine c)
        {
            c.lastFrame = frame;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
                c.done = true;
                return;
            }
            c.waiting = c.routine.Current;
            if (c.waiting is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Here this equals game time, which Step advances, whereas Unity's realtimeSinceStartup
        /// counts real seconds.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }
}
