// Stand-in for the Unity engine: the static services — Time, Debug, Random, PlayerPrefs, Screen, SystemInfo, Application, Input, LayerMask, Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

/// <summary>Each Engine.Step frame advances time by Engine.StepSeconds.</summary>
public static class Time
{
    internal static double s_Time;
    static int s_Frame;
    static float s_Delta = 1f / 30f;
    public static float time => (float)s_Time;
    public static float deltaTime => s_Delta;
    internal static int frameCount => s_Frame;
    internal static void Advance(float step) { s_Frame++; s_Delta = step; s_Time += s_Delta; }
    internal static void ResetState() { s_Time = 0; s_Frame = 0; s_Delta = Engine.StepSeconds; }
}

/// <summary>Log and LogWarning ("Warning: ...") go to Console.Out; LogError ("Error: ...") and LogException (with the stack) to Console.Error.</summary>
public static class Debug
{
    public static bool isDebugBuild => false;
    static string Text(object m) => m == null ? "Null" : m.ToString();
    static void Emit(LogType type, string text, string stack = null)
    {
        if (type == LogType.Log) { if (Engine.EchoLogs) Console.Out.WriteLine(text); }
        else if (type == LogType.Warning) { if (Engine.EchoLogs) Console.Out.WriteLine("Warning: " + text); }
        else Console.Error.WriteLine(type == LogType.Exception ? stack : "Error: " + text);
    }
    public static void Log(object message) => Emit(LogType.Log, Text(message));
    public static void LogWarning(object message) => Emit(LogType.Warning, Text(message));
    public static void LogError(object message) => Emit(LogType.Error, Text(message));
    internal static void LogException(Exception exception, Object context = null)
    {
        if (exception == null) return;
        Engine.Exceptions.Add(exception);
        Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
    }
}

/// <summary>Seedable; the seed is 12345 at start and after Engine.Reset.</summary>
public static class Random
{
    static System.Random s_Rng = new System.Random(12345);
    static int s_Seed = 12345;
    static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }
    internal static void ResetState() => InitState(12345);
    /// <summary>[min, max) (min when max &lt;= min).</summary>
    public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
    /// <summary>[min, max].</summary>
    public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
}

/// <summary>In memory; cleared by Engine.Reset.</summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
    public static void SetInt(string key, int value) => s_Values[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static void SetString(string key, string value) => s_Values[key] = value ?? "";
    public static string GetString(string key, string defaultValue = "") => s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static bool HasKey(string key) => s_Values.ContainsKey(key);
    public static void DeleteKey(string key) => s_Values.Remove(key);
    public static void DeleteAll() => s_Values.Clear();
}

/// <summary>720 x 1280 by default; settable (Engine.Reset restores the default).</summary>
public static class Screen
{
    public static int width { get; set; } = 720;
    public static int height { get; set; } = 1280;
    internal static void ResetState() { width = 720; height = 1280; }
}

public static class SystemInfo
{
    public static string deviceModel => "StandIn Phone";
    /// <summary>UNITY_DEVICE_ID from the environment, else a fixed id.</summary>
    public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") is string s && s.Length > 0 ? s : "0f1e2d3c4b5a69788796a5b4c3d2e1f0";
}

public static class Application
{
    public static RuntimePlatform platform => RuntimePlatform.Android;
    public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
    /// <summary>Replaces the scene at the end of the running frame, or at once when no frame runs (see Engine).</summary>
    public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name);
    /// <summary>Logs the address.</summary>
    public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    /// <summary>Sets Engine.QuitRequested.</summary>
    public static void Quit() => Engine.QuitRequested = true;
}

/// <summary>State set through the Set* stand-in entries; a Down/Up state lasts until the end of the next frame step (or of the running one).</summary>
public static class Input
{
    static Vector3 s_Mouse;
    static readonly HashSet<int> s_Buttons = new(), s_ButtonsDown = new(), s_ButtonsUp = new();
    static readonly HashSet<KeyCode> s_Keys = new(), s_KeysDown = new(), s_KeysUp = new();

    public static Vector3 mousePosition => s_Mouse;
    static bool GetMouseButtonDown(int button) => s_ButtonsDown.Contains(button);
    static bool GetMouseButtonUp(int button) => s_ButtonsUp.Contains(button);
    public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButtonDown(key - KeyCode.Mouse0));
    public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButtonUp(key - KeyCode.Mouse0));
    public static bool GetButtonDown(string name) => Mapped(name, GetMouseButtonDown, GetKeyDown);
    static bool Mapped(string name, Func<int, bool> mouse, Func<KeyCode, bool> key) => name switch
    {
        "Fire1" => mouse(0) || key(KeyCode.LeftControl), "Fire2" => mouse(1), "Jump" => key(KeyCode.Space),
        "Submit" => key(KeyCode.Return), "Cancel" => key(KeyCode.Escape), _ => false,
    };

    /// <summary>Stand-in entry: moves the mouse and holds (down) or releases the left button (0).</summary>
    public static void SetMouse(Vector3 position, bool down) { s_Mouse = position; SetMouseButton(0, down); }
    /// <summary>Stand-in entry: holds or releases a mouse button; a change sets GetMouseButtonDown/Up.</summary>
    static void SetMouseButton(int button, bool down) => Set(s_Buttons, s_ButtonsDown, s_ButtonsUp, button, down);
    /// <summary>Stand-in entry: holds or releases a key; a change sets GetKeyDown/GetKeyUp.</summary>
    public static void SetKey(KeyCode key, bool down) => Set(s_Keys, s_KeysDown, s_KeysUp, key, down);

    static void Set<T>(HashSet<T> held, HashSet<T> downs, HashSet<T> ups, T k, bool down)
    {
        if (down) { if (held.Add(k)) downs.Add(k); } else if (held.Remove(k)) ups.Add(k);
    }
    internal static void EndFrame() { s_ButtonsDown.Clear(); s_ButtonsUp.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); }
    internal static void ResetState() { EndFrame(); s_Buttons.Clear(); s_Keys.Clear(); s_Mouse = Vector3.zero; }
}

public struct LayerMask
{
    static readonly Dictionary<string, int> s_Layers = new() { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
    /// <summary>The built-in layer numbers; any other name gets a stable number from 8 up.</summary>
    public static int NameToLayer(string layerName)
    {
        if (string.IsNullOrEmpty(layerName)) return -1;
        lock (s_Layers) { if (!s_Layers.TryGetValue(layerName, out var l)) s_Layers[layerName] = l = Math.Min(31, 3 + s_Layers.Count); return l; }
    }
}

/// <summary>
/// Text assets come from "Resources/" beside the program (AppContext.BaseDirectory) or beside the UnityEngine assembly; a path
/// matches a file with any extension ("Stages/index" finds Stages/index.txt or Stages/index). Anything else is a blank placeholder
/// of the type asked (cached per path and type); a missing TextAsset is null; Load(path) with no type and no text file gives a
/// blank prefab GameObject (outside every scene, never ticks; Instantiate gives a live blank copy).
/// </summary>
public static class Resources
{
    static readonly Dictionary<(string, Type), Object> s_Cache = new();

    internal static string FindFile(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        var roots = new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Object).Assembly.Location) ?? "" };
        foreach (var root in roots)
        {
            var full = Path.Combine(root, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(full)) return full;
            var dir = Path.GetDirectoryName(full); var stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) continue;
            var hits = Array.FindAll(Directory.GetFiles(dir, stem + ".*"), f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta"));
            Array.Sort(hits, StringComparer.Ordinal);
            if (hits.Length > 0) return hits[0];
        }
        return null;
    }

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    public static Object Load(string path, Type systemTypeInstance)
    {
        var type = systemTypeInstance ?? typeof(Object);
        var file = FindFile(path);
        if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        if (type == typeof(TextAsset)) return null;
        if (s_Cache.TryGetValue((path, type), out var cached) && Object.Alive(cached)) return cached;
        var name = path == null ? "" : path.Substring(path.LastIndexOf('/') + 1);
        Object o;
        if (type == typeof(Object) || type == typeof(GameObject)) o = new GameObject(name, true);
        else if (typeof(Component).IsAssignableFrom(type)) o = Engine.AutoAddType(type) == null ? null : new GameObject(name, true).GetComponent(type);
        else o = Engine.CreateAsset(type, name);
        if (o != null) s_Cache[(path, type)] = o;
        return o;
    }
    public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    internal static void ResetState()
    {
        foreach (var o in s_Cache.Values)
        {
            o.m_Destroyed = true;
            if ((o as GameObject ?? (o as Component)?.gameObject) is GameObject go) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
        }
        s_Cache.Clear();
    }
}

