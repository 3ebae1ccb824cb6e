// Stand-in for the Unity engine: GameObject and Component (activation, tags, components, lookups that create what the scene would hold, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> m_Components = new List<Component>();
    internal Transform m_Transform;
    internal bool m_ActiveSelf = true, m_IsAsset, m_DontDestroyOnLoad;   // m_IsAsset: a prefab-like asset, outside every scene, never ticks
    string m_Tag = "Untagged";

    public GameObject(string name) : this(name, false) { }
    internal GameObject(string name, bool asset)
    {
        m_Name = name; m_IsAsset = asset;
        m_Transform = Transform.CreateFor(this);
        m_Components.Add(m_Transform);
        if (!asset) Engine.RegisterObject(this);
    }

    public Transform transform => m_Transform;
    public GameObject gameObject => this;
    public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
    public int layer { get; set; }
    public bool activeSelf => m_ActiveSelf;
    public bool activeInHierarchy => m_ActiveSelf && !m_IsAsset && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
    public void SetActive(bool value) => Engine.SetActive(this, value);

    public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
    public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

    /// <summary>The component of that type; when there is none and the type is a concrete component type (Collider: BoxCollider,
    /// Renderer: MeshRenderer), one is added, with placeholders for its null serialized references (see Engine.cs).</summary>
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    internal Component GetComponent(Type type)
    {
        var c = FindComponent(type);
        if (c == null && !m_Destroyed && Engine.AutoAddType(type) is Type add) c = Engine.AddLookupComponent(this, add);
        return c;
    }
    internal Component FindComponent(Type type)
    {
        foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
        return null;
    }
    public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) l.Add(t); return l.ToArray(); }

    /// <summary>Own component first, then those of active (or all) descendants; when there is none, adds one here as GetComponent does.</summary>
    internal T GetComponentInChildren<T>(bool includeInactive)
    {
        var own = FindComponent(typeof(T));
        if (own != null) return (T)(object)own;
        var l = new List<T>(); Collect(m_Transform, includeInactive, l);
        return l.Count > 0 ? l[0] : GetComponent<T>();
    }
    internal T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(m_Transform, includeInactive, l); return l.ToArray(); }
    static void Collect<T>(Transform t, bool includeInactive, List<T> results)
    {
        var go = t.m_GameObject;
        if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) return;
        foreach (var c in go.m_Components) if (!c.m_Destroyed && c is T x) results.Add(x);
        foreach (var ch in t.m_Children) Collect(ch, includeInactive, results);
    }

    /// <summary>Calls the named method (any access, base classes too) on every MonoBehaviour of an active object; with a value, a one-parameter method that takes it is preferred, else a parameterless one.</summary>
    public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);

    /// <summary>The first active object with that name (or "a/b" path), else a new blank root object standing in for the scene's one.</summary>
    public static GameObject Find(string name) => Engine.FindGameObject(name);
    /// <summary>The first active object with that tag, else a new blank root object named and tagged so.</summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.FindWithTag(tag);
}

public class Component : Object
{
    internal GameObject m_GameObject;
    internal Component() { m_GameObject = Engine.ConstructingOwner(GetType()); }

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject?.m_Transform;
    public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
    public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);

    public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
}
