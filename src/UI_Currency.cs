/*
 * Coin shop panel. On enable it fills each purchase slot from the currency table, runs a cooldown
 * timer for each ad slot, and shows a store price for each in-app slot. Button objects are renamed
 * to their table idx so a click can find its entry again. Ad purchases call ADManager and record
 * the view through currencyInfo. In-app purchases subscribe to PaymentManager's completion event
 * for one purchase result. Coin updates and ad-completion events are only handled while the panel
 * is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_Currency : UIMaster {

    public UILabel titleLabel;
    public UILabel coinLabel;
    public UILabel[] coinValueLabel;
    public GameObject[] buttonObjs;
    public GameObject[] purchaseTypeAds;
    public GameObject[] purchaseTypeInapp;

    public override void Awake() {
        base.Awake();

        NJUtil.Resize3vs4(transform);
    }

    void Update() {
        // Escape closes the panel only while UIController reports the death scene as current.
        if(UIController.isCurrentDeathScene && Input.GetKeyDown(KeyCode.Escape)) {
            OnClickButton_Close();
        }
    }

    void OnEnable() {
        // Registered on each enable and unregistered in OnDisable, so events are received only
        // while the panel is visible.
        RegisterGameEvent(GameEventType.Update_Coin);
        RegisterGameEvent(GameEventType.Watch_Ads_Currency_Complete);

        SetUI();
    }

    void OnDisable() {
		base.StopAllCoroutines();
		UnregisterGameEvent();
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge) {
        switch (ge.event_type) {
            case GameEventType.Update_Coin:
                NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));
                break;

            case GameEventType.Watch_Ads_Currency_Complete:
                // Stopping the running timers before SetUI starts new ones keeps two countdowns
                // from writing to the same label.
                StopAllCoroutines();
                SetUI();
                break;
        }
    }

    private void SetUI() {
        titleLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0005");
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));

        List<TableContext_Data.Currency_Node> currency_list = MonoSingleton<TableManager>.Instance.GetData().currency_list;
        // The slots are filled only when the table count matches both purchase-type arrays;
        // otherwise the panel keeps its previous contents.
        if (currency_list.Count == purchaseTypeAds.Length && currency_list.Count == purchaseTypeInapp.Length) {
            for (int i = 0; i != currency_list.Count; ++i) {
                // The button's name holds the table idx, which OnClickButton_Purchased parses
                // back.
                buttonObjs[i].name = currency_list[i].idx.ToString();
            }

            for (int i = 0; i != currency_list.Count; ++i) {
                coinValueLabel[i].text = currency_list[i].coin_value.ToString("n0");

                purchaseTypeAds[i].SetActive(currency_list[i].purchase_type == TableContext_Data.Currency_Node.PurchaseType.ADS);
                purchaseTypeInapp[i].SetActive(currency_list[i].purchase_type == TableContext_Data.Currency_Node.PurchaseType.INAPP);

                if (currency_list[i].purchase_type == TableContext_Data.Currency_Node.PurchaseType.ADS) {
                    UILabel inputLabel = purchaseTypeAds[i].GetComponentInChildren<UILabel>(true);
                    // Each ad slot gets its own countdown coroutine for its label.
                    StartCoroutine(CheckAdsWatchState(currency_list[i].idx, inputLabel));
                }
                else {
                    purchaseTypeInapp[i].GetComponentInChildren<UILabel>(true).text = MonoSingleton<PaymentManager>.Instance.GetPriceString(currency_list[i].purchase_value);
                }
            }
        }
    }

    private IEnumerator CheckAdsWatchState(int index, UILabel _label) {
        // If no entry has this idx, the coroutine ends at once and leaves the label unchanged.
        TableContext_Data.Currency_Node table_data = MonoSingleton<TableManager>.Instance.GetData().currency_list.Find(item => index == item.idx);
        TimeSpan ts = TimeSpan.MinValue;

        if (table_data != null) {
            while (true) {
                int remainSeconds = DataManager.GetData.currencyInfo.GetRemainSeconds(table_data);

                if (remainSeconds > 0) {
                    ts = TimeSpan.FromSeconds(remainSeconds);

                    // Shows whole minutes and padded seconds, so 125 seconds becomes "2:05" and
                    // 3700 seconds becomes "61:40".
                    _label.text = string.Format("{0}:{1:00}", (int)ts.TotalMinutes, ts.Seconds);
                }
                else {
                    break;
                }

                // Realtime waiting keeps the countdown ticking when the time scale is paused.
                yield return new WaitForSecondsRealtime(1f);
            }

            // Once the cooldown reaches zero, the label switches to the ready caption.
            _label.text = MonoSingleton<TableManager>.Instance.GetCaption("btn_0003");
        }
    }

    private void OnPurchasedComplete(bool isSuccess, string productId, float price) {

        // Unsubscribing at once makes this a one-shot handler for the purchase that subscribed it.
        PaymentManager.OnPurchasedComplete -= OnPurchasedComplete;

        if (isSuccess) {
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0012"));
        }
        else {
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0013"));
        }
    }

    /// <param name="_obj"> From inspector </param>
    public void OnClickButton_Purchased(GameObject _obj) {
        int tableIndex = 1;
        // If the name is not numeric, TryParse sets tableIndex to 0, which replaces the initial 1.
        int.TryParse(_obj.name, out tableIndex);

        TableContext_Data.Currency_Node table_data = MonoSingleton<TableManager>.Instance.GetData().currency_list.Find(item => tableIndex == item.idx);
        if (table_data != null) {
            if (table_data.purchase_type == TableContext_Data.Currency_Node.PurchaseType.ADS) {
                int remainSecond = DataManager.GetData.currencyInfo.GetRemainSeconds(table_data);
                // An ad can be watched only after its cooldown has run out; clicks during the
                // cooldown do nothing.
                if (remainSecond <= 0) {
                    MonoSingleton<ADManager>.Instance.ViewVideo(isSuccess => {
                        if (isSuccess) {
                            // A successful view is recorded through currencyInfo.
                            DataManager.GetData.currencyInfo.ViewAds(table_data);
                        }
                        else {
                            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0007"));
                        }
                    });
                }
            }
            else {
                // For in-app slots, purchase_value refers to an idx in the in-app table, not a
                // price.
                TableContext_Data.InAPP_Node valueNode = MonoSingleton<TableManager>.Instance.GetData().inapp_list.Find(item => item.idx == table_data.purchase_value);
                if (valueNode != null) {
                    if (MonoSingleton<PaymentManager>.Instance.IsCorrectInAppSetting(NJUtil.GetINAPPCode(valueNode))) {
                         // Subscribing before BuyProductID ensures the completion callback is
                         // attached when the result arrives.
                         PaymentManager.OnPurchasedComplete += OnPurchasedComplete;
                        MonoSingleton<PaymentManager>.Instance.BuyProductID(NJUtil.GetINAPPCode(valueNode));
                    }
                    else {
                        NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("error_0001"));
                    }
                }
            }
        }
    }

    public void OnClickButton_Close() {
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_Currency);
    }
}
