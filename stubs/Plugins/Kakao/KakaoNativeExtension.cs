// Stand-in for the Kakao SDK's KakaoNativeExtension (sign-in, talk friends, link messages, story posts), written from the
// game's calls. A plain stand-in: every call answers on a later frame through its complete delegate (or its error
// delegate, see KakaoStandIn.FailNext). Login always succeeds; LocalUser fills KakaoLocalUser from the settings; Friends
// fills KakaoGameFriends.kakaotalkFriends from friends.json; SendLinkMessage keeps the message in memory
// (KakaoStandIn.SentLinkMessages), a link message to a friend who blocks messages answers status "-14" and one to an
// unknown id "-10"; PostToKakaoStory, Logout and Unregister only answer; ShowAlertMessage logs. Nothing reaches Kakao.
using System.Collections.Generic;
using UnityEngine;

public class KakaoNativeExtension
{
	internal static KakaoNativeExtension instance;

	public static KakaoNativeExtension Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoNativeExtension();
			return instance;
		}
	}

	public void Login(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("Login", () => { }, complete, error);
	}

	public void LocalUser(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("LocalUser", () => {
			KakaoLocalUser user = KakaoLocalUser.Instance;
			user.userid = KakaoStandIn.LocalUserId;
			user.nickname = KakaoStandIn.LocalNickname;
			user.accessToken = KakaoStandIn.AccessToken;
		}, complete, error);
	}

	public void Friends(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("Friends", KakaoStandIn.PublishTalkFriends, complete, error);
	}

	public void SendLinkMessage(string templateId, string receiverId, string imagePath, string executeUrl, Dictionary<string, string> metaInfo,
	                            KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("SendLinkMessage", () => {
			KakaoStandIn.CheckReceiver(receiverId);
			KakaoStandIn.sentLinkMessages.Add(new KakaoStandIn.LinkMessage(templateId, receiverId));
		}, complete, error);
	}

	public void PostToKakaoStory(string message, string imagePath, string executeUrl,
	                             KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("PostToKakaoStory", () => { }, complete, error);
	}

	public void Logout(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("Logout", () => { }, complete, error);
	}

	public void Unregister(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("Unregister", () => { }, complete, error);
	}

	// The SDK shows a native alert; here it is only logged, at once.
	public void ShowAlertMessage(string message)
	{
		Debug.Log("[Kakao alert] " + message);
	}
}
