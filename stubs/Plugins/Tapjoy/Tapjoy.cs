// Stand-in for the Tapjoy Unity SDK calls the game makes. A plain stand-in: nothing reaches Tapjoy, no placement ever has
// content, no currency comes; Connect reports success on the next frame (OnConnectSuccess), user settings and tracked
// events/purchases are only logged.
using System;
using System.Collections;
using UnityEngine;

namespace TapjoyUnity
{
	public sealed class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();

		public static event OnConnectSuccessHandler OnConnectSuccess;
#pragma warning disable CS0067 // never raised: Connect always succeeds
		public static event OnConnectFailureHandler OnConnectFailure;
#pragma warning restore CS0067

		Tapjoy() { }

		public static bool IsConnected { get; private set; }

		// Succeeds on the next frame, after the caller has had its OnEnable to subscribe.
		public static void Connect(string sdkKey)
		{
			Log("Connect");
			TapjoyStandInRunner.NextFrame(() =>
			{
				IsConnected = true;
				if (OnConnectSuccess != null) OnConnectSuccess();
			});
		}

		public static void SetUserID(string userId) { Log("SetUserID " + userId); }
		public static void SetUserLevel(int userLevel) { Log("SetUserLevel " + userLevel); }
		public static void SetUserFriendCount(int friendCount) { Log("SetUserFriendCount " + friendCount); }

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
		{
			Log("TrackPurchase " + productId + " " + productPrice + " " + currencyCode);
		}

		public static void TrackEvent(string category, string name, long value)
		{
			Log("TrackEvent " + category + "/" + name + " " + value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Log("TrackEvent " + category + "/" + name + " (" + parameter1 + ", " + parameter2 + ") " + value);
		}

		static void Log(string what) { Debug.Log("Tapjoy stand-in: " + what); }
	}

	public class TJPlacement
	{
		TJPlacement() { }

		public static TJPlacement CreatePlacement(string eventName) { return new TJPlacement(); }
	}

	// Hidden object that runs the stand-in's answers on a later frame, as the SDK's callbacks would come.
	internal sealed class TapjoyStandInRunner : MonoBehaviour
	{
		static TapjoyStandInRunner runner;

		internal static void NextFrame(Action action)
		{
			if (runner == null)
			{
				var go = new GameObject("Tapjoy stand-in");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<TapjoyStandInRunner>();
			}
			runner.StartCoroutine(Later(action));
		}

		static IEnumerator Later(Action action)
		{
			yield return null;
			action();
		}
	}
}
