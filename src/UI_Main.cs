/*
 * Builds the main lobby panel on each enable: coin and high-score labels, the current character's
 * sprites, the selected boost, and a scrolling row of boost slots showing owned counts or greyed
 * icons. Centering a slot, directly or with the left and right buttons, selects that boost if
 * owned and clears the selection otherwise. The panel hides itself when the game moves to the
 * Ready state. Its buttons forward to other panels through game events.
 */
using UnityEngine;

public class UI_Main : UIMaster {
    public UILabel highScoreTitleLabel;
    public UILabel coinLabel;
    public UILabel highScoreLabel;

    public UISprite face1Sprite;
    public UISprite face2Sprite;
    public UISprite footSprite;

    public UISprite currentItemSprite;
    public GameObject[] itemSlotObj;
    public UISprite[] itemSlotSprite;
    public UILabel[] itemSlotLabel;

    public GameObject itemButtonObj;
    public GameObject itemScrollObj;

    public UIScrollView mScrollView;
    public UICenterOnChild mCenter;

    public Animation questAnim;
    bool isInitStart;

    public override void Awake() {
        base.Awake();
        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        RegisterGameEvent(GameEventType.ChangeState);
        RegisterGameEvent(GameEventType.OnView_Main);
        SetUI();
    }

    void OnDisable() {
        UnregisterGameEvent();
        // SetUI adds OnCenteredItem on every enable, so removing it here keeps a single
        // subscription.
        mCenter.onCenter -= OnCenteredItem;
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge) {
        switch (ge.event_type) {
            case GameEventType.ChangeState: {
                    GameStateInfo info = ge.ReadClass() as GameStateInfo;
                    if (info.currentState == GameState.Ready) {
                        gameObject.SetActive(false);
                    }
                }
                break;
            case GameEventType.OnView_Main: {
                    itemScrollObj.SetActive(true);
                }
                break;
        }
    }
    void SetUI() {
        NJUtil.SetText(ref highScoreTitleLabel, MonoSingleton<TableManager>.Instance.GetCaption("lobby_0015"));
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));
        NJUtil.SetText(ref highScoreLabel, DataManager.GetData.commonInfo.GetHighScore().ToString("n0"));

        var charData = MonoSingleton<TableManager>.Instance.GetCharacterList(DataManager.GetData.characterInfo.currentCharacter);
        NJUtil.ChangeSprite(face1Sprite, charData, CharacterSpriteName.Idle_1);
        NJUtil.ChangeSprite(face2Sprite, charData, CharacterSpriteName.Idle_2);
        NJUtil.ChangeSprite(footSprite, charData, CharacterSpriteName.Foot_Idle);

        // A boost id of 0 or less shows the "boost_0000" sprite; an id with no table entry leaves
        // the sprite unchanged.
        if (DataManager.GetData.commonInfo.GetCurrentBoostItem() > 0) {
            var itemData = MonoSingleton<TableManager>.Instance.GetData().boost_list.Find(item => item.idx == DataManager.GetData.commonInfo.GetCurrentBoostItem());
            if (itemData != null) {
                currentItemSprite.spriteName = itemData.boost_resource;
            }
        } else {
            currentItemSprite.spriteName = "boost_0000";
        }


        var boostData = MonoSingleton<TableManager>.Instance.GetData().boost_list;
        // The slot arrays are indexed by boost_list position, so they need at least as many
        // entries as the table; owned boosts show their count, and others show a "<resource>_Grey"
        // sprite with no count.
        for (int i = 0; i < boostData.Count; i++) {
            if (DataManager.GetData.commonInfo.HasItem(boostData[i].idx)) {
                itemSlotSprite[i].spriteName = boostData[i].boost_resource;
                itemSlotLabel[i].text = DataManager.GetData.commonInfo.GetItemCount(boostData[i].idx).ToString();
            } else {
                itemSlotSprite[i].spriteName = string.Format("{0}_Grey", boostData[i].boost_resource);
                itemSlotLabel[i].text = string.Empty;
            }
            itemSlotSprite[i].MakePixelPerfect();
        }

        if (!isInitStart) {
            isInitStart = true;
            itemButtonObj.SetActive(false);
            itemScrollObj.SetActive(true);
        } else {
            itemButtonObj.SetActive(false);
            itemScrollObj.SetActive(true);
        }

        // The quest button animation shows whether the current quest is complete.
        if (DataManager.GetData.questInfo.CurrentQuest().IsCompleteQuest) {
            questAnim.Play("Quest_Complete");
        } else {
            questAnim.Play("Quest_Idle");
        }

        // The moving camera is off while the lobby shows, and OnClickButton_Start turns it back
        // on.
        EventSingleton<BackGroundManager>.Instance.ActiveMovingCamera(false);
        mCenter.onCenter += OnCenteredItem;
    }

    /// <summary>
    /// Slot objects are named by their numeric boost id; the centered slot is drawn at full scale
    /// and the rest at half.
    /// </summary>
    public void OnCenteredItem(GameObject centeredObject) {
        // int.Parse throws on a name that is not a number.
        int itemIndex = int.Parse(centeredObject.name);
        for (int i = 0; i < itemSlotObj.Length; i++) {
            if (itemSlotObj[i].transform.name == centeredObject.name) {
                itemSlotObj[i].transform.localScale = Vector3.one;
            } else {
                itemSlotObj[i].transform.localScale = Vector3.one * 0.5f;
            }
        }

        // An owned boost is enabled and shown as current, while centering an unowned one disables
        // the selection.
        if (DataManager.GetData.commonInfo.HasItem(itemIndex)) {
            DataManager.GetData.commonInfo.EnableItem(itemIndex);
            var itemData = MonoSingleton<TableManager>.Instance.GetData().boost_list.Find(item => item.idx == itemIndex);
            if (itemData != null) {
                currentItemSprite.spriteName = itemData.boost_resource;
            }
        } else {
            DataManager.GetData.commonInfo.DisableItem();
        }
    }

    void EnableItem(int itemIndex) {

    }

    void DelayedCentered() {
        mCenter.Recenter();
    }




    public void OnClickButton_Start() {
        EventSingleton<BackGroundManager>.Instance.ActiveMovingCamera(true);
        DataManager.GetData.commonInfo.InitStageInfo();
        NJUtil.SendGameEvent(GameEventType.OnClickButton_GameStart);
    }

    public void OnClickButton_Config() {
        // User data is written through DataManager.SetUserData before the config panel opens.
        DataManager.SetUserData();
        NJUtil.SendGameEvent(GameEventType.View_UI, PrefabName.UI_Config);
    }

    public void OnClickButton_Currency() {
        NJUtil.SendGameEvent(GameEventType.View_UI, PrefabName.UI_Currency);
    }

    public void OnClickButton_Shop() {
        NJUtil.SendGameEvent(GameEventType.View_UI, PrefabName.UI_Shop);
    }

    public void OnClickButton_NoAds() {
        // Players who already bought ad removal get an alert instead of the purchase panel.
        if (DataManager.GetData.commonInfo.GetPurchasedNoAds()) {
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, MonoSingleton<TableManager>.Instance.GetCaption("warning_0008"));
        } else {
            NJUtil.SendGameEvent(GameEventType.View_UI, PrefabName.UI_RemoveAds);
        }
    }

    public void OnClickButton_Quest() {
        NJUtil.SendGameEvent(GameEventType.View_UI, PrefabName.UI_Quest);
    }

    public void OnClickButton_LeaderBoard() {
        // The callback passed here picks its alert caption by platform, one for iPhone and another
        // for everything else.
        EventSingleton<GameServiceManager>.Instance.ShowLeaderBoardUI(() => {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, MonoSingleton<TableManager>.Instance.GetCaption("warning_0001"));
            } else {
                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, MonoSingleton<TableManager>.Instance.GetCaption("warning_0002"));
            }
        });
    }

    public void OnClickButton_CurrentItem() {
        itemButtonObj.SetActive(false);
        itemScrollObj.SetActive(true);
    }

    public void OnClickButton_ItemSlot1() {
        EnableItem(1);
    }

    public void OnClickButton_ItemSlot2() {
        EnableItem(2);
    }

    public void OnClickButton_ItemSlot3() {
        EnableItem(3);
    }

    public void OnClickButton_ItemSlot4() {
        EnableItem(4);
    }

    public void OnClickButton_ItemSlot5() {
        EnableItem(5);
    }

    public void OnClickButton_LeftItem() {
        // TryParse leaves 0 for a non-numeric name; moving left from slot 1 gives 0, which wraps
        // to 5 and centers itemSlotObj[4].
        var currentIndex = 0;
        int.TryParse(mCenter.centeredObject.name, out currentIndex);
        var toIndex = currentIndex - 1;
        if (0 >= toIndex) {
            toIndex = 5;
        }

        var toObj = itemSlotObj[toIndex - 1];
        mCenter.CenterOn(toObj.transform);
    }

    public void OnClickButton_RightItem() {
        var currentIndex = 0;
        int.TryParse(mCenter.centeredObject.name, out currentIndex);
        // Moving right past the last slot wraps to 1: with five slots, slot 5 gives 6, which
        // exceeds the length, so itemSlotObj[0] is centered.
        var toIndex = currentIndex + 1;
        if (itemSlotObj.Length < toIndex) {
            toIndex = 1;
        }

        var toObj = itemSlotObj[toIndex - 1];
        mCenter.CenterOn(toObj.transform);
    }
}
