/*
 * Closing the notice also closes the special store and then shows the insufficient-currency ad;
 * Back only deactivates the notice.
 */
using UnityEngine;
using SimpleJSON;

public class SpecialStoreNoticePopup : BasePopup
{
    public override void ButtonClose()
    {
        base.ButtonClose();
        menuScene_.ClosePopup(MenuScene.PopupIndex.kPopupSpecialStore,false);
        Singleton<IronAdManager>.Instance.ShowInsufficientCurrency();
    }

    public void ButtonBack()
    {
        gameObject.SetActive(false);
    }
}
