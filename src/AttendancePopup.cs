/*
 * Shows the attendance reward calendar and, on close, hands any pending login event reward to the
 * gamble result popup. Init fills each grid cell from GameConfigManager.attendanceRewards by
 * position, stamps the days before the latest one at once and animates the latest day's stamp
 * after a one-second delay through the Stamp_ coroutine. OnClose opens the result popup and
 * records analytics before calling the base close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttendancePopup : BasePopup
{
    private GameObject time_left_;
    private GameObject grid_;

    private void Awake()
    {
        base.Awake();
        this.grid_ = this.panel_.transform.FindChild("Grid").gameObject;
    }

    protected override void Init()
    {
        base.Init();
        int childCount = this.grid_.transform.childCount;
        // Reward i goes to grid child i, so attendanceRewards needs at least as many entries as
        // the grid has children.
        for (int i = 0; i < childCount; i++)
        {
            GiftItem giftItem = Singleton<GameConfigManager>.Instance.attendanceRewards[i];
            Transform cell = this.grid_.transform.GetChild(i);
            UISprite icon = cell.FindChild("Icon").GetComponent<UISprite>();
            icon.spriteName = giftItem.GetSpriteIconName();
            GameManager.SetLabel(cell.FindChild("Label").gameObject, giftItem.ToLabelString());
            // With 3 attendances, cells 0 and 1 get their stamp now and cell 2, the latest, is
            // left for the animated stamp below; with 0 or 1 attendance no cell is stamped here.
            cell.FindChild("Stamp").gameObject.SetActive(i < Singleton<UserManager>.Instance.attendances.Count - 1);
        }
        // The latest attendance is Count - 1, the same cell left unstamped above; its reward is
        // also shown large in the Item and ItemName widgets.
        if (Singleton<UserManager>.Instance.attendances.Count > 0)
        {
            int latest = Singleton<UserManager>.Instance.attendances.Count - 1;
            GiftItem latestItem = Singleton<GameConfigManager>.Instance.attendanceRewards[latest];
            UISprite itemIcon = this.panel_.transform.FindChild("Item").GetComponent<UISprite>();
            itemIcon.spriteName = latestItem.GetSpriteIconName();
            UILabel itemNameLabel = this.panel_.transform.FindChild("ItemName").GetComponent<UILabel>();
            itemNameLabel.text = latestItem.ToLabelString();
            Transform latestCell = this.grid_.transform.GetChild(latest);
            GameObject stamp = latestCell.FindChild("Stamp").gameObject;
            base.StartCoroutine(this.Stamp_(stamp));
        }
    }

    protected override void OnClose()
    {
        // The pending login reward is shown once: it is cleared right after the gamble result
        // popup receives it, so a later close skips this block.
        if (Singleton<GameManager>.Instance.login_event_item != null)
        {
            GiftItem loginEventItem = Singleton<GameManager>.Instance.login_event_item;
            this.menuScene_.StartPopup(MenuScene.PopupIndex.kPopupGambleResult);
            this.menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupGambleResult).GetComponent<GambleResultPopup>().Init2(loginEventItem, GambleResultPopup.ResultType.LoginEventItem);
            Singleton<GameManager>.Instance.login_event_item = null;
            // Cash and chocolate are both tracked as Cash; any type other than the five checked
            // still opens the popup but sends no analytics event.
            if ("cash" == loginEventItem.type || "chocolate" == loginEventItem.type)
            {
                Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Earn", "Login Event", loginEventItem.value);
            }
            else if ("gold" == loginEventItem.type)
            {
                Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Gold", "Earn", "Login Event", loginEventItem.value);
            }
            else if ("magic_capsule" == loginEventItem.type)
            {
                Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Magic Capsule", "Earn", "Login Event", loginEventItem.value);
            }
            else if ("heart" == loginEventItem.type)
            {
                Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Heart", "Earn", "Login Event", loginEventItem.value);
            }
        }
        base.OnClose();
    }

    private IEnumerator Stamp_(GameObject stamp)
    {
        // The stamp appears one second after Init, once the popup is already showing.
        yield return new WaitForSeconds(1f);
        stamp.SetActive(true);
        // The scale starts at zero before the TweenScale plays forward, so the tween begins from
        // an invisible stamp rather than a full-size one.
        stamp.transform.localScale = Vector3.zero;
        stamp.transform.GetComponent<TweenScale>().PlayForward();
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundClearStamp, false);
        yield break;
    }
}
