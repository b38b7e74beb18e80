/*
 * Character shop built on a wrapped scroll list with one Item_CharacterList per character table
 * row; whichever item is centered is the selection. Awake builds the items once and hooks the drag
 * and center callbacks. Starting a drag clears the selection. OnCenterChild then works out a
 * SubmitState and chooses which of three submit buttons (common, coin or ads) is shown and what it
 * reads. OnClickButton_Submit acts on that state: it equips, buys with coins, plays an ad video,
 * starts an in-app purchase or opens a link. Game events for coins, ad views, purchases, equips
 * and link visits refresh the labels or rerun OnCenterChild on the remembered centeredObj.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Shop : UIMaster
{
    public UIScrollView mScrollView;
    public UIWrapContent mWarpContent;
    public UICenterOnChild mCenter;

    public UILabel titleLabel;
    public UILabel coinLabel;
    public UILabel charNameLabel;

    public GameObject submitCommon;
    public GameObject submitCoin;
    public GameObject submitAds;

    public GameObject submitButtonObj;

    /// <summary>
    /// This holds the last centered item, so events can recompute the selection without a new
    /// center.
    /// </summary>
    private GameObject centeredObj;//센터정렬하면 해당아이템이 표시됨

    /// <summary>
    /// This is the table row of the centered character. It is null before the first center and
    /// during a drag, and every submit path checks it first.
    /// </summary>
    private TableContext_Data.Character_Node currentCharacterTable = null;

    /// <summary>
    /// This is set only by OnCenterChild and the Purchased_Character event, and
    /// OnClickButton_Submit branches on it.
    /// </summary>
    private SubmitState submitState = 0;

    /// <summary>
    /// The list has one entry per character_list row, in table order, and is filled once in
    /// CreateScrollView.
    /// </summary>
    private List<Item_CharacterList> listItems = new List<Item_CharacterList>();//아이템 목록

    public override void Awake()
    {
        base.Awake();

        NJUtil.Resize3vs4(transform);

        // The items are created in Awake, so they already exist when OnEnable's SetUI searches
        // them for the equipped character.
        CreateScrollView();

        // A drag clears the selection and a center restores it, so the submit button is visible
        // only while an item sits centered.
        mScrollView.onDragStarted += OnDragStart;
        mCenter.onCenter += OnCenterChild;
    }

    private void OnEnable()
    {
        RegisterGameEvent(GameEventType.Update_Coin);
        RegisterGameEvent(GameEventType.Watch_Ads_Character_Complete);
        RegisterGameEvent(GameEventType.Purchased_Character);
        RegisterGameEvent(GameEventType.Update_CharacterIndex);
        RegisterGameEvent(GameEventType.Update_Character_Move_Url);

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
        switch(ge.event_type)
        {
            // 코인 얻었을 때.
            case GameEventType.Update_Coin:
                {
                    int coin = ge.ReadInt();
                    NJUtil.SetText(ref coinLabel, coin.ToString("n0"));
                }
                break;
            case GameEventType.Watch_Ads_Character_Complete:
                {
                    // This reacts only while the ads button is showing for a selected character.
                    if(submitAds.activeSelf && currentCharacterTable != null)
                    {
                        // Once the watch count reaches char_price (for example 3 of 3), an ADS
                        // character is bought through the submit path. Below that, the label shows
                        // progress such as "2/3".
                        int obtainCount = DataManager.GetData.characterInfo.GetWatchCount(currentCharacterTable.idx);

                        if(currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.ADS)
                        {
                            if(obtainCount >= currentCharacterTable.char_price)
                            {
                                OnClickButton_Submit();
                            }
                            else
                            {
                                submitAds.GetComponentInChildren<UILabel>(true).text = string.Format("{0}/{1}", obtainCount, currentCharacterTable.char_price);
                            }
                        }
                        else
                        {
                            submitAds.GetComponentInChildren<UILabel>(true).text = string.Format("{0}/{1}", obtainCount, currentCharacterTable.char_price);
                        }                        
                    }
                }
                break;
            case GameEventType.Update_Character_Move_Url:
                {
                    if (currentCharacterTable != null)
                    {
                        // For URI-type characters, this event grants the character.
                        if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.URI)
                        {
                            DataManager.GetData.characterInfo.PurchasedCharacter(currentCharacterTable);
                        }

                        // Rerunning the center logic on the same item rebuilds the state and
                        // button for the character's new ownership.
                        OnCenterChild(centeredObj); // submit button -> Apply
                    }
                }
                break;
            case GameEventType.Purchased_Character:
                {
                    // After a purchase, the common button shows the owned caption. The state
                    // becomes Have when a character is selected, so the next submit equips it.
                    submitCommon.SetActive(true);
                    submitCoin.SetActive(false);
                    submitAds.SetActive(false);

                    if(currentCharacterTable != null)
                    {
                        submitState = SubmitState.Have;
                        submitCommon.GetComponentInChildren<UILabel>(true).text = TableManager.Instance.GetCaption("btn_0007");
                    }
                }
                break;
            case GameEventType.Update_CharacterIndex:
                {
                    if(submitCommon.activeSelf && currentCharacterTable != null)
                    {
                        // When the equipped character changes while the common button is visible,
                        // the button is relabeled with the in-use caption.
                        submitCommon.GetComponentInChildren<UILabel>(true).text = TableManager.Instance.GetCaption("btn_0006");
                    }
                }
                break;
        }
    }

    private void SetUI()
    {
        titleLabel.text = TableManager.Instance.GetCaption("lobby_0002");
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));
        NJUtil.SetText(ref charNameLabel, string.Empty);
        // The submit button stays hidden until the delayed centering fires OnCenterChild.
        submitButtonObj.SetActive(false);//false로 초기화

        for (int i = 0; i < listItems.Count; i++)//생성된 캐릭터
        {
            Item_CharacterList item = listItems[i].GetComponent<Item_CharacterList>();
            // The item of the equipped character is found and centered on, and the loop stops at
            // the first match. If nothing matches, the scroll position is left unchanged.
            if (item.GetCharacterIndex == DataManager.GetData.characterInfo.currentCharacter)//캐릭인덱스가 캐릭터 없덱스와 일치하는 애들은 스크롤뷰로 이동시켜버리겠다
            {
                StartCoroutine(MoveScrollView(item.transform));//새로 뷰 전환
                break;
            }
        }
    }

    private void CreateScrollView()
    {
        List<TableContext_Data.Character_Node> characterList = TableManager.Instance.GetData().character_list;
        for(int i = 0; i < characterList.Count; i++)
        {
            // Each character row gets a new child under the wrap content, instantiated from the
            // Item_CharacterList prefab.
            GameObject obj = NGUITools.AddChild(mWarpContent.gameObject, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(PrefabName.Item_CharacterList));//아이템에 인스턴스, 캐릭터 생성
            Item_CharacterList item = obj.GetComponent<Item_CharacterList>();
            item.SetItem(characterList[i]);

            this.listItems.Add(item);
        }
    }

    private void OnDragStart()
    {
        NJUtil.SetText(ref charNameLabel, string.Empty); // 드래그를하기 시작하면 캐릭터 이름을 지우고
        submitButtonObj.SetActive(false);
        currentCharacterTable = null;
        // Sending -1 tells listeners that no character is centered.
        NJUtil.SendGameEvent(GameEventType.Centered_CharacterList, null, -1);
    }

    private void OnCenterChild(GameObject centerObj)// 캐릭터를 선택했을시 최초 상태조정
    {
        Item_CharacterList item = centerObj.GetComponent<Item_CharacterList>();
        centeredObj = centerObj;
        currentCharacterTable = item.tableData;//현재캐릭터 테이블에 생성
        NJUtil.SetText(ref charNameLabel, TableManager.Instance.GetCaption(item.tableData.char_caption));
        submitButtonObj.SetActive(true);

        bool isOwned = DataManager.GetData.characterInfo.ownedCharacterList.Contains(item.tableData.idx);
        // Availability defaults to true. A quest-gated character is open only after its quest is
        // cleared. Otherwise, a character whose url_link is not the literal "null" is open only
        // once IsMovedLink reports the link visited.
        bool isInGameOpend = true;
        if (item.tableData.quest_open == true) // QuestOpen
        {
            if(!DataManager.GetData.questInfo.IsClearQuest(item.tableData.quest_id))
            {
                isInGameOpend = false;
            }
        }
        else if (item.tableData.url_link != "null") // Link
        {
            isInGameOpend = DataManager.GetData.characterInfo.IsMovedLink(item.tableData.idx);
        }

        // Precedence runs equipped, then owned, then gacha, then availability. An owned gacha
        // character is Have, an unowned one is always Locked, and any other unowned character is
        // Enable_Purchase only when open.
        if (DataManager.GetData.characterInfo.currentCharacter == item.GetCharacterIndex)
        {
            submitState = SubmitState.Used;
        }
        else if (isOwned)
        {
            submitState = SubmitState.Have;
        }
        else if(currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.GACHA)
        {
            submitState = SubmitState.Locked;
        }
        else if(isInGameOpend)
        {
            submitState = SubmitState.Enable_Purchase;
        }
        else
        {
            submitState = SubmitState.Locked;
        }

        // All three buttons are hidden first, and then at most one of them is shown.
        submitCommon.SetActive(false);
        submitCoin.SetActive(false);
        submitAds.SetActive(false);

        if(submitState == SubmitState.Used)
        {
            submitCommon.SetActive(true);
            submitCommon.GetComponentInChildren<UILabel>(true).text = TableManager.Instance.GetCaption("btn_0006");
        }
        else if(submitState == SubmitState.Have)
        {
            submitCommon.SetActive(true);
            submitCommon.GetComponentInChildren<UILabel>(true).text = TableManager.Instance.GetCaption("btn_0007");
        }
        else if(submitState == SubmitState.Enable_Purchase)
        {
            if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.COIN)
            {
                submitCoin.SetActive(true);
                submitCoin.GetComponentInChildren<UILabel>(true).text = currentCharacterTable.char_price.ToString("n0");
            }
            else if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.ADS)
            {
                submitAds.SetActive(true);
                int obtainCount = DataManager.GetData.characterInfo.GetWatchCount(currentCharacterTable.idx);

                // If enough ads were already watched, the character is bought right away. The
                // method returns before the rescale and the Centered_CharacterList event.
                if(obtainCount >= currentCharacterTable.char_price)
                {
                    DataManager.GetData.characterInfo.PurchasedCharacter(currentCharacterTable);
                    return;
                }
                else
                {
                    submitAds.GetComponentInChildren<UILabel>(true).text = string.Format("{0}/{1}", obtainCount, currentCharacterTable.char_price);
                }                
            }
            else if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.INAPP)
            {
                submitCommon.SetActive(true);
                // For INAPP characters, char_price holds an in-app index passed to GetPriceString,
                // not a coin amount.
                submitCommon.GetComponentInChildren<UILabel>(true).text = PaymentManager.Instance.GetPriceString(currentCharacterTable.char_price);
            }
        }
        else if(submitState == SubmitState.Locked)
        {
            submitCommon.SetActive(true);

            // The Locked button uses one caption when the character has a link and another when it
            // does not.
            if(item.tableData.url_link != "null")
                submitCommon.GetComponentInChildren<UILabel>(true).text = TableManager.Instance.GetCaption("btn_0017");
            else
                submitCommon.GetComponentInChildren<UILabel>(true).text = TableManager.Instance.GetCaption("btn_0016");
        }

        // The centered item is scaled to 2 and every other item to 1.3, which marks the selection
        // in the list.
        for (int i = 0; i < listItems.Count; i++)
        {
            Item_CharacterList item2 = listItems[i].GetComponent<Item_CharacterList>();
            if (item2.GetCharacterIndex == item.GetCharacterIndex)
            {
                item2.childTransform.localScale = Vector3.one * 2f;
            }
            else
            {
                item2.childTransform.localScale = Vector3.one * 1.3f;
            }
        }

        NJUtil.SendGameEvent(GameEventType.Centered_CharacterList, null, item.GetCharacterIndex);
    }

    private IEnumerator MoveScrollView(Transform item)//스크롤뷰 이동
    {
        // CenterOn runs 0.1 s after the coroutine starts rather than in the same frame as
        // OnEnable.
        yield return new WaitForSeconds(0.1f);

        mCenter.CenterOn(item);
    }

    private void OnPurchasedComplete(bool isSuccess, string productId, float price)//productId는 inapp 테이블에잇는 inapp_code
    {
        // Unsubscribing first ties one alert to one purchase attempt and stops later purchases
        // from reaching this handler.
        PaymentManager.OnPurchasedComplete -= OnPurchasedComplete;

        if(isSuccess)
        {
            Debug.LogAssertionFormat("Sueecss");

            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0012"));
        }
        else
        {
            Debug.LogAssertionFormat("Sueecss");

            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0013"));
        }
    }

    public void OnClickButton_Submit()
    {
        if(currentCharacterTable != null)
        {
            if(submitState == SubmitState.Used)
            {
                //no process
            }
            else if(submitState == SubmitState.Have)
            {
                // Have equips the character. Used falls through with no action.
                DataManager.GetData.characterInfo.ChangeCharacter(currentCharacterTable.idx);
            }
            else if(submitState == SubmitState.Enable_Purchase)
            {
                if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.COIN)
                {
                    int coin = DataManager.GetData.commonInfo.GetCoin();
                    // The price must not exceed the balance. A price of 500 with 500 coins buys
                    // the character; with 499 coins an alert is shown.
                    if (currentCharacterTable.char_price <= coin)
                    {
                        DataManager.GetData.characterInfo.PurchasedCharacter(currentCharacterTable);
                    }
                    else
                    {
                        NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0005"));
                    }
                }
                else if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.ADS)
                {
                    int obtainCount = DataManager.GetData.characterInfo.GetWatchCount(currentCharacterTable.idx);

                    if (currentCharacterTable.char_price <= obtainCount)
                    {
                        DataManager.GetData.characterInfo.PurchasedCharacter(currentCharacterTable);
                    }
                    else
                    {
                        // Each successful video records one watch through UpdateAds. A failed or
                        // skipped video shows an alert and records nothing.
                        ADManager.Instance.ViewVideo((isSuccess) =>
                        {
                            if (isSuccess)
                            {
                                DataManager.GetData.characterInfo.UpdateAds(currentCharacterTable.idx);
                            }
                            else
                            {
                                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0007"));
                            }
                        });
                    }
                }
                else if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.INAPP)
                {
                    // char_price doubles as the idx to look up in inapp_list.
                    int inappIndex = currentCharacterTable.char_price;
                    TableContext_Data.InAPP_Node inappInfo = TableManager.Instance.GetData().inapp_list.Find(item => item.idx == inappIndex);

                    if (inappInfo != null)
                    {
                        if (PaymentManager.Instance.IsCorrectInAppSetting(NJUtil.GetINAPPCode(inappInfo)))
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
                        Debug.LogAssertionFormat("Not found in app data.[{0}]", inappIndex);
                    }
                }
                else if (currentCharacterTable.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.GACHA)
                {

                }
            }
            else if(submitState == SubmitState.Locked)
            {
                if (currentCharacterTable.url_link != "null")
                {
                    // The visit is recorded before the browser opens.
                    DataManager.GetData.characterInfo.UpdateURL(currentCharacterTable.idx);

                    // url_link holds semicolon-separated addresses: the first for Android, the
                    // second for iOS. With "a;b", Android opens a and iOS opens b. A single
                    // address leaves iOS with an empty string, so nothing opens there.
                    string[] linkes = currentCharacterTable.url_link.Split(';');

                    string url = string.Empty;

                    if (GameServiceManager.Instance.IsAndroid)
                    {
                        url = linkes[0];
                    }
                    else if (GameServiceManager.Instance.IsIOS)
                    {
                        url = linkes.Length > 1 ? linkes[1] : string.Empty;
                    }
                    else
                    {
                        url = linkes[0];
                    }

                    if (!string.IsNullOrEmpty(url))
                    {
                        Application.OpenURL(url);
                    }
                }
                else
                {
                    // A Locked character without a link only shows an alert.
                    NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0004") );
                }
            }
        }
    }

    public void OnClickButton_Currency()
    {
        NJUtil.SendGameEvent(GameEventType.View_UI, null, PrefabName.UI_Currency);
    }

    public void OnClickButton_Close()
    {
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_Shop);//UIShop을 닫아준다.
    }

    /// <summary>
    /// The integer values matter because submitState starts at 0, which is Used.
    /// </summary>
    public enum SubmitState : int
    {
        Used            =       0,  // 사용 중
        Have            =       1,  // 소유 중
        Enable_Purchase =       2,  // 구매는 가능한 상황
        Locked          =       3,
    }
}
