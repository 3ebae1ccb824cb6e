/*
 * Lets the player choose between the cash and point gamble. Init shows the ticket badges and may
 * start a tutorial step. Each button fetches that type's gift box list from the server and hands
 * it to GameManager.ParseGambleList. It then hides this popup and, once the hide finishes, opens
 * the matching gamble popup.
 */
using UnityEngine;

public class GambleSelectPopup : BasePopup
{
	//////////////////////////////////////////////////////////////////////////

	protected override void Init()
	{
		base.Init();

		GameObject cash_gamble_ticket = panel_.transform.FindChild("CashGambleTicket").gameObject;
		// The badge and its count appear only while at least one ticket is held.
		if (Singleton<UserManager>.Instance.cash_gamble_ticket > 0)
		{
			cash_gamble_ticket.SetActive(true);

			GameManager.SetLabel(cash_gamble_ticket.transform.FindChild("Label").gameObject, Singleton<UserManager>.Instance.cash_gamble_ticket);
		}
		else
		{
			cash_gamble_ticket.SetActive(false);
		}

		GameObject point_gamble_ticket = panel_.transform.FindChild("PointGambleTicket").gameObject;
		if (Singleton<UserManager>.Instance.point_gamble_ticket > 0)
		{
			point_gamble_ticket.SetActive(true);

			GameManager.SetLabel(point_gamble_ticket.transform.FindChild("Label").gameObject, Singleton<UserManager>.Instance.point_gamble_ticket);
		}
		else
		{
			point_gamble_ticket.SetActive(false);
		}

		// When tutorial_gamble is false, the gamble tutorial begins here.
		if (!Singleton<UserManager>.Instance.tutorial_gamble)
		{
			menuScene_.tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_18_1);
		}
	}

	#region [ Callback Functions ]

	// [Button] OnClick
	public void ButtonCashGamble()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		Singleton<ServerManager>.Instance.FetchGiftBox(GambleType.kGambleCash, OnFetchGiftBoxComplete, OnFetchGiftBoxError);
	}

	// [Button] OnClick
	public void ButtonPointGamble()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		Singleton<ServerManager>.Instance.FetchGiftBox(GambleType.kGamblePoint, OnFetchGiftBoxComplete, OnFetchGiftBoxError);
	}

	/// <summary>
	/// Invoked by name as the Hide callback in OnFetchGiftBoxComplete.
	/// </summary>
	void OnGambleCash()
	{
		gameObject.SetActive(false);
		menuScene_.Popup(MenuScene.PopupIndex.kPopupGambleCash);
	}

	void OnGamblePoint()
	{
		gameObject.SetActive(false);
		menuScene_.Popup(MenuScene.PopupIndex.kPopupGamblePoint);
	}

	// cb
	void OnFetchGiftBoxComplete(GambleType gambleType, WWW www)
	{
		SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
		Singleton<GameManager>.Instance.ParseGambleList(root, gambleType);

		// The list is parsed before Hide, so it is stored before the callback opens the gamble
		// popup; the gamble type picks which callback name runs.
		Hide(0.4f, gameObject, (gambleType == GambleType.kGambleCash) ? "OnGambleCash" : "OnGamblePoint");
	}

	void OnFetchGiftBoxError()
	{
		menuScene_.RetryConfirmBox();
	}

	#endregion
}
