// Stand-in for the Unity engine: only the members the plug-in calls, and Step, a frame of the
// engine's player loop. Not the engine; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Reflection;
using Il2CppInterop.Runtime.Injection;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        /// <summary>Every component added, stepped in that order.</summary>
        public static readonly List<MonoBehaviour> All = new();

        /// <summary>Seconds of game time, moved on by Step.</summary>
        public static float Time;

        readonly List<(string Method, float Due)> invokes = new();

        public GameObject gameObject { get; internal set; }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time + time));

        public void CancelInvoke(string methodName) => invokes.RemoveAll(invoke => invoke.Method == methodName);

        /// <summary>One frame: the clock moves on, each component's Update runs, then each Invoke that is due.</summary>
        public static void Step(float deltaTime)
        {
            Time += deltaTime;
            foreach (var component in All.ToArray())
            {
                Call(component, "Update");
            }
            foreach (var component in All.ToArray())
            {
                foreach (var invoke in component.invokes.ToArray())
                {
                    if (invoke.Due <= Time)
                    {
                        component.invokes.Remove(invoke);
                        Call(component, invoke.Method);
                    }
                }
            }
        }

        static void Call(MonoBehaviour component, string methodName) =>
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
    }

    public class GameObject
    {
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            if (!ClassInjector.Registered.Contains(typeof(T)))
            {
                throw new InvalidOperationException($"{typeof(T)} is not registered with Il2Cpp");
            }
            var component = new T { gameObject = this };
            MonoBehaviour.All.Add(component);
            return component;
        }
    }
}
