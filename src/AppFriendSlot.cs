/*
 * Fills one row of a scrolling friend leaderboard and runs the send-points action for that friend.
 * Awake caches the child widgets by name, Init copies a LeaderboardFriend into them and picks the
 * send button's look, and ButtonSend starts a chain of callbacks: the server request, then a
 * confirm box, then either a link message or a cancel. The cancel path and a completed message
 * both end in the same analytics event and message box. The friend given to Init is kept in
 * app_friend_ and read by every later callback, so Init must run before any button press.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppFriendSlot : InfiniteItemBehavior
{
    /// <summary>
    /// Looks the send button can take; SetButtonState maps each one to a sprite and to whether the
    /// button's collider takes clicks.
    /// </summary>
    private enum ButtonStates
    {
        MESSAGE_BLOCKED,
        ALREADY_SEND,
        NORMAL
    }

    private KakaoGameFriends.LeaderboardFriend app_friend_;
    private MenuScene menu_scene_;
    private ProfileImageScript profileImage_;
    private UISprite char_icon_;
    private UILabel char_level_;
    private UILabel label_nickname_;
    private UILabel label_level_;
    private GameObject send_button_;
    /// <summary>
    /// One sprite per skill slot, filled in Awake from children named Skill0, Skill1 and so on up
    /// to Constants.kMaxSkill minus one.
    /// </summary>
    private UISprite[] skills = new UISprite[Constants.kMaxSkill];

    private void Awake()
    {
        // Needs an object tagged GameController that carries a MenuScene; every confirm box,
        // message box and retry box below goes through it.
        this.menu_scene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
        this.profileImage_ = base.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>();
        this.char_icon_ = base.transform.FindChild("CharacterIcon").GetComponent<UISprite>();
        this.char_level_ = base.transform.FindChild("CharacterLevel").GetComponent<UILabel>();
        this.label_nickname_ = base.transform.FindChild("LabelNickname").GetComponent<UILabel>();
        this.label_level_ = base.transform.FindChild("LabelLevel").GetComponent<UILabel>();
        for (int i = 0; i < Constants.kMaxSkill; i++)
        {
            this.skills[i] = base.transform.FindChild("Skill" + i).GetComponent<UISprite>();
        }
        this.send_button_ = base.transform.FindChild("SendButton").gameObject;
        // The button is switched on here and Init only changes its sprite and collider, so it
        // stays visible for every friend.
        this.send_button_.SetActive(true);
    }

    public override void Init(object app_friend)
    {
        // The data must be a LeaderboardFriend; any other type makes this cast throw
        // InvalidCastException.
        this.app_friend_ = (KakaoGameFriends.LeaderboardFriend)app_friend;
        this.label_nickname_.text = this.app_friend_.nickname;
        this.label_level_.text = "Level " + this.app_friend_.exp;
        // Sector and stage both come from exp: with exp 31 the sector label gets 31 / 15 + 1 = 3
        // by integer division and the stage label gets 32.
        GameManager.SetLabel(base.transform.FindChild("LabelSector").gameObject, this.app_friend_.exp / 15 + 1);
        GameManager.SetLabel(base.transform.FindChild("LabelStage").gameObject, this.app_friend_.exp + 1);
        for (int i = 0; i < Constants.kMaxSkill; i++)
        {
            // A positive skill level shows as a plus label, so level 2 gives "+2"; zero or below
            // clears the label.
            if (this.app_friend_.char_info.skill_levels[i] > 0)
            {
                GameManager.SetLabel(base.transform.FindChild("Skill" + i).gameObject, "+" + this.app_friend_.char_info.skill_levels[i]);
            }
            else
            {
                GameManager.SetLabel(base.transform.FindChild("Skill" + i).gameObject, string.Empty);
            }
        }
        this.char_icon_.spriteName = this.app_friend_.char_info.icon_sprite_name;
        this.char_level_.text = this.app_friend_.exp.ToString();
        this.InitCharacterSkills(this.app_friend_.char_info);
        // The order sets precedence: a friend who blocks messages gets the blocked look even if
        // their id is in send_point_friends; otherwise an id in that list gives the gray
        // already-sent look.
        if (this.app_friend_.messageBlocked)
        {
            this.SetButtonState(AppFriendSlot.ButtonStates.MESSAGE_BLOCKED);
        }
        else if (Singleton<UserManager>.Instance.send_point_friends.Contains(this.app_friend_.userid))
        {
            this.SetButtonState(AppFriendSlot.ButtonStates.ALREADY_SEND);
        }
        else
        {
            this.SetButtonState(AppFriendSlot.ButtonStates.NORMAL);
        }
        // The picture comes from the shared ProfileImageCache by user id rather than from a URL.
        this.profileImage_.Init(Singleton<ProfileImageCache>.Instance.GetTexture(this.app_friend_.userid));
    }

    /// <summary>
    /// A skill slot is shown only when GetSkillInfo returns non-zero; that number picks the sprite
    /// through the two-digit format, so 7 gives "food07" and 12 gives "food12", and the slot's
    /// Level child gets the same plus text that Init writes.
    /// </summary>
    private void InitCharacterSkills(CharInfo char_info)
    {
        for (int i = 0; i < Constants.kMaxSkill; i++)
        {
            int skillInfo = char_info.GetSkillInfo(i);
            if (skillInfo == 0)
            {
                this.skills[i].gameObject.SetActive(false);
            }
            else
            {
                this.skills[i].gameObject.SetActive(true);
                this.skills[i].spriteName = string.Format("food{0:00}", skillInfo);
                if (char_info.skill_levels[i] > 0)
                {
                    this.skills[i].transform.FindChild("Level").GetComponent<UILabel>().text = "+" + char_info.skill_levels[i];
                }
                else
                {
                    this.skills[i].transform.FindChild("Level").GetComponent<UILabel>().text = string.Empty;
                }
            }
        }
    }

    public void ButtonSend()
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
        // Refuses once the count of friends already sent to reaches Constants.kGiftLimit, leaving
        // the button as it is.
        if (Singleton<UserManager>.Instance.send_point_friends.Count >= Constants.kGiftLimit)
        {
            this.menu_scene_.MessageBox(StringData.ID.kStringGiftLimit);
            return;
        }
        // The button is grayed and its collider disabled before the request goes out, so a second
        // tap cannot start a second request while the first is pending.
        this.SetButtonState(AppFriendSlot.ButtonStates.ALREADY_SEND);
        Singleton<ServerManager>.Instance.SendPointRequest(this.app_friend_.userid, new ServerManager.CommonComplete(this.OnSendPointRequestComplete), new ServerManager.CommonError(this.OnSendPointRequestError));
    }

    private void SetButtonState(AppFriendSlot.ButtonStates s)
    {
        switch (s)
        {
            case AppFriendSlot.ButtonStates.MESSAGE_BLOCKED:
                this.send_button_.transform.GetComponent<UISprite>().spriteName = "message_block";
                this.send_button_.transform.GetComponent<BoxCollider>().enabled = false;
                break;
            case AppFriendSlot.ButtonStates.ALREADY_SEND:
                this.send_button_.transform.GetComponent<UISprite>().spriteName = "send_point_gray";
                this.send_button_.transform.GetComponent<BoxCollider>().enabled = false;
                break;
            case AppFriendSlot.ButtonStates.NORMAL:
                this.send_button_.transform.GetComponent<UISprite>().spriteName = "send_point";
                this.send_button_.transform.GetComponent<BoxCollider>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Runs after the server accepts the send: the response JSON updates UserManager, then the user
    /// chooses between sending a link message (ConfirmSend) and skipping it (ConfirmCancel).
    /// </summary>
    private void OnSendPointRequestComplete(WWW www)
    {
        JSONNode json = JSONNode.Parse(www.text);
        Singleton<UserManager>.Instance.ParsingUserData(json);
        this.menu_scene_.ConfirmBox(string.Format("Social Points and Meat\nwere sent to\n {0} \nDo you want to send\na message?", this.app_friend_.nickname), new UIEventListener.VoidDelegate(this.ConfirmCancel), new UIEventListener.VoidDelegate(this.ConfirmSend));
    }

    private void ConfirmSend(GameObject go)
    {
        Dictionary<string, string> custom_message_data = new Dictionary<string, string>();
        // The message goes to the same user id the points went to; an error from this call goes to
        // MenuScene.OnKakaoError instead of onSendMessageComplete.
        Singleton<KakaoManager>.Instance.SendLinkMessage("1770", this.app_friend_.userid, null, null, custom_message_data, new KakaoResponseHandler.CompleteDelegate(this.onSendMessageComplete), new KakaoResponseHandler.ErrorDelegate(this.menu_scene_.OnKakaoError));
        this.menu_scene_.ButtonCloseConfirmBox();
    }

    private void ConfirmCancel(GameObject go)
    {
        // Finishes like onSendMessageComplete, with the MenuScene.loading object off, one
        // SendPoint event and the send-point message, and also closes the confirm box.
        MenuScene.loading.SetActive(false);
        Singleton<AnalyticsManager>.Instance.TrackEvent("Social", "SendPoint", new object[]
        {
            1
        });
        this.menu_scene_.MessageBox(StringData.ID.kStringSendPoint);
        this.menu_scene_.ButtonCloseConfirmBox();
    }

    private void OnSendPointRequestError()
    {
        this.menu_scene_.RetryConfirmBox();
    }

    /// <summary>
    /// End of the send path: the loading object is switched off, one Social SendPoint event with
    /// value 1 is tracked and the send-point message box opens.
    /// </summary>
    private void onSendMessageComplete()
    {
        MenuScene.loading.SetActive(false);
        Singleton<AnalyticsManager>.Instance.TrackEvent("Social", "SendPoint", new object[]
        {
            1
        });
        this.menu_scene_.MessageBox(StringData.ID.kStringSendPoint);
    }
}
