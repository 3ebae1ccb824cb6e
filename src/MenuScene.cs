/*
 * Runs the main menu scene. Awake finds and caches every UI object under this GameObject by child
 * path. Start then acts on what the previous scene left in GameManager and UserManager: it opens a
 * stage, shop or reward popup, or starts the tutorial. Three coroutines run for the life of the
 * scene and keep the currency labels, the heart timer and the event banners up to date. Popups sit
 * in one array indexed by PopupIndex and are opened through StartPopup, which dims the screen and
 * blocks camera input through PopupFade. The shared message and confirm boxes slide in from above
 * with iTween, slide out sideways, and are deactivated by a callback that iTween finds by method
 * name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook;

/// <summary>
/// Must be attached to the root whose children include Camera, MapScrollView, UserInterface and
/// Popup, because Awake looks each of them up by relative path and throws on a missing one.
/// </summary>
public class MenuScene : MonoBehaviour
{
    /// <summary>
    /// Shared spinner for network waits. It rotates forever once Awake starts it, and every
    /// MessageBox and ConfirmBox overload hides it before showing its dialog.
    /// </summary>
    static public GameObject loading;

    /// <summary>
    /// Optional. Start plays it only when it has been assigned in the inspector.
    /// </summary>
    public Weather weatherController;

    [HideInInspector]
    public Action popupWaiter;
    [HideInInspector]
    public GameObject message_box;
    [HideInInspector]
    public GameObject confirm_box;
    [HideInInspector]
    public GameObject tutorial_panel;

    /// <summary>
    /// Its enabled flag gates menu input. PopupFade turns it off while a popup is open, StartGame
    /// turns it off for the exit fade, and the Escape handling in Update only runs while it is on.
    /// </summary>
    private UICamera camera_;
    /// <summary>
    /// False until LateUpdate has scrolled the map once. It is reset to false only in Awake.
    /// </summary>
    private bool move_scroll;
    private ScrollMap map_;

    private UILabel label_gold;
    private UILabel label_point;
    private UILabel label_diamond;

    private UILabel label_heart;
    private UILabel label_heart_timer;

    private UILabel label_plus_gold;
    private UILabel label_plus_point;
    private UILabel label_plus_diamond;

    private GameObject event_bonus_cash_;
    private GameObject event_bonus_gold_;
    private UILabel event_bonus_cash_timer_;
    private UILabel event_bonus_gold_timer_;

    /// <summary>
    /// Values currently drawn in the top-right labels. RefreshStatusBar_ moves them toward the real
    /// totals in halving steps, which gives the rolling-count effect.
    /// </summary>
    private int ani_gold;
    private int ani_point;
    private int ani_cash;

    /// <summary>
    /// Last totals for which a +/- label was played. Comparing against these makes each change in a
    /// total trigger PlayPlusAnim once, not once on every tick of the roll.
    /// </summary>
    private int old_gold;
    private int old_point;
    private int old_cash;

    private UILabel labelGameMessage;

    private GameObject gift_box_button_;
    private UILabel label_giftbox_count_;

    private GameObject gamble_button_;
    private UILabel label_ticket_count_;

    private TweenAlpha ui_fade_;

    private GameObject panel_popup_;
    /// <summary>
    /// Indexed by (int)PopupIndex and sized by kMaxPopupIndex. Every enum value below
    /// kMaxPopupIndex therefore needs a matching assignment in Awake, or the reset loop there hits
    /// a null entry and throws.
    /// </summary>
    private GameObject[] list_ = new GameObject[(int)PopupIndex.kMaxPopupIndex];

    /// <summary>
    /// Played forward in Start to fade the scene in, and reversed in StartGame to fade it out
    /// before the scene is loaded.
    /// </summary>
    private TweenAlpha scene_fade_;

    #region 임시 처리
    /// <summary>
    /// Values are used only as array indexes into list_. New popups must be added before
    /// kMaxPopupIndex, and each must be given a child object in Awake.
    /// </summary>
    public enum PopupIndex
    {
        kPopupOption = 0,
        kPopupCoupon,
        kPopupSupport,
        kPopupGiftbox,
        kPopupTteokbokkiCoupon,
        kPopupFriends,
        kPopupDiamond,
        kPopupGold,
        kPopupHeart,
        kPopupCharacters,
        kPopupUpgradeSkill,
        kPopupGambleSelect,
        kPopupGambleCash,
        kPopupGamblePoint,
        kPopupGambleResult,
        kPopupRankingBoard,
        kPopupRankingResult,
        kPopupChef,
        kPopupStageReady,
        kPopupRankingReady,
        kPopupUnlockStage,
        kPopupUnlockStageSocial,
        kPopupUnlockStageFriends,
        kPopupUnlockStageSelf,
        kPopupUnlockStageOpen,
        kPopupAttendance,       // 출석 이벤트
        kPopupSpecialStore,     // 시간 제한 상점
        kPopupSpecialStoreNotice,
        kPopupTimeLimitBoard,
        kPopupTimeLimitReady,
        kPopupTimeLimitResult,
        kMaxPopupIndex
    };
    #endregion

    #region 언어 테이블
    private    static   Dictionary<string, int>   lt;
    #endregion

    void Awake()
    {
        // Static so that other code can reach the spinner without a MenuScene reference. It is
        // reassigned each time a MenuScene wakes.
        loading = GameObject.Find("_Loading");
        iTween.RotateBy(loading, iTween.Hash("z", -1, "easeType", iTween.EaseType.linear, "loopType", "loop"));
        loading.SetActive(false);

        // Transform.FindChild accepts slash-separated paths, so "UserInterface/TopRight" and
        // similar lookups below walk nested children.
        camera_ = transform.FindChild("Camera").GetComponent<UICamera>();
        move_scroll = false;
        map_ = transform.FindChild("MapScrollView").GetComponent<ScrollMap>();

        GameObject top_right = transform.FindChild("UserInterface/TopRight").gameObject;

        label_gold = top_right.transform.FindChild("Gold/Label").GetComponent<UILabel>();
        label_point = top_right.transform.FindChild("Point/Label").GetComponent<UILabel>();
        label_diamond = top_right.transform.FindChild("Cash/Label").GetComponent<UILabel>();

        label_heart = top_right.transform.FindChild("Heart/Label").GetComponent<UILabel>();
        label_heart_timer = top_right.transform.FindChild("Heart/LabelTimer").GetComponent<UILabel>();

        // Each currency has a second "+N" label next to its main label, and PlayPlusAnim animates
        // it when a total changes.
        label_plus_gold = top_right.transform.FindChild("Gold").transform.Find("PlusLabel").GetComponent<UILabel>();
        label_plus_point = top_right.transform.FindChild("Point").transform.Find("PlusLabel").GetComponent<UILabel>();
        label_plus_diamond = top_right.transform.FindChild("Cash").transform.Find("PlusLabel").GetComponent<UILabel>();

        labelGameMessage = top_right.transform.FindChild("GameMessage/Label").GetComponent<UILabel>();

		// IronSource 버튼 
		if (IronSource.Agent.isOfferwallAvailable()) {
			// Offerwall availability is checked only here. A button hidden at this point stays
			// hidden for the rest of the scene, even if the offerwall becomes ready later.
			top_right.transform.FindChild("Invite").gameObject.SetActive(true);
		}
		else {
			top_right.transform.FindChild("Invite").gameObject.SetActive(false);
		}

        GameObject bottom_left = transform.FindChild("UserInterface/BottomLeft").gameObject;
        gift_box_button_ = bottom_left.transform.FindChild("Giftbox").gameObject;
        label_giftbox_count_ = gift_box_button_.transform.FindChild("LabelCount").GetComponent<UILabel>();
        gamble_button_ = bottom_left.transform.FindChild("Gamble").gameObject;
        label_ticket_count_ = gamble_button_.transform.FindChild("LabelCount").GetComponent<UILabel>();
		
        Transform bottom_right = transform.FindChild("UserInterface/BottomRight");
        // Ranking opens once stage_progress reaches 20. Below that, a locked twin button takes its
        // place, and its handler shows a message instead.
        if (UserManager.Instance.stage_progress < 20)
        {
            bottom_right.FindChild("Ranking").gameObject.SetActive(false);
            bottom_right.FindChild("RankingLocked").gameObject.SetActive(true);
        }
        else
        {
            bottom_right.FindChild("Ranking").gameObject.SetActive(true);
            bottom_right.FindChild("RankingLocked").gameObject.SetActive(false);
        }
        event_bonus_cash_ = bottom_right.FindChild("EventBonusCash").gameObject;
        event_bonus_gold_ = bottom_right.FindChild("EventBonusGold").gameObject;
        event_bonus_cash_timer_ = event_bonus_cash_.transform.FindChild("Timer").GetComponent<UILabel>();
        event_bonus_gold_timer_ = event_bonus_gold_.transform.FindChild("Timer").GetComponent<UILabel>();
        // Both event banners start hidden. Events_ shows them after the server config arrives, and
        // RefreshTimer_ hides them again when their end time passes.
        event_bonus_cash_.SetActive(false);
        event_bonus_gold_.SetActive(false);

        ui_fade_ = transform.FindChild("UserInterface/Screen").GetComponent<TweenAlpha>();

        panel_popup_ = transform.FindChild("Popup").gameObject;
        // Each popup is a child of Popup whose name matches its enum entry. All of them are moved
        // to the origin and deactivated by the loop below, so none is visible at start.
        list_[(int)PopupIndex.kPopupOption] = panel_popup_.transform.FindChild("OptionPopup").gameObject;
        list_[(int)PopupIndex.kPopupCoupon] = panel_popup_.transform.FindChild("CouponPopup").gameObject;
        list_[(int)PopupIndex.kPopupSupport] = panel_popup_.transform.FindChild("SupportPopup").gameObject;
        list_[(int)PopupIndex.kPopupGiftbox] = panel_popup_.transform.FindChild("GiftboxPopup").gameObject;
        list_[(int)PopupIndex.kPopupTteokbokkiCoupon] = panel_popup_.transform.FindChild("TteokbokkiCouponPopup").gameObject;
        list_[(int)PopupIndex.kPopupFriends] = panel_popup_.transform.FindChild("FriendsPopup").gameObject;
        list_[(int)PopupIndex.kPopupDiamond] = panel_popup_.transform.FindChild("DiamondPopup").gameObject;
        list_[(int)PopupIndex.kPopupGold] = panel_popup_.transform.FindChild("GoldPopup").gameObject;
        list_[(int)PopupIndex.kPopupHeart] = panel_popup_.transform.FindChild("HeartPopup").gameObject;
        list_[(int)PopupIndex.kPopupCharacters] = panel_popup_.transform.FindChild("CharactersPopup").gameObject;
        list_[(int)PopupIndex.kPopupUpgradeSkill] = panel_popup_.transform.FindChild("UpgradeSkillPopup").gameObject;
        list_[(int)PopupIndex.kPopupGambleSelect] = panel_popup_.transform.FindChild("GambleSelectPopup").gameObject;
        list_[(int)PopupIndex.kPopupGambleCash] = panel_popup_.transform.FindChild("GambleCashPopup").gameObject;
        list_[(int)PopupIndex.kPopupGamblePoint] = panel_popup_.transform.FindChild("GamblePointPopup").gameObject;
        list_[(int)PopupIndex.kPopupGambleResult] = panel_popup_.transform.FindChild("GambleResultPopup").gameObject;
        list_[(int)PopupIndex.kPopupRankingBoard] = panel_popup_.transform.FindChild("RankingBoardPopup").gameObject;
        list_[(int)PopupIndex.kPopupRankingResult] = panel_popup_.transform.FindChild("RankingResultPopup").gameObject;
        list_[(int)PopupIndex.kPopupChef] = panel_popup_.transform.FindChild("ChefPopup").gameObject;
        list_[(int)PopupIndex.kPopupStageReady] = panel_popup_.transform.FindChild("StageReadyPopup").gameObject;
        list_[(int)PopupIndex.kPopupRankingReady] = panel_popup_.transform.FindChild("RankingReadyPopup").gameObject;
        list_[(int)PopupIndex.kPopupUnlockStage] = panel_popup_.transform.FindChild("UnlockStagePopup").gameObject;
        list_[(int)PopupIndex.kPopupUnlockStageSocial] = panel_popup_.transform.FindChild("UnlockStageSocialPopup").gameObject;
        list_[(int)PopupIndex.kPopupUnlockStageFriends] = panel_popup_.transform.FindChild("UnlockStageFriendsPopup").gameObject;
        list_[(int)PopupIndex.kPopupUnlockStageSelf] = panel_popup_.transform.FindChild("UnlockStageSelfPopup").gameObject;
        list_[(int)PopupIndex.kPopupUnlockStageOpen] = panel_popup_.transform.FindChild("UnlockStageOpenPopup").gameObject;
        list_[(int)PopupIndex.kPopupAttendance] = panel_popup_.transform.FindChild("AttendancePopup").gameObject;
        list_[(int)PopupIndex.kPopupSpecialStore] = panel_popup_.transform.FindChild("SpecialStorePopup").gameObject;
        list_[(int)PopupIndex.kPopupSpecialStoreNotice] = panel_popup_.transform.FindChild("SpecialStoreNoticePopup").gameObject;
        list_[(int)PopupIndex.kPopupTimeLimitBoard] = panel_popup_.transform.FindChild("TimeLimitBoardPopup").gameObject;
        list_[(int)PopupIndex.kPopupTimeLimitReady] = panel_popup_.transform.FindChild("TimeLimitReadyPopup").gameObject;
        list_[(int)PopupIndex.kPopupTimeLimitResult] = panel_popup_.transform.FindChild("TimeLimitResultPopup").gameObject;

        for (int i = 0; i < list_.Length; ++i)
        {
            list_[i].transform.localPosition = Vector3.zero;
            list_[i].SetActive(false);
        }

        // The message box, the confirm box and the scene fade screen share NotificationPanel,
        // which is separate from the popup children in list_.
        GameObject notify_panel = panel_popup_.transform.FindChild("NotificationPanel").gameObject;
        message_box = notify_panel.transform.FindChild("MessageBoxBlue").gameObject;
        message_box.SetActive(false);
        confirm_box = notify_panel.transform.FindChild("MessageBoxBrown").gameObject;
        confirm_box.SetActive(false);

        scene_fade_ = notify_panel.transform.FindChild("Screen").GetComponent<TweenAlpha>();

        tutorial_panel = panel_popup_.transform.FindChild("TutorialPanel").gameObject;
    }

	void Start()
    {
        // Without a user id nothing below can work, so the scene goes back to StartScene and
        // returns before any coroutine or popup starts.
        if (UserManager.Instance.uid == null)
        {
            CTF.LoadScene("StartScene");
            return;
        }
        SoundManager.Instance.PlayMusic(SoundManager.MusicIds.kMenu);

        if (weatherController != null)
        {
            weatherController.Play();
        }

        // initialize plus ui label
        UserManager.Instance.ui_gold = 0;
        UserManager.Instance.ui_cash = 0;
        // Seeding the drawn and last-shown values with the real totals, after zeroing the ui
        // extras, means the first status bar tick finds no difference and plays no +/- animation
        // when the scene opens.
        old_gold = ani_gold = UserManager.Instance.gold;
        old_point = ani_point = UserManager.Instance.point;
        old_cash = ani_cash = UserManager.Instance.diamond;

        // These loops never exit by themselves. They stop only when this MonoBehaviour is disabled
        // or destroyed, as Unity coroutines do.
        StartCoroutine(RefreshStatusBar_());
        StartCoroutine(RefreshTimer_());
		// 이벤트 현황 코루틴
        StartCoroutine(Events_());
        
        scene_fade_.PlayForward();

        // Players with no finished stage skip every popup below and go straight into the first
        // tutorial state.
        if (UserManager.Instance.stage_progress > 0)        // stage progress > 0 means player played least one stage
        {
            // Each time three heart uses have built up, three are removed from the count. A
            // rewarded video is shown only if one is ready; if none is, the three uses are still
            // removed.
            int heart_used = UserManager.Instance.heartUse;
            if (heart_used >= 3)
            {
                heart_used -= 3;
                UserManager.Instance.heartUse = heart_used;
                if (IronSource.Agent.isRewardedVideoAvailable()) {
                    IronAdManager.Instance.userCredits = 0;
                    IronAdManager.Instance.OnShowDirectPlayTapped();
                }
            }

            // nextStage is the request left by the previous scene: -2 opens characters, -3 opens
            // hearts, and a positive value is a stage number. A stage request is acted on only
            // while the player has at least one heart.
            if (GameManager.Instance.nextStage == -2)
            {
                StartPopup(PopupIndex.kPopupCharacters);
            }
            else if (GameManager.Instance.nextStage == -3)
            {
                StartPopup(PopupIndex.kPopupHeart);
            }
            // select stage
            else if (GameManager.Instance.nextStage > 0 && UserManager.Instance.heart > 0)
            {
                // Ranking and time-limit stages open their boards instead of the stage. A normal
                // stage opens the chef popup only when its number is below stage_lock, and it
                // becomes game_stage first.
                CookingTaskForce.StageType stage_type = CookingTaskForce.CTFStage.GetStageType(GameManager.Instance.nextStage);
                if (stage_type == CookingTaskForce.StageType.kRanking)
                {
                    StartPopup(PopupIndex.kPopupRankingBoard);
                }
                else if (stage_type == CookingTaskForce.StageType.kTimeLimit)
                {
                    StartPopup(MenuScene.PopupIndex.kPopupTimeLimitBoard);
                }
                else if (GameManager.Instance.nextStage < UserManager.Instance.stage_lock)
                {
                    GameManager.Instance.game_stage = GameManager.Instance.nextStage;
                    StartPopup(PopupIndex.kPopupChef);
                }
            }

            // The branches from here form a priority chain, and only the first one that matches
            // shows: attendance gift, login gift, unclaimed ranking reward, unclaimed time-ranking
            // reward, new gifts, then the special store. The chain runs after the stage request
            // above, so one of these can open on top of a stage popup.
            if(GameManager.Instance.attendace_event_item != null)
            {
                GiftItem item = GameManager.Instance.attendace_event_item;
                StartPopup(PopupIndex.kPopupAttendance);
                // Clearing the item after opening its popup keeps it from showing again the next
                // time the menu loads.
                GameManager.Instance.attendace_event_item = null;

                // "cash" and "chocolate" are both reported as Cash. Item types not listed here
                // open the popup but send no analytics event.
                if ("cash" == item.type || "chocolate" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Cash", "Earn", "Attendance Event", item.value);
                }
                else if ("gold" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Gold", "Earn", "Attendance Event", item.value);
                }
                else if ("magic_capsule" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Magic Capsule", "Earn", "Attendance Event", item.value);
                }
                else if ("heart" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Heart", "Earn", "Attendance Event", item.value);
                }
            }
            else if (GameManager.Instance.login_event_item != null)
            {
                GiftItem item = GameManager.Instance.login_event_item;
                // Opened with Popup directly rather than StartPopup, so PopupFade is not called:
                // the camera stays enabled and the screen is not dimmed for this result popup.
                Popup(PopupIndex.kPopupGambleResult, true);
                list_[(int)PopupIndex.kPopupGambleResult].GetComponent<GambleResultPopup>().Init2(item, GambleResultPopup.ResultType.LoginEventItem);
                GameManager.Instance.login_event_item = null;

                if ("cash" == item.type || "chocolate" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Cash", "Earn", "Login Event", item.value);
                }
                else if ("gold" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Gold", "Earn", "Login Event", item.value);
                }
                else if ("magic_capsule" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Magic Capsule", "Earn", "Login Event", item.value);
                }
                else if ("heart" == item.type)
                {
                    AnalyticsManager.Instance.TrackEvent("Economy", "Heart", "Earn", "Login Event", item.value);
                }
            }
            else if (!UserManager.Instance.ranking_reward)
            {
                // Guests never see the ranking result popups, and their reward flags are left
                // unchanged here.
                if(!GameManager.Instance.isGuestLogin)
                {
                    StartPopup(PopupIndex.kPopupRankingResult);
                }
            }
            else if (!UserManager.Instance.time_ranking_reward)
            {
                if (!GameManager.Instance.isGuestLogin)
                {
                    StartPopup(PopupIndex.kPopupTimeLimitResult);
                }
            }
            else if(UserManager.Instance.gift_count > GameManager.Instance.last_gift_count)
            {
                // Compared with the count saved at the end of the previous Start, so the notice
                // appears only when gifts arrived since the menu was last opened.
                this.MessageBox(StringData.ID.kStringNewMessage);
            }
            else if(GameManager.Instance.isShowTimeSpecialPopup)
            {
                GameManager.Instance.isShowTimeSpecialPopup = false;
                // The time of showing is stored as local time in text form, using the current
                // culture's default DateTime format.
                UserManager.Instance.lastCheckSpeicalPopup = System.DateTime.Now.ToString();
                StartPopup(PopupIndex.kPopupSpecialStore);
            }
        }
        else
        {
           // Starts the first tutorial state through the Tutorial component on tutorial_panel.
           tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_1_1);
        }
        // Both values are reset after they have been handled, so a later return to the menu does
        // not repeat the same stage request or new-gift notice.
        GameManager.Instance.nextStage = 0;
        GameManager.Instance.last_gift_count = UserManager.Instance.gift_count;
    }

	// 이벤트 현황 코루틴
    private IEnumerator Events_()
    {
		// Fetches the event config once per scene load. On an error, nothing is parsed and both
		// banners stay hidden.
		string url = GameManager.Instance.kServerUrl + "/config/events";
		WWW www = new WWW(url);

		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
			GameManager.Instance.ParseShopAndEvents(root);

            // Each banner slides in 400 units from the right to x = -183. The first visible one
            // sits at y = 280; if the cash banner is shown, the gold banner moves up to y = 380 so
            // the two do not overlap.
            float x = -183.0f, y = 280.0f;
            if(GameManager.Instance.event_bonus_cash_end > System.DateTime.Now)
            {
                event_bonus_cash_.transform.localPosition = new Vector3(x + 400.0f, y);
                event_bonus_cash_.SetActive(true);
                TweenPosition tweener = event_bonus_cash_.transform.GetComponent<TweenPosition>();
                tweener.from = event_bonus_cash_.transform.localPosition;
                tweener.to = new Vector3(x, y);
                tweener.PlayForward();
                y = 380.0f;
            }
            if (GameManager.Instance.event_bonus_gold_end > System.DateTime.Now)
            {
                event_bonus_gold_.transform.localPosition = new Vector3(x + 400.0f, y);
                event_bonus_gold_.SetActive(true);
                TweenPosition tweener = event_bonus_gold_.transform.GetComponent<TweenPosition>();
                tweener.from = event_bonus_gold_.transform.localPosition;
                tweener.to = new Vector3(x, y);
                tweener.PlayForward();
            }
		}
    }

    // currency animation
    private void PlayPlusAnim(UILabel label, int goods)
    {
        // The label pops from 0.7 to full scale in 0.1 s. After a 0.3 s delay it then drifts down
        // 20 units and fades out, and finally it snaps back to its start position and scale, ready
        // for the next change.
        float delay = 0.3f;
        label.alpha = 1.0f;
        // Positive amounts get an explicit plus sign. Other values are formatted as they are, so a
        // loss shows with the sign that ToCommaString gives it.
        if(goods > 0){
            label.text = string.Format("+{0}", goods.ToCommaString());
        }
        else{
            label.text = string.Format("{0}", goods.ToCommaString());
        }

        // TweenScale.Begin and TweenPosition.Begin reuse the tweener already on the label, so a
        // new change that arrives mid-animation restarts it instead of stacking a second one.
        TweenScale tween_scale = TweenScale.Begin(label.gameObject, 0.1f, Vector3.one);
        tween_scale.from = new Vector3(0.7f, 0.7f, 1.0f);
        tween_scale.SetOnFinished(delegate () {
            TweenPosition tween_move = TweenPosition.Begin(label.gameObject, 0.2f, new Vector3(75.0f, -35.0f, 0.0f));
            tween_move.from = new Vector3(75.0f, -15.0f, 0.0f);
            tween_move.delay = delay;
            TweenAlpha tween_fade = TweenAlpha.Begin(label.gameObject, 0.5f, 0.0f);
            tween_fade.delay = delay;
            tween_fade.SetOnFinished(delegate () {
                label.gameObject.transform.localPosition = new Vector3(75.0f, -15.0f, 0.0f);
                label.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            });
        });
    }

    // currency texts rolling count animation and gamble item animation
    private IEnumerator RefreshStatusBar_()
    {
        // Runs every 0.1 s. Gold and cash show the stored total plus the ui extra; points show the
        // stored total alone.
        while (true)
        {
            // gold text update
            int add_gold = UserManager.Instance.gold + UserManager.Instance.ui_gold - old_gold;
            // Worked example: the drawn gold is 1000 and the target is 1500. The ticks go 1250,
            // 1375, then 1437 (62.5 truncates to 62), and then the remaining 63 is under 100, so
            // the label snaps to 1500 and its pulse stops.
            int diff_gold = UserManager.Instance.gold + UserManager.Instance.ui_gold - ani_gold;
            if (Math.Abs(diff_gold) > 0)
            {
                // add uses old_gold, not the drawn value. A +500 therefore shows once when the
                // change first appears, even though the roll takes several ticks.
                if (Math.Abs(add_gold) > 0)
                {
                    PlayPlusAnim(label_plus_gold, add_gold);
                    old_gold = UserManager.Instance.gold + UserManager.Instance.ui_gold;
                }
                // Small gaps snap straight to the target and switch off the scale pulse. Its scale
                // is reset to one, because disabling the tween leaves it at whatever size it last
                // reached.
                if (Math.Abs(diff_gold) < 100)
                {
                    ani_gold = UserManager.Instance.gold + UserManager.Instance.ui_gold;
                    var tween = label_gold.gameObject.GetComponent<TweenScale>();
                    tween.enabled = false;
                    label_gold.transform.localScale = Vector3.one;
                }
                else
                {
                    ani_gold += (int)(diff_gold * 0.5f);
                    var tween = label_gold.gameObject.GetComponent<TweenScale>();
                    if (tween.enabled == false)
                    {
                        tween.enabled = true;
                    }
                }
            }

            // point text update
            int add_point = UserManager.Instance.point - old_point;
            // Points follow the same scheme as gold, but they snap once the gap is under 10 and
            // have no ui extra.
            int diff_point = UserManager.Instance.point - ani_point;
            if (Math.Abs(diff_point) > 0)
            {
                if (Math.Abs(add_point) > 0)
                {
                    PlayPlusAnim(label_plus_point, add_point);
                    old_point = UserManager.Instance.point;
                }
                if (Math.Abs(diff_point) < 10)
                {
                    ani_point = UserManager.Instance.point;
                    var tween = label_point.gameObject.GetComponent<TweenScale>();
                    tween.enabled = false;
                    label_point.transform.localScale = Vector3.one;
                }
                else
                {
                    ani_point += (int)(diff_point  * 0.5f);
                    var tween = label_point.gameObject.GetComponent<TweenScale>();
                    if (tween.enabled == false)
                    {
                        tween.enabled = true;
                    }
                }
            }

            // cash(diamond) text update
            int add_cash = UserManager.Instance.diamond + UserManager.Instance.ui_cash - old_cash;
            // Cash snaps once the gap is under 3, because cash totals move in small amounts
            // compared with gold.
            int diff_cash = UserManager.Instance.diamond + UserManager.Instance.ui_cash - ani_cash;
            if (Math.Abs(diff_cash) > 0)
            {
                if (Math.Abs(add_cash) > 0)
                {
                    PlayPlusAnim(label_plus_diamond, add_cash);
                    old_cash = UserManager.Instance.diamond + UserManager.Instance.ui_cash;
                }
                if (Math.Abs(diff_cash) < 3)
                {
                    ani_cash = UserManager.Instance.diamond + UserManager.Instance.ui_cash;
                    var tween = label_diamond.gameObject.GetComponent<TweenScale>();
                    tween.enabled = false;
                    label_diamond.transform.localScale = Vector3.one;
                }
                else
                {
                    ani_cash += (int)(diff_cash * 0.5f);
                    var tween = label_diamond.gameObject.GetComponent<TweenScale>();
                    if (tween.enabled == false)
                    {
                        tween.enabled = true;
                    }
                }
            }
            
            // page update
            label_gold.text = ani_gold.ToCommaString();
            // The labels are rewritten on every tick even when nothing changed, so any outside
            // edit to their text is overwritten within 0.1 s.
            label_point.text = ani_point.ToCommaString();
            label_diamond.text = ani_cash.ToCommaString();

            // gift count
            if (UserManager.Instance.gift_count > 0)
            {
                // While gifts are waiting, the button bobs in PingPong style. PlayForward is
                // called only when the tween is idle, so the bob is not restarted on each tick.
                label_giftbox_count_.gameObject.SetActive(true);
                label_giftbox_count_.text = UserManager.Instance.gift_count.ToString();
                TweenPosition tween = gift_box_button_.transform.GetComponent<TweenPosition>();
                tween.style = UITweener.Style.PingPong;
                if(tween.enabled == false)
                {
                    tween.PlayForward();
                }
            }
            else
            {
                label_giftbox_count_.gameObject.SetActive(false);
                // With no gifts, the style switches to Once and the tween plays in reverse, which
                // brings the button back to its start position and leaves it there.
                TweenPosition tween = gift_box_button_.transform.GetComponent<TweenPosition>();
                tween.style = UITweener.Style.Once;
                tween.PlayReverse();
            }

            // free gamble item count
            if (UserManager.Instance.cash_gamble_ticket > 0 || UserManager.Instance.point_gamble_ticket > 0)
            {
                label_ticket_count_.gameObject.SetActive(true);
                // Cash and point gamble tickets are shown as one combined count on the gamble
                // button.
                int free_ticket = UserManager.Instance.cash_gamble_ticket + UserManager.Instance.point_gamble_ticket;
                label_ticket_count_.text = free_ticket.ToString();
                TweenPosition tween = gamble_button_.transform.GetComponent<TweenPosition>();
                tween.style = UITweener.Style.PingPong;
                if (tween.enabled == false)
                {
                    tween.PlayForward();
                }
            }
            else
            {
                label_ticket_count_.gameObject.SetActive(false);
                TweenPosition tween = gamble_button_.transform.GetComponent<TweenPosition>();
                tween.style = UITweener.Style.Once;
                tween.PlayReverse();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    // heart, event timer update
	private IEnumerator RefreshTimer_()
    {
		
        // Runs every 0.5 s and updates the heart count, the heart refill countdown and both event
        // banner timers.
        while (true)
        {
            label_heart.text = UserManager.Instance.heart.ToString();

            // "MAX" shows when hearts are full, or when there is no refill time because
            // heart_regen_starts_at is 0 or less.
            if (UserManager.Instance.heart >= Constants.kMaxHeart || UserManager.Instance.heart_regen_starts_at <= 0)
            {
                label_heart_timer.text = "MAX";
            }
            else
            {
                DateTime now = GameManager.Instance.UtcNow();
                // heart_regen_starts_at holds seconds since the Unix epoch and is compared with
                // GameManager's UTC clock.
                DateTime heart_regen_time = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(UserManager.Instance.heart_regen_starts_at);

                // Only one heart is added per tick. With an interval of 600 s and now 30 s past
                // the refill time, one heart is added and the next refill moves 600 s ahead, so
                // the timer reads 09:30. If several refills are overdue, they are added on later
                // ticks, one every 0.5 s.
                if (now >= heart_regen_time)
                {
                    UserManager.Instance.heart += 1;

                    if (UserManager.Instance.heart >= Constants.kMaxHeart)
                    {
                        UserManager.Instance.heart_regen_starts_at = 0;
                    }
                    else
                    {
                        UserManager.Instance.heart_regen_starts_at += GameConfigManager.Instance.heartRegenInterval;
                    }
                    heart_regen_time = heart_regen_time.AddSeconds(GameConfigManager.Instance.heartRegenInterval);
                }

                // Only the Minutes and Seconds parts of the span are printed, as MM:SS.
                TimeSpan time_diff = heart_regen_time - now;

                label_heart_timer.text = string.Format("{0:00}:{1:00}", time_diff.Minutes, time_diff.Seconds);
            }

            // Event banners count down in local time against their end times and hide themselves
            // once the end has passed. Hours are printed unpadded, as H:MM:SS.
            if(event_bonus_cash_.activeSelf)
            {
                TimeSpan diff = GameManager.Instance.event_bonus_cash_end - System.DateTime.Now;
                if(diff.Ticks < 0)
                {
                    event_bonus_cash_.SetActive(false);
                }
                else
                {
                    event_bonus_cash_timer_.text = string.Format("{0}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);
                }
            }
            if (event_bonus_gold_.activeSelf)
            {
                TimeSpan diff = GameManager.Instance.event_bonus_gold_end - System.DateTime.Now;
                if (diff.Ticks < 0)
                {
                    event_bonus_gold_.SetActive(false);
                }
                else
                {
                    event_bonus_gold_timer_.text = string.Format("{0}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);
                }
            }

            yield return new WaitForSeconds(0.5f); 
        }
    }
	
	void Update()
    {
        // The server message is copied into its label every frame, so a change in
        // GameConfigManager shows up immediately.
        labelGameMessage.text = GameConfigManager.Instance.gameMessage;

        // IronSource upkeep is driven from this scene's frame loop by calling IronAdManager on
        // every Update.
        IronAdManager.Instance.IronSourceUpdate();
        
        // Escape is ignored while the camera is disabled, that is, while a popup is open or the
        // scene is fading out. An open confirm box is closed first; otherwise a quit confirmation
        // is shown.
        if (Input.GetKeyUp(KeyCode.Escape) && camera_.enabled == true)
        {
            if (confirm_box.activeSelf)
            {
                SoundManager.Instance.PlaySound(SoundData.ID.kSoundCancel);
                ButtonCloseConfirmBox();
            }
            else
            {
                ConfirmBox(StringData.ID.kStringApplicationQuit, ApplicationQuit);
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            StartPopup(PopupIndex.kPopupSpecialStore);
        }
    }

	/// <summary>
	/// Runs the map scroll once, on the first LateUpdate after Start. New players, with a
	/// stage_progress of 0, keep the map at its starting position.
	/// </summary>
	void LateUpdate()
    {
        if (move_scroll == false)
        {
            move_scroll = true;

            if (UserManager.Instance.stage_progress > 0)
            {
                // A negative lastPlayStage means no stage has been recorded as last played, so the
                // map centres on the furthest stage reached.
                int stage = (UserManager.Instance.lastPlayStage < 0) ? UserManager.Instance.stage_progress : UserManager.Instance.lastPlayStage;
                map_.Move(stage);
            }
        }
    }

    /// <summary>
    /// Input is cut off first so nothing can be clicked during the fade. NextScene runs when the
    /// reversed fade finishes.
    /// </summary>
    public void StartGame()
    {
        camera_.enabled = false;
        scene_fade_.SetOnFinished(this.NextScene);
        scene_fade_.PlayReverse();

    }

    public void NextScene()
    {
        CTF.LoadScene("LoadingScene");
    }
	
	/// <summary>
	/// Scroll amounts are in the units that UIScrollView.Scroll takes; the End buttons move five
	/// times as far as the plain arrows.
	/// </summary>
	public void ButtonScrollLeft()
	{
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		map_.GetComponent<UIScrollView>().Scroll(-20.0f);
	}
	
	public void ButtonScrollRight() 
	{
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		map_.GetComponent<UIScrollView>().Scroll(20.0f);
	}
	
	public void ButtonScrollLeftEnd()
    {
    	SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        map_.GetComponent<UIScrollView>().Scroll(-100.0f);
    }
	
	public void ButtonScrollRightEnd() 
    {
    	SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        map_.GetComponent<UIScrollView>().Scroll(100.0f);
    }
	
	public void ButtonOption()
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupOption);
    }

	public void ButtonGiftbox() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupGiftbox);
	}

	public void ButtonFriends() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        // Without a Facebook login, no invite request is sent and an error message is shown
        // instead.
        if(FB.IsLoggedIn)
        {
            FB.AppRequest("Invite", null, null, null, null, null, "INVITE", InviteCallback);
        }
        else
        {
            MessageBox(GameManager.GetString(StringData.ID.kStringFaceBookError));
        }
    }

	public void ButtonOfferWall() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		// IronSource offerwall button click event
		IronAdManager.Instance.OnShowOfferwallTapped();
    }

    void InviteCallback (FBResult result)
    {
    }

    public void ButtonGamble()
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupGambleSelect);
    }

	public void ButtonCash() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupDiamond);
	}

	public void ButtonGold() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupGold);
	}
	
	public void ButtonHeart() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupHeart);
	}
	
	public void ButtonCharacters() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupCharacters);
	}

	public void ButtonRankingBoard() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		StartPopup(PopupIndex.kPopupRankingBoard);
    }

    public void ButtonTimeLimitBoard()
    {
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        StartPopup(PopupIndex.kPopupTimeLimitBoard);
    }

    public void ButtonRankingLocked()
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		MessageBox(GameManager.GetString(StringData.ID.kStringRankingStageLocked));
	}

    public void ButtonTimeRankingLocked()
    {
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        MessageBox(GameManager.GetString(StringData.ID.kStringTimeRankingStageLocked));
    }

    /// <summary>
    /// Does nothing until the player has reached the locked stage. Below stageLimit it asks the
    /// server to unlock; at or above it, a restriction message is shown.
    /// </summary>
    public void ButtonUnlockStage() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);

		if (UserManager.Instance.stage_progress < UserManager.Instance.stage_lock)
			return;

		// 최대 스테이지 도달
		if (UserManager.Instance.stage_lock < GameConfigManager.Instance.stageLimit)
		{
			ServerManager.Instance.LockStageRequest(OnLockStageRequestComplete, OnLockStageRequestError);
		}
		else
		{
            MessageBox(GameManager.GetString(StringData.ID.kStringStageRestricted));
        }
    }

    /// <summary>
    /// Slides the box 1280 units to the right over 0.5 s. iTween then calls OnCloseMessageBox by
    /// name on this GameObject, so renaming that method breaks the deactivation.
    /// </summary>
    public void ButtonCloseMessageBox()
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        Hashtable ht = new Hashtable(5);
		ht["position"] = message_box.transform.localPosition + new Vector3(1280.0f, 0.0f, 0.0f);
		ht["islocal"] = true;
		ht["time"] = 0.5f;
		ht["easetype"] = iTween.EaseType.easeOutExpo;
		ht["oncompletetarget"] = gameObject;
		ht["oncomplete"] = "OnCloseMessageBox";
		iTween.MoveTo(message_box, ht);

		// The shown text is compared with the three not-enough-currency strings. When it matches
		// one of them, closing the box also triggers IronAdManager's insufficient-currency
		// handling.
		var message = message_box.transform.FindChild("Message").GetComponent<UILabel>().text;
		if(message == GameManager.GetString(StringData.ID.kStringNotEnoughGold) 
		   || message == GameManager.GetString(StringData.ID.kStringNotEnoughPoint) 
		   || message == GameManager.GetString(StringData.ID.kStringNotEnoughDiamond))
		{
			IronAdManager.Instance.ShowInsufficientCurrency();
		}
	}

	private void OnCloseMessageBox()
	{
		message_box.SetActive(false);
	}

	/// <summary>
	/// Same slide-out as the message box, ending in OnCloseConfirmBox, which iTween finds by name.
	/// </summary>
	public void ButtonCloseConfirmBox() 
	{
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
        Hashtable ht = new Hashtable(5);
		ht["position"] = confirm_box.transform.localPosition + new Vector3(1280.0f, 0.0f, 0.0f);
		ht["islocal"] = true;
		ht["time"] = 0.5f;
		ht["easetype"] = iTween.EaseType.easeOutExpo;
		ht["oncompletetarget"] = gameObject;
		ht["oncomplete"] = "OnCloseConfirmBox";
		iTween.MoveTo(confirm_box, ht);
	}

	private void OnCloseConfirmBox()
    {
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundCancel);
        confirm_box.SetActive(false);
	}

    public GameObject GetPopupGameObject(PopupIndex index)
    {
        return list_[(int)index];
    }

	/// <summary>
	/// Diamond, gold, heart and character popups first fetch shop data; OnFetchShopsComplete opens
	/// them, and a failed fetch offers a retry instead. Every other index dims the screen and opens
	/// at once.
	/// </summary>
	public void StartPopup(PopupIndex index)
	{
		switch(index)
		{
		case PopupIndex.kPopupDiamond:
		case PopupIndex.kPopupGold:
		case PopupIndex.kPopupHeart:
		case PopupIndex.kPopupCharacters:
			ServerManager.Instance.FetchShops(index, OnFetchShopsComplete, OnFetchShopsError);
			break;
        case PopupIndex.kPopupRankingBoard:
            MenuScene.loading.SetActive(false);
            PopupFade(true);
            Popup(PopupIndex.kPopupRankingBoard, true);
            break;

        default:
			PopupFade(true);
			Popup(index, true);
			break;
		}
	}

    /// <summary>
    /// With animation, closing is left to the popup's BasePopup.ButtonClose. Without animation, the
    /// object is simply deactivated. Neither path calls PopupFade(false), so the caller must
    /// restore the camera.
    /// </summary>
    public void ClosePopup(PopupIndex index, bool ani)
    {
        int idx = (int)index;
        if (ani)
        {
            list_[idx].transform.GetComponent<BasePopup>().ButtonClose();
        }
        else
        {
            list_[idx].SetActive(false);
        }
    }

    /// <summary>
    /// true dims the screen and disables the camera; false does the reverse. The camera is the
    /// input gate that Update checks for Escape.
    /// </summary>
    public void PopupFade(bool value)
    {
        camera_.enabled = !value;

        ui_fade_.Play(value);
    }

	/// <summary>
	/// The object is activated before Open is called, because BasePopup is looked up on the object
	/// and its Open runs on an active object.
	/// </summary>
	public void Popup(PopupIndex index, bool ani = false)
	{
        int idx = (int)index;
        list_[idx].SetActive(true);

        list_[idx].transform.GetComponent<BasePopup>().Open(ani);
    }

    void ApplicationQuit(GameObject go)
    {
        Application.Quit();
    }

    /// <summary>
    /// OK retries the pending ServerManager and KakaoManager requests; Cancel drops their
    /// callbacks. Both choices close the box first.
    /// </summary>
    public void RetryConfirmBox()
    {
        ConfirmBox(StringData.ID.kStringErrorNetwork, OnCancelRetry, OnOkRetry);
    }

    void OnCancelRetry(GameObject go)
    {
        ButtonCloseConfirmBox();
        ServerManager.Instance.ResetCallback();
        KakaoManager.Instance.ResetCallback();
    }

    void OnOkRetry(GameObject go)
    {
        ButtonCloseConfirmBox();
        ServerManager.Instance.Retry();
        KakaoManager.Instance.Retry();
    }

    /// <summary>
    /// The box is placed off screen at y = 720, its text is set, and it slides down to the centre
    /// over 0.5 s.
    /// </summary>
    public void MessageBox(string msg)
    {
        MenuScene.loading.SetActive(false);
        SoundManager.Instance.PlaySound(SoundData.ID.kSoundPopup);
		message_box.transform.localPosition = new Vector3(0.0f, 720.0f, 0.0f);
		message_box.SetActive(true);
		message_box.transform.FindChild("Message").GetComponent<UILabel>().text = msg;
        Hashtable ht = new Hashtable(5);
        ht["position"] = new Vector3(0.0f, 0.0f, 0.0f);
        ht["islocal"] = true;
		ht["time"] = 0.5f;
		ht["easetype"] = iTween.EaseType.easeOutExpo;
		iTween.MoveTo(message_box, ht);
    }

    /// <summary>
    /// Also rebinds the OK button's click handler to cb.
    /// </summary>
    public void MessageBox(string msg, UIEventListener.VoidDelegate cb)
	{
        MenuScene.loading.SetActive(false);

        SoundManager.Instance.PlaySound(SoundData.ID.kSoundPopup);
        message_box.transform.localPosition = new Vector3(0.0f, 720.0f, 0.0f);
		message_box.SetActive(true);
		message_box.transform.FindChild("Message").GetComponent<UILabel>().text = msg;
		UIEventListener.Get(message_box.transform.FindChild("OK").gameObject).onClick = cb;
		Hashtable ht = new Hashtable(5);
		ht["position"] = new Vector3(0.0f, 0.0f, 0.0f);
		ht["islocal"] = true;
		ht["time"] = 0.5f;
		ht["easetype"] = iTween.EaseType.easeOutExpo;
		iTween.MoveTo(message_box, ht);
	}

	public void MessageBox(StringData.ID id) 
	{
		MessageBox(GameManager.GetString(id));
	}

	/// <summary>
	/// Maps numeric server status codes to message strings. 0 shows nothing, and any code not
	/// listed falls back to the unknown-error text.
	/// </summary>
	public void MessageBoxNetworkError(int status)
	{
		switch (status)
        {
		case 0:
			break;
		case -1:
			MessageBox(StringData.ID.kStringNotEnoughDiamond);
			break;
		case -2:
			MessageBox(StringData.ID.kStringNotEnoughGold);
			break;
		case -3:
			MessageBox(StringData.ID.kStringNotEnoughPoint);
			break;
		case -4:
			MessageBox(StringData.ID.kStringNotEnoughHeart);
			break;

		case -10:
			MessageBox(StringData.ID.kStringVersionRestricted);
			break;
		case -12:
			MessageBox(StringData.ID.kStringServiceNotAvailable);
			break;
		default:
			MessageBox(StringData.ID.kStringErrorUnknown);
			break;
		}
	}

    /// <summary>
    /// Maps string status codes to their matching message strings. -14, -16 and -17 share one
    /// message. Unknown codes are logged with their message and shown as the unknown-error text.
    /// </summary>
    public void MessageBox(string status, string message)
    {
        string error = GameManager.GetString(StringData.ID.kStringErrorUnknown);
        switch (status)
        {
            case "8":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage8);
                break;
            case "-9798":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage9798);
                break;
            case "-32":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage32);
                break;
            case "-31":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage31);
                break;
            case "-14":
            case "-17":
            case "-16":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage14);
                break;
            case "-15":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage15);
                break;
            case "-13":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage13);
                break;
            case "-11":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage11);
                break;
            case "-10":
                error = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage10);
                break;

            // -500 offers a retry through the confirm box instead of showing a message, so it
            // returns before the MessageBox call at the end.
            case "-500":
                RetryConfirmBox();
                return;

            default:
                Debug.LogError("status : " + status + " // message : " + message);
                break;
        }

        MessageBox(error);
    }

    /// <summary>
    /// Binds only the OK button; the Cancel button keeps whatever handler it had before.
    /// </summary>
    public void ConfirmBox(string msg, UIEventListener.VoidDelegate cb)
    {
        MenuScene.loading.SetActive(false);

        SoundManager.Instance.PlaySound(SoundData.ID.kSoundPopup);
        confirm_box.transform.localPosition = new Vector3(0.0f, 720.0f, 0.0f);
        confirm_box.SetActive(true);
        confirm_box.transform.FindChild("Message").GetComponent<UILabel>().text = msg;
        UIEventListener.Get(confirm_box.transform.FindChild("OK").gameObject).onClick = cb;
        Hashtable ht = new Hashtable(5);
        ht["position"] = new Vector3(0.0f, 0.0f, 0.0f);
        ht["islocal"] = true;
        ht["time"] = 0.5f;
        ht["easetype"] = iTween.EaseType.easeOutExpo;
        iTween.MoveTo(confirm_box, ht);
    }

	/// <summary>
	/// Binds both buttons. A null delegate leaves that button with no handler.
	/// </summary>
	public void ConfirmBox(string msg, UIEventListener.VoidDelegate cancel, UIEventListener.VoidDelegate ok)
	{
        MenuScene.loading.SetActive(false);

        SoundManager.Instance.PlaySound(SoundData.ID.kSoundPopup);
        confirm_box.transform.localPosition = new Vector3(0.0f, 720.0f, 0.0f);
		confirm_box.SetActive(true);
		confirm_box.transform.FindChild("Message").GetComponent<UILabel>().text = msg;
		UIEventListener.Get(confirm_box.transform.FindChild("Cancel").gameObject).onClick = cancel;
		UIEventListener.Get(confirm_box.transform.FindChild("OK").gameObject).onClick = ok;
		Hashtable ht = new Hashtable(5);
		ht["position"] = new Vector3(0.0f, 0.0f, 0.0f);
		ht["islocal"] = true;
		ht["time"] = 0.5f;
		ht["easetype"] = iTween.EaseType.easeOutExpo;
		iTween.MoveTo(confirm_box, ht);
	}

	public void ConfirmBox(StringData.ID id, UIEventListener.VoidDelegate cancel, UIEventListener.VoidDelegate ok)
	{
		ConfirmBox(GameManager.GetString(id), cancel, ok);
	}

    public void ConfirmBox(StringData.ID id, UIEventListener.VoidDelegate cb)
    {
        ConfirmBox(GameManager.GetString(id), cb);
    }

    /// <summary>
    /// Gold and point get their own messages. Magic capsule and every other currency value use the
    /// diamond message.
    /// </summary>
    public void PurchaseNotEnoughCurrency(int currency) {
        string msg = "";

        if (currency == Currency.kGold)
        {
            msg = GameManager.GetString(StringData.ID.kStringNotEnoughGold);

        } else if (currency == Currency.kPoint)
        {
            msg = GameManager.GetString(StringData.ID.kStringNotEnoughPoint);

        } else if (currency == Currency.kMagicCapsule)
        {
            msg = GameManager.GetString(StringData.ID.kStringNotEnoughDiamond);
            
        } else
        {
            msg = GameManager.GetString(StringData.ID.kStringNotEnoughDiamond);
        }

        MessageBox(msg);
    }

    /// <summary>
    /// Chooses the purchase prompt by currency in the same way, with the diamond wording for magic
    /// capsule and anything unrecognised, and calls cb when OK is pressed.
    /// </summary>
    public void PurchaseConfirm(int currency, UIEventListener.VoidDelegate cb) {
        string msg = "";

        if (currency == Currency.kGold)
        {
            msg = GameManager.GetString(StringData.ID.kStringBuyItemByGold);

        } else if (currency == Currency.kPoint)
        {
            msg = GameManager.GetString(StringData.ID.kStringBuyItemByPoint);

        } else if (currency == Currency.kMagicCapsule)
        {
            msg = GameManager.GetString(StringData.ID.kStringBuyItemByDiamond);

        } else
        {
            msg = GameManager.GetString(StringData.ID.kStringBuyItemByDiamond);
        }

        ConfirmBox(msg, cb);
    }
	
    /// <summary>
    /// Shop and event data are parsed into GameManager before the popup opens, so the popup finds
    /// them already loaded.
    /// </summary>
    private void OnFetchShopsComplete(PopupIndex index, WWW www)
    {
        SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
        GameManager.Instance.ParseShopAndEvents(root);

        PopupFade(true);
        Popup(index, true);
    }

    private void OnFetchShopsError()
    {
        RetryConfirmBox();
    }

	/// <summary>
	/// The server's reply replaces the user data, which includes the new lock state, before the
	/// unlock popup opens.
	/// </summary>
	private void OnLockStageRequestComplete(WWW www)
	{
		SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
		UserManager.Instance.ParsingUserData(root);

		StartPopup(PopupIndex.kPopupUnlockStage);
	}

	private void OnLockStageRequestError()
	{
        RetryConfirmBox();
    }

    /// <summary>
    /// The spinner is hidden here as well as inside MessageBox, because the -500 path shows a
    /// confirm box instead of a message.
    /// </summary>
    public void OnKakaoError(string status, string message)
    {
        MenuScene.loading.SetActive(false);
        MessageBox(status, message);
    }
}
