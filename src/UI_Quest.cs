/*
 * Quest popup that shows the current quest's progress, description and reward, or an all-clear
 * view once every quest is done. The player can claim a finished quest's reward or skip the quest
 * by watching a video. OnEnable subscribes to coin, skip and reward events and draws the panel
 * through SetUI. The skip and reward events call SetUI again, so the view redraws after the quest
 * data changes. SetUI ends by starting CheckComplete, which pulses the yellow background while the
 * current quest is complete. SetUI and OnDisable stop coroutines first, so only one pulse loop
 * runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Quest : UIMaster
{
    public UILabel titleLabel;
    public UILabel coinLabel;
    public UILabel progressLabel;
    public UILabel descLabel;
    public UILabel skipLabel;
    public UILabel allClearLabel;

    public UILabel rewardCoinValueLabel;

    public UISprite bgSprite;
    public UISprite yellowBGSprite;

    public UISprite faceSprite;
    public UISprite footSprite;

    public UISprite face2Sprite;
    public UISprite foot2Sprite;

    public UISprite itemSprite;
    public UISprite item2Sprite;

    public GameObject contentObj;
    public GameObject allClearObj;
    public GameObject rewardCoin;
    public GameObject rewardChar;
    public GameObject rewardItem;

    /// <summary>
    /// These three objects are copies of rewardCoin, rewardChar and rewardItem in the window view,
    /// and they are switched with the same conditions.
    /// </summary>
    public GameObject rewardCoin_W;
    public GameObject rewardChar_W;
    public GameObject rewardItem_W;
    public GameObject rewardWindow;//보상창이 활성화 될떄, 웜도우 모드일떄,

    public UIProgressBar progressBar;    

    public override void Awake()
    {
        base.Awake();

        NJUtil.Resize3vs4(transform);
    }

    private void OnEnable()
    {
        RegisterGameEvent(GameEventType.Update_Coin);//횐화
        RegisterGameEvent(GameEventType.Quest_SkipComplete);//퀘스트 패스 완료
        RegisterGameEvent(GameEventType.Quest_RewarComplete);//퀘스트 보상완료

        // Calling SetUI after registering means every showing reflects the current coin and quest
        // data.
        SetUI();        
    }

    private void OnDisable()
    {
        // This halts the CheckComplete loop, which never ends by itself while the quest is
        // complete.
        StopAllCoroutines();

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
            // 코인 획득
            case GameEventType.Update_Coin:
                {
                    // The event carries the new coin total as an int. The "n0" format adds group
                    // separators and no decimals, so in an en-US culture 12345 shows as "12,345".
                    int coin = ge.ReadInt();
                    NJUtil.SetText(ref coinLabel, coin.ToString("n0"));
                }
                break;
            case GameEventType.Quest_SkipComplete:
            case GameEventType.Quest_RewarComplete:
                SetUI();
                break;
            default://해당 상황 없을시 디폴트 처리
                break;
        }
    }

    private void SetUI()
    {
        // SetUI runs again on skip and reward events, so any running pulse is stopped before the
        // new one starts at the end.
        StopAllCoroutines();

        titleLabel.text = TableManager.Instance.GetCaption("lobby_0003");
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));

        bool isAllClear = DataManager.GetData.questInfo.IsAllClearQuest();//올클럿팅했으면
        contentObj.SetActive(!isAllClear);
        allClearObj.SetActive(isAllClear);

        // The reward window is hidden on every redraw, so a refresh never leaves it open from an
        // earlier claim.
        rewardWindow.SetActive(false);

        if(!isAllClear)
        {
            UserData.QuestInfo.QuestProgressInfo currQuestInfo = DataManager.GetData.questInfo.CurrentQuest();
            TableContext_Data.Quest_Node questTableInfo = currQuestInfo.GetQuestTableData();

            // Stage 외에는 CurrentCount 로 체크하고, Progresslabel 의 클리어 조건이 Goal 이상인지 체크하여 직접 처리합니다.
            if (questTableInfo.quest_type == UserActionType.STAGE)
            {
                // STAGE quests show completion as 0 or 1 instead of a count. The bar is either
                // empty or full, and the label reads "0 / 1" or "1 / 1".
                int compVal = currQuestInfo.IsCompleteQuest == true ? 1 : 0;

                progressBar.value = compVal;
                progressLabel.text = string.Format("{0} / {1}", compVal, 1);
            }
            else
            {
                // The count is clamped to the goal. With goal 5, a count of 7 shows "5 / 5" and a
                // full bar, and a count of 3 shows "3 / 5" and 0.6.
                int curVal = currQuestInfo.GetCurrentCount > currQuestInfo.GetGoal ? currQuestInfo.GetGoal : currQuestInfo.GetCurrentCount;

                // Multiplying by 1f forces float division. Integer division would give 0 until the
                // goal was reached.
                progressBar.value = curVal / (currQuestInfo.GetGoal * 1f);
                progressLabel.text = string.Format("{0} / {1}", curVal.ToString("n0"), currQuestInfo.GetGoal.ToString("n0"));
            }

            // The quest caption is used as a format string, and its {0} placeholder receives the
            // goal.
            descLabel.text = string.Format(TableManager.Instance.GetCaption(questTableInfo.quest_caption), currQuestInfo.GetGoal);
            skipLabel.text = TableManager.Instance.GetCaption("btn_0010");

            #region 보상 보여주기
            // Each reward pair is active only for its own reward type, so the panel and window
            // views always show the same reward kind.
            rewardCoin.SetActive(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.COIN);
            rewardCoin_W.SetActive(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.COIN);

            rewardChar.SetActive(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.CHARACTER);
            rewardChar_W.SetActive(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.CHARACTER);

            rewardItem.SetActive(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.ITEM);
            rewardItem_W.SetActive(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.ITEM);
            //"퀘스트 각 보상타입별 활성 비활성처리"

            if(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.COIN)
            {
                rewardCoinValueLabel.text = questTableInfo.reward_value.ToString("n0");// 코인
            }

            if(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.CHARACTER)
            {
                // For character rewards, reward_value is a character index. That character's idle
                // face and foot sprites fill both the panel copy and the window copy.
                TableContext_Data.Character_Node currentChar = TableManager.Instance.GetCharacterList(questTableInfo.reward_value);
                NJUtil.ChangeSprite(faceSprite, currentChar, CharacterSpriteName.Idle_1);
                NJUtil.ChangeSprite(footSprite, currentChar, CharacterSpriteName.Foot_Idle);
                
                NJUtil.ChangeSprite(face2Sprite, currentChar, CharacterSpriteName.Idle_1);
                NJUtil.ChangeSprite(foot2Sprite, currentChar, CharacterSpriteName.Foot_Idle);                
            }
            else if(questTableInfo.reward_type == TableContext_Data.Quest_Node.RewardType.ITEM)
            {
                // For item rewards, reward_value is matched against idx in boost_list. The matched
                // boost's resource name is set on both item sprites.
                TableContext_Data.Boost_Node boostInfo = TableManager.Instance.GetData().boost_list.Find(item => item.idx == questTableInfo.reward_value);
                itemSprite.spriteName = boostInfo.boost_resource;
                item2Sprite.spriteName = boostInfo.boost_resource;
            }
            #endregion
        }
        else
        {
            // In the all-clear case the content object is hidden and only this label is filled.
            allClearLabel.text = TableManager.Instance.GetCaption("questname_0011");
        }

        // The coroutine is started by name, so StopAllCoroutines in SetUI and OnDisable can halt
        // it.
        StartCoroutine("CheckComplete");
    }

    private IEnumerator CheckComplete()
    {
        // Completion is checked once, when the coroutine starts. Later changes take effect only
        // when SetUI restarts it.
        if(DataManager.GetData.questInfo.CurrentQuest().IsCompleteQuest)
        {
            Color startColor = new Color(1f, 1f, 1f, 1f);
            Color endColor = new Color(1f, 1f, 1f, 0f);

            float maxTime = 1f;//해당 시간값
            float stackValue = 0f;
            bool isUp = true;

            while(true)
            {
                // The value ping-pongs. stackValue rises by frame time up to maxTime, then falls
                // back to 0. With maxTime 1, the sprite fades from opaque to transparent and back
                // over about two seconds.
                if(stackValue >= maxTime)
                {
                    stackValue = maxTime;
                    isUp = false;
                }
                else if(stackValue <= 0)
                {
                    stackValue = 0f;
                    isUp = true;
                }

                // The lerp runs from alpha 1 to alpha 0, so a stackValue of 0.25 gives alpha 0.75.
                yellowBGSprite.color = Color.Lerp(startColor, endColor, stackValue / maxTime);

                if(isUp)
                {
                    stackValue += Time.deltaTime;
                }
                else
                {
                    stackValue -= Time.deltaTime;
                }

                yield return null;
            }            
        }
        else
        {
            // When the quest is not complete, the background is fully transparent and the
            // coroutine ends at once.
            yellowBGSprite.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    public void OnClickButton_CompleteQuest()//버튼눌렀을떄 보상열기
    {
        // A tap does nothing until the current quest's condition is met.
        if (DataManager.GetData.questInfo.CurrentQuest().IsCompleteQuest)//조건을 마쳤다면
        {
            NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_6");//사운드 셋팅

            AnimationEnd anim = rewardWindow.GetComponent<AnimationEnd>();

            // The handler is assigned before the window is activated, so it is in place when the
            // animation plays. The quest is committed only when the animation ends, and then the
            // window closes. Assignment replaces any earlier handler instead of stacking a second
            // one.
            anim.OnCompleteAnimation = () => //완료했을떄
            {
                DataManager.GetData.questInfo.CompleteQuest(TableManager.Instance.GetData().quest_list);
                rewardWindow.SetActive(false);
            };
            rewardWindow.SetActive(true);//퀘스트 보상이 활성화
        }
    }

    public void OnClickButton_Skip()
    {
        // The callback reports whether the video was watched. Only a success skips the quest. A
        // failure shows an alert and leaves the quest unchanged.
        ADManager.Instance.ViewVideo((isSuccess) =>
        {
            if(isSuccess)
            {
                //스킵처리
                DataManager.GetData.questInfo.SkipQuest(TableManager.Instance.GetData().quest_list);
            }
            else
            {
                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, TableManager.Instance.GetCaption("warning_0007"));
            }
        });        
    }

    public void OnClickButton_Currency()
    {
        // The currency panel is opened through a View_UI game event that carries its PrefabName,
        // not by a direct call.
        NJUtil.SendGameEvent(GameEventType.View_UI, null, PrefabName.UI_Currency);
    }

    public void OnClickButton_Close()
    {
        // The panel closes through a Close_UI event naming its own PrefabName, and the event
        // receiver performs the actual close.
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_Quest);
    }
}
