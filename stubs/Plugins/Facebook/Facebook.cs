// Stand-in for the Facebook Unity SDK (6.x API) calls the game makes. A plain stand-in: it never logs in and never reaches
// Facebook; API, AppRequest and Feed call back at once with an FBResult carrying a "not logged in" error, and Logout does
// nothing. Json.Deserialize is a working JSON reader (System.Text.Json underneath).
using System.Collections.Generic;
using UnityEngine;
using Facebook;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST }
}

public class FBResult
{
	internal FBResult(string text, string error = null) { Text = text; Error = error; }

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public sealed class FB
{
	const string NotLoggedIn = "Facebook stand-in: not logged in";

	FB() { }

	public static bool IsLoggedIn { get { return false; } }

	public static void Logout() { }

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Fail("API " + method + " " + query, callback);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Fail("AppRequest \"" + message + "\"", callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "",
		string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Fail("Feed " + link, callback);
	}

	static void Fail(string what, FacebookDelegate callback)
	{
		Debug.Log("FB stand-in: " + what + " not sent (not logged in)");
		if (callback != null) callback(new FBResult("", NotLoggedIn));
	}
}
