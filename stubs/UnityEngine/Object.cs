// Stand-in for the Unity engine: the base Object (null-on-destroy, Destroy, Instantiate, Find), ScriptableObject and the script attributes.
using System;

namespace UnityEngine;

public class Object
{
    static int s_NextId;
    internal int m_InstanceID = ++s_NextId;
    internal bool m_Destroyed;
    internal bool m_PendingDestroy;
    internal string m_Name;

    internal Object() { }

    public virtual string name { get => m_Name ?? ""; set => m_Name = value; }
    public override string ToString() => name + " (" + GetType().FullName + ")";
    public override int GetHashCode() => m_InstanceID;
    public override bool Equals(object other)
    {
        if (other is Object o) return this == o;
        return other == null && m_Destroyed;
    }

    /// <summary>True for a live object: not null and not destroyed.</summary>
    internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;

    public static bool operator ==(Object x, Object y)
    {
        bool xa = Alive(x), ya = Alive(y);
        if (!xa && !ya) return true;
        if (!xa || !ya) return false;
        return ReferenceEquals(x, y);
    }
    public static bool operator !=(Object x, Object y) => !(x == y);
    public static implicit operator bool(Object exists) => Alive(exists);

    // ---- destruction (deferred to the end of the frame) ----
    public static void Destroy(Object obj) => Engine.DestroyLater(obj, 0f);
    public static void DestroyObject(Object obj) => Engine.DestroyLater(obj, 0f);
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj, true);
    public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

    // ---- cloning ----
    public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, default, default);
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, true, position, rotation);

    internal virtual Object CloneAsset()
    {
        var c = (Object)MemberwiseClone();
        c.m_InstanceID = ++s_NextId; c.m_Destroyed = false; c.m_PendingDestroy = false;
        return c;
    }

    // ---- finding (active objects of the scene only) ----
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    static Object FindObjectOfType(Type type) { var l = Engine.FindObjectsOfType(type, true); return l.Count > 0 ? l[0] : null; }
}

/// <summary>Data asset; create with CreateInstance.</summary>
internal class ScriptableObject : Object
{
    internal static ScriptableObject CreateInstance(Type type)
    {
        var o = (ScriptableObject)Activator.CreateInstance(type, true);
        // The new instance is named after its type here, whereas Unity leaves the name of an
        // object made by CreateInstance empty.
        o.name = type.Name;
        var m = MonoBehaviour.Messages.Get(type);
        if (m.Awake != null) Engine.Invoke(o, m.Awake, null);
        if (m.OnEnable != null) Engine.Invoke(o, m.OnEnable, null);
        return o;
    }
}

internal class UnityException : Exception { public UnityException(string message) : base(message) { } }

[AttributeUsage(AttributeTargets.Field)] internal sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
/// <summary>
/// This stub drops the menu name, whereas Unity's attribute keeps it and exposes it through its
/// componentMenu property.
/// </summary>
[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
