/*
 * Exercises the parts of UserData on a new game: boost items, in-game score, quest progress and
 * completion, achievements, ad coin packs and character purchases. Events are caught with
 * Probe.Listen. Rewards are read through commonInfo and characterInfo, so one part's effects are
 * checked in another.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class UserDataTests
{
    /// <summary>
    /// xUnit builds the class for each test, so every test starts from its own new game.
    /// </summary>
    private readonly UserData data = GameFixture.NewGame();
    private readonly TableContext_Data table = TableManager.Instance.GetData();

    [Fact]
    public void UsedItemIndexSpendsTheEnabledItem()
    {
        UserData.CommonInfo info = data.commonInfo;
        info.UsedItemIndex();
        Assert.Equal(0, info.usedBoostItemIndex);

        info.UpdateItem(1, 2);
        Assert.True(info.EnableItem(1));
        // Spending moves the enabled item into usedBoostItemIndex, clears the enabled index and
        // takes one from its count of 2. Spending the last one removes its entry.
        info.UsedItemIndex();
        Assert.Equal(1, info.usedBoostItemIndex);
        Assert.Equal(0, info.enableBoostItemIndex);
        Assert.Equal(1, info.GetItemCount(1));
        info.EnableItem(1);
        info.UsedItemIndex();
        Assert.False(info.boostItems.ContainsKey(1));

        // Item 3 is enabled without being held, so spending it uses nothing and both indexes end
        // at 0.
        info.enableBoostItemIndex = 3;
        info.UsedItemIndex();
        Assert.Equal(0, info.usedBoostItemIndex);
        Assert.Equal(0, info.enableBoostItemIndex);
    }

    [Fact]
    public void InGameAddScoreTimesTheStage()
    {
        UserData.CommonInfo info = data.commonInfo;
        List<int> sent = new List<int>();
        Probe.Listen(GameEventType.Update_InGame_Score, ge => sent.Add(ge.ReadInt()));
        info.InitStageInfo();
        info.InGameChangeState(3);

        // After the change to state 3 the score counts three times: 5 becomes 15, a new high
        // score, and the event carries 15 once.
        info.InGameAddScore(5);
        Assert.Equal(15, info.lastScore);
        Assert.Equal(15, info.highScore);
        Assert.True(info.isNewHighScore);
        Assert.Equal(new[] { 15 }, sent);

        info.highScore = 100;
        // After InitStageInfo, 5 adds as 5, which stays below the high score of 100.
        info.InitStageInfo();
        info.InGameAddScore(5);
        Assert.Equal(5, info.lastScore);
        Assert.Equal(100, info.highScore);
        Assert.False(info.isNewHighScore);
    }

    [Fact]
    public void QuestProgressCountsTowardTheGoal()
    {
        UserData.QuestInfo.QuestProgressInfo play = data.questInfo.progressList[0];
        Assert.False(play.IsCompleteQuest);
        play.AddValue(1);
        Assert.True(play.IsCompleteQuest);

        UserData.QuestInfo.QuestProgressInfo characters = data.questInfo.progressList[8];
        // Adding the same value twice counts only once; a second, different value completes the
        // quest.
        characters.AddValueList(2);
        characters.AddValueList(2);
        Assert.False(characters.IsCompleteQuest);
        characters.AddValueList(3);
        Assert.True(characters.IsCompleteQuest);
    }

    [Fact]
    public void CompleteQuestRewardsAndMovesToTheNextUnfinished()
    {
        UserData.QuestInfo quests = data.questInfo;
        // The first quest pays 100 coins and the second one of item 1. After the fourth, character
        // 7 is owned and current.
        quests.CompleteQuest(table.quest_list);
        Assert.Equal(100, data.commonInfo.coin);
        Assert.Equal(1, quests.currentProgressIndex);

        quests.CompleteQuest(table.quest_list);
        Assert.Equal(1, data.commonInfo.GetItemCount(1));

        quests.CompleteQuest(table.quest_list);
        quests.CompleteQuest(table.quest_list);
        Assert.True(data.characterInfo.HasCharacter(7));
        Assert.Equal(7, data.characterInfo.currentCharacter);
        Assert.Equal(4, quests.currentProgressIndex);

        // From index 9 the search for an unfinished quest wraps to index 4. The 99 set there reads
        // 0 once it becomes current.
        quests.currentProgressIndex = 9;
        quests.progressList[4].value1 = 99;
        quests.CompleteQuest(table.quest_list);
        Assert.True(quests.IsClearQuest("Q0010"));
        Assert.Equal(4, quests.currentProgressIndex);
        Assert.Equal(0, quests.CurrentQuest().value1);
    }

    [Fact]
    public void SkipQuestMovesOnWithoutReward()
    {
        UserData.QuestInfo quests = data.questInfo;
        int skipped = 0;
        Probe.Listen(GameEventType.Quest_SkipComplete, ge => skipped++);

        // Skipping moves to the next quest without clearing it or paying, and sends
        // Quest_SkipComplete once.
        quests.SkipQuest(table.quest_list);

        Assert.Equal(1, quests.currentProgressIndex);
        Assert.False(quests.IsClearQuest("Q0001"));
        Assert.Equal(0, data.commonInfo.coin);
        Assert.Equal(1, skipped);
    }

    [Fact]
    public void AchievementIsUnlockedOnce()
    {
        GameServiceManager.Instance.Login(null);
        data.commonInfo.InGameChangeState(2);
        data.commonInfo.InGameChangeState(3);
        // Over the changes to states 2, 3 and 4, the stage 3 achievement is recorded exactly once
        // and no stage 6 achievement is sent.
        data.commonInfo.InGameChangeState(4);

        Assert.Single(StandIns.Record.Entries, e => e.StartsWith("achievement: aos.ach_stage_3 "));
        Assert.DoesNotContain(StandIns.Record.Entries, e => e.StartsWith("achievement: aos.ach_stage_6 "));
        Assert.True(data.achievementInfo.IsAlreadySubmit("aos.ach_stage_3"));
    }

    [Fact]
    public void AdCoinPackHasACooldown()
    {
        UserData.CurrencyInfo currency = data.currencyInfo;
        TableContext_Data.Currency_Node pack = table.currency_list[0];
        TableContext_Data.Currency_Node inApp = table.currency_list[2];

        currency.ViewAds(pack);
        Assert.Equal(50, data.commonInfo.coin);
        // The ad pays 50 and starts a 600 second wait. During the wait, even at 9 minutes, nothing
        // more is paid. Past 10 minutes it pays again, bringing the total to 100.
        Assert.Equal(600, currency.GetRemainSeconds(pack));
        currency.ViewAds(pack);
        Assert.Equal(50, data.commonInfo.coin);

        currency.lastAdsTimeDict[pack.idx] = NJUtil.GetTime().AddMinutes(-9);
        currency.ViewAds(pack);
        Assert.Equal(50, data.commonInfo.coin);
        currency.lastAdsTimeDict[pack.idx] = NJUtil.GetTime().AddMinutes(-10).AddSeconds(-1);
        currency.ViewAds(pack);
        Assert.Equal(100, data.commonInfo.coin);

        // The in-app node pays nothing through ViewAds.
        currency.ViewAds(inApp);
        Assert.Equal(100, data.commonInfo.coin);
    }

    [Fact]
    public void PurchasedCharacterOwnsEachKind()
    {
        UserData.CharacterInfo characters = data.characterInfo;
        data.commonInfo.coin = 1000;
        List<int> purchased = new List<int>();
        Probe.Listen(GameEventType.Purchased_Character, ge => purchased.Add(ge.ReadInt()));

        TableContext_Data.Character_Node coinCharacter = table.character_list.Find(c => c.idx == 2);
        characters.PurchasedCharacter(coinCharacter);
        characters.PurchasedCharacter(coinCharacter);
        // Character 2 costs 300. Buying it again charges nothing and sends no second event.
        Assert.Equal(700, data.commonInfo.coin);

        foreach (TableContext_Data.Character_Node node in table.character_list.Where(c => c.idx >= 4))
        {
            characters.PurchasedCharacter(node);
            Assert.Equal(node.idx, characters.currentCharacter);
        }
        // Characters from idx 4 on cost no coins here, and each becomes current when bought. The
        // owned list holds the starting character 1 and every idx bought.
        Assert.Equal(700, data.commonInfo.coin);
        Assert.Equal(new[] { 1, 2, 4, 5, 6, 7, 8 }, characters.ownedCharacterList);
        Assert.Equal(new[] { 2, 4, 5, 6, 7, 8 }, purchased);
    }
}
