/*
 * Purchase panel for in-app product 1. It shows captions and a price string, and on purchase it
 * looks up the in-app table entry with idx 1, checks the store setup for that code and starts the
 * purchase. A handler is attached to PaymentManager's static OnPurchasedComplete just before
 * buying. It detaches itself on its first callback and then shows a success or failure alert.
 */
using UnityEngine;

public class UI_RemoveAds : UIMaster
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel priceLabel;
    public UILabel backLabel;

    /// <summary>
    /// The price label and the purchase lookup both use index 1.
    /// </summary>
    private int productIndex = 1;

    public override void Awake()
    {
        base.Awake();

        NJUtil.Resize3vs4(transform);//해상도별 위치조정
    }

    private void OnEnable()
    {        
        SetUI();
    }

    private void OnDisable()
    {
        UnregisterGameEvent(null);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge)
    {

    }

    private void SetUI()
    {
        titleLabel.text = TableManager.Instance.GetCaption("lobby_0001");
        contentLabel.text = TableManager.Instance.GetCaption("warning_0003");
        // The price text comes from PaymentManager, not from the table.
        priceLabel.text = PaymentManager.Instance.GetPriceString(productIndex);//1번 인앱 가격
        backLabel.text = TableManager.Instance.GetCaption("btn_0014");
    }

    private void OnPurchasedComplete(bool isSuccess, string product, float price)//인엡구매체크
    {
        // Unsubscribing first means one purchase attempt yields one alert. It also keeps the
        // static event from calling this panel on later purchases.
        PaymentManager.OnPurchasedComplete -= OnPurchasedComplete;

        if (isSuccess)
        {                    
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0012"));

        }
        else
        {                    
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0013"));
        }                
    }

    public void OnClickButton_Purchase()
    {
        int inappIndex = 1;

        // Find returns null when no entry has idx 1, and the else branch handles that case.
        TableContext_Data.InAPP_Node inappInfo = TableManager.Instance.GetData().inapp_list.Find(item => item.idx == inappIndex);//인앱

        if(inappInfo != null)
        {
            // The in-app code is checked before subscribing, so a failed check never leaves a
            // handler attached to the static event.
            if(PaymentManager.Instance.IsCorrectInAppSetting(NJUtil.GetINAPPCode(inappInfo)))
            {
                PaymentManager.OnPurchasedComplete += OnPurchasedComplete;
                PaymentManager.Instance.BuyProductID(NJUtil.GetINAPPCode(inappInfo));
            }
            else
            {
                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("error_0001"));
            }            
        }
        else
        {
            Debug.LogAssertionFormat("Not found in app data.[{0}]", inappIndex);//구매할수없습니당
        }
    }

    public void OnClickButton_Close()
    {
        // The panel closes through a Close_UI event naming its own PrefabName.
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_RemoveAds);
    }
}
