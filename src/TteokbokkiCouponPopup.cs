/*
 * Shows a coupon with its code as text, its expiry as year, month and day, and a 380 by 380
 * barcode texture made from the code. SetCouponCode relies on the labels that Awake has already
 * found.
 */
using UnityEngine;

public class TteokbokkiCouponPopup : BasePopup {
	
	private UILabel code_;
	private UITexture coupon_;
	private UILabel expires_;

	void Awake() {
		base.Awake();
		expires_ = panel_.transform.FindChild("ExpireDate").GetComponent<UILabel>();
		code_ = panel_.transform.FindChild("Code").GetComponent<UILabel>();
		coupon_ = panel_.transform.FindChild("ClippingPanel").transform.FindChild("Coupon").GetComponent<UITexture>();
	}

	public void SetCouponCode(string code, string expire) {
		System.DateTime expire_date;
		// If expire cannot be parsed, expire_date keeps its default DateTime value, and the label
		// shows that date instead of throwing.
		System.DateTime.TryParse(expire, out expire_date);
		expires_.text = string.Format("{0}년 {1}월 {2}일", expire_date.Year, expire_date.Month, expire_date.Day);
		code_.text = code;
		
		CielaSpike.Unity.Barcode.IBarcodeEncoder encoder = CielaSpike.Unity.Barcode.Barcode.GetEncoder((CielaSpike.Unity.Barcode.BarcodeType)16);
		CielaSpike.Unity.Barcode.EncodeResult result = encoder.Encode(code, 380, 380);
		// If encoding fails, the previous texture stays and only an error is logged.
		if (result.Success) {
			coupon_.mainTexture = result.GetTexture();
		}
		else {
			Debug.LogError("Encoding error");
		}
	}

	protected override void OnClose() {
		gameObject.SetActive(false);
	}
}
