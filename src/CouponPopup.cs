/*
 * Lets the player type a coupon code and redeem it through ServerManager. Init clears the field on
 * each show, and the reply handler applies the returned user data, shows a success or failure
 * message, and closes the popup.
 */
using UnityEngine;
using SimpleJSON;

public class CouponPopup : BasePopup
{
	UIInput input_;
	

	void Awake()
	{
		base.Awake();

		input_ = panel_.transform.FindChild("Input").GetComponent<UIInput>();
	}
	
	protected override void Init ()
	{
		base.Init ();
		
		input_.value = string.Empty;
	}
	
	public void ButtonOK()
	{
		if(!IsTouchable()) return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		// Codes shorter than four characters send no request and show no message.
		if(input_.value.Length >= 4)
		{
			Singleton<ServerManager>.Instance.RequestCoupon(input_.value, OnRequestCouponComplete);
		}
	}
	
	protected override void OnClose()
	{
		gameObject.SetActive(false);
	}

	void OnRequestCouponComplete(WWW www)
	{
		StringData.ID result_id = StringData.ID.kStringErrorNetwork;
		var root = JSONNode.Parse(www.text);
		// User data from the reply is applied before the status check, so it takes effect whether
		// or not the coupon succeeded.
		Singleton<UserManager>.Instance.ParsingUserData(root);
		if(root["status"].AsInt == 0)
		{
			++Singleton<UserManager>.Instance.gift_count;
			
			result_id = StringData.ID.kStringCouponSuccess;
		}
		else
		{
			result_id = StringData.ID.kStringCouponFail;
		}
		
		menuScene_.MessageBox(result_id);
		
		
		OnClose();
	}
}
