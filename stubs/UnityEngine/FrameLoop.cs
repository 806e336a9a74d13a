// Stand-in for the Unity player loop (not a Unity API): the host calls Step to run one frame.
// A frame runs Start once before a behaviour's first Update, then Update on enabled behaviours of
// active objects, then coroutines and due Invokes, then the destroys asked for in the frame.
// An exception in any of them is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        internal static float time;
        static int frame;

        public static void Step(float deltaTime)
        {
            time += deltaTime;
            frame++;
            Time.deltaTime = deltaTime;

            List<MonoBehaviour> running = Running();
            foreach (MonoBehaviour behaviour in running.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
            foreach (MonoBehaviour behaviour in running.Where(b => b.enabled && b.gameObject.activeInHierarchy))
                Call(behaviour, "Update", null);

            foreach (MonoBehaviour behaviour in objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>()))
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToList())
                    if (coroutine.IsDue(frame))
                        Resume(behaviour, coroutine);
                foreach (KeyValuePair<string, float> invoke in behaviour.invokes.Where(i => i.Value <= time).ToList())
                {
                    behaviour.invokes.Remove(invoke);
                    Call(behaviour, invoke.Key, null);
                }
            }

            foreach (Object obj in toDestroy.ToList())
                DestroyNow(obj);
            toDestroy.Clear();
        }

        /// <summary>Runs frames of the given length for the given number of seconds.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < seconds - deltaTime / 2; t += deltaTime)
                Step(deltaTime);
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, as loading a new scene does.</summary>
        public static void ClearScene()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
                DestroyNow(go);
            toDestroy.Clear();
        }

        /// <summary>Sets a field as Unity's scene loader does from the serialized scene, private ones included.</summary>
        public static void SetSerializedField(Object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static List<MonoBehaviour> Running()
        {
            return objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled).ToList();
        }

        internal static void Awake(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.awoken)
                return;
            behaviour.awoken = true;
            Call(behaviour, "Awake", null);
        }

        internal static void MarkForDestroy(Object obj)
        {
            toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component component = (Component)obj;
                component.gameObject.components.Remove(component);
                Call(component as MonoBehaviour, "OnDestroy", null);
                component.destroyed = true;
                return;
            }
            foreach (Transform child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            foreach (Component component in go.components)
            {
                Call(component as MonoBehaviour, "OnDestroy", null);
                component.destroyed = true;
            }
            go.transform.SetParent(null);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void Resume(MonoBehaviour behaviour, Coroutine coroutine)
        {
            try
            {
                if (coroutine.routine.MoveNext())
                {
                    coroutine.Wait(coroutine.routine.Current, frame, time);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            coroutine.done = true;
            behaviour.coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Calls a method by name with no argument or one, whatever its access, base classes
        /// included; a missing method is skipped. Returns what the method returned.
        /// </summary>
        internal static object Call(MonoBehaviour behaviour, string methodName, object value)
        {
            if (behaviour == null)
                return null;
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                if (method == null)
                    continue;
                try
                {
                    return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                    return null;
                }
            }
            return null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running routine; yielding one waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal bool done;
        int resumeFrame;
        float resumeTime;
        Coroutine awaited;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal void Wait(object instruction, int frame, float time)
        {
            resumeFrame = frame + 1;
            WaitForSeconds wait = instruction as WaitForSeconds;
            resumeTime = wait != null ? time + wait.seconds : 0;
            awaited = instruction as Coroutine;
        }

        internal bool IsDue(int frame)
        {
            return !done && frame >= resumeFrame && FrameLoop.time >= resumeTime && (awaited == null || awaited.done);
        }
    }
}
