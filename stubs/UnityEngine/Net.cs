// Stand-in for the Unity engine: WWW and WWWForm, sending real HTTP through HttpClient on a background task.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine;

/// <summary>
/// A null body is a GET, any body (even one byte) a POST with Content-Type application/x-www-form-urlencoded (unless the
/// headers name another). Headers with null values are skipped. error is null on 2xx, "&lt;code&gt; &lt;reason&gt;" otherwise,
/// or the exception message when the request fails. The environment setting UNITY_HOSTS ("name=host:port", several
/// separated by ',' or ';'; read at each request) sends a request for host "name" (or "name:port") to host:port instead.
/// A coroutine that yields a WWW resumes once isDone.
/// </summary>
public class WWW : IDisposable
{
    static HttpClient s_Client;
    static int s_InFlight;
    internal static int InFlight => Volatile.Read(ref s_InFlight);

    static HttpClient Client
    {
        get
        {
            if (s_Client != null) return s_Client;
            var h = new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = true, PooledConnectionLifetime = TimeSpan.FromSeconds(30) };
            var c = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(100) };
            Interlocked.CompareExchange(ref s_Client, c, null);
            return s_Client;
        }
    }

    readonly string m_Url;
    readonly CancellationTokenSource m_Cts = new CancellationTokenSource();
    volatile bool m_Done;
    string m_Error, m_Text;
    byte[] m_Bytes = new byte[0];
    Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public WWW(string url) : this(url, (byte[])null, null) { }
    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
        m_Url = url;
        HttpRequestMessage req;
        try { req = Build(url, postData, headers); }
        catch (Exception e) { m_Error = e.Message; m_Done = true; return; }
        Interlocked.Increment(ref s_InFlight);
        Task.Run(() => Send(req));
    }

    static HttpRequestMessage Build(string url, byte[] postData, Dictionary<string, string> headers)
    {
        var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
        if (postData != null)
        {
            req.Content = new ByteArrayContent(postData);
            req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }
        req.Headers.TryAddWithoutValidation("User-Agent", "UnityPlayer/5.6 (stand-in)");
        if (headers != null)
            foreach (var kv in headers)
            {
                if (kv.Key == null || kv.Value == null) continue;
                if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (req.Content != null) { req.Content.Headers.Remove("Content-Type"); req.Content.Headers.TryAddWithoutValidation("Content-Type", kv.Value); }
                    continue;
                }
                if (string.Equals(kv.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.Headers.Remove("User-Agent");
                if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value)) req.Content?.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
            }
        return req;
    }

    async Task Send(HttpRequestMessage req)
    {
        try
        {
            using (req)
            using (var resp = await Client.SendAsync(req, m_Cts.Token).ConfigureAwait(false))
            {
                var body = await resp.Content.ReadAsByteArrayAsync(m_Cts.Token).ConfigureAwait(false);
                var hd = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in resp.Headers) hd[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) hd[h.Key] = string.Join(", ", h.Value);
                hd["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                m_Headers = hd;
                m_Bytes = body ?? new byte[0];
                if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + (resp.ReasonPhrase ?? resp.StatusCode.ToString());
            }
        }
        catch (OperationCanceledException) when (m_Cts.IsCancellationRequested) { m_Error = "aborted"; }
        catch (Exception e) { m_Error = e is HttpRequestException && e.InnerException != null && string.IsNullOrEmpty(e.Message) ? e.InnerException.Message : e.Message; }
        finally
        {
            m_Done = true;
            Interlocked.Decrement(ref s_InFlight);
        }
    }

    /// <summary>Applies UNITY_HOSTS to the host[:port] of an absolute URL, leaving the rest of it as written.</summary>
    internal static string MapHost(string url)
    {
        var map = Environment.GetEnvironmentVariable("UNITY_HOSTS");
        if (string.IsNullOrWhiteSpace(map) || !Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
        foreach (var entry in map.Split(',', ';'))
        {
            var kv = entry.Split('=', 2);
            if (kv.Length < 2 || kv[1].Trim().Length == 0) continue;
            var key = kv[0].Trim();
            if (!key.Equals(u.Host, StringComparison.OrdinalIgnoreCase) && !key.Equals(u.Authority, StringComparison.OrdinalIgnoreCase)) continue;
            int a = url.IndexOf("://", StringComparison.Ordinal) + 3, e = a;
            while (e < url.Length && "/?#".IndexOf(url[e]) < 0) e++;
            return url.Substring(0, a) + kv[1].Trim() + url.Substring(e);
        }
        return url;
    }

    public bool isDone => m_Done;
    public string error => m_Done ? m_Error : null;
    /// <summary>
    /// Before the request finishes, this stub gives an empty string, whereas Unity's WWW throws a
    /// UnityException when text is read before the download is done.
    /// </summary>
    public string text { get { if (!m_Done) return ""; return m_Text ??= TextAsset.DecodeText(m_Bytes); } }
    /// <summary>A new blank texture (image data is not decoded).</summary>
    public Texture2D texture => new Texture2D(2, 2) { name = "" };
    public void Dispose() { if (!m_Done) m_Cts.Cancel(); }

    public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);
}

/// <summary>Form fields, url-encoded into data (application/x-www-form-urlencoded).</summary>
public class WWWForm
{
    readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
    public WWWForm() { }
    public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
    public byte[] data
    {
        get
        {
            var sb = new StringBuilder();
            foreach (var kv in m_Fields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(kv.Key ?? "")).Append('=').Append(Uri.EscapeDataString(kv.Value));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }
}
