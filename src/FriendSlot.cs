/*
 * Fills one row of the invitable friends list and runs the invite flow for that friend. Init sets
 * the button look from the friend's flags and from the invited list in UserManager. ButtonInvite
 * asks for confirmation, ConfirmSend sends the link message, and only when that message completes
 * is the server invitation request made. Its response then updates UserManager, the popup's invite
 * count and analytics.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendSlot : InfiniteItemBehavior
{
    /// <summary>
    /// UNSUPPORTED shares the blocked look in SetButtonState; the two differ only in which flag
    /// chose them.
    /// </summary>
    private enum ButtonStates
    {
        MESSAGE_BLOCKED,
        UNSUPPORTED,
        ALREADY_SEND,
        NORMAL
    }

    private KakaoGameFriends.KakaotalkFriend friend_;
    /// <summary>
    /// Set from outside and may stay null, in which case the invite count is not refreshed after an
    /// invite.
    /// </summary>
    public FriendsPopup friend_popup;
    private MenuScene menu_scene_;
    private ProfileImageScript profile_image_;
    private GameObject invite_button_;

    private void Awake()
    {
        this.menu_scene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
        this.profile_image_ = base.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>();
        this.invite_button_ = base.transform.FindChild("InviteButton").gameObject;
    }

    public override void Init(object friend)
    {
        this.friend_ = (KakaoGameFriends.KakaotalkFriend)friend;
        base.transform.FindChild("LabelNickname").GetComponent<UILabel>().text = this.friend_.nickname;
        // Precedence is blocked messages first, then an unsupported device, then an id already in
        // send_invitation_friends, and only then the clickable invite button.
        if (this.friend_.messageBlocked)
        {
            this.SetButtonState(FriendSlot.ButtonStates.MESSAGE_BLOCKED);
        }
        else if (!this.friend_.supportedDevice)
        {
            this.SetButtonState(FriendSlot.ButtonStates.UNSUPPORTED);
        }
        else if (Singleton<UserManager>.Instance.send_invitation_friends.Contains(this.friend_.userid))
        {
            this.SetButtonState(FriendSlot.ButtonStates.ALREADY_SEND);
        }
        else
        {
            this.SetButtonState(FriendSlot.ButtonStates.NORMAL);
        }
        // The picture is loaded from the user id plus the friend's profile image URL, not from
        // ProfileImageCache.
        this.profile_image_.Init(this.friend_.userid, this.friend_.profileImageUrl);
    }

    public void ButtonInvite()
    {
        this.menu_scene_.ConfirmBox(string.Format("Do you want to send\nan invitation to\n{0}?", this.friend_.nickname), new UIEventListener.VoidDelegate(this.ConfirmSend));
    }

    private void ConfirmSend(GameObject go)
    {
        this.menu_scene_.ButtonCloseConfirmBox();
        // The button is grayed before the message is sent so the invite cannot be started twice
        // from this row.
        this.SetButtonState(FriendSlot.ButtonStates.ALREADY_SEND);
        Dictionary<string, string> custom_message_data = new Dictionary<string, string>();
        // The server hears of the invite only after this message completes; a message error goes
        // to MenuScene.OnKakaoError and no server request is made.
        Singleton<KakaoManager>.Instance.SendLinkMessage("1771", this.friend_.userid, null, string.Empty, custom_message_data, new KakaoResponseHandler.CompleteDelegate(this.onSendMessageComplete), new KakaoResponseHandler.ErrorDelegate(this.menu_scene_.OnKakaoError));
    }

    private void SetButtonState(FriendSlot.ButtonStates state)
    {
        switch (state)
        {
            case FriendSlot.ButtonStates.MESSAGE_BLOCKED:
            case FriendSlot.ButtonStates.UNSUPPORTED:
                this.invite_button_.transform.GetComponent<UISprite>().spriteName = "message_block";
                this.invite_button_.transform.GetComponent<BoxCollider>().enabled = false;
                break;
            case FriendSlot.ButtonStates.ALREADY_SEND:
                this.invite_button_.transform.GetComponent<UISprite>().spriteName = "invite_gray";
                this.invite_button_.transform.GetComponent<BoxCollider>().enabled = false;
                break;
            case FriendSlot.ButtonStates.NORMAL:
                this.invite_button_.GetComponent<UISprite>().spriteName = "invite";
                this.invite_button_.transform.GetComponent<BoxCollider>().enabled = true;
                break;
        }
    }

    private void OnSendInvitationRequestComplete(WWW www)
    {
        // The response JSON updates UserManager before the popup's invite count is refreshed.
        Singleton<UserManager>.Instance.ParsingUserData(JSONNode.Parse(www.text));
        if (this.friend_popup != null)
        {
            this.friend_popup.RefreshInviteCount();
        }
        this.menu_scene_.MessageBox(StringData.ID.kStringSendInvitation);
        Singleton<AnalyticsManager>.Instance.TrackEvent("Social", "Invite", new object[]
        {
            1
        });
    }

    private void OnSendInvitationRequestError()
    {
        this.menu_scene_.RetryConfirmBox();
    }

    /// <summary>
    /// Second step of the invite: the server request is made with the same user id the link message
    /// went to.
    /// </summary>
    private void onSendMessageComplete()
    {
        Singleton<ServerManager>.Instance.SendInvitationRequest(this.friend_.userid, new ServerManager.CommonComplete(this.OnSendInvitationRequestComplete), new ServerManager.CommonError(this.OnSendInvitationRequestError));
    }
}
