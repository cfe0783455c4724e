/*
 * One shop offer: Start shows the coin amount and store price for IapConfigKey, and a click
 * requests the purchase with UIShop's current source and this item's world position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {
    public string IapConfigKey;
    public Text Label_Price;
    public Text Label_Diamond;

    private void Start() {
        var template = StoreTemplate.Tem(IapConfigKey);
        Label_Diamond.text = "+" + template.GetCoin;
        Label_Price.text = IapManager.GetSkuInfo(template.IapId).fullPrice;
    }

    public void ButtonEvent_Click() {
        ShopManager.RequestPurchase(IapConfigKey, (int)UIShop.IAPSource, null, transform.position);

        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(MtFeels.FeedBack.IMPACT);
    }
}
