/*
 * Shows one gift from the inbox and claims it. Init fills the row from a Gift, looks the sender up
 * among leaderboard friends and formats the time left until expiry. ButtonGet either opens the
 * coupon popup for coupon gifts or grays the row and asks the server for the gift;
 * OnGetGiftComplete then applies the response and lowers UserManager.gift_count by one. The Gift
 * given to Init is kept in gift_ and read by ButtonGet and IsCoupon, so Init must come first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class GiftSlot : MonoBehaviour
{
    private MenuScene menu_scene_;
    private Gift gift_;
    private GameObject mark_;
    private ProfileImageScript profileImage_;
    private UILabel label_message_;
    private UISprite gift_icon_;
    private UILabel gift_value_;
    private UILabel label_expire_;
    private UILabel label_name;

    private void Awake()
    {
        this.menu_scene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
        this.mark_ = base.transform.FindChild("Mark").gameObject;
        this.profileImage_ = base.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>();
        // The profile picture is drawn at 70 percent of its scale in this row.
        this.profileImage_.transform.localScale = Vector3.one * 0.7f;
        this.label_message_ = base.transform.FindChild("LabelSubject").GetComponent<UILabel>();
        this.gift_icon_ = base.transform.FindChild("GiftIcon").GetComponent<UISprite>();
        this.gift_value_ = base.transform.FindChild("GiftValue").GetComponent<UILabel>();
        this.label_expire_ = base.transform.FindChild("LabelExpire").GetComponent<UILabel>();
        this.label_name = base.transform.FindChild("LabelName").GetComponent<UILabel>();
    }

    public void Init(Gift gift)
    {
        this.gift_ = gift;
        this.label_message_.text = gift.message;
        this.gift_icon_.spriteName = gift.item.GetSpriteIconName();
        this.gift_value_.text = gift.item.GetValueText();
        KakaoGameFriends.LeaderboardFriend leaderboardFriend = KakaoGameFriends.Instance.getLeaderboardFriend(gift.sender_user_id);
        // A sender not found among leaderboard friends gets the Mark object and a fixed name
        // instead of a picture and nickname.
        if (leaderboardFriend == null)
        {
            this.mark_.SetActive(true);
            this.profileImage_.gameObject.SetActive(false);
            this.label_name.text = "ChefCurry";
        }
        else
        {
            this.mark_.SetActive(false);
            this.profileImage_.gameObject.SetActive(true);
            this.profileImage_.Init(Singleton<ProfileImageCache>.Instance.GetTexture(gift.sender_user_id));
            this.label_name.text = leaderboardFriend.nickname;
        }
        if (string.IsNullOrEmpty(gift.expire))
        {
            this.label_expire_.text = string.Empty;
        }
        else
        {
            DateTime expireTime;
            DateTime.TryParse(gift.expire, out expireTime);
            // Time left is the parsed expiry minus GameManager.Now().
            TimeSpan timeSpan = expireTime - Singleton<GameManager>.Instance.Now();
            // A day or more shows days and hours, so 1 day 5 hours gives "1 D 5 H"; less than a
            // day shows hours and two-digit minutes, so 3 hours 7 minutes gives "3 H 07 M".
            if (timeSpan.Days > 0)
            {
                this.label_expire_.text = string.Format("{0} D {1} H", timeSpan.Days, timeSpan.Hours);
            }
            else
            {
                this.label_expire_.text = string.Format("{0} H {1:00} M", timeSpan.Hours, timeSpan.Minutes);
            }
        }
        // Coupon gifts get the view sprite on the GetGift button, and ButtonGet handles them
        // without a server call.
        if (this.gift_.is_coupon)
        {
            base.transform.FindChild("GetGift").GetComponent<UISprite>().spriteName = "view_gift";
        }
        else
        {
            base.transform.FindChild("GetGift").GetComponent<UISprite>().spriteName = "get_gift";
        }
    }

    public void ButtonGet()
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
        if (this.gift_.is_coupon)
        {
            // A coupon is not claimed from the server: the popup gets the gift message as the
            // coupon code plus its expiry text, and the row stays enabled.
            this.menu_scene_.StartPopup(MenuScene.PopupIndex.kPopupTteokbokkiCoupon);
            TteokbokkiCouponPopup couponPopup = this.menu_scene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupTteokbokkiCoupon).transform.GetComponent<TteokbokkiCouponPopup>();
            couponPopup.SetCouponCode(this.gift_.message, this.gift_.expire);
        }
        else
        {
            // The row is grayed and its collider disabled before the request, so the gift cannot
            // be claimed twice from this row.
            this.SetDisable();
            Singleton<ServerManager>.Instance.GetGift(this.gift_.id, new ServerManager.CommonComplete(this.OnGetGiftComplete), new ServerManager.CommonError(this.OnGetGiftError));
        }
    }

    public bool IsCoupon()
    {
        return this.gift_.is_coupon;
    }

    /// <summary>
    /// Switches the row to its opened look: GetGift gray and unclickable, the Status tween stopped
    /// with alpha held at 1 and the opened sprite resized to its pixels, and the background gray.
    /// </summary>
    private void SetDisable()
    {
        base.transform.FindChild("GetGift").GetComponent<UISprite>().spriteName = "get_gift_gray";
        base.transform.FindChild("GetGift").GetComponent<BoxCollider>().enabled = false;
        base.transform.FindChild("Status").GetComponent<TweenAlpha>().enabled = false;
        base.transform.FindChild("Status").GetComponent<UISprite>().alpha = 1f;
        base.transform.FindChild("Status").GetComponent<UISprite>().spriteName = "gift_open_blue";
        base.transform.FindChild("Status").GetComponent<UISprite>().MakePixelPerfect();
        base.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "gift_slot_bg_gray";
    }

    private void OnGetGiftComplete(WWW www)
    {
        SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse(www.text);
        Singleton<UserManager>.Instance.ParsingUserData(json);
        // gift_count drops by one only after the server response has been applied to UserManager.
        Singleton<UserManager>.Instance.gift_count--;
    }

    private void OnGetGiftError()
    {
        this.menu_scene_.RetryConfirmBox();
    }
}
