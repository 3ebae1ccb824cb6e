// Stand-in for the Unity engine: Transform (hierarchy, local/world position, rotation, scale; Find/FindChild/GetChild create the blank children the scene would have held).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>World values compose as parent.TransformPoint(local) = parent position + parent rotation * (parent scale * local).</summary>
public class Transform : Component, IEnumerable
{
    internal Transform m_Parent;
    internal readonly List<Transform> m_Children = new List<Transform>();
    Vector3 m_Pos, m_Scale = Vector3.one;
    Quaternion m_Rot = Quaternion.identity;

    protected Transform() { }
    internal static Transform CreateFor(GameObject go) => new Transform { m_GameObject = go };

    public Vector3 localPosition { get => m_Pos; set => m_Pos = value; }
    public Quaternion localRotation { get => m_Rot; set => m_Rot = value; }
    public Vector3 localScale { get => m_Scale; set => m_Scale = value; }
    public Vector3 localEulerAngles { get => m_Rot.eulerAngles; set => m_Rot = Quaternion.Euler(value); }
    public Vector3 position
    {
        get => m_Parent != null ? m_Parent.TransformPoint(m_Pos) : m_Pos;
        set => m_Pos = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
    }
    public Quaternion rotation
    {
        get => m_Parent != null ? m_Parent.rotation * m_Rot : m_Rot;
        set => m_Rot = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_Scale) : m_Scale;

    Vector3 TransformPoint(Vector3 p)
    {
        var v = m_Pos + m_Rot * Vector3.Scale(m_Scale, p);
        return m_Parent != null ? m_Parent.TransformPoint(v) : v;
    }
    Vector3 InverseTransformPoint(Vector3 p)
    {
        var v = Quaternion.Inverse(m_Rot) * ((m_Parent != null ? m_Parent.InverseTransformPoint(p) : p) - m_Pos);
        return new Vector3(Div(v.x, m_Scale.x), Div(v.y, m_Scale.y), Div(v.z, m_Scale.z));
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;
    Vector3 TransformDirection(Vector3 d) => rotation * d;

    public void Translate(Vector3 translation) => Translate(translation, Space.Self);
    void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
    public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
    void Rotate(Vector3 eulers, Space relativeTo) => Turn(Quaternion.Euler(eulers), relativeTo);
    void Turn(Quaternion q, Space s) { if (s == Space.Self) m_Rot = m_Rot * q; else rotation = q * rotation; }

    public Transform parent { get => m_Parent; set => SetParent(value, true); }
    internal Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
    public int childCount => m_Children.Count;
    void SetParent(Transform p, bool worldPositionStays)
    {
        if ((object)p == m_Parent) return;
        for (var q = p; q != null; q = q.m_Parent) if (q == this) { Debug.LogError("SetParent: the new parent is a child of " + name); return; }
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
        bool wasActive = m_GameObject.activeInHierarchy;
        SetParentRaw(p);
        if (worldPositionStays)
        {
            position = wp; rotation = wr;
            var ps = p != null ? p.lossyScale : Vector3.one;
            m_Scale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
        }
        if (wasActive != m_GameObject.activeInHierarchy) Engine.HierarchyActivationChanged(m_GameObject);
    }
    internal void SetParentRaw(Transform p) { m_Parent?.m_Children.Remove(this); m_Parent = p; p?.m_Children.Add(this); }

    /// <summary>The child at index; past the end, blank active children ("Child&lt;n&gt;") are created up to it.</summary>
    public Transform GetChild(int index)
    {
        // Only a negative index throws in this stub; Unity throws this exception for any index at
        // or past childCount, where the loop below instead adds blank children.
        if (index < 0) throw new UnityException("Transform child out of bounds");
        while (m_Children.Count <= index) Engine.CreateBlankChild(this, "Child" + m_Children.Count);
        return m_Children[index];
    }
    /// <summary>The descendant at "a/b/c" (any active state); missing steps are created as blank active children.</summary>
    public Transform Find(string n) => Engine.FindOrCreateChild(this, n);
    /// <summary>
    /// Like Find, this creates missing steps here; in Unity, Find gives null when the path matches
    /// nothing.
    /// </summary>
    public Transform FindChild(string n) => Engine.FindOrCreateChild(this, n);

    public IEnumerator GetEnumerator() { for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i]; }
}
