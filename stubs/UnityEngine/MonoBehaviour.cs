// Stand-in for the Unity engine: Behaviour, MonoBehaviour (messages found by name, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Behaviour : Component
{
    internal bool m_Enabled = true;
    internal bool m_Awoken, m_Live, m_Started, m_StartQueued, m_Deferred;

    public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); } }
    public bool isActiveAndEnabled => m_Live;

    /// <summary>Engine components (AudioSource...) hear their own enable/disable here.</summary>
    internal virtual void OnEngineEnable() { }
    internal virtual void OnEngineDisable() { }
}

public class MonoBehaviour : Behaviour
{
    public static void print(object message) => Debug.Log(message);

    // ---- coroutines ----
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
    public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => routine != null && c.m_Routine == routine);
    public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
    public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

    // ---- delayed calls by name (game time) ----
    public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    public void CancelInvoke() => Engine.CancelInvoke(this, null);
    public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    public bool IsInvoking() => Engine.IsInvoking(this, null);
    public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

    /// <summary>The engine messages of a script type, found by name on the most-derived declaration (any access, base classes too).</summary>
    internal sealed class Messages
    {
        public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy, OnApplicationPause;
        static readonly ConcurrentDictionary<Type, Messages> s_Cache = new ConcurrentDictionary<Type, Messages>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> s_Named = new ConcurrentDictionary<(Type, string), MethodInfo[]>();

        public static Messages Get(Type t) => s_Cache.GetOrAdd(t, k => new Messages
        {
            Awake = Find(k, "Awake", 0), Start = Find(k, "Start", 0), Update = Find(k, "Update", 0),
            LateUpdate = Find(k, "LateUpdate", 0), FixedUpdate = Find(k, "FixedUpdate", 0),
            OnEnable = Find(k, "OnEnable", 0), OnDisable = Find(k, "OnDisable", 0), OnDestroy = Find(k, "OnDestroy", 0),
            OnApplicationPause = Find(k, "OnApplicationPause", 1) ?? Find(k, "OnApplicationPause", 0),
        });

        /// <summary>Every non-generic instance method of that name with at most one parameter, most-derived first.</summary>
        public static MethodInfo[] Named(Type t, string name) => s_Named.GetOrAdd((t, name), key =>
        {
            var l = new List<MethodInfo>();
            for (var k = key.Item1; k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
                foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == key.Item2 && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) l.Add(m);
            return l.ToArray();
        });

        public static MethodInfo Find(Type t, string name, int paramCount)
        {
            foreach (var m in Named(t, name)) if (m.GetParameters().Length == paramCount) return m;
            return null;
        }
    }
}

public class YieldInstruction { }

/// <summary>Resumes the coroutine after this much game (scaled) time.</summary>
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
}
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }

/// <summary>A handle on a running coroutine; yielding it waits until it finishes.</summary>
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour m_Owner;
    internal IEnumerator m_Routine;
    internal string m_MethodName;
    internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
    internal object m_Wait;
    internal int m_ResumeFrame;
    internal double m_ResumeTime;
    internal bool m_EndOfFrame, m_Done;
    internal Coroutine() { }
}

public class AsyncOperation : YieldInstruction
{
    internal bool m_Done;
    public bool isDone => m_Done;
    public float progress => m_Done ? 1f : 0.9f;
    public bool allowSceneActivation { get; set; } = true;
    public int priority { get; set; }
    public event Action<AsyncOperation> completed;
    internal void Complete() { if (m_Done) return; m_Done = true; completed?.Invoke(this); }
}

/// <summary>A yield that keeps the coroutine waiting, one frame at a time, while keepWaiting is true.</summary>
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}
public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> m_P; public WaitUntil(Func<bool> predicate) { m_P = predicate; }
    public override bool keepWaiting => !m_P();
}
public sealed class WaitWhile : CustomYieldInstruction
{
    readonly Func<bool> m_P; public WaitWhile(Func<bool> predicate) { m_P = predicate; }
    public override bool keepWaiting => m_P();
}
