/*
 * The lobby's jobs, each walked through the example as a player would:
 * the built program with the commands piped in (ExampleRun), a fresh --data folder for each.
 * s[i] is the screen after the i-th command.
 */
using System.Linq;
using Xunit;

public class LobbyJobTests
{
    /// <summary>
    /// Each call uses a new, empty data folder, so every run is a first-time player with no save.
    /// </summary>
    private static string[] Play(string commands, params string[] options)
    {
        return ExampleRun.Run(commands, ExampleRun.NewDataDir(), options);
    }

    [Fact]
    public void IntroPagesAdvanceAndItsEndIsRemembered()
    {
        string dir = ExampleRun.NewDataDir();
        // Screens: s[1] after the title wait shows intro page 1, s[2] page 2 after waiting, s[3]
        // page 3 after the button, and s[4] after escape is the lobby.
        string[] s = ExampleRun.Run("wait 6\nwait 2\nclick UI_Intro.OnPressButton\nkey escape\nquit\n", dir);
        Assert.Contains("window UI_Intro: | sprites: Page1:intro_01\n", s[1]);
        Assert.Contains("Page2:intro_02\n", s[2]);
        Assert.Contains("Page3:intro_03\n", s[3]);
        Assert.DoesNotContain("UI_Intro", s[4]);
        Assert.Contains("window UI_Main:", s[4]);

        // The same folder is passed again, so this second process reads the save the first left.
        // The intro is skipped because its end was stored there.
        s = ExampleRun.Run("wait 6\n", dir);
        Assert.DoesNotContain("UI_Intro", s[1]);
        Assert.Contains("window UI_Main:", s[1]);
    }

    [Fact]
    public void LobbyShowsTheSaveAndArmsOnlyAnOwnedBoost()
    {
        // Seed writes the save through the game's own code before the run: 120 coins, a best score
        // of 42 and two of boost 3.
        string dir = ExampleRun.Seed(data =>
        {
            data.commonInfo.UpdateCoin(120);
            data.commonInfo.InGameAddScore(42);
            data.commonInfo.UpdateItem(3, 2);
        });
        // s[2] centres boost 3, which is owned, and arms it. s[3] centres boost 2, shown grey
        // because none is owned, and arms nothing ("boost: 0"). s[4] uses the right-item button,
        // which arms boost 3 again.
        string[] s = ExampleRun.Run("wait 6\ncenter UI_Main 3\ncenter UI_Main 2\nclick UI_Main.OnClickButton_RightItem\n", dir);
        Assert.Contains("HighScore=\"42\" Coins=\"120\" Boost3Count=\"2\"", s[1]);
        Assert.Contains("Face1:char01_Idle_1", s[1]);
        Assert.Contains("Boost2:boost_0002_Grey Boost3:boost_0003 ", s[1]);
        Assert.Contains("boost: 3\n", s[2]);
        Assert.Contains("boost: 0\n", s[3]);
        Assert.Contains("boost: 3\n", s[4]);
    }

    [Fact]
    public void ShopSellsEachKindOfCharacter()
    {
        // 300 coins is exactly Pip's price, so after that purchase the balance is 0 and the next
        // coin character cannot be afforded.
        string dir = ExampleRun.Seed(data => data.commonInfo.UpdateCoin(300));
        string[] s = ExampleRun.Run("wait 6\nclick UI_Main.OnClickButton_Shop\n"
            + "center UI_Shop 1\nclick UI_Shop.OnClickButton_Submit\n"        // 3-4: Pip for 300 coins
            + "center UI_Shop 2\nclick UI_Shop.OnClickButton_Submit\n"        // 5-6: too few coins
            + "center UI_Shop 0\nclick UI_Shop.OnClickButton_Submit\n"        // 7-8: select the owned one
            + "center UI_Shop 3\nclick UI_Shop.OnClickButton_Submit\n"        // 9-10: an ad character
            + "center UI_Shop 4\nclick UI_Shop.OnClickButton_Submit\n"        // 11-12: in-app
            + "center UI_Shop 5\nclick UI_Shop.OnClickButton_Submit\n"        // 13-14: gacha: locked
            + "center UI_Shop 7\nclick UI_Shop.OnClickButton_Submit\n", dir); // 15-16: link
        // s[2] is the shop just opened: the starting character is the one in use.
        Assert.Contains("CharacterName=\"Hopper\" Button=\"In Use\"", s[2]);
        Assert.Contains("CharacterName=\"Pip\" CoinPrice=\"300\"", s[3]);
        Assert.Contains("coins: 0 ", s[4]);
        Assert.Contains("CharacterName=\"Pip\" Button=\"In Use\"", s[4]);
        Assert.Contains("Message=\"Not enough coins.\"", s[6]);
        Assert.Contains("CharacterName=\"Hopper\" Button=\"Select\"", s[7]);
        Assert.Contains("CharacterName=\"Hopper\" Button=\"In Use\"", s[8]);
        // An ad character counts ads watched; one Submit watches one ad and moves the count from
        // 0/3 to 1/3 without unlocking it yet.
        Assert.Contains("AdsWatched=\"0/3\"", s[9]);
        Assert.Contains("AdsWatched=\"1/3\"", s[10]);
        Assert.Contains("Button=\"$1.99\"", s[11]);
        Assert.Contains("Message=\"The store is not available right now.\"", s[12]);
        Assert.Contains("Message=\"This character is locked.\"", s[14]);
        Assert.Contains("CharacterName=\"Frost\" Button=\"Visit Link\"", s[15]);
        // The link character opens its link, seen in the record, and becomes the character in use
        // in the same step.
        Assert.Contains("record: link opened: https://www.example.com/android", s[16]);
        Assert.Contains("CharacterName=\"Frost\" Button=\"In Use\"", s[16]);
    }

    [Fact]
    public void CoinPacksByAdCoolDownAndInAppNeedsTheStore()
    {
        // After the four ToLobby commands, s[5] is the coin shop and s[6] the first ad pack. s[7]
        // follows a two-second wait, s[8] a second ad request and s[9] an in-app pack.
        string[] s = Play(ExampleRun.ToLobby + "click UI_Main.OnClickButton_Currency\nclick UI_Currency.OnClickButton_Purchased 1\n"
            + "wait 2\nclick UI_Currency.OnClickButton_Purchased 1\nclick UI_Currency.OnClickButton_Purchased 3\n");
        Assert.Contains("Pack1Coins=\"50\" Pack1AdTimer=\"Watch Ad\"", s[5]);
        Assert.Contains("Pack3Coins=\"1,000\" Pack3Price=\"$0.99\" Pack4Coins=\"5,000\" Pack4Price=\"$3.99\"", s[5]);
        Assert.Contains("coins: 50 ", s[6]);
        // Taking the ad pack starts a ten-minute cooldown on that pack.
        Assert.Contains("Pack1AdTimer=\"10:00\"", s[6]);
        Assert.Contains("Pack1AdTimer=\"9:57\"", s[7]);
        // The second ad request falls inside the cooldown and adds no coins.
        Assert.Contains("coins: 50 ", s[8]);
        Assert.Contains("Message=\"The store is not available right now.\"", s[9]);
    }

    [Fact]
    public void QuestRewardComesAfterItsAnimationAndSkipTakesAnAd()
    {
        // One progress point completes the first quest ("Play 1 game(s)"), so it can be claimed at
        // once.
        string dir = ExampleRun.Seed(data => data.questInfo.CurrentQuest().AddValue(1));
        string[] s = ExampleRun.Run("wait 6\nclick UI_Main.OnClickButton_Quest\nclick UI_Quest.OnClickButton_CompleteQuest\n"
            + "wait 2\nclick UI_Quest.OnClickButton_Skip\n", dir);
        Assert.Contains("Description=\"Play 1 game(s)\" Progress=\"1 / 1\" Skip=\"Skip\" RewardCoins=\"100\"", s[2]);
        // Right after the claim only the reward animation shows; the coins are added later, when
        // the wait lets it finish, as s[4] shows.
        Assert.Contains("RewardWindow:quest_reward_window", s[3]);
        Assert.Contains("coins: 0 ", s[3]);
        Assert.Contains("coins: 100 ", s[4]);
        Assert.DoesNotContain("RewardWindow", s[4]);
        Assert.Contains("Description=\"Score 10 points in one game\" Progress=\"0 / 10\"", s[4]);
        // Skip plays a video ad and replaces the current quest with the next one, without paying
        // its reward.
        Assert.Contains("record: ad: video shown", s[5]);
        Assert.Contains("Description=\"Collect 3 coins in one game\"", s[5]);
    }

    [Fact]
    public void SettingsTogglesAreKeptAndTheirWindowsOpen()
    {
        string dir = ExampleRun.NewDataDir();
        // Screens: s[5] config, s[6] BGM toggled, s[7] restore, s[8] community, s[9] terms, s[10]
        // gacha odds, s[11] odds closed, s[12] credits, s[13] after three seconds.
        string[] s = ExampleRun.Run(ExampleRun.ToLobby + "click UI_Main.OnClickButton_Config\nclick UI_Config.OnClickButton_BGM\n"
            + "click UI_Config.OnClickButton_RestoreInapp\nclick UI_Config.OnClickButton_Community\nclick UI_Config.OnClickButton_Terms\n"
            + "click UI_Config.OnClickButton_GachaOdds\nclick UI_ChestOdds.OnClickButton_Close\n"
            + "click UI_Config.OnClickButton_Credits\nwait 3\nquit\n", dir);
        Assert.Contains("BGM:BGM_ON SFX:SFX_ON", s[5]);
        // With BGM on, the lobby music is playing; after the toggle nothing plays.
        Assert.Contains("sounds: BGM_3\n", s[5]);
        Assert.Contains("BGM:BGM_OFF SFX:SFX_ON", s[6]);
        Assert.Contains("sounds: -\n", s[6]);
        Assert.Contains("Message=\"Purchases are restored automatically on this device.\"", s[7]);
        Assert.Contains("record: link opened: https://www.facebook.com/examplegamepage/", s[8]);
        Assert.Contains("record: link opened: http://studio.example/privacy-policy/", s[9]);
        Assert.Contains("Odds=\"Boost: 50% Coins: 45% Character: 5%\"", s[10]);
        Assert.Contains("window UI_Config:", s[11]);
        // Credits do not scroll at once; the scroll shows only after time passes (s[13]).
        Assert.DoesNotContain("scrolled", s[12]);
        Assert.Contains("window UI_Credit: Title=\"Credits\"", s[12]);
        Assert.Contains("ScrollView scrolled:", s[13]);

        // A new process on the same folder still has BGM off and silent, so the toggle was saved.
        s = ExampleRun.Run("wait 6\nclick UI_Main.OnClickButton_Config\n", dir);
        Assert.Contains("BGM:BGM_OFF SFX:SFX_ON", s[2]);
        Assert.Contains("sounds: -\n", s[2]);
    }

    [Fact]
    public void RemoveAdsNeedsTheStoreAndOnceBoughtOnlySaysSo()
    {
        string[] s = Play(ExampleRun.ToLobby + "click UI_Main.OnClickButton_NoAds\nclick UI_RemoveAds.OnClickButton_Purchase\n");
        Assert.Contains("window UI_RemoveAds: Title=\"Remove Ads\" Content=\"Remove all banner and full-screen ads.\" Price=\"$2.99\"", s[5]);
        Assert.Contains("Message=\"The store is not available right now.\"", s[6]);

        // PurchasedNoADS is stored in the seeded save. The button then shows only a message and
        // never opens the purchase window.
        string dir = ExampleRun.Seed(data => data.commonInfo.PurchasedNoADS());
        s = ExampleRun.Run("wait 6\nclick UI_Main.OnClickButton_NoAds\n", dir);
        Assert.Contains("Message=\"Ads have already been removed.\"", s[2]);
        Assert.DoesNotContain("UI_RemoveAds", s[2]);
    }

    [Fact]
    public void LeaderboardWhenSignedInElseTheWarning()
    {
        string[] s = Play(ExampleRun.ToLobby + "click UI_Main.OnClickButton_LeaderBoard\n");
        // Sign-in is attempted at start-up and is already recorded by the end of the title wait.
        Assert.Contains("record: sign-in: succeeded", s[1]);
        Assert.Contains("record: leaderboard shown", s[5]);

        // --signin-fails makes sign-in fail. No screen of the whole run may show the leaderboard;
        // the warning appears instead.
        s = Play(ExampleRun.ToLobby + "click UI_Main.OnClickButton_LeaderBoard\n", "--signin-fails");
        Assert.DoesNotContain("leaderboard shown", string.Concat(s));
        Assert.Contains("Message=\"Sign-in failed. Please try again to see the leaderboard.\"", s[5]);
    }

    [Fact]
    public void BackClosesTheTopWindowThenAsksToQuit()
    {
        // Screens: s[5] shop, s[6] back to lobby, s[7] quit question, s[8] closed, s[9] question
        // again, s[10] quit. The closing show command follows.
        string[] s = Play(ExampleRun.ToLobby + "click UI_Main.OnClickButton_Shop\nkey escape\nkey escape\n"
            + "click UI_GameQuit.OnClickButton_Close\nkey escape\nclick UI_GameQuit.OnClickButton_Quit\nshow\n");
        Assert.Contains("window UI_Shop:", s[5]);
        Assert.Contains("window UI_Main:", s[6]);
        Assert.Contains("window UI_GameQuit: Question=\"Do you want to quit the game?\"", s[7]);
        // The quit question takes the place of the lobby window on screen rather than showing
        // beside it.
        Assert.DoesNotContain("window UI_Main:", s[7]);
        Assert.Contains("window UI_Main:", s[8]);
        Assert.Contains("window UI_GameQuit:", s[9]);
        Assert.Contains("record: application quit", s[10]);
        // Eleven screens are the start plus ten commands. The show after the quit produced none,
        // so the program ended at the quit.
        Assert.Equal(11, s.Length);
    }
}
