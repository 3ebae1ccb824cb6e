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

    /// <summary>Engine components (AudioSource...) hear their own enable/disable here.</summary>
    internal virtual void OnEngineEnable() { }
    internal virtual void OnEngineDisable() { }
}

public class MonoBehaviour : Behaviour
{
    // ---- coroutines ----
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
    public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => routine != null && c.m_Routine == routine);
    public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

    // ---- delayed calls by name (game time) ----
    public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);

    /// <summary>The engine messages of a script type, found by name on the most-derived declaration (any access, base classes too).</summary>
    internal sealed class Messages
    {
        public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy;
        static readonly ConcurrentDictionary<Type, Messages> s_Cache = new ConcurrentDictionary<Type, Messages>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> s_Named = new ConcurrentDictionary<(Type, string), MethodInfo[]>();

        public static Messages Get(Type t) => s_Cache.GetOrAdd(t, k => new Messages
        {
            Awake = Find(k, "Awake", 0), Start = Find(k, "Start", 0), Update = Find(k, "Update", 0),
            LateUpdate = Find(k, "LateUpdate", 0), FixedUpdate = Find(k, "FixedUpdate", 0),
            OnEnable = Find(k, "OnEnable", 0), OnDisable = Find(k, "OnDisable", 0), OnDestroy = Find(k, "OnDestroy", 0),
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
internal sealed class WaitForEndOfFrame : YieldInstruction { }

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
    internal bool isDone => m_Done;
    internal void Complete() { m_Done = true; }
}

