/*
 * Revive offer shown when the player dies. It offers a free revive for watching an ad or a revive
 * paid with coins, and the final choice is sent as a Choose_Revive event. A ten-second countdown
 * ends in a no-revive choice if nothing else is picked first.
 */
using UnityEngine;
using System.Collections;

public class InGameUI_ViewAds : MonoBehaviour {

    public UILabel contentLabel;
    public UILabel freeLabel;
    public UILabel priceLabel;
    public UILabel endLabel;
    public UILabel countLabel;
    public UILabel coinLabel;

    public GameObject endGameObj;


	private int revivePrice;

    void Awake() {
        // Reads the revive_price constraint into revivePrice, with 100 passed as the fallback.
        MonoSingleton<TableManager>.Instance.GetConstraints("revive_price", ref revivePrice, 100);
        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        SetUI();
        NJUtil.SendGameEvent(GameEventType.UI_View_Complete, null, PrefabName.InGameUI_ViewAds);
    }
    void OnDisable() {
        NJUtil.SendGameEvent(GameEventType.UI_Hide, null, PrefabName.InGameUI_ViewAds);
    }

    private void SetUI() {
        contentLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("btn_0019");
        freeLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("btn_0004");
        priceLabel.text = revivePrice.ToString("n0");
        endLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("btn_0018");
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));

        // The end-game button starts hidden, and the countdown reveals it later.
        endGameObj.SetActive(false);

        // Started by name, so it can also be stopped by that name.
        StartCoroutine("LoopTimer");
    }

    /// <summary>
    /// Shows 10 down to 1, one per second. After the second tick the count reaches 8 and the
    /// end-game button appears. When the count hits 0, the loop exits and sends a no-revive choice.
    /// </summary>
    private IEnumerator LoopTimer() {
        int startNumber = 10;

        while (true) {
            if (startNumber <= 0)
                break;

            countLabel.text = startNumber.ToString();

            yield return new WaitForSeconds(1);

            --startNumber;

            if(startNumber <= 8 && endGameObj.activeSelf == false)
            endGameObj.SetActive(true);
        }

        ReviveCheck(false);
    }

    private void ReviveCheck(bool isRevive) {
        NJUtil.SendGameEvent(GameEventType.Choose_Revive, null, isRevive);
    }


    public void OnClickButton_Ads() {
        // The revive is only granted when the ad reports success; otherwise an alert caption is
        // shown.
        MonoSingleton<ADManager>.Instance.ViewVideo((isSuccess) => {
            if(isSuccess) {
                ReviveCheck(true);
            }
            else {
                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0007"));
            }
        });
    }

    public void OnClickButton_Coin() {

        // Coins are spent only when the balance covers the price; the deduction happens before the
        // revive event is sent.
        if (DataManager.GetData.commonInfo.GetCoin() >= revivePrice) {
            DataManager.GetData.commonInfo.UpdateCoin(-revivePrice);
            ReviveCheck(true);
        }
        else {
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0005"));
        }
    }

    public void OnClickButton_EndGame() {
        ReviveCheck(false);
    }
}
