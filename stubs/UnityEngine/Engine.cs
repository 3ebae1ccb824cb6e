// Stand-in for the Unity engine: the engine itself (frame loop, scenes, object lifecycle, placeholders); `Engine` is the stand-in's one public entry.
//
// * Frame (Engine.Step): Time advances by StepSeconds; pending Start; FixedUpdate, Update (live, started
//   behaviours, in the order added); coroutines (yield null: next frame; WaitForSeconds: scaled time; WWW, AsyncOperation,
//   Coroutine: when done); Invoke timers (game time; they fire while the object is inactive too, unless the behaviour is
//   destroyed); LateUpdate; WaitForEndOfFrame; Input Down/Up cleared; deferred Destroy; a requested scene load.
// * Messages are found by name, any access, declared in the type or a base class (most-derived wins). An exception thrown
//   by a message, coroutine, Invoke or SendMessage target goes to Debug.LogException (stderr, with the stack) and to
//   Engine.Exceptions; the frame goes on.
// * Scene build: Awake/OnEnable of everything added while the build action runs wait until it returns; then null
//   serialized references get placeholders, then each behaviour gets Awake then OnEnable (if active) in the order added.
//   A singleton touched inside a build action therefore has not had its Awake yet.
// * Placeholders, for null fields that are public, or private with [SerializeField] (not [NonSerialized], [HideInInspector]
//   or readonly), of a UnityEngine.Object type or an array / List<> of one:
//     GameObject  -> the component's direct child with the field's name (any case); else a blank ACTIVE object under a
//                    hidden INACTIVE root "__Placeholders", destroyed with the scene (a kept one holds those of Resources
//                    prefabs, and those a DontDestroyOnLoad object refers to when the scene goes): it never ticks, and
//                    Instantiate / NGUITools.AddChild of it give a live blank object, like a prefab.
//     Transform   -> the direct child named like the field, else a new blank active child of that name.
//     Component T -> T on that child (added when missing), else a new blank active child named like the field with T
//                    (Collider: BoxCollider, Renderer: MeshRenderer; other abstract types and interfaces stay null).
//     assets      -> blank instances (Texture/Texture2D: 2x2 white; AudioClip; TextAsset).
//     array/List  -> the registration's length, else PlaceholderArrayLength (4) elements named <field><i> (an empty
//                    array if the type gets none).
//   Placeholder components are filled too, two levels deep. A component that a lookup adds (GetComponent<T>,
//   GetComponentInChildren<T> on an object lacking T) is filled the same way before its Awake; a plain AddComponent is not.
// * Instantiate: names (root + "(Clone)"), tags, layers, active flags, local transforms and components are copied; each
//   component is a new instance (its constructor runs) given the original's instance fields: references into the cloned
//   hierarchy point to the clones, arrays and List<> are copied, [Serializable] class instances shallow-copied; delegates
//   and other reference types (dictionaries, plain classes) keep what the constructor made. Then Awake/OnEnable if active.
// * Reset runs no game code: every object is just marked destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine;

public static class Engine
{
    sealed class Scene { public Action Build; public int ArrayLength; }
    sealed class Timer { public MonoBehaviour Target; public string Name; public double Due; public bool Cancelled; }
    static readonly Dictionary<string, Scene> s_Scenes = new();
    static readonly List<GameObject> s_Objects = new();          // scene objects (not assets), in creation order
    static readonly List<Behaviour> s_Behaviours = new();        // in the order added
    static readonly List<Coroutine> s_Coroutines = new();
    static readonly List<Timer> s_Timers = new();
    static readonly List<Object> s_PendingDestroy = new();
    static readonly List<(Object obj, double at)> s_DelayedDestroy = new();
    static readonly List<Behaviour> s_PendingStart = new();
    static readonly List<AsyncOperation> s_PendingOps = new();
    static readonly Stack<(GameObject go, Type type)> s_Constructing = new();
    static List<Component> s_Build;                              // components added while a scene build runs
    static bool s_InFrame, s_Loading;
    static string s_PendingLoad;
    static GameObject s_SceneHolder, s_KeptHolder;
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // ---- public entry ----
    public static void RegisterScene(string name, Action build) => RegisterScene(name, build, -1);
    /// <summary>As RegisterScene(name, build), with the number of placeholders for null arrays/lists of this scene (-1: PlaceholderArrayLength).</summary>
    public static void RegisterScene(string name, Action build, int placeholderArrayLength) => s_Scenes[name] = new Scene { Build = build, ArrayLength = placeholderArrayLength };
    /// <summary>Requests a load as Application.LoadLevelAsync does: applied at the end of the running frame, at once when no frame runs.</summary>
    public static AsyncOperation LoadScene(string name) => RequestLoad(name);
    public static string SceneName { get; private set; }
    /// <summary>The last name asked for through LoadLevelAsync/LoadLevel/LoadScene, registered or not.</summary>
    public static string LastRequestedScene { get; private set; }
    /// <summary>Set by Application.Quit.</summary>
    public static bool QuitRequested { get; set; }
    /// <summary>Unscaled seconds per frame (default 1/30).</summary>
    public static float StepSeconds { get; set; } = 1f / 30f;
    static int PlaceholderArrayLength { get; set; } = 4;
    /// <summary>Wall-clock cap of one RunUntil, in seconds (default 30).</summary>
    static double RunUntilWallSeconds { get; set; } = 30;
    /// <summary>False: Debug.Log/LogWarning are not echoed (errors and exceptions always are).</summary>
    internal static bool EchoLogs { get; set; } = true;
    /// <summary>Every exception given to Debug.LogException, oldest first (cleared by Reset).</summary>
    public static readonly List<Exception> Exceptions = new();

    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Step called inside a frame");
            s_InFrame = true;
            try
            {
                Time.Advance(StepSeconds);
                RunStarts();
                RunMessage(m => m.FixedUpdate);
                RunMessage(m => m.Update);
                RunCoroutines(false);
                RunTimers();
                RunMessage(m => m.LateUpdate);
                RunCoroutines(true);
                Input.EndFrame();
                ProcessDestroys();
                Compact();
            }
            finally { s_InFrame = false; }
            ApplyPendingLoads();
        }
    }

    /// <summary>Steps until done() (checked before each frame) is true; false after maxFrames frames or RunUntilWallSeconds.
    /// While a WWW is in flight each frame also sleeps 2 ms of real time.</summary>
    public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        var sw = Stopwatch.StartNew();
        for (int n = 0; ; n++)
        {
            if (done()) return true;
            if (n >= maxFrames || sw.Elapsed.TotalSeconds > RunUntilWallSeconds) return false;
            Step(1);
            if (WWW.InFlight > 0) Thread.Sleep(2);
        }
    }

    /// <summary>Marks every object destroyed (DontDestroyOnLoad ones too; no game code runs); clears coroutines, timers, a pending
    /// load, PlayerPrefs, Input, Exceptions; resets Time (not StepSeconds), Screen, the random seed and the scene names. Keeps registrations.</summary>
    public static void Reset()
    {
        if (s_InFrame) throw new InvalidOperationException("Engine.Reset called inside a frame");
        foreach (var go in s_Objects) MarkDestroyed(go);
        Resources.ResetState();
        s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Timers.Clear(); s_PendingDestroy.Clear();
        s_DelayedDestroy.Clear(); s_PendingStart.Clear(); s_PendingOps.Clear(); s_Constructing.Clear();
        s_PendingLoad = null; s_Build = null; s_Loading = false; s_SceneHolder = s_KeptHolder = null;
        SceneName = LastRequestedScene = null; QuitRequested = false;
        Time.ResetState(); Input.ResetState(); Random.ResetState(); PlayerPrefs.DeleteAll(); Screen.ResetState();
        Exceptions.Clear();
    }

    // ---- objects and messages ----
    internal static void RegisterObject(GameObject go) => s_Objects.Add(go);
    internal static IEnumerable<GameObject> LiveObjects() { for (int i = 0; i < s_Objects.Count; i++) if (!s_Objects[i].m_Destroyed) yield return s_Objects[i]; }
    internal static GameObject ConstructingOwner(Type t) => s_Constructing.Count > 0 && s_Constructing.Peek().type == t ? s_Constructing.Peek().go : null;

    /// <summary>Calls a method, reporting (not throwing) what it throws.</summary>
    internal static object Invoke(object target, MethodInfo m, object[] args)
    {
        try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Debug.LogException(e); return null; }
    }
    static void Message(Behaviour b, Func<MonoBehaviour.Messages, MethodInfo> pick)
    {
        if (b is MonoBehaviour && pick(MonoBehaviour.Messages.Get(b.GetType())) is MethodInfo m) Invoke(b, m, null);
    }

    /// <summary>Brings Awake / OnEnable / OnDisable in line with the object's activity and the enabled flag.</summary>
    internal static void Refresh(Behaviour b)
    {
        var go = b.m_GameObject;
        if (b.m_Destroyed || b.m_Deferred || go == null) return;
        if (!b.m_Awoken && go.activeInHierarchy)
        {
            b.m_Awoken = true;
            Message(b, m => m.Awake);
            if (b.m_Destroyed) return;
        }
        bool live = b.m_Awoken && b.m_Enabled && go.activeInHierarchy;
        if (live == b.m_Live) return;
        b.m_Live = live;
        if (live)
        {
            if (!b.m_Started && !b.m_StartQueued) { b.m_StartQueued = true; s_PendingStart.Add(b); }
            b.OnEngineEnable(); Message(b, m => m.OnEnable);
        }
        else { b.OnEngineDisable(); Message(b, m => m.OnDisable); }
    }

    internal static void SetActive(GameObject go, bool value)
    {
        if (go.m_Destroyed || go.m_ActiveSelf == value) return;
        bool was = go.activeInHierarchy;
        go.m_ActiveSelf = value;
        if (was != go.activeInHierarchy) HierarchyActivationChanged(go);
    }
    internal static void HierarchyActivationChanged(GameObject go)
    {
        var comps = new List<Component>();
        foreach (var g in Hierarchy(go)) comps.AddRange(g.m_Components);
        foreach (var c in comps) if (c is MonoBehaviour mb && !c.m_GameObject.activeInHierarchy) StopCoroutines(mb, k => true);
        foreach (var c in comps) if (c is Behaviour b) Refresh(b);
    }
    static List<GameObject> Hierarchy(GameObject go, List<GameObject> into = null)
    {
        into ??= new List<GameObject>();
        into.Add(go);
        foreach (var ch in go.m_Transform.m_Children) Hierarchy(ch.m_GameObject, into);
        return into;
    }

    static void RunStarts()
    {
        while (s_PendingStart.Count > 0)
        {
            var batch = s_PendingStart.ToArray(); s_PendingStart.Clear();
            foreach (var b in batch)
            {
                b.m_StartQueued = false;
                if (b.m_Destroyed || b.m_Started || !b.m_Live) continue;
                b.m_Started = true;
                if (b is MonoBehaviour mb && MonoBehaviour.Messages.Get(b.GetType()).Start is MethodInfo m
                    && Invoke(b, m, null) is IEnumerator e && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) StartCoroutine(mb, e, "Start");
            }
        }
    }
    static void RunMessage(Func<MonoBehaviour.Messages, MethodInfo> pick)
    {
        foreach (var b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started && !b.m_Destroyed) Message(b, pick);
    }

    /// <summary>SendMessage to each MonoBehaviour of an active object; true when a method received it.</summary>
    internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
    {
        if (!Object.Alive(go) || !go.activeInHierarchy) return false;
        bool any = false;
        foreach (var c in go.m_Components.ToArray())
        {
            if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
            MethodInfo pick = null; object[] args = null;
            var ms = MonoBehaviour.Messages.Named(c.GetType(), name);
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (hasValue && ps.Length == 1 && ArgFits(ps[0].ParameterType, value, out var conv)) { pick = m; args = new[] { conv }; break; }
            }
            if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0);
            if (pick == null && !hasValue && ms.Length > 0)
            {
                pick = ms[0]; var pt = pick.GetParameters()[0].ParameterType;
                args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            if (pick == null) continue;
            any = true;
            Invoke(c, pick, pick.GetParameters().Length == 0 ? null : args);
        }
        if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        return any;
    }
    static bool ArgFits(Type p, object value, out object conv)
    {
        conv = value;
        if (value == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
        if (p.IsInstanceOfType(value)) return true;
        if (!(p.IsPrimitive || p.IsEnum) || !(value is IConvertible)) return false;
        try { conv = p.IsEnum ? Enum.ToObject(p, value) : Convert.ChangeType(value, p); return true; } catch { return false; }
    }

    // ---- coroutines and Invoke timers ----
    internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
    {
        if (routine == null || !Object.Alive(mb)) { Debug.LogError("StartCoroutine: no routine or a destroyed behaviour"); return null; }
        if (!mb.m_GameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
        var c = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
        c.m_Stack.Push(routine);
        s_Coroutines.Add(c);
        Advance(c);
        return c;
    }
    /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once, and the outer one goes on as soon as it ends.</summary>
    static void Advance(Coroutine c)
    {
        while (!c.m_Done)
        {
            var top = c.m_Stack.Peek();
            bool moved;
            try { moved = top.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
            if (c.m_Done) return;
            if (!moved) { c.m_Stack.Pop(); if (c.m_Stack.Count == 0) c.m_Done = true; continue; }
            var y = top.Current;
            if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
            c.m_Wait = y; c.m_EndOfFrame = y is WaitForEndOfFrame;
            c.m_ResumeFrame = Time.frameCount + (c.m_EndOfFrame && s_InFrame ? 0 : 1);
            if (y is WaitForSeconds w) c.m_ResumeTime = Time.s_Time + w.m_Seconds;
            return;
        }
    }
    static bool Ready(Coroutine c) => c.m_Wait switch
    {
        WaitForSeconds _ => Time.s_Time + 1e-6 >= c.m_ResumeTime,
        WWW w => w.isDone,
        AsyncOperation a => a.isDone,
        Coroutine k => k.m_Done,
        _ => true,
    };
    static void RunCoroutines(bool endOfFrame)
    {
        foreach (var c in s_Coroutines.ToArray())
        {
            if (c.m_Done) continue;
            if (!Object.Alive(c.m_Owner) || !c.m_Owner.m_GameObject.activeInHierarchy) c.m_Done = true;
            else if (c.m_EndOfFrame == endOfFrame && Time.frameCount >= c.m_ResumeFrame && Ready(c)) Advance(c);
        }
        s_Coroutines.RemoveAll(x => x.m_Done);
    }
    internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
    {
        foreach (var c in s_Coroutines) if (c.m_Owner == (object)mb && !c.m_Done && which(c)) c.m_Done = true;
    }

    internal static void AddInvoke(MonoBehaviour mb, string name, float time) =>
        s_Timers.Add(new Timer { Target = mb, Name = name, Due = Time.s_Time + Math.Max(0f, time) });
    static void RunTimers()
    {
        foreach (var t in s_Timers.ToArray())
        {
            if (t.Cancelled || !Object.Alive(t.Target)) { t.Cancelled = true; continue; }
            if (Time.s_Time + 1e-6 < t.Due) continue;
            t.Cancelled = true;
            var m = MonoBehaviour.Messages.Find(t.Target.GetType(), t.Name, 0);
            if (m == null) Debug.LogError("Trying to Invoke method: " + t.Target.GetType().Name + "." + t.Name + " couldn't be called.");
            else Invoke(t.Target, m, null);
        }
        s_Timers.RemoveAll(x => x.Cancelled);
    }

    // ---- components ----
    internal static bool CanAutoAdd(Type t) =>
        t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters &&
        t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(Collider) && t != typeof(Renderer);
    /// <summary>What a lookup adds for a missing type: the type itself when concrete; BoxCollider for Collider, MeshRenderer for Renderer; else null.</summary>
    internal static Type AutoAddType(Type t) => t == typeof(Collider) ? typeof(BoxCollider) : t == typeof(Renderer) ? typeof(MeshRenderer) : CanAutoAdd(t) ? t : null;

    /// <summary>Creates a component with its messages deferred.</summary>
    static Component CreateComponent(GameObject go, Type t)
    {
        Component c;
        s_Constructing.Push((go, t));
        try { c = (Component)Activator.CreateInstance(t, true); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); throw; }
        finally { s_Constructing.Pop(); }
        c.m_GameObject = go;
        go.m_Components.Add(c);
        if (c is Behaviour b) { b.m_Deferred = true; s_Behaviours.Add(b); }
        return c;
    }
    static Component NewComponent(GameObject go, Type t)
    {
        if (t == null) throw new ArgumentNullException("componentType");
        if (!CanAutoAdd(t) && t != typeof(Collider) && t != typeof(Renderer)) { Debug.LogError("AddComponent: " + t.Name + " is not a concrete component type"); return null; }
        if (!Object.Alive(go)) { Debug.LogError("AddComponent on a destroyed object"); return null; }
        var c = CreateComponent(go, t);
        s_Build?.Add(c);
        return c;
    }
    /// <summary>AddComponent: Awake/OnEnable at once if the object is active (unless a scene build runs).</summary>
    internal static Component AddComponent(GameObject go, Type t)
    {
        if (t == typeof(Transform)) return go.m_Transform;
        var c = NewComponent(go, t);
        if (c != null && s_Build == null) Wake(new List<Component> { c });
        return c;
    }
    /// <summary>A component a lookup adds: as AddComponent, with placeholders for its null serialized references first.</summary>
    internal static Component AddLookupComponent(GameObject go, Type t)
    {
        var c = NewComponent(go, t);
        if (c == null || s_Build != null) return c;
        var list = new List<Component> { c };
        FillPlaceholders(list, -1);
        Wake(list);
        return c;
    }
    static void Wake(List<Component> list)
    {
        foreach (var c in list) if (c is Behaviour b) b.m_Deferred = false;
        foreach (var c in list) if (c is Behaviour b) Refresh(b);
    }

    // ---- lookups standing in for the scene's content ----
    internal static Transform CreateBlankChild(Transform parent, string name)
    {
        var go = new GameObject(name) { layer = parent.m_GameObject.layer };
        go.m_Transform.SetParentRaw(parent);
        return go.m_Transform;
    }
    static Transform Child(Transform t, string name, StringComparison cmp = StringComparison.Ordinal) =>
        t.m_Children.Find(ch => !ch.m_GameObject.m_Destroyed && string.Equals(ch.m_GameObject.name, name, cmp));
    internal static Transform FindOrCreateChild(Transform t, string path)
    {
        foreach (var seg in path.Split('/'))
            if (seg == "..") t = t.m_Parent ?? t;
            else if (seg.Length > 0) t = Child(t, seg) ?? CreateBlankChild(t, seg);
        return t;
    }
    internal static GameObject FindGameObject(string name)
    {
        var path = name.TrimStart('/');
        int slash = path.IndexOf('/');
        var first = slash < 0 ? path : path.Substring(0, slash);
        GameObject hit = null;
        foreach (var go in LiveObjects())
            if (go.activeInHierarchy && go.name == first && (!name.StartsWith("/") || go.m_Transform.m_Parent == null)) { hit = go; break; }
        hit ??= new GameObject(first);
        return slash < 0 ? hit : FindOrCreateChild(hit.m_Transform, path.Substring(slash + 1)).m_GameObject;
    }
    internal static GameObject FindWithTag(string tag)
    {
        foreach (var go in LiveObjects()) if (go.activeInHierarchy && go.tag == tag) return go;
        return new GameObject(tag) { tag = tag };
    }
    internal static List<Object> FindObjectsOfType(Type t, bool first = false)
    {
        var l = new List<Object>();
        foreach (var go in LiveObjects())
        {
            if (!go.activeInHierarchy) continue;
            if (t == typeof(GameObject) || t == typeof(Object)) l.Add(go);
            else foreach (var c in go.m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) l.Add(c);
            if (first && l.Count > 0) break;
        }
        return l;
    }

    // ---- placeholders (see the top of this file) ----
    static bool IsObjectType(Type t) => typeof(Object).IsAssignableFrom(t);

    /// <summary>Fills the list's components; placeholder components are appended to the list and filled in turn.</summary>
    static void FillPlaceholders(List<Component> list, int arrayLength)
    {
        var depth = new Dictionary<Component, int>(ReferenceEqualityComparer.Instance);
        for (int i = 0; i < list.Count; i++)
        {
            var c = list[i];
            depth.TryGetValue(c, out int d);
            if (c.m_Destroyed || c is Transform || d >= 2) continue;
            try { FillFields(c, d, list, depth, arrayLength >= 0 ? arrayLength : PlaceholderArrayLength); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
    static void FillFields(Component c, int d, List<Component> list, Dictionary<Component, int> depth, int arrayLength)
    {
        for (var k = c.GetType(); k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
            foreach (var f in k.GetFields(Declared))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                var ft = f.FieldType;
                bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                var et = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType() : isList ? ft.GetGenericArguments()[0] : null;
                if (!IsObjectType(ft) && (et == null || !IsObjectType(et)) || f.GetValue(c) != null) continue;
                if (IsObjectType(ft)) { if (MakePlaceholder(c, f.Name, ft, d, list, depth) is Object v) f.SetValue(c, v); continue; }
                var items = new List<Object>();
                for (int i = 0; i < arrayLength && MakePlaceholder(c, f.Name + i, et, d, list, depth) is Object v; i++) items.Add(v);
                var coll = ft.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < items.Count; i++) if (ft.IsArray) coll[i] = items[i]; else coll.Add(items[i]);
                f.SetValue(c, coll);
            }
    }
    static Object MakePlaceholder(Component owner, string name, Type t, int d, List<Component> list, Dictionary<Component, int> depth)
    {
        var ot = owner.m_GameObject.m_Transform;
        var ch = Child(ot, name, StringComparison.OrdinalIgnoreCase);
        if (t == typeof(GameObject))
        {
            if (ch != null) return ch.m_GameObject;
            var root = ot.root.m_GameObject;
            var go = new GameObject(name);
            go.m_Transform.SetParentRaw(Holder(root.m_DontDestroyOnLoad || root.m_IsAsset).m_Transform);
            return go;
        }
        if (t == typeof(Transform)) return ch ?? CreateBlankChild(ot, name);
        if (!typeof(Component).IsAssignableFrom(t)) return CreateAsset(t, name);
        if (ch?.m_GameObject.FindComponent(t) is Component existing) return existing;
        if (!(AutoAddType(t) is Type add)) return null;
        ch ??= CreateBlankChild(ot, name);
        var before = s_Build; s_Build = list;                    // NewComponent appends it (and what it requires) to the list
        int from = list.Count;
        try { NewComponent(ch.m_GameObject, add); } finally { s_Build = before; }
        for (int i = from; i < list.Count; i++) depth[list[i]] = d + 1;
        return ch.m_GameObject.FindComponent(t);
    }
    static GameObject Holder(bool kept)
    {
        ref var h = ref kept ? ref s_KeptHolder : ref s_SceneHolder;
        if (!Object.Alive(h)) h = new GameObject("__Placeholders") { m_ActiveSelf = false, m_DontDestroyOnLoad = kept };
        return h;
    }
    /// <summary>Before a scene goes: GameObject placeholders that objects kept by DontDestroyOnLoad refer to move to the kept holder.</summary>
    static void RescuePlaceholders()
    {
        if (!Object.Alive(s_SceneHolder)) return;
        var ht = s_SceneHolder.m_Transform;
        foreach (var go in LiveObjects())
        {
            if (!go.m_Transform.root.m_GameObject.m_DontDestroyOnLoad) continue;
            foreach (var c in go.m_Components)
                for (var k = c.GetType(); k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
                    foreach (var f in k.GetFields(Declared))
                    {
                        var v = f.GetValue(c);
                        foreach (var o in v is IList l && !(v is string) ? l : new[] { v })
                            if (o is GameObject g && !g.m_Destroyed && g.m_Transform.m_Parent == ht) g.m_Transform.SetParentRaw(Holder(true).m_Transform);
                    }
        }
    }
    /// <summary>A blank asset of the type (null for abstract, GameObject and component types).</summary>
    internal static Object CreateAsset(Type t, string name)
    {
        if (t != typeof(Object) && t.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(2, 2) { name = name };
        if (t == typeof(Object) || t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
        if (typeof(ScriptableObject).IsAssignableFrom(t)) { var so = ScriptableObject.CreateInstance(t); so.name = name; return so; }
        try { var o = (Object)Activator.CreateInstance(t, true); o.name = name; return o; } catch (Exception) { return null; }
    }

    // ---- destruction ----
    internal static void DestroyLater(Object o, float t)
    {
        if (!Object.Alive(o)) return;
        if (o is GameObject g && g.m_IsAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
        if (t > 0) s_DelayedDestroy.Add((o, Time.s_Time + t));
        else if (!o.m_PendingDestroy) { o.m_PendingDestroy = true; s_PendingDestroy.Add(o); }
    }
    internal static void DestroyNow(Object o, bool runCode)
    {
        if (!Object.Alive(o)) return;
        if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead."); return; }
        var gos = o is GameObject go ? Hierarchy(go) : null;
        var comps = gos == null ? (o is Component c0 ? new List<Component> { c0 } : new List<Component>()) : new List<Component>();
        if (gos != null) foreach (var g in gos) comps.AddRange(g.m_Components);
        if (runCode)
        {
            foreach (var c in comps)
                if (c is Behaviour b && b.m_Live && !b.m_Destroyed)
                {
                    b.m_Live = false;
                    if (b is MonoBehaviour mb) StopCoroutines(mb, k => true);
                    b.OnEngineDisable(); Message(b, m => m.OnDisable);
                }
            foreach (var c in comps) if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Message(b, m => m.OnDestroy);
        }
        if (gos == null) { o.m_Destroyed = true; if (o is Component c) { c.m_GameObject?.m_Components.Remove(c); if (c is Behaviour b) b.m_Live = false; } return; }
        foreach (var g in Hierarchy((GameObject)o)) MarkDestroyed(g);
        var t = ((GameObject)o).m_Transform;
        t.m_Parent?.m_Children.Remove(t);
    }
    static void MarkDestroyed(GameObject g)
    {
        foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is Behaviour b) b.m_Live = false; }
        g.m_Destroyed = true;
    }
    static void ProcessDestroys()
    {
        for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            if (Time.s_Time + 1e-6 >= s_DelayedDestroy[i].at) { var o = s_DelayedDestroy[i].obj; s_DelayedDestroy.RemoveAt(i); DestroyLater(o, 0f); }
        while (s_PendingDestroy.Count > 0)
        {
            var batch = s_PendingDestroy.ToArray(); s_PendingDestroy.Clear();
            foreach (var o in batch) { o.m_PendingDestroy = false; DestroyNow(o, true); }
        }
    }
    static void Compact()
    {
        s_Objects.RemoveAll(g => g.m_Destroyed); s_Behaviours.RemoveAll(b => b.m_Destroyed);
        s_Coroutines.RemoveAll(c => c.m_Done); s_Timers.RemoveAll(t => t.Cancelled);
    }
    internal static void KeepOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.m_GameObject;
        if (!Object.Alive(go)) return;
        if (go.m_Transform.m_Parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        else go.m_DontDestroyOnLoad = true;
    }

    // ---- Instantiate ----
    internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot, bool worldStays = false)
    {
        if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = original as GameObject ?? (original as Component)?.m_GameObject;
        if (src == null) { var a = original.CloneAsset(); a.name = original.name + "(Clone)"; return a; }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var pairs = new List<(Component src, Component dst)>();
        var root = CloneTree(src, null, map, pairs);
        root.name = src.name + "(Clone)";
        foreach (var (s, d) in pairs) CopyFields(s, d, map);
        var rt = root.m_Transform;
        if (parent != null) { rt.SetParentRaw(parent); if (worldStays) { rt.position = src.m_Transform.position; rt.rotation = src.m_Transform.rotation; } }
        if (hasPose) { rt.position = pos; rt.rotation = rot; }
        var made = pairs.ConvertAll(p => p.dst);
        if (s_Build != null) s_Build.AddRange(made); else Wake(made);
        return original is Component oc ? map[oc] : root;
    }
    static GameObject CloneTree(GameObject src, GameObject parentClone, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
    {
        var go = new GameObject(src.m_Name) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
        var st = src.m_Transform; var t = go.m_Transform;
        map[src] = go; map[st] = t;
        t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
        if (parentClone != null) t.SetParentRaw(parentClone.m_Transform);
        foreach (var c in src.m_Components.ToArray())
            if (!(c is Transform) && !c.m_Destroyed) { var nc = CreateComponent(go, c.GetType()); map[c] = nc; pairs.Add((c, nc)); }
        foreach (var ch in st.m_Children.ToArray()) if (!ch.m_GameObject.m_Destroyed) CloneTree(ch.m_GameObject, go, map, pairs);
        return go;
    }
    static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
    {
        if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
        for (var k = src.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
            foreach (var f in k.GetFields(Declared))
            {
                var v = f.GetValue(src);
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (v is Object o) v = map.TryGetValue(o, out var m) ? m : o;
                else if (v is Array arr)
                {
                    var a = (Array)arr.Clone();
                    if (arr.Rank == 1) for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object eo && map.TryGetValue(eo, out var m2)) a.SetValue(m2, i);
                    v = a;
                }
                else if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in (IList)v) l.Add(e is Object eo && map.TryGetValue(eo, out var m3) ? m3 : e);
                    v = l;
                }
                else if (v != null && !v.GetType().IsValueType && !(v is string))
                {
                    var vt = v.GetType();
                    if (vt.Assembly == typeof(object).Assembly || !vt.IsDefined(typeof(SerializableAttribute), false)) continue;
                    v = s_MemberwiseClone.Invoke(v, null);
                }
                f.SetValue(dst, v);
            }
    }

    // ---- scenes ----
    internal static AsyncOperation RequestLoad(string name)
    {
        LastRequestedScene = name;
        var op = new AsyncOperation();
        s_PendingLoad = name;
        s_PendingOps.Add(op);
        if (!s_InFrame && !s_Loading) ApplyPendingLoads();
        return op;
    }
    static void ApplyPendingLoads()
    {
        for (int guard = 0; s_PendingLoad != null && guard < 100; guard++)
        {
            var name = s_PendingLoad; s_PendingLoad = null;
            var ops = s_PendingOps.ToArray(); s_PendingOps.Clear();
            s_Loading = true;
            try { LoadNow(name); } finally { s_Loading = false; }
            foreach (var op in ops) op.Complete();
        }
    }
    /// <summary>Destroys the roots not kept by DontDestroyOnLoad (OnDisable/OnDestroy run), then builds the registered scene.</summary>
    static void LoadNow(string name)
    {
        RescuePlaceholders();
        var roots = new List<GameObject>();
        foreach (var go in LiveObjects()) if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) roots.Add(go);
        foreach (var r in roots) DestroyNow(r, true);
        s_SceneHolder = null;
        Compact();
        SceneName = name;
        if (!s_Scenes.TryGetValue(name, out var scene)) { Debug.Log("scene " + name + " is not registered"); return; }
        var placed = new List<Component>();
        var prev = s_Build; s_Build = placed;
        try
        {
            try { scene.Build?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            FillPlaceholders(placed, scene.ArrayLength);
        }
        finally { s_Build = prev; }
        Wake(placed);
    }
}
