/*
 * Shows one friend's row in a stage-unlock helper list and lets the player send that friend a help
 * request. Awake caches the scene controller and the child widgets, so it must run before Init
 * fills the row from a LeaderboardFriend. Pressing send opens a confirm box. Confirming disables
 * the button and sends a link message. Only after that message succeeds is the request reported to
 * the server, whose reply refreshes user data and shows a notice.
 */
using UnityEngine;
using System.Collections.Generic;
using static KakaoGameFriends;
using SimpleJSON;

public class UnlockStageFriendSlot : MonoBehaviour
{
	private LeaderboardFriend app_friend_;
	private MenuScene menu_scene_;
	private ProfileImageScript profileImage_;
	private UILabel label_nickname_;
	private UILabel label_level_;
	private GameObject send_button_;

	enum ButtonStates {
		MESSAGE_BLOCKED,
		ALREADY_SEND,
		NORMAL,
	}
	
	void Awake()
	{
		menu_scene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
		profileImage_ = transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>();
		label_nickname_ = transform.FindChild("Nickname").GetComponent<UILabel>();
		label_level_ = transform.FindChild("Level").GetComponent<UILabel>();
		send_button_ = transform.FindChild("SendButton").gameObject;
	}
	
	/// <summary>
	/// The button state is chosen in priority order. A blocked friend wins even if already asked.
	/// Otherwise, a userid already in stage_unlock_social means a request went out earlier, and
	/// everyone else gets the active button.
	/// </summary>
	public void Init(LeaderboardFriend app_friend)
	{
		app_friend_ = app_friend;
		label_nickname_.text = app_friend.nickname;
		label_level_.text = string.Format("Level {0}", app_friend.exp);


		if (app_friend.messageBlocked)
			SetButtonState(ButtonStates.MESSAGE_BLOCKED);
		else if (Singleton<UserManager>.Instance.stage_unlock_social.Contains(app_friend.userid))
			SetButtonState(ButtonStates.ALREADY_SEND);
		else
			SetButtonState(ButtonStates.NORMAL);
		profileImage_.Init(Singleton<ProfileImageCache>.Instance.GetTexture(app_friend.userid));
	}
	
	public void ButtonSend()
	{
		menu_scene_.ConfirmBox(string.Format("{0} 님에게\n협조 요청 메시지를\n카카오톡으로 보내시겠습니까?", app_friend_.nickname), ConfirmSend);
	}

	private void ConfirmSend(UnityEngine.GameObject go)
	{
		menu_scene_.ButtonCloseConfirmBox();
		// Switching to ALREADY_SEND first turns off the collider, so the button cannot be pressed
		// again while the message is being sent.
		SetButtonState(ButtonStates.ALREADY_SEND);
		Dictionary<string,string> options = new Dictionary<string, string>();
		// Completion and error are routed to separate callbacks; the server step in
		// onSendMessageComplete is reached only through the success path.
		Singleton<KakaoManager>.Instance.SendLinkMessage("1833", app_friend_.userid, null, string.Format("user_id={0}", Singleton<UserManager>.Instance.userId), options,
		                                  onSendMessageComplete, menu_scene_.OnKakaoError);
	}

	/// <summary>
	/// Each state sets both the sprite and whether the collider accepts taps; only NORMAL leaves
	/// the button clickable.
	/// </summary>
	private void SetButtonState(ButtonStates state)
	{
		switch(state)
		{
		case ButtonStates.MESSAGE_BLOCKED:
			send_button_.transform.GetComponent<UISprite>().spriteName = "message_block";
			send_button_.transform.GetComponent<BoxCollider>().enabled = false;
			break;
		case ButtonStates.ALREADY_SEND:
			send_button_.transform.GetComponent<UISprite>().spriteName = "asked";
			send_button_.transform.GetComponent<BoxCollider>().enabled = false;
			break;
		case ButtonStates.NORMAL:
			send_button_.transform.GetComponent<UISprite>().spriteName = "ask";
			send_button_.transform.GetComponent<BoxCollider>().enabled = true;
			break;
		}
	}

	private void OnSendUnlockStageSocialRequestComplete(WWW www)
	{
		// The server reply is parsed as JSON and handed to ParsingUserData, so user state such as
		// the list Init checks can be updated.
		JSONNode node = JSONNode.Parse(www.text);
		Singleton<UserManager>.Instance.ParsingUserData(node);
		menu_scene_.MessageBox(StringData.ID.kStringSendHelp);
	}

	private void OnSendUnlockStageSocialRequestError()
	{
		menu_scene_.RetryConfirmBox();
	}

	/// <summary>
	/// Runs only after the link message succeeds, so the server is told about the request only when
	/// a message actually went out.
	/// </summary>
	private void onSendMessageComplete()
	{
		Singleton<ServerManager>.Instance.SendUnlockStageSocialRequest(app_friend_.userid,
		                                                                OnSendUnlockStageSocialRequestComplete,
		                                                                OnSendUnlockStageSocialRequestError);
	}
}
