/*
 * Fills one row of the chef selection list with either a leaderboard friend or a built-in NPC, and
 * on click hands that chef to GameManager through ChefPopup. Init picks the path from the boxed
 * data type; both paths set friend_id_ and char_info_, which OnClick copies into GameManager, and
 * app_friend_ is null only for NPC rows. The send-points chain (ButtonSend, ConfirmSend, the
 * server request, a link message, then the analytics event) resembles AppFriendSlot, but here the
 * confirm box comes before the request and the message is sent without asking again.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class ChefSlot : InfiniteItemBehavior
{
    private enum ButtonStates
    {
        MESSAGE_BLOCKED,
        ALREADY_SEND,
        NORMAL
    }

    private KakaoGameFriends.LeaderboardFriend app_friend_;
    /// <summary>
    /// Id handed to GameManager on click: the friend's user id, or the NPC index as text.
    /// </summary>
    private string friend_id_;
    /// <summary>
    /// Character for the row: for a friend it is the friend's own CharInfo, for an NPC a new one
    /// built from NPCData.
    /// </summary>
    private CharInfo char_info_;
    private MenuScene menu_scene_;
    private ProfileImageScript profileImage_;
    private UISprite char_icon_;
    private UILabel char_level_;
    private UILabel label_nickname_;
    private UILabel label_cooking_speed_;
    private GameObject send_button_;
    private UISprite[] skills = new UISprite[Constants.kMaxSkill];

    private void Awake()
    {
        this.menu_scene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
        this.profileImage_ = base.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>();
        this.char_icon_ = base.transform.FindChild("CharacterIcon").GetComponent<UISprite>();
        this.char_level_ = base.transform.FindChild("CharacterLevel").GetComponent<UILabel>();
        for (int i = 0; i < Constants.kMaxSkill; i++)
        {
            this.skills[i] = base.transform.FindChild("Skill" + i).GetComponent<UISprite>();
        }
        this.label_nickname_ = base.transform.FindChild("LabelNickname").GetComponent<UILabel>();
        this.label_cooking_speed_ = base.transform.FindChild("CookingSpeed").GetComponent<UILabel>();
        this.send_button_ = base.transform.FindChild("SendButton").gameObject;
        this.send_button_.SetActive(true);
    }

    public override void Init(object data)
    {
        // A boxed int means an NPC index; anything else is cast to LeaderboardFriend, which throws
        // InvalidCastException for other types, and null data throws at GetType.
        if (data.GetType() == typeof(int))
        {
            this.InitNPC((int)data);
        }
        else
        {
            this.InitFriends((KakaoGameFriends.LeaderboardFriend)data);
        }
    }

    public void InitFriends(KakaoGameFriends.LeaderboardFriend app_friend)
    {
        this.app_friend_ = app_friend;
        this.friend_id_ = this.app_friend_.userid;
        this.char_info_ = this.app_friend_.char_info;
        this.label_nickname_.text = this.app_friend_.nickname;
        this.label_cooking_speed_.text = this.app_friend_.char_info.cooking_speed.ToString();
        this.SetCookingSpeedColor(this.char_info_.cooking_speed);
        this.char_icon_.spriteName = this.app_friend_.char_info.icon_sprite_name;
        this.char_level_.text = string.Empty;
        this.InitCharacterSkills(this.app_friend_.char_info);
        // Both init paths hide the send button, although Awake switched it on.
        this.send_button_.SetActive(false);
        this.profileImage_.Init(Singleton<ProfileImageCache>.Instance.GetTexture(this.app_friend_.userid));
    }

    public void InitNPC(int npc_id)
    {
        // A null app_friend_ marks the row as an NPC; OnClick reads it to set is_friend_human to
        // false.
        this.app_friend_ = null;
        this.friend_id_ = npc_id.ToString();
        // npc_id indexes NPCData.data directly, so it must be a valid index there.
        stNPCData npc_data = NPCData.data[npc_id];
        this.char_info_ = new CharInfo(npc_data.char_id);
        this.char_info_.level = npc_data.level;
        // Exactly five skill levels, indices 0 through 4, are copied from the NPC entry onto the
        // new CharInfo.
        this.char_info_.skill_levels[0] = npc_data.skill0;
        this.char_info_.skill_levels[1] = npc_data.skill1;
        this.char_info_.skill_levels[2] = npc_data.skill2;
        this.char_info_.skill_levels[3] = npc_data.skill3;
        this.char_info_.skill_levels[4] = npc_data.skill4;
        this.label_nickname_.text = npc_data.name;
        this.label_cooking_speed_.text = this.char_info_.cooking_speed.ToString();
        this.SetCookingSpeedColor(this.char_info_.cooking_speed);
        this.char_icon_.spriteName = this.char_info_.icon_sprite_name;
        this.char_level_.text = string.Empty;
        this.InitCharacterSkills(this.char_info_);
        this.send_button_.SetActive(false);
    }

    /// <summary>
    /// Speeds above 20 show in red and 20 or below in orange, so 21 is red and 20 is orange.
    /// </summary>
    private void SetCookingSpeedColor(int speed)
    {
        if (speed > 20)
        {
            this.label_cooking_speed_.color = new Color(1f, 0f, 0f, 1f);
        }
        else
        {
            this.label_cooking_speed_.color = new Color(1f, 0.47843137f, 0.09803922f, 1f);
        }
    }

    public void OnClick()
    {
        // Does nothing unless the row sits under a ChefPopup; the three GameManager fields are
        // written before ButtonSelect runs.
        ChefPopup chef_popup = NGUITools.FindInParents<ChefPopup>(base.gameObject);
        if (chef_popup != null)
        {
            if (this.app_friend_ != null)
            {
                Singleton<GameManager>.Instance.is_friend_human = true;
            }
            else
            {
                Singleton<GameManager>.Instance.is_friend_human = false;
            }
            Singleton<GameManager>.Instance.friend_id = this.friend_id_;
            Singleton<GameManager>.Instance.friend_char_info = this.char_info_;
            chef_popup.ButtonSelect();
        }
    }

    public void ButtonSend()
    {
        // Refuses once the count of friends already sent to reaches Constants.kGiftLimit, without
        // opening the confirm box.
        if (Singleton<UserManager>.Instance.send_point_friends.Count >= Constants.kGiftLimit)
        {
            this.menu_scene_.MessageBox(StringData.ID.kStringGiftLimit);
        }
        else
        {
            // The confirm box comes before any request; it reads app_friend_.nickname, so this
            // needs a friend row, not an NPC one.
            this.menu_scene_.ConfirmBox(string.Format("Do you want to send\nSocial Points and Meat\nto {0}?", this.app_friend_.nickname), new UIEventListener.VoidDelegate(this.ConfirmSend));
        }
    }

    private void ConfirmSend(GameObject go)
    {
        this.menu_scene_.ButtonCloseConfirmBox();
        // The button is grayed before the request so it cannot start a second one.
        this.SetButtonState(ChefSlot.ButtonStates.ALREADY_SEND);
        Singleton<ServerManager>.Instance.SendPointRequest(this.app_friend_.userid, new ServerManager.CommonComplete(this.OnSendPointRequestComplete), new ServerManager.CommonError(this.OnSendPointRequestError));
    }

    /// <summary>
    /// A skill slot is shown only when GetSkillInfo returns non-zero; 7 gives the sprite "food07"
    /// through the two-digit format, and a level of 3 writes "+3" to the slot's Level child.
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

    private void SetButtonState(ChefSlot.ButtonStates s)
    {
        switch (s)
        {
            case ChefSlot.ButtonStates.MESSAGE_BLOCKED:
                this.send_button_.transform.GetComponent<UISprite>().spriteName = "message_block";
                this.send_button_.transform.GetComponent<BoxCollider>().enabled = false;
                break;
            case ChefSlot.ButtonStates.ALREADY_SEND:
                this.send_button_.transform.GetComponent<UISprite>().spriteName = "send_point_gray";
                this.send_button_.transform.GetComponent<BoxCollider>().enabled = false;
                break;
            case ChefSlot.ButtonStates.NORMAL:
                this.send_button_.transform.GetComponent<UISprite>().spriteName = "send_point";
                this.send_button_.transform.GetComponent<BoxCollider>().enabled = true;
                break;
        }
    }

    private void OnSendPointRequestComplete(WWW www)
    {
        JSONNode json = JSONNode.Parse(www.text);
        Singleton<UserManager>.Instance.ParsingUserData(json);
        Dictionary<string, string> custom_message_data = new Dictionary<string, string>();
        // Runs right after the server accepts the points; this link message passes "point=10"
        // where AppFriendSlot passes null.
        Singleton<KakaoManager>.Instance.SendLinkMessage("1770", this.app_friend_.userid, null, "point=10", custom_message_data, new KakaoResponseHandler.CompleteDelegate(this.onSendMessageComplete), new KakaoResponseHandler.ErrorDelegate(this.menu_scene_.OnKakaoError));
    }

    private void OnSendPointRequestError()
    {
        // The MenuScene.loading object is switched off before the retry box, as the success path
        // does in onSendMessageComplete.
        MenuScene.loading.SetActive(false);
        this.menu_scene_.RetryConfirmBox();
    }

    /// <summary>
    /// Ends the chain: the loading object is switched off, one Social SendPoint event with value 1
    /// is tracked and the send-point message box opens.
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
