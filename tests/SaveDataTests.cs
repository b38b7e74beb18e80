/*
 * Round-trips a played game through the device save. Played starts a new game and changes its
 * coins, score, characters and quests. Each test then writes with DataManager.SetUserData, reads
 * back with GetUserData and takes the result from DataManager.GetData.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    /// <summary>
    /// Coins end at 800: 1000 are set, 300 go on character 2, and the first quest pays 100.
    /// </summary>
    private static UserData Played()
    {
        UserData data = GameFixture.NewGame();
        TableContext_Data table = TableManager.Instance.GetData();
        data.commonInfo.UpdateCoin(1000);
        data.commonInfo.InGameAddScore(42);
        data.characterInfo.PurchasedCharacter(table.character_list.Find(c => c.idx == 2));
        data.questInfo.CompleteQuest(table.quest_list);
        return data;
    }

    [Fact]
    public void SavedDataReadsBackTheSame()
    {
        UserData saved = Played();

        DataManager.SetUserData();
        // The stored string must not show the field name highScore as plain text.
        Assert.DoesNotContain("highScore", PlayerPrefs.GetString(PlayerPrefsKey.UserData.ToString()));
        DataManager.GetUserData();
        UserData loaded = DataManager.GetData;

        // Reading back builds a new object, so equal values prove they came through the save.
        Assert.NotSame(saved, loaded);
        Assert.Equal(800, loaded.commonInfo.coin);
        Assert.Equal(42, loaded.commonInfo.highScore);
        Assert.Equal(new[] { 1, 2 }, loaded.characterInfo.ownedCharacterList);
        Assert.Equal(2, loaded.characterInfo.currentCharacter);
        Assert.Equal(1, loaded.questInfo.currentProgressIndex);
        Assert.Equal(saved.questInfo.progressList.Select(q => q.isCompleted), loaded.questInfo.progressList.Select(q => q.isCompleted));
        Assert.True(loaded.questInfo.IsClearQuest("Q0001"));
    }

    [Fact]
    public void SaveOfAnotherDeviceIsNotRead()
    {
        Played();
        DataManager.SetUserData();

        // Under another device identifier the same save gives default data. Restoring the
        // fixture's identifier reads the 800 coins again.
        SystemInfo.deviceUniqueIdentifier = "test-device-B";
        DataManager.GetUserData();
        UserData fresh = DataManager.GetData;
        Assert.Equal(0, fresh.commonInfo.coin);
        Assert.Equal(0, fresh.commonInfo.highScore);
        Assert.Equal(new[] { 1 }, fresh.characterInfo.ownedCharacterList);
        Assert.False(fresh.questInfo.IsClearQuest("Q0001"));

        SystemInfo.deviceUniqueIdentifier = GameFixture.Device;
        DataManager.GetUserData();
        Assert.Equal(800, DataManager.GetData.commonInfo.coin);
    }
}
