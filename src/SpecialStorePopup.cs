/*
 * Sells a special item for diamonds. A purchase click checks the balance and either sends the
 * player to the diamond shop or asks for confirmation. Confirming sends a server request whose
 * reply updates user data and hides the popup.
 */
using UnityEngine;
using SimpleJSON;

public class SpecialStorePopup : BasePopup
{
    public void ShowNoticePopup()
    {
        menuScene_.StartPopup(MenuScene.PopupIndex.kPopupSpecialStoreNotice);
    }

    public void ButtonPurchase()
    {
        // Below 3500 diamonds the store is deactivated and popupWaiter is given a delegate that
        // reopens it, so 3499 goes to the shop while 3500 reaches the confirmation.
        if (Singleton<UserManager>.Instance.diamond < 3500)
        { 
            menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
            menuScene_.StartPopup(MenuScene.PopupIndex.kPopupDiamond);

            menuScene_.popupWaiter =delegate{
                menuScene_.StartPopup(MenuScene.PopupIndex.kPopupSpecialStore);
            };
            gameObject.SetActive(false);
        }
        else menuScene_.ConfirmBox(StringData.ID.kStringBuySpecialItemConfirm, ConfirmPurchase);
    }

    public void ConfirmPurchase(GameObject go)
    {
        menuScene_.ButtonCloseConfirmBox();
        Singleton<ServerManager>.Instance.BuySpecialItem(OnBuyRequestComplete, OnBuyRequestError);
    }

    void OnBuyRequestComplete(WWW www)
    {
        JSONNode root = JSONNode.Parse(www.text);
        Singleton<UserManager>.Instance.ParsingUserData(root);
        Hide(0.4f, gameObject, "OnClose");
    }

    void OnBuyRequestError()
    {
        menuScene_.RetryConfirmBox();
    }
}
