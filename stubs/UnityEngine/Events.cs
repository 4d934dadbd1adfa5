// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and persistent calls
// (a target object and a method name, re-pointed when the object is cloned, as a scene's button wiring is).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke(object[] dynamicArgs)
        {
            if (!Object.Alive(target)) return;
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == methodName && x.GetParameters().Length <= 1)
                .OrderByDescending(x => x.GetParameters().Length == (argument != null || dynamicArgs.Length > 0 ? 1 : 0)).FirstOrDefault();
            if (m == null)
            {
                Debug.LogError("No method " + methodName + " on " + target.GetType().Name);
                return;
            }
            object[] args = m.GetParameters().Length == 0 ? null
                : argument != null ? new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType) }
                : dynamicArgs.Take(1).ToArray();
            m.Invoke(target, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Wires a method by name as a scene does (kept by Instantiate); the start program uses it.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(params object[] dynamicArgs) { foreach (PersistentCall c in persistentCalls.ToList()) c.Invoke(dynamicArgs); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        List<UnityAction> Listeners { get { return listeners ?? (listeners = new List<UnityAction>()); } }
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in Listeners.ToList()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run here: unlike Unity's UnityEvent&lt;T0&gt;, this class has no
        /// AddListener, so a handler must be wired with AddPersistentListener.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
        }
    }
}
