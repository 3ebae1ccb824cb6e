// Stand-in for the ironSource mediation SDK calls the game makes. A plain stand-in: it shows no ads, no rewarded video or
// offerwall is ever available, show calls only log, no credit ever comes, and nothing reaches ironSource. Its events fire
// only when a test calls IronSourceEvents.RaiseForTest.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public interface IronSourceIAgent
{
	void reportAppStarted();
	void onApplicationPause(bool pause);
	void setUserId(string userId);
	void init(string appKey);
	void shouldTrackNetworkState(bool track);
	void validateIntegration();
	string getAdvertiserId();
	bool isRewardedVideoAvailable();
	void showRewardedVideo();
	bool isOfferwallAvailable();
	void showOfferwall();
	void getOfferwallCredits();
}

public class IronSource
{
	static readonly IronSourceIAgent agent = new StandInAgent();

	public static IronSourceIAgent Agent { get { return agent; } }

	sealed class StandInAgent : IronSourceIAgent
	{
		static void Log(string what) { Debug.Log("IronSource stand-in: " + what); }

		public void reportAppStarted() { }
		public void onApplicationPause(bool pause) { }
		public void setUserId(string userId) { Log("setUserId " + userId); }
		public void init(string appKey) { Log("init (no ads in this build)"); }
		public void shouldTrackNetworkState(bool track) { }
		public void validateIntegration() { }
		public string getAdvertiserId() { return ""; }
		public bool isRewardedVideoAvailable() { return false; }
		public void showRewardedVideo() { Log("showRewardedVideo: no video available, nothing shown"); }
		public bool isOfferwallAvailable() { return false; }
		public void showOfferwall() { Log("showOfferwall: no offerwall available, nothing shown"); }
		public void getOfferwallCredits() { }
	}
}

public class IronSourceConfig
{
	static readonly IronSourceConfig instance = new IronSourceConfig();

	public static IronSourceConfig Instance { get { return instance; } }

	public void setClientSideCallbacks(bool status) { }
}

public class IronSourceError
{
	readonly int code;
	readonly string description;

	public int getCode() { return code; }
	public string getDescription() { return description; }
}

public class IronSourcePlacement
{
	readonly string placementName;
	readonly string rewardName;
	readonly int rewardAmount;

	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		this.placementName = placementName;
		this.rewardName = rewardName;
		this.rewardAmount = rewardAmount;
	}

	public string getRewardName() { return rewardName; }
	public int getRewardAmount() { return rewardAmount; }
}

#pragma warning disable CS0067 // raised through RaiseForTest only
public class IronSourceEvents
{
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
	public static event Action onOfferwallClosedEvent;
	public static event Action onOfferwallOpenedEvent;
	public static event Action<IronSourceError> onOfferwallShowFailedEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
	public static event Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
	public static event Action<bool> onOfferwallAvailableEvent;

	/// <summary>
	/// Stand-in entry for tests, the only thing that raises these events: calls the handlers of the event named
	/// <paramref name="eventName"/> (for example nameof(IronSourceEvents.onRewardedVideoAdRewardedEvent)) with
	/// <paramref name="args"/>, synchronously, but not those of objects destroyed (by an Engine.Reset ending their run).
	/// </summary>
	public static void RaiseForTest(string eventName, params object[] args)
	{
		var field = typeof(IronSourceEvents).GetField(eventName, BindingFlags.NonPublic | BindingFlags.Static);
		if (field == null || !typeof(Delegate).IsAssignableFrom(field.FieldType))
			throw new ArgumentException("IronSourceEvents has no event " + eventName, "eventName");
		var handlers = (Delegate)field.GetValue(null);
		if (handlers == null) return;
		foreach (var handler in handlers.GetInvocationList())
			if (!(handler.Target is UnityEngine.Object o) || o)
				try { handler.DynamicInvoke(args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}
}
#pragma warning restore CS0067
