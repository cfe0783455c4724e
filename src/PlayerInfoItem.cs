/*
 * Shows the player's coin total and animates changes to it. Init subscribes UpdateCoin to
 * GameData.OnCoinUpdate, OnDestroy unsubscribes it, and Init also sets whether the coin button
 * responds. Each update restarts a coroutine that counts the label to the new total. For gains
 * with a source position, that coroutine also spawns coins flying toward the coin icon. Outside
 * the audit package, the coin button closes all windows and opens the shop with the source and
 * close callback given to Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoItem : MonoBehaviour {
    public CoinAnimation Obj_CoinAnime;
    [Space]
    public Button Btn_Coin;
    public Text Label_Coin;
    public Image Im_Coin;
    public Image Im_Add;
    public Transform Root_CoinAnime;

    private UIShop.GotoIAPSource IAPSource;
    private System.Action OnCloseShopOpen;
    private System.Action OnClickCoin;
    public System.Action OnShowAddCoinOver;

    private int m_oldLv;
    private int m_oldExp;
    private Coroutine Co_AddCoin;
    public float Duration_AddExp = 2f;
    public float Duratoin_AddCoin = 1f;

    public void Init(UIShop.GotoIAPSource source = UIShop.GotoIAPSource.None, System.Action clickCoin = null, System.Action closeShopOpen = null, bool click = false) {
        IAPSource = source;
        OnClickCoin = clickCoin;
        OnCloseShopOpen = closeShopOpen;

        GameData.OnCoinUpdate += UpdateCoin;

        Btn_Coin.interactable = click;
        Im_Add.gameObject.SetActive(click);
        // audit版本关闭金币跳转逻辑

        if (Common.IsAuditPackage()) {
            Btn_Coin.interactable = false;
        }
        InitInfo();
    }

    public void InitInfo() {
        Label_Coin.text = string.Empty + GameData.GetCoin();
    }

    private void OnDestroy() {
        GameData.OnCoinUpdate -= UpdateCoin;
    }

    public void ButtonEvent_CoinAdd() {
        if (Common.IsAuditPackage()) {
            return;
        }
        if (OnClickCoin != null) {
            OnClickCoin();
        }
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIShop>(EUIName.Shop, (win) => {
            win.OnCloseOpen = OnCloseShopOpen;
            win.Open(IAPSource);
        });

        Common.PlaySoundEffect("Common:button");
    }

    private void UpdateCoin(int num, Vector3? startPos) {
        // A coroutine cannot start on an inactive object, so the total is written directly
        // instead.
        if (!gameObject.activeInHierarchy) {
            Label_Coin.text = string.Empty + num;
            return;
        }
        // A newer update stops the running count, and the new count starts from whatever the label
        // shows now.
        if (Co_AddCoin != null) {
            StopCoroutine(Co_AddCoin);
        }
        Co_AddCoin = StartCoroutine(_ShowAddCoin(num, startPos));
    }

    private IEnumerator _ShowAddCoin(int newNum, Vector3? startPos) {
        Common.PlaySoundEffect("Common:coins");
        // The start value is parsed from the label, which every path here fills with an integer.
        float nowNum = int.Parse(Label_Coin.text);
        float duration = Duratoin_AddCoin;
        float creatCoinInterval = 0f;
        yield return new WaitWhile(() => {
            // The lerp fraction rises from 0 to 1 as duration counts down: with a length of 1 s
            // and 100 going to 200, the label shows 125 after 0.25 s.
            Label_Coin.text = string.Empty + (int)Mathf.Lerp(nowNum, newNum, 1f - (duration / Duratoin_AddCoin));
            // Coins are spawned at most every 0.1 s, and only while the remaining time exceeds
            // Obj_CoinAnime.Duration.
            if (startPos != null && newNum > nowNum && creatCoinInterval <= 0f && duration > Obj_CoinAnime.Duration) {
                CoinAnimation c = Instantiate<CoinAnimation>(Obj_CoinAnime, Root_CoinAnime);
                c.Play(Root_CoinAnime.InverseTransformPoint(startPos.Value),
                    Root_CoinAnime.InverseTransformPoint(Im_Coin.transform.position));
                creatCoinInterval = 0.1f;
            }
            // Counting down by the frame's time keeps the count at its duration whatever the
            // frame rate.
            duration -= Time.deltaTime;
            creatCoinInterval -= Time.deltaTime;
            return duration > 0f;
        });
        Label_Coin.text = string.Empty + newNum;
        if (OnShowAddCoinOver != null) {
            OnShowAddCoinOver();
            // The callback fires once, and a count stopped by a newer update never reaches it.
            OnShowAddCoinOver = null;
        }
    }
}
