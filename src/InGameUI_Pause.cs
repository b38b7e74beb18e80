/*
 * Pause panel that refreshes, each time it is enabled, the captions, coin and score values, the
 * current quest and its reward, and the music and sound icons. Text comes from the TableManager
 * caption table, values come from DataManager's common and quest info, and audio state comes from
 * AudioManager. The two toggle handlers change the icon first and then flip the AudioManager flag,
 * so icon and flag stay matched. The back button sends the pause event with a false argument.
 */
using UnityEngine;

public class InGameUI_Pause : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel headScoreLabel;
    public UILabel headHighScoreLabel;
    public UILabel coinLabel;
    public UILabel currentScoreLabel;
    public UILabel highScoreLabel;
    public UILabel questDescLabel;
    public UILabel questProgressLabel;
    public UILabel questAllClearLabel;

    public UIProgressBar questProgressbar;

    public UISprite faceSprite;
    public UISprite footSprite;
    public UISprite itemSprite;
    public UISprite bgmSprite;
    public UISprite sfxSprite;

    public GameObject rewardCoin;
    public GameObject rewardCharacter;
    public GameObject rewardItem;

    public GameObject questProgressingObj;
    public GameObject questAllClearObj;

    void Awake() {
        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        SetUI();
    }


    private void SetUI() {

        titleLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0016");
        headScoreLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0008");
        headHighScoreLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0015");

        // The "n0" format adds group separators and no decimals, so 12345 shows as 12,345 in an
        // English culture.
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));
        NJUtil.SetText(ref currentScoreLabel, DataManager.GetData.commonInfo.GetLastScore().ToString("n0"));
        NJUtil.SetText(ref highScoreLabel, DataManager.GetData.commonInfo.GetHighScore().ToString("n0"));

        bool isAllClearQuest = DataManager.GetData.questInfo.IsAllClearQuest();

        // Exactly one of the in-progress and all-clear quest sections is active at a time.
        questProgressingObj.SetActive(!isAllClearQuest);
        questAllClearObj.SetActive(isAllClearQuest);
        if (!isAllClearQuest) {
            UserData.QuestInfo.QuestProgressInfo questProgressInfo = DataManager.GetData.questInfo.CurrentQuest();

            TableContext_Data.Quest_Node questTableInfo = questProgressInfo.GetQuestTableData();
            // A stage quest is treated as pass or fail, so the bar is either 0 or full and the
            // label reads "0 / 1" or "1 / 1".
            if (questTableInfo.quest_type.Equals(UserActionType.STAGE)) {
                int currentVal = questProgressInfo.IsCompleteQuest ? 1 : 0;
                questProgressbar.value = currentVal;
                questProgressLabel.text = string.Format("{0} / {1}", currentVal, 1);
            }
            else {
                // Multiplying the goal by 1f forces float division, so a count of 3 against a goal
                // of 4 fills the bar to 0.75 instead of 0.
                questProgressbar.value = questProgressInfo.GetCurrentCount / (questProgressInfo.GetGoal * 1f);
                questProgressLabel.text = string.Format("{0} / {1}", questProgressInfo.GetCurrentCount.ToString("n0"),
                    questProgressInfo.GetGoal.ToString("n0"));
            }

            // The quest caption is a format string, and the goal is substituted as its first
            // argument.
            questDescLabel.text = string.Format(MonoSingleton<TableManager>.Instance.GetCaption(questTableInfo.quest_caption), questProgressInfo.GetGoal);

            // Each reward object is shown only when reward_type matches it, so at most one is
            // visible.
            rewardCoin.SetActive(questTableInfo.reward_type.Equals(TableContext_Data.Quest_Node.RewardType.COIN));
            rewardCharacter.SetActive(questTableInfo.reward_type.Equals(TableContext_Data.Quest_Node.RewardType.CHARACTER));
            rewardItem.SetActive(questTableInfo.reward_type.Equals(TableContext_Data.Quest_Node.RewardType.ITEM));

            // For a character reward, reward_value is used to look up the character, whose idle
            // face and foot sprites are then shown.
            if (questTableInfo.reward_type.Equals(TableContext_Data.Quest_Node.RewardType.CHARACTER)) {
                TableContext_Data.Character_Node tableData = MonoSingleton<TableManager>.Instance.GetCharacterList(questTableInfo.reward_value);
                NJUtil.ChangeSprite(faceSprite, tableData, CharacterSpriteName.Idle_1);
                NJUtil.ChangeSprite(footSprite, tableData, CharacterSpriteName.Foot_Idle);
            }
            else if (questTableInfo.reward_type.Equals(TableContext_Data.Quest_Node.RewardType.ITEM)) {
                // For an item reward, reward_value is matched against the boost table's idx, and
                // that boost's resource name becomes the item sprite.
                TableContext_Data.Boost_Node boostData = MonoSingleton<TableManager>.Instance.GetData().boost_list.Find(item => item.idx == questTableInfo.reward_value);
                itemSprite.spriteName = boostData.boost_resource;
            }
        }
        else {
            questAllClearLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("questname_0011");
        }

        // The icons show the AudioManager state at the moment the panel is enabled.
        bool exist = EventSingleton<AudioManager>.Instance.IsPlayingBGM;
        if (exist) {
            bgmSprite.spriteName = "BGM_ON";
        }
        else {
            bgmSprite.spriteName = "BGM_OFF";
        }

        exist = EventSingleton<AudioManager>.Instance.IsPlayingSFX;
        if (exist) {
            sfxSprite.spriteName = "SFX_ON";
        }
        else {
            sfxSprite.spriteName = "SFX_OFF";
        }
    }

    /// <summary>
    /// The icon is set to the opposite of the current state before the flag is flipped, so both end
    /// up showing the new state.
    /// </summary>
    public void OnClickButton_BGM() {
        bool exist = EventSingleton<AudioManager>.Instance.IsPlayingBGM;
        if (exist) {
            bgmSprite.spriteName = "BGM_OFF";
        }
        else {
            bgmSprite.spriteName = "BGM_ON";
        }

        EventSingleton<AudioManager>.Instance.IsPlayingBGM = !exist;
    }

    public void OnClickButton_SFX() {
        bool exist = EventSingleton<AudioManager>.Instance.IsPlayingSFX;
        if (exist) {
            sfxSprite.spriteName = "SFX_OFF";
        }
        else {
            sfxSprite.spriteName = "SFX_ON";
        }

        EventSingleton<AudioManager>.Instance.IsPlayingSFX = !exist;
    }

    public void OnClickButton_Back() {
        NJUtil.SendGameEvent(GameEventType.InGame_Pause, null, false);
    }

}
