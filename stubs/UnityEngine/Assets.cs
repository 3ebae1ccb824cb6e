// Stand-in for the Unity engine: assets and engine components — TextAsset, textures with a pixel buffer, silent audio, Camera, colliders, renderers.
using System;
using System.Text;

namespace UnityEngine;

public class TextAsset : Object
{
    readonly byte[] m_Bytes;
    string m_Text;
    internal TextAsset() : this(new byte[0]) { }
    internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
    public string text => m_Text ??= DecodeText(m_Bytes);
    public override string ToString() => text;
    internal static string DecodeText(byte[] b) =>
        b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? Encoding.UTF8.GetString(b, 3, b.Length - 3) : Encoding.UTF8.GetString(b);
}

public class Texture : Object
{
    internal int m_Width, m_Height;
    protected Texture() { }
    public virtual int width { get => m_Width; set => m_Width = value; }
    internal TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
}

/// <summary>A real pixel buffer (white when new); mip levels above 0 are sampled from level 0; image data is not decoded.</summary>
public class Texture2D : Texture
{
    Color[] m_Pixels;
    readonly TextureFormat m_Format;
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    public Texture2D(int width, int height, TextureFormat format, bool mipmap)
    {
        m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); m_Format = format;
        m_Pixels = new Color[m_Width * m_Height];
        Array.Fill(m_Pixels, Color.white);
    }
    public TextureFormat format => m_Format;
    int Wrap(int v, int size) => wrapMode == TextureWrapMode.Clamp ? Math.Clamp(v, 0, size - 1) : ((v % size) + size) % size;
    Color GetPixel(int x, int y) => m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
    public Color[] GetPixels() => GetPixels(0);
    public Color[] GetPixels(int miplevel)
    {
        if (miplevel <= 0) return (Color[])m_Pixels.Clone();
        int w = Math.Max(1, m_Width >> miplevel), h = Math.Max(1, m_Height >> miplevel);
        var r = new Color[w * h];
        for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) r[y * w + x] = GetPixel(x * m_Width / w, y * m_Height / h);
        return r;
    }
    public void SetPixels(Color[] colors) => SetPixels(colors, 0);
    public void SetPixels(Color[] colors, int miplevel)
    {
        // Writes to mip levels above 0 are dropped here and throw nothing, while Unity stores them
        // in that level. Reads of those levels still sample level 0.
        if (miplevel != 0) return;
        if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
        Array.Copy(colors, m_Pixels, m_Pixels.Length);
    }
    /// <summary>Bilinear sample at normalised coordinates (texel centres at (i + 0.5) / size).</summary>
    public Color GetPixelBilinear(float u, float v)
    {
        float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
        int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
        float tx = fx - x0, ty = fy - y0;
        var a = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
        return Color.LerpUnclamped(a, Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx), ty);
    }
    /// <summary>
    /// Does nothing here: GetPixels reads the same buffer SetPixels wrote, so changes show at once.
    /// Unity's Apply instead uploads the changed pixels to the GPU.
    /// </summary>
    public void Apply() { }
    internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.m_Pixels = (Color[])m_Pixels.Clone(); return t; }
}

/// <summary>Silent, of no length.</summary>
public class AudioClip : Object { }

/// <summary>Silent: isPlaying is true from Play until Stop. Plays when enabled if playOnAwake and a clip is set.</summary>
public class AudioSource : Behaviour
{
    bool m_Playing;
    public AudioClip clip { get; set; }
    public bool loop { get; set; }
    public bool playOnAwake { get; set; } = true;
    public float volume { get; set; } = 1f;
    /// <summary>
    /// Stays true from Play until Stop or disable, even for a clip that does not loop. In Unity it
    /// turns false when the clip ends.
    /// </summary>
    public bool isPlaying => m_Playing;
    public void Play() { m_Playing = true; }
    public void Stop() { m_Playing = false; }
    internal override void OnEngineEnable() { if (playOnAwake && clip != null) Play(); }
    internal override void OnEngineDisable() => Stop();
}

/// <summary>Orthographic mapping: the screen's height spans 2 * orthographicSize world units, centred on the camera's position (rotation ignored).</summary>
public class Camera : Behaviour
{
    float m_Aspect = -1f;
    public float orthographicSize { get; set; } = 5f;
    public float aspect { get => m_Aspect > 0 ? m_Aspect : (float)Screen.width / Math.Max(1, Screen.height); set => m_Aspect = value; }
    Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
    Vector3 ViewportToWorldPoint(Vector3 p)
    {
        var c = transform.position;
        return new Vector3(c.x + (p.x * 2f - 1f) * orthographicSize * aspect, c.y + (p.y * 2f - 1f) * orthographicSize, c.z + p.z);
    }
    Vector3 WorldToViewportPoint(Vector3 w)
    {
        var c = transform.position;
        return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f, ((w.y - c.y) / orthographicSize + 1f) * 0.5f, w.z - c.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
    public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
}

public class Collider : Component
{
    public bool enabled { get; set; } = true;
}
public class BoxCollider : Collider { }

internal class Renderer : Component { }
internal class MeshRenderer : Renderer { }
