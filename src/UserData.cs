/*
 * Holds one player's saved state in five nested parts: score, coins and boost items; owned
 * characters; achievement progress; quest progress; and ad cooldown times for currency rewards.
 * The constructor passes the same table object to every part, and each part fills in defaults from
 * it only when it is non-null. The parts reach one another through DataManager.GetData: quest
 * rewards and character purchases change coins through commonInfo, and boost, revive and stage
 * changes feed achievementInfo. After each achievement update, the stored totals are checked
 * against the table thresholds and unlocks are requested from GameServiceManager. Most mutators
 * report their change through NJUtil.SendGameEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class UserData
{
    public CommonInfo commonInfo;
    public CharacterInfo characterInfo;
    public AchievementInfo achievementInfo;
    public QuestInfo questInfo;
    public CurrencyInfo currencyInfo;

    #region 데이터 초기화
    /// <summary>
    /// With a null table, every part keeps only its field initializer values: lastStage 1, empty
    /// collections, no default character, no achievement keys and no quest entries.
    /// </summary>
    public UserData(TableContext_Data table_data)
    {
        commonInfo = new CommonInfo(table_data);
        characterInfo = new CharacterInfo(table_data);
        achievementInfo = new AchievementInfo(table_data);
        questInfo = new QuestInfo(table_data);
        currencyInfo = new CurrencyInfo(table_data);
    }
    #endregion

    #region CommonInfo
    /// <summary>
    /// Mixes lasting totals (coin, highScore, boostItems, flags) with per-run values (lastScore,
    /// lastCoin, lastStage, enableRevive, isNewHighScore); InitStageInfo resets only the per-run
    /// group.
    /// </summary>
    public class CommonInfo
    {
        public int highScore;
        public int lastScore;
        public int lastCoin;
        /// <summary>
        /// Starts at 1 and serves as the score multiplier in InGameAddScore, so it should not be 0
        /// during a run.
        /// </summary>
        public int lastStage = 1;

        public int coin;
        /// <summary>
        /// HasItem treats a zero or negative count as not owned, and UsedItemIndex removes an entry
        /// once its count drops to 0 or below.
        /// </summary>
        public Dictionary<int, int> boostItems = new Dictionary<int, int>(); // key : TableContext_Data.Item_Node.idx, value : 보유 아이템 수
        /// <summary>
        /// 0 means no boost is selected; EnableItem sets it and UsedItemIndex consumes and clears
        /// it.
        /// </summary>
        public int enableBoostItemIndex;
        /// <summary>
        /// The item consumed by the last UsedItemIndex call, or 0 when none was consumed.
        /// </summary>
        public int usedBoostItemIndex;

        public bool enableRevive;
        public bool isViewIntro;
        public bool isTutorial;
        public bool isPurchasedNoADS;
        public bool isNewHighScore;

        /// <summary>
        /// Intro and tutorial start pending only when a table is given; with null both flags stay
        /// false.
        /// </summary>
        public CommonInfo(TableContext_Data data)
        {
            if (data != null)
            {
                isViewIntro = true;
                isTutorial = true;
            }
        }

        public int GetHighScore() { return highScore; }
        public int GetCoin() { return coin; }
        public int GetLastScore() { return lastScore; }
        public int GetLastCoin() { return lastCoin; }
        public int GetLastStage() { return lastStage; }
        public int GetCurrentBoostItem() { return enableBoostItemIndex; }
        public int GetUsedBoostItem() { return usedBoostItemIndex; }
        public bool GetEnableRevive() { return enableRevive; }
        public bool GetViewIntro() { return isViewIntro; }
        public bool GetEnableTutorial() { return isTutorial; }
        public bool GetPurchasedNoAds() { return isPurchasedNoADS; }
        /// <summary>
        /// Consumes the selected boost. Example: boostItems {5:1} with index 5 selected leaves the
        /// count at 0, removes the entry, sets usedBoostItemIndex 5 and clears the selection. With
        /// no selection only the used index is reset; with a selection that is missing from the
        /// dictionary, both indexes are reset and a log line is written.
        /// </summary>
        public void UsedItemIndex()
        {
            if(enableBoostItemIndex == 0)
            {
                usedBoostItemIndex = 0;
            }
            else if (boostItems.ContainsKey(enableBoostItemIndex) == true)
            {
                boostItems[enableBoostItemIndex]--;
                if(boostItems[enableBoostItemIndex] <= 0) { boostItems.Remove(enableBoostItemIndex); }
                usedBoostItemIndex = enableBoostItemIndex;
                enableBoostItemIndex = 0;
            }
            else
            {
                Debug.Log("아이템 정보가 없습니다. > " + enableBoostItemIndex);
                usedBoostItemIndex = 0;
                enableBoostItemIndex = 0;
            }
        }

        /// <summary>
        /// A negative value spends coins (PurchasedCharacter passes minus the price); the balance
        /// is not checked here. The event carries the new total, not the delta.
        /// </summary>
        public void UpdateCoin(int addCoin)
        {
            coin += addCoin;
            NJUtil.SendGameEvent(GameEventType.Update_Coin, null, coin);
        }

        /// <summary>
        /// Adds count to an existing entry or creates it with count; the Update_Item event carries
        /// no payload.
        /// </summary>
        public void UpdateItem(int itemIndex, int count)
        {
            if (boostItems.ContainsKey(itemIndex))
            {
                boostItems[itemIndex] += count;
            }
            else
            {
                boostItems.Add(itemIndex, count);
            }

            NJUtil.SendGameEvent(GameEventType.Update_Item);
        }

        /// <summary>
        /// Only selects the item and does not consume it; a stored count above 0 is required. Each
        /// successful call adds 1 to the BOOST achievement total, even when the same item is
        /// selected again. On failure the previous selection stays.
        /// </summary>
        public bool EnableItem(int itemIndex)
        {
            bool isSuccess = false;
            if(boostItems.ContainsKey(itemIndex) && boostItems[itemIndex] > 0)
            {
                enableBoostItemIndex = itemIndex;
                isSuccess = true;

                // 도전과제 - 아이템
                DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.BOOST, 1);
            }

            return isSuccess;
        }
        /// <summary>
        /// Clears the selection without changing any item count.
        /// </summary>
        public void DisableItem() { enableBoostItemIndex = 0; }

        /// <summary>
        /// Sets the per-run revive flag and adds 1 to the REVIVE achievement total; InitStageInfo
        /// clears the flag again.
        /// </summary>
        public void CharacterRevive() 
        {
            enableRevive = true;

            // 도전과제 - 광고 부활
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.REVIVE, 1);
        }

        /// <summary>
        /// True only for a present entry whose count is above 0.
        /// </summary>
        public bool HasItem(int itemIndex)
        {
            bool findItem = false;
            if (boostItems.ContainsKey(itemIndex)) { findItem = boostItems[itemIndex] > 0; }
            return findItem;
        }

        /// <summary>
        /// Returns the stored count as is, or 0 for an absent item.
        /// </summary>
        public int GetItemCount(int itemIndex)
        {
            int itemCount = 0;
            if (boostItems.ContainsKey(itemIndex)) { itemCount = boostItems[itemIndex]; }
            return itemCount;
        }

        #region In-game
        /// <summary>
        /// Called at run start; highScore, coin, boostItems and the boost selection are left
        /// untouched.
        /// </summary>
        public void InitStageInfo()
        {  
            lastScore = 0;
            lastCoin = 0;
            lastStage = 1;
            enableRevive = false;

            isNewHighScore = false;
        }

        /// <summary>
        /// Adds to both the lasting coin total and this run's coin counter, then reports the total.
        /// </summary>
        public void InGameAddCoin(int value)
        {
            coin += value;
            lastCoin += value;

            NJUtil.SendGameEvent(GameEventType.Update_Coin, null, coin);
        }
        /// <summary>
        /// Score is multiplied by the current stage. Example: lastStage 3 and value 10 add 30.
        /// highScore is raised as soon as it is passed, not at run end, and isNewHighScore stays
        /// true until InitStageInfo.
        /// </summary>
        public void InGameAddScore(int value)
        {
            lastScore += value * lastStage;
            if (lastScore > highScore)
            {
                isNewHighScore = true;
                highScore = lastScore;
            }

            NJUtil.SendGameEvent(GameEventType.Update_InGame_Score, null, lastScore);
        }
        /// <summary>
        /// Adds value without the stage multiplier; otherwise it follows the same high-score rule
        /// as InGameAddScore.
        /// </summary>
        public void InGameResultAddScore(int value)
        {
            lastScore += value;
            if (lastScore > highScore)
            {
                isNewHighScore = true;
                highScore = lastScore;
            }

            NJUtil.SendGameEvent(GameEventType.Update_InGame_Score, null, lastScore);
        }

        /// <summary>
        /// The STAGE achievement stores the latest stage as its value rather than a sum, so
        /// reaching stage 4 meets any STAGE threshold up to 4.
        /// </summary>
        public void InGameChangeState(int stage)
        {
            lastStage = stage;

            // 도전과제 - 스테이지
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.STAGE, lastStage);
        }

        public void EnableRevive()
        {
        }
        #endregion


        public void CloseIntro() { isViewIntro = false; }
        /// <summary>
        /// Unlike CloseIntro, this raises an event so listeners can react to the tutorial ending.
        /// </summary>
        public void CompleteTutorial()
        {
            isTutorial = false;
            NJUtil.SendGameEvent(GameEventType.Complete_Tutorial);
        }
        public void PurchasedNoADS() { isPurchasedNoADS = true; }
    }
    #endregion
    #region CharacterInfo
    /// <summary>
    /// Owned characters, the selected one, per-character ad watch counts and visited-link flags.
    /// </summary>
    public class CharacterInfo
    {
        public int currentCharacter;
        public List<int> ownedCharacterList = new List<int>();
        /// <summary>
        /// key : char index, watchCount
        /// </summary>
        public Dictionary<int, int> watchingAds = new Dictionary<int, int>();
        /// <summary>
        /// key : char index, isMove
        /// </summary>
        public Dictionary<int, bool> movedLink = new Dictionary<int, bool>();

        /// <summary>
        /// Owns and selects only the first DEFAULT character in table order; later DEFAULT rows are
        /// ignored. With a null table the list is empty and currentCharacter is 0.
        /// </summary>
        public CharacterInfo(TableContext_Data data)
        {
            if (data != null)
            {
                ownedCharacterList.Clear();
                var characterList = data.character_list;
                for (int i = 0; i < characterList.Count; i++)
                {
                    if (characterList[i].char_type == TableContext_Data.Character_Node.CharacterPurchaseType.DEFAULT)
                    {
                        ownedCharacterList.Add(characterList[i].idx);
                        currentCharacter = characterList[i].idx;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Characters that were never watched count as 0 instead of throwing on a missing key.
        /// </summary>
        public int GetWatchCount(int index) { return watchingAds.ContainsKey(index) ? watchingAds[index] : 0; }
        public bool HasCharacter(int index) { return ownedCharacterList.Contains(index); }

        /// <summary>
        /// False for characters whose link was never recorded.
        /// </summary>
        public bool IsMovedLink(int index)
        {
            if (movedLink.ContainsKey(index))
                return movedLink[index];
            return false;
        }

        /// <summary>
        /// Unowned indexes are ignored silently, and the event fires only when the selection
        /// changes.
        /// </summary>
        public void ChangeCharacter(int index)
        {
            if (ownedCharacterList.Contains(index))
            {
                currentCharacter = index;
                NJUtil.SendGameEvent(GameEventType.Update_CharacterIndex, null, currentCharacter);
            }
        }

        /// <summary>
        /// 구매 처리
        /// </summary>
        public void PurchasedCharacter(TableContext_Data.Character_Node data)
        {
            // COIN characters charge char_price through UpdateCoin, with no balance check here.
            // The listed free types are simply granted, and any other type does nothing. An owned
            // character is neither charged again nor re-announced. After a grant,
            // Purchased_Character fires and then ChangeCharacter selects the character.
            if(data.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.COIN)
            {
                if (ownedCharacterList.Contains(data.idx) == false)
                {
                    // Example: a char_price of 500 becomes -500, so UpdateCoin subtracts it.
                    int value = data.char_price * -1;
                    DataManager.GetData.commonInfo.UpdateCoin(value);

                    ownedCharacterList.Add(data.idx);
                    NJUtil.SendGameEvent(GameEventType.Purchased_Character, null, data.idx);
                    ChangeCharacter(data.idx);
                }
            }
            else if (data.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.ADS ||
                data.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.GACHA ||
                data.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.DEFAULT ||
                data.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.URI ||
                data.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.INAPP)
            {
                if (ownedCharacterList.Contains(data.idx) == false)
                {
                    ownedCharacterList.Add(data.idx);
                    NJUtil.SendGameEvent(GameEventType.Purchased_Character, null, data.idx);
                    ChangeCharacter(data.idx);
                }
            }
        }

        /// <summary>
        /// The first watch stores 1; later watches increment the stored count.
        /// </summary>
        public void UpdateAds(int index)
        {
            if (watchingAds.ContainsKey(index)) { watchingAds[index]++; }
            else { watchingAds.Add(index, 1); }

            NJUtil.SendGameEvent(GameEventType.Watch_Ads_Character_Complete);
        }
        /// <summary>
        /// Records the visit once, but the event fires on every call.
        /// </summary>
        public void UpdateURL(int index)
        {
            if (movedLink.ContainsKey(index) == false) { movedLink.Add(index, true); }
            NJUtil.SendGameEvent(GameEventType.Update_Character_Move_Url);
        }
    }
    #endregion
    #region AchievementInfo
    /// <summary>
    /// Tracks one progress record per UserActionType and a per-code flag for whether the
    /// achievement is marked submitted.
    /// </summary>
    public class AchievementInfo
    {

        /// <summary>
        /// key : 도전과제 UI명칭, value : 달성여부
        /// </summary>
        public Dictionary<string, bool> achievementCompleteList = new Dictionary<string, bool>();
        /// <summary>
        /// key : 도전과제 진행 기준, value : 누적 데이터
        /// </summary>
        public Dictionary<UserActionType, AchevementData> achievementData = new Dictionary<UserActionType, AchevementData>();

        /// <summary>
        /// Creates one empty record for every enum name and a false flag for every table
        /// achievement code; repeated codes are skipped.
        /// </summary>
        public AchievementInfo(TableContext_Data data)
        {
            if (data != null)
            {
                string[] userActionType = Enum.GetNames(typeof(UserActionType));
                for (int i = 0; i < userActionType.Length; i++)
                {
                    var actionType = (UserActionType)System.Enum.Parse(typeof(UserActionType), userActionType[i]);
                    achievementData.Add(actionType, new AchevementData());
                }

                for (int i = 0; i < data.achievement_list.Count; i++)
                {
                    string code = NJUtil.GetAchievementCode(data.achievement_list[i]);
                    if (achievementCompleteList.ContainsKey(code) == false)
                    {
                        achievementCompleteList.Add(code, false);
                    }
                }
            }
        }

        /// <summary>
        /// Has a side effect: an unknown id is inserted as false before returning.
        /// </summary>
        public bool IsAlreadySubmit(string id)
        {
            if (achievementCompleteList.ContainsKey(id)) { return achievementCompleteList[id]; }
            else
            {
                achievementCompleteList.Add(id, false);
                return false;
            }                
        }

        /// <summary>
        /// The only method that sets a flag to true; CheckUnLock requests the unlock but leaves the
        /// flag alone.
        /// </summary>
        public void SubmitAchievement(string id)
        {
            Debug.LogFormat("SubmitAchievement > {0}", id);
            if (achievementCompleteList.ContainsKey(id)) { achievementCompleteList[id] = true; }
            else { achievementCompleteList.Add(id, true); }
        }

        /// <summary>
        /// Total PLAY amount, or 0 when there is no PLAY record.
        /// </summary>
        public int GetPlayingCount()
        {
            return achievementData.ContainsKey(UserActionType.PLAY) ? achievementData[UserActionType.PLAY].value1 : 0;
        }

        #region 도전과제 갱신
        /// <summary>
        /// GSCORE, GCOIN and STAGE overwrite value1, so they hold the latest value. ASCORE, ACOIN,
        /// PLAY, BOOST, REVIVE and SNS accumulate. CHAR collects distinct values. Example: ASCORE
        /// 100 then 50 gives 150, while GSCORE 100 then 50 gives 50. Other enum values only get a
        /// record ensured. Thresholds for that type are checked afterwards.
        /// </summary>
        public void UpdateData(List<TableContext_Data.Achievement_Node> list, UserActionType _key, int _value)
        {
            // Ensures the record exists, so the switch and IsComplete can index it without
            // throwing.
            if(achievementData.ContainsKey(_key) == false)
            {
                AchevementData value = new AchevementData();
                achievementData.Add(_key, value);
            }

            switch (_key)
            {
                case UserActionType.GSCORE:
                    achievementData[_key].value1 = _value;
                    break;
                case UserActionType.GCOIN:
                    achievementData[_key].value1 = _value;
                    break;
                case UserActionType.ASCORE:
                    achievementData[_key].value1 += _value;
                    break;
                case UserActionType.ACOIN:
                    achievementData[_key].value1 += _value;
                    break;
                case UserActionType.STAGE:
                    achievementData[_key].value1 = _value;
                    break;
                case UserActionType.CHAR:
                    bool contain = achievementData[_key].valueList.Contains(_value);
                    if (contain == false)
                    {
                        achievementData[_key].valueList.Add(_value);
                    }
                    break;
                case UserActionType.PLAY:
                    achievementData[_key].value1 += _value;
                    break;
                case UserActionType.BOOST:
                    achievementData[_key].value1 += _value;
                    break;
                case UserActionType.REVIVE:
                    achievementData[_key].value1 += _value;
                    break;
                case UserActionType.SNS:
                    achievementData[_key].value1 += _value;
                    break;
            }

            CheckUnLock(list, _key);
        }
        #endregion
        /// <summary>
        /// Checks every table row of the updated type. A null list, rows of other types and empty
        /// codes are skipped.
        /// </summary>
        private void CheckUnLock(List<TableContext_Data.Achievement_Node> list, UserActionType _key)
        {
            if(list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (_key == list[i].ach_type)
                    {
                        string code = NJUtil.GetAchievementCode(list[i]);
                        if (string.IsNullOrEmpty(code) == false)
                        {
                            bool alreadySubmit = IsAlreadySubmit(code);
                            // Example: ach_count 3 with a PLAY total of 3 requests the unlock.
                            // Because the flag is set only by SubmitAchievement, later updates
                            // request it again until the flag is set.
                            if (alreadySubmit == false && IsComplete(_key, list[i].ach_count))
                            {
                                GameServiceManager.Instance.UnlockAchievement(code);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every type compares against the threshold with &gt;=, and CHAR counts distinct entries.
        /// Unlisted types return false. UpdateData inserts the key before this runs, so on that
        /// path the warning branch is not reached.
        /// </summary>
        private bool IsComplete(UserActionType _key, int _value)
        {
            bool isComplete = false;
            if(achievementData.ContainsKey(_key))
            {
                switch (_key)
                {
                    case UserActionType.GSCORE:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.GCOIN:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.ASCORE:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.ACOIN:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.STAGE:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.CHAR:
                        isComplete = achievementData[_key].valueList.Count >= _value;
                        break;
                    case UserActionType.PLAY:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.BOOST:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.REVIVE:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                    case UserActionType.SNS:
                        isComplete = achievementData[_key].value1 >= _value;
                        break;
                }
            }
            else
            {
                Debug.LogWarningFormat("{0} 키가 없습니다. 확인해주세요.", _key);
            }
            
            return isComplete;
        }

        /// <summary>
        /// value1 holds counters and latest values; valueList holds the distinct values used by
        /// CHAR.
        /// </summary>
        public class AchevementData
        {
            public int value1;
            public int value2;
            public int value3;
            public List<int> valueList = new List<int>();
        }
    }
    #endregion
    #region QuestInfo
    /// <summary>
    /// progressList mirrors the table quest rows, and currentProgressIndex marks the active entry;
    /// CurrentQuest and CompleteQuest index it directly, so it must be in range.
    /// </summary>
    public class QuestInfo
    {
        public List<QuestProgressInfo> progressList = new List<QuestProgressInfo>(); // 퀘스트 카테고리
        public int currentProgressIndex;

        /// <summary>
        /// One entry per table row in table order, starting with the first as active. A null table
        /// leaves the list empty.
        /// </summary>
        public QuestInfo(TableContext_Data data)
        {
            if(data != null)
            {
                for (int i = 0; i < data.quest_list.Count; i++)
                {
                    QuestProgressInfo progressInfo = new QuestProgressInfo();
                    progressInfo.quest_id = data.quest_list[i].quest_id;
                    progressInfo.quest_index = data.quest_list[i].idx;
                    progressList.Add(progressInfo);
                }

                currentProgressIndex = 0;
            }            
        }

        /// <summary>
        /// Returns true for an empty list.
        /// </summary>
        public bool IsAllClearQuest()
        {
            bool clearQuest = true;
            for (int i = 0; i < progressList.Count; i++)
            {
                if(progressList[i].isCompleted == false)
                {
                    clearQuest = false;
                    break;
                }
            }
            return clearQuest;
        }

        /// <summary>
        /// Scans the whole list, so the last entry with a matching index decides; an absent index
        /// gives false.
        /// </summary>
        public bool IsClearQuest(int questIndex)
        {
            bool clearQuest = false;
            for (int i = 0; i < progressList.Count; i++)
            {
                if (progressList[i].quest_index == questIndex)
                {
                    clearQuest = progressList[i].isCompleted;
                }                
            }
            return clearQuest;
        }

        /// <summary>
        /// Same rule as the index overload, matched by quest_id.
        /// </summary>
        public bool IsClearQuest(string quest_id)
        {
            bool clearQuest = false;
            for (int i = 0; i < progressList.Count; i++)
            {
                if (progressList[i].quest_id == quest_id)
                {
                    clearQuest = progressList[i].isCompleted;
                }
            }
            return clearQuest;
        }

        public QuestProgressInfo CurrentQuest()
        {
            return progressList[currentProgressIndex];
        }

        /// <summary>
        /// Unlike CompleteQuest, gives no reward and does not mark the current quest completed; it
        /// only resyncs with the table and moves on.
        /// </summary>
        public void SkipQuest(List<TableContext_Data.Quest_Node> data)
        {
            RefreshQuestData(data);
            NextQuest(data);

            NJUtil.SendGameEvent(GameEventType.Quest_SkipComplete);
        }

        /// <summary>
        /// Reads the reward from the table row for the current quest. COIN adds reward_value coins,
        /// ITEM adds one of item reward_value, and CHARACTER grants the character with idx
        /// reward_value only if it is a DEFAULT-type character. The quest is then marked completed,
        /// synced with the table, and the next open quest is chosen.
        /// </summary>
        public void CompleteQuest(List<TableContext_Data.Quest_Node> data)
        {
            TableContext_Data.Quest_Node questInfo = progressList[currentProgressIndex].GetQuestTableData();
            if (questInfo.reward_type == TableContext_Data.Quest_Node.RewardType.COIN)
            {
                DataManager.GetData.commonInfo.UpdateCoin(questInfo.reward_value);
            }
            else if (questInfo.reward_type == TableContext_Data.Quest_Node.RewardType.ITEM)
            {
                DataManager.GetData.commonInfo.UpdateItem(questInfo.reward_value, 1);
            }
            else if (questInfo.reward_type == TableContext_Data.Quest_Node.RewardType.CHARACTER)
            {
                TableContext_Data.Character_Node charData = MonoSingleton<TableManager>.Instance.GetData().character_list.Find(item => item.idx == questInfo.reward_value);
                if (charData != null)
                {
                    if(charData.char_type == TableContext_Data.Character_Node.CharacterPurchaseType.DEFAULT)
                    {
                        DataManager.GetData.characterInfo.PurchasedCharacter(charData);
                    }
                }
            }

            // Set before the resync, so RefreshQuestData can reset it if the entry at this
            // position no longer matches the table row.
            progressList[currentProgressIndex].isCompleted = true;


            RefreshQuestData(data);
            NextQuest(data);
            NJUtil.SendGameEvent(GameEventType.Quest_RewarComplete);
        }

        #region private
        /// <summary>
        /// When the counts differ, entries with no table row are dropped, missing rows are added,
        /// and the list is sorted by quest_index. A positional pass then compares entry i with
        /// data[i]; any mismatch takes on that row's id and index and resets isCompleted, but keeps
        /// value1 and valueList.
        /// </summary>
        private void RefreshQuestData(List<TableContext_Data.Quest_Node> data)
        {
            if (progressList.Count != data.Count)
            {
                for (int i = progressList.Count - 1; i > -1; i--)
                {
                    var tableData = data.Find(item => progressList[i].quest_index == item.idx);
                    if(tableData == null)
                    {
                        progressList.RemoveAt(i);
                    }
                }

                for (int i = 0; i < data.Count; i++)
                {
                    var progressData = progressList.Find(item => data[i].idx == item.quest_index);
                    if(progressData == null)
                    {
                        QuestProgressInfo progressInfo = new QuestProgressInfo();
                        progressInfo.quest_id = data[i].quest_id;
                        progressInfo.quest_index = data[i].idx;
                        progressList.Add(progressInfo);
                    }
                }

                // Ascending quest_index order, so entries line up with a table that is also
                // ordered by idx in the positional pass below.
                progressList.Sort((a, b) => { return a.quest_index.CompareTo(b.quest_index); });
            }

            if(progressList.Count != data.Count)
            {
                Debug.LogError("로직에 문제가 있습니다. 확인해주세요!");
            }

            for (int i = 0; i < progressList.Count; i++)
            {
                if(progressList[i].quest_id != data[i].quest_id || progressList[i].quest_index != data[i].idx)
                {
                    progressList[i].quest_index = data[i].idx;
                    progressList[i].quest_id = data[i].quest_id;
                    progressList[i].isCompleted = false;
                }
            }
        }

        /// <summary>
        /// Searches forward from the entry after the current one, wrapping to 0, for the first
        /// incomplete quest, then resets its progress. Example: with 4 quests, current 2 and
        /// entries 3 and 0 completed, the search checks 3, wraps to 0, then picks 1. The loop ends
        /// because at least one quest is incomplete. When all quests are clear, the index stays as
        /// it is.
        /// </summary>
        private void NextQuest(List<TableContext_Data.Quest_Node> data)
        {
            if (IsAllClearQuest() == false)
            {
                int checkIndex = currentProgressIndex + 1;
                while (true)
                {
                    if (((progressList.Count - 1) < checkIndex))
                    {
                        checkIndex = 0;
                    }

                    if (progressList[checkIndex].isCompleted == true)
                    {
                        checkIndex++;
                    }
                    else { break; }
                }

                currentProgressIndex = checkIndex;
                progressList[currentProgressIndex].InitValue();
            }
        }
        #endregion


        /// <summary>
        /// Per-quest progress; goal and type are looked up from the table by quest_id on every
        /// read.
        /// </summary>
        public class QuestProgressInfo
        {
            public int quest_index;
            public string quest_id;
            public bool isCompleted;
            public int value1;
            public List<int> valueList = new List<int>();

            // property
            public int GetCurrentCount
            {
                // CHAR counts distinct stored values, the other listed types read value1, and
                // unlisted types count 0.
                get
                {
                    int count = 0;
                    UserActionType type = GetQuestTableData().quest_type;
                    switch (type)
                    {
                        case UserActionType.GSCORE:
                            count = value1;
                            break;
                        case UserActionType.GCOIN:
                            count = value1;
                            break;
                        case UserActionType.ASCORE:
                            count = value1;
                            break;
                        case UserActionType.ACOIN:
                            count = value1;
                            break;
                        case UserActionType.STAGE:
                            count = value1;
                            break;
                        case UserActionType.CHAR:
                            count = valueList.Count;
                            break;
                        case UserActionType.PLAY:
                            count = value1;
                            break;
                        case UserActionType.BOOST:
                            count = value1;
                            break;
                        case UserActionType.REVIVE:
                            count = value1;
                            break;
                        case UserActionType.SNS:
                            count = value1;
                            break;
                    }
                    return count;
                }
            }
            public int GetGoal
            {
                get
                {
                    return GetQuestTableData().quest_count;
                }
            }
            /// <summary>
            /// Example: a goal of 5 with value1 at 5 is complete, since the test is goal &lt;=
            /// count.
            /// </summary>
            public bool IsCompleteQuest
            {
                get
                {
                    return GetGoal <= GetCurrentCount;
                }
            }
                                    
            /// <summary>
            /// Called by NextQuest when a quest becomes active, so progress starts from zero.
            /// </summary>
            public void InitValue() { value1 = 0; valueList.Clear(); }
            /// <summary>
            /// Overwrite form, for latest-value quest types, as opposed to AddValue for
            /// accumulating ones.
            /// </summary>
            public void ChangeValue(int _value) { value1 = _value; }
            public void AddValue(int _value) { value1 += _value; }
            /// <summary>
            /// Ignores duplicates, so valueList.Count is a count of distinct values.
            /// </summary>
            public void AddValueList(int _value) {  if(valueList.Contains(_value) == false) { valueList.Add(_value); } }            

            /// <summary>
            /// First table row whose quest_id matches, or null when none does, since List.Find
            /// returns the default.
            /// </summary>
            public TableContext_Data.Quest_Node GetQuestTableData() { return MonoSingleton<TableManager>.Instance.GetData().quest_list.Find(item => item.quest_id == quest_id); }
        }
    }
    #endregion
    #region CurrencyInfo
    /// <summary>
    /// Ad cooldowns per currency idx. DateTime.MinValue means never watched, and GetRemainSeconds
    /// reports that as ready.
    /// </summary>
    public class CurrencyInfo
    {
        /// <summary>
        /// key : currency index, value : lastSelectTime
        /// </summary>
        public Dictionary<int, DateTime> lastAdsTimeDict = new Dictionary<int, DateTime>();

        /// <summary>
        /// Pre-seeds only ADS currencies as never watched; other entries are added on demand by
        /// RefreshDictionary.
        /// </summary>
        public CurrencyInfo(TableContext_Data data)
        {
            if(data != null)
            {
                lastAdsTimeDict.Clear();
                for (int i = 0; i < data.currency_list.Count; i++)
                {
                    if(data.currency_list[i].purchase_type == TableContext_Data.Currency_Node.PurchaseType.ADS)
                    {
                        lastAdsTimeDict.Add(data.currency_list[i].idx, DateTime.MinValue);
                    }
                }
            }
        }

        /// <summary>
        /// RefreshDictionary runs first so an ADS row always has a key before the indexer reads it.
        /// INAPP rows always return 0. purchase_value is the cooldown in minutes. Example: watched
        /// at 10:00 with a value of 30, the ad is ready at 10:30, so at 10:20 this returns 600.
        /// Fractional seconds are truncated.
        /// </summary>
        public int GetRemainSeconds(TableContext_Data.Currency_Node data)
        {
            RefreshDictionary(data);

            if (data.purchase_type == TableContext_Data.Currency_Node.PurchaseType.INAPP) { return 0; }
            DateTime lastTime = lastAdsTimeDict[data.idx];
            if (lastTime.CompareTo(DateTime.MinValue) == 0) { return 0; }
            else
            {
                DateTime lastTimeTick = lastTime.AddMinutes(data.purchase_value);
                DateTime currentTick = NJUtil.GetTime();
                if (lastTimeTick.CompareTo(currentTick) > 0)
                {
                    return (int)(lastTimeTick - currentTick).TotalSeconds;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A non-ADS row only logs an error. An ADS row pays out only when the cooldown has passed:
        /// it stores the current time, adds coin_value coins and raises the event. While the
        /// cooldown is running, nothing happens.
        /// </summary>
        public void ViewAds(TableContext_Data.Currency_Node data)
        {
            if(data.purchase_type != TableContext_Data.Currency_Node.PurchaseType.ADS)
            {
                Debug.LogErrorFormat("요청한 테이블 데이터는 광고가 아닙니다. 확인해주세요. > {0}/{1}", data.idx, data.purchase_type);
                return;
            }

            if (data.purchase_type == TableContext_Data.Currency_Node.PurchaseType.ADS && GetRemainSeconds(data) <= 0)
            {
                DateTime currentTime = NJUtil.GetTime();
                // GetRemainSeconds has normally already inserted the key, but both cases are
                // handled.
                if (lastAdsTimeDict.ContainsKey(data.idx) == true)
                {
                    lastAdsTimeDict[data.idx] = currentTime;
                }
                else
                {
                    lastAdsTimeDict.Add(data.idx, currentTime);
                }

                DataManager.GetData.commonInfo.UpdateCoin(data.coin_value);

                NJUtil.SendGameEvent(GameEventType.Watch_Ads_Currency_Complete);
            }            
        }

        /// <summary>
        /// Keeps the dictionary matching the row type: a missing ADS entry is added as never
        /// watched, and an INAPP entry is removed.
        /// </summary>
        private void RefreshDictionary(TableContext_Data.Currency_Node data)
        {
            if (data.purchase_type == TableContext_Data.Currency_Node.PurchaseType.ADS)
            {
                if(lastAdsTimeDict.ContainsKey(data.idx) == false)
                {
                    lastAdsTimeDict.Add(data.idx, DateTime.MinValue);
                }
            }
            else if (data.purchase_type == TableContext_Data.Currency_Node.PurchaseType.INAPP)
            {
                if (lastAdsTimeDict.ContainsKey(data.idx))
                    lastAdsTimeDict.Remove(data.idx);
            }
        }
    }
    #endregion
}
