/*
 * The play jobs, each walked through the example as a player would: the built
 * program as a child process (ExampleRun), with --seed for a replayable layout. Runs that must
 * look at the footholds before each tap use PlayRun, which sends one command and reads its screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The play tests start the example with --seed 1, so the footholds come out the same on every run.
/// Fixed command sequences such as a tap to the left into empty space then land or fall as the
/// assertions expect.
/// </summary>
public class PlayJobTests
{
    // A returning player: intro seen, tutorial done; change adds what the test needs.
    private static string Returning(Action<UserData> change = null)
    {
        return ExampleRun.Seed(data =>
        {
            // Clearing the tutorial flag keeps the tutorial window from opening and taking the
            // first taps.
            data.commonInfo.isTutorial = false;
            change?.Invoke(data);
        });
    }

    /// <summary>
    /// Three commands: reach the lobby, press Start, wait out the ready phase. The first in-play
    /// screen is therefore s[3].
    /// </summary>
    private const string Start = "wait 6\nclick UI_Main.OnClickButton_Start\nwait 2\n";

    [Fact]
    public void StartConsumesTheBoostAndTheTutorialComesOnce()
    {
        // One boost 3 is seeded; centring and starting with it consumes it (s[3] shows 0 left) and
        // adds its +20% score bonus.
        string dir = ExampleRun.Seed(data => data.commonInfo.UpdateItem(3, 1));
        // Screens: s[4] tutorial step 1, s[5] tap centre, s[6] landed on #1 with step 2 shown,
        // s[7] tap right, s[8] landed on #2 with the tutorial gone.
        string[] s = ExampleRun.Run("wait 6\ncenter UI_Main 3\nclick UI_Main.OnClickButton_Start\nwait 2\n"
            + "click InGameUI_Tutorial.OnClick_Center\nwait 1\nclick InGameUI_Tutorial.OnClick_Right\nwait 1\nquit\n", dir, "--seed", "1");
        Assert.Contains("state: Ready ", s[3]);
        Assert.Contains("boost: 0\n", s[3]);
        Assert.Contains("ScoreBoostValue=\"+20%\"", s[3]);
        Assert.Contains("state: InPlay_Idle ", s[4]);
        Assert.Contains("sounds: BGM_1", s[4]);
        Assert.Contains("window InGameUI_Tutorial: Step1Text=\"Tap to jump!\" | sprites: Step1:tutorial_touch_center\n", s[4]);
        Assert.Contains("character: (0, -300) on #1 center plate_wood1", s[6]);
        Assert.Contains("Step2:tutorial_touch_right", s[6]);
        Assert.Contains("on #2 right plate_wood1", s[8]);
        Assert.DoesNotContain("InGameUI_Tutorial", s[8]);

        // The same folder is reused: the finished tutorial is in the save, so this run goes
        // straight to idle play without it.
        s = ExampleRun.Run(Start, dir);
        Assert.Contains("state: InPlay_Idle ", s[3]);
        Assert.DoesNotContain("InGameUI_Tutorial", s[3]);
    }

    [Fact]
    public void TapsJumpTheCameraClimbsAndStagesAdvance()
    {
        // Disposing the run closes the program's input and waits for it to exit.
        using (PlayRun p = new PlayRun(Returning(), "--seed", "1"))
        {
            p.Do(Start);
            Assert.Contains("in reach: #1 center plate_wood1 at (0, -300)", p.Screen);
            p.Do("tap center\nwait 1");
            Assert.Contains("character: (0, -300) on #1 center plate_wood1", p.Screen);
            Assert.Contains("score: 1 ", p.Screen);
            p.Do("tap left\nwait 1.5");                     // nothing on the left: a fall
            Assert.Contains("window InGameUI_ViewAds:", p.Screen);
            // Watching the ad revives the character, so play carries on toward stage 2.
            p.Do("click InGameUI_ViewAds.OnClickButton_Ads\nwait 0.5");

            p.Play(s => s.Contains("stage: 2 ") && s.Contains("state: InPlay_Idle"));
            Assert.Contains("window InGameUI_NextRound: | sprites: Banner:next_round", p.Screen);
            int score = p.Score;
            // Taps toward the nearest wood foothold; the wait lets the jump land before the score
            // is read.
            p.Play(null, "plate_wood");
            p.Do("wait 0.8");
            Assert.Equal(score + 2, p.Score);
            p.Play(s => s.Contains("background: bg_stage2_a"));
            p.Play(s => Regex.IsMatch(s, "on #3[0-9] "));   // footholds 0-29 left below and came back on top
            p.Play(s => s.Contains("stage: 6 "));
            Assert.Contains("sounds: BGM_2", p.Screen);
            p.Play(s => s.Contains("background: bg_stage8_a"));   // the last stage's picture shows too

            p.WaitFor("state: GameOver ");                  // the camera climbs past the character (revived once)
        }
    }

    [Fact]
    public void PickupsAndSpecialFootholds()
    {
        // Seeds one jetpack (item 1) and one magnet (item 5). The jetpack is armed by centring it;
        // the magnet is found later during play.
        using (PlayRun p = new PlayRun(Returning(d => { d.commonInfo.UpdateItem(1, 1); d.commonInfo.UpdateItem(5, 1); }), "--seed", "1"))
        {
            p.Do("wait 6\ncenter UI_Main 1\nclick UI_Main.OnClickButton_Start\nwait 1.5");
            Assert.Contains("[jetpack]", p.Screen);
            p.Do("wait 3");
            // The jetpack carries the character up to foothold 15 without any tap.
            Assert.Contains("on #15 ", p.Screen);

            int coins = p.Coins;
            // Goes on until a foothold with a coin is in reach and jumps to it; landing there adds
            // one coin.
            p.Play(null, "+coin");
            p.Do("wait 0.8");
            Assert.Equal(coins + 1, p.Coins);
            p.Play(null, "+magnet");
            p.Do("wait 0.8");
            // One more jump after picking up the magnet, to a foothold that is no hazard, and the
            // screen shows the magnet working.
            p.Do("tap " + p.SafeSide() + "\nwait 0.2");
            Assert.Contains("[magnet]", p.Screen);
            Assert.Contains("coins flying home", p.Screen);

            // n is the sticky foothold's number. Each of the next two taps leaves the character on
            // it, and the third tap gets off.
            int n = p.Play(null, "plate_sticky");
            p.Do("wait 0.8");
            string side = p.SafeSide();
            for (int i = 0; i < 2; i++)
            {
                p.Do("tap " + side + "\nwait 0.5");
                Assert.Contains("on #" + n + " ", p.Screen);
            }
            p.Do("tap " + side + "\nwait 0.8");
            Assert.DoesNotContain("on #" + n + " ", p.Screen);

            n = p.Play(null, "plate_spring");
            p.Do("wait 1");
            p.WaitFor("state: InPlay_Idle");
            // A spring foothold throws the character exactly five footholds further.
            Assert.Equal(n + 5, p.Landed);
            n = p.Play(null, "plate_trampoline");
            p.Do("wait 1");
            p.WaitFor("state: InPlay_Idle");
            // A trampoline throws at least ten further, and more if it lands on another
            // trampoline.
            Assert.True(p.Landed >= n + 10);                // (on to another trampoline 10 further)
        }

        // A separate run arms only the magnet at the start; it shows from the first screen of play
        // instead of being picked up.
        string[] s = ExampleRun.Run("wait 6\ncenter UI_Main 5\nclick UI_Main.OnClickButton_Start\nwait 1.5\n",
            Returning(d => d.commonInfo.UpdateItem(5, 1)), "--seed", "1");
        Assert.Contains("[magnet]", s[4]);
    }

    [Fact]
    public void HazardsEndInAFall()
    {
        using (PlayRun p = new PlayRun(Returning(), "--seed", "1"))
        {
            p.Do(Start);
            p.Play(null, "plate_brokenwood");
            p.Do("wait 0.6");
            // Only the character line is checked, since the broken foothold's name also appears in
            // the in-reach lines.
            Assert.Contains("plate_brokenwood", p.Screen.Split('\n').First(l => l.StartsWith("character:")));
            p.Do("wait 1.5");                                // wood_broken_time is 1 s
            Assert.Contains("window InGameUI_ViewAds:", p.Screen);
            p.Do("click InGameUI_ViewAds.OnClickButton_Ads\nwait 0.5");

            // This is the second fall of the run, after the one ad revive. As in
            // ReviveByBoostByCoinsOrNot, no second revive is offered and the run ends in GameOver.
            p.Play(null, "plate_sign");
            p.Do("wait 2.5");                                // the sign flips within sign_reverse_time
            Assert.Contains("state: GameOver ", p.Screen);

            // The four-second wait covers the death scene and the result. Playing again starts a
            // fresh run, in which a revive is offered once more.
            p.Do("wait 4\nclick UI_GameOver.OnClickButton_Play\nwait 2");
            p.Play(null, "plate_thorn");
            p.Do("wait 0.8");
            Assert.Contains("SFX_28", p.Screen);             // hit at once
            p.Do("wait 1.5");
            Assert.Contains("window InGameUI_ViewAds:", p.Screen);
            p.Do("click InGameUI_ViewAds.OnClickButton_Ads\nwait 0.5");

            p.Play(null, "plate_fire");
            p.Do("wait 2.5");                                // burns once lit (fire_reverse_time 1 s)
            Assert.Contains("state: GameOver ", p.Screen);
        }
    }

    [Fact]
    public void ReviveByBoostByCoinsOrNot()
    {
        // Seeds one boost 2 and 250 coins. Screens: s[8] after the first fall, s[10] the revive
        // offer after the second, s[11] the coin payment, s[13] after the third fall.
        string[] s = ExampleRun.Run("wait 6\ncenter UI_Main 2\nclick UI_Main.OnClickButton_Start\nwait 2\n"
            + "tap center\nwait 1\ntap left\nwait 1.5\n"                          // 5-8: the bonus life revives at once
            + "tap left\nwait 1.5\nclick InGameUI_ViewAds.OnClickButton_Coin\n"    // 9-11: pays 200 coins
            + "tap left\nwait 1.5\n",                                              // 12-13: no second revive
            Returning(d => { d.commonInfo.UpdateItem(2, 1); d.commonInfo.UpdateCoin(250); }), "--seed", "1");
        Assert.Contains("character: (240, -100) on #2 right plate_wood1", s[8]);
        Assert.Contains("SFX_31", s[8]);
        Assert.DoesNotContain("InGameUI_ViewAds", s[8]);
        // 251 coins: the seeded 250 plus a coin caught along the way. A coin revive costs 200,
        // leaving 51.
        Assert.Contains("window InGameUI_ViewAds: Coins=\"251\" Content=\"Continue?\" Countdown=\"10\" Free=\"Free\" Price=\"200\"", s[10]);
        Assert.Contains("coins: 51 ", s[11]);                                  // (a coin was caught on the way)
        Assert.Contains("character: (240, -100) on #2 right plate_wood1", s[11]);
        Assert.Contains("state: GameOver ", s[13]);

        // A run with no coins. s[8] is the refused coin revive. After eight more seconds the offer
        // is still counting down (s[9]); after three more it has run out and the game is over
        // (s[10]).
        s = ExampleRun.Run(Start + "tap center\nwait 1\ntap left\nwait 1.5\nclick InGameUI_ViewAds.OnClickButton_Coin\nwait 8\nwait 3\n",
            Returning(), "--seed", "1");
        Assert.Contains("Message=\"Not enough coins.\"", s[8]);
        Assert.Contains("window InGameUI_ViewAds:", s[9]);            // counting down from 10
        Assert.Contains("state: GameOver ", s[10]);
    }

    [Fact]
    public void GameOverShowsTheResult()
    {
        // Boost 3 adds a fifth of the score with integer division. A score of 7 becomes 7 + 7/5 =
        // 8, which the result and the record must show.
        using (PlayRun p = new PlayRun(Returning(d => d.commonInfo.UpdateItem(3, 1)), "--seed", "1"))
        {
            p.Do("wait 6\ncenter UI_Main 3\nclick UI_Main.OnClickButton_Start\nwait 2");
            p.Play(s => s.Contains("stage: 2 ") && s.Contains("state: InPlay_Idle"));
            // Play stopped making taps at stage 2, so the camera climbs past the idle character
            // until the revive offer appears.
            p.WaitFor("window InGameUI_ViewAds:");
            int score = p.Score;
            // Ending the game declines the revive and goes to the death scene and result.
            p.Do("click InGameUI_ViewAds.OnClickButton_EndGame");
            Assert.Contains("death scene: gameover_furnace", p.Screen);    // stage 2's
            // The score on the result starts at 0 and counts up. New Best shows because the seeded
            // save has no best score.
            Assert.Contains("ScoreTitle=\"New Best!\" Score=\"0\"", p.Screen);
            Assert.Contains("record: score: " + (score + score / 5) + " on aos.leaderboard_best_score", p.Screen);
            p.Do("wait 4");                                  // the scene (2.5 s), then the result's clip (1 s)
            Assert.Contains("Score=\"" + (score + score / 5) + "\"", p.Screen);  // counted up, trophy +20%
            Assert.Contains("record: ad: banner shown", p.Screen);
            Assert.DoesNotContain("death scene", p.Screen);

            p.Do("click UI_GameOver.OnClickButton_Shop");
            Assert.Contains("window UI_Currency:", p.Screen);
            p.Do("key escape");
            // Coming back from the shop shows the same result again without a new score record, so
            // the score is reported only once.
            Assert.DoesNotContain("record: score:", p.Screen);         // the result is shown again, not counted again
            p.Do("click UI_GameOver.OnClickButton_Play\nwait 2");
            Assert.Contains("state: InPlay_Idle ", p.Screen);
            p.Do("tap left\nwait 1.5\nwait 3");
            // The last two screens are joined because the crusher scene may show on either of
            // them.
            Assert.Contains("death scene: gameover_crusher", string.Join("\n", p.Screens.Skip(p.Screens.Count - 2)));
            Assert.Contains("record: ad: interstitial shown", p.Screen);  // every 2nd result
            p.Do("click UI_GameOver.OnClickButton_Close");
            Assert.Contains("state: Init ", p.Screen);
            // Closing the result returns to the lobby with the new best, the boosted score.
            Assert.Contains("window UI_Main: HighScoreTitle=\"Best\" HighScore=\"" + (score + score / 5) + "\"", p.Screen);
        }
    }

    [Fact]
    public void GachaForCoinsOrAnAd()
    {
        // One more game ending in a fall: five commands, so five more screens each time.
        string quick = "click UI_GameOver.OnClickButton_Play\nwait 2\ntap left\nwait 1.5\nwait 3\n";
        // Screens: s[6] first result, s[7] first gacha, s[8] wait, s[9] second gacha. The three
        // quick games fill s[10]–s[24], then the gacha and wait give s[25] and s[26].
        string[] s = ExampleRun.Run(Start + "tap left\nwait 1.5\nwait 3\n"                   // 4-6: first result
            + "click UI_GameOver.OnClickButton_Gacha\nwait 2\nclick UI_GameOver.OnClickButton_Gacha\n" // 7-9
            + quick + quick + quick + "click UI_GameOver.OnClickButton_Gacha\nwait 2\n",       // 25-26: the 4th result
            Returning(d => d.commonInfo.UpdateCoin(150)), "--seed", "1");
        Assert.Contains("ChestPrice=\"100\"", s[6]);
        // 150 seeded coins minus the chest's 100 leaves 50, too few for the second gacha (s[9]).
        Assert.Contains("coins: 50 ", s[7]);
        // The pattern accepts any one of three rewards: coins, a boost or a character face.
        Assert.Matches("ChestCoins:icon_coin|ChestBoostIcon:boost_|ChestFace1:", s[7]);
        Assert.Contains("Message=\"Not enough coins.\"", s[9]);
        // By the fourth result the chest is offered free for an ad.
        Assert.Contains("ChestAd=\"Free\"", s[24]);
        Assert.Contains("record: ad: video shown", s[25]);
        Assert.Matches("ChestCoins:icon_coin|ChestBoostIcon:boost_|ChestFace1:", s[26]);
    }

    [Fact]
    public void RateTheAppOnceAfterFivePlays()
    {
        string again = "click UI_GameOver.OnClickButton_Close\nclick UI_Main.OnClickButton_Start\nwait 2\ntap left\nwait 1.5\n";
        // The play counter is seeded at 5, so this game's fall brings the rate window (s[5])
        // before the death scene; the link follows at s[6]. The again string plays one more game,
        // whose last screen s[12] has no rate window.
        string[] s = ExampleRun.Run(Start + "tap left\nwait 1.5\nclick UI_RateAPP.OnClickButton_Link\nwait 4\n" + again,
            Returning(d => d.achievementInfo.achievementData[UserActionType.PLAY].value1 = 5), "--seed", "1");
        Assert.Contains("window UI_RateAPP: Title=\"Rate Us\"", s[5]);
        Assert.DoesNotContain("InGameUI_DeathScene", s[5]);
        Assert.Contains("record: link opened: https://play.google.com/store/apps/details?id=com.example.app", s[6]);
        Assert.Contains("death scene: gameover_crusher", s[6]);
        Assert.DoesNotContain("UI_RateAPP", s[12]);
        Assert.Contains("death scene: gameover_crusher", s[12]);
    }

    [Fact]
    public void PauseStopsTimeUntilBack()
    {
        // Screens: s[4] pause, s[5] two seconds later, s[6] Back, s[7] escape pauses again, s[8]
        // escape resumes, s[9] pause and s[10] resume, which are commands of their own, s[11]
        // Back, s[12] after a second.
        string[] s = ExampleRun.Run(Start + "click InGameUI_Main.OnClickButton_Pause\nwait 2\nclick InGameUI_Pause.OnClickButton_Back\n"
            + "key escape\nkey escape\npause\nresume\nclick InGameUI_Pause.OnClickButton_Back\nwait 1\n", Returning(), "--seed", "1");
        Assert.Contains("window InGameUI_Pause: Title=\"Pause\" Coins=\"0\" ScoreTitle=\"Score\" Score=\"0\" HighScoreTitle=\"Best\" HighScore=\"0\" "
            + "QuestDescription=\"Play 1 game(s)\" QuestProgress=\"0 / 1\" | sprites: RewardCoin:icon_coin BGM:BGM_ON SFX:SFX_ON", s[4]);
        Assert.Equal(Time(s[4]), Time(s[5]));                 // time stops
        Assert.Contains("window InGameUI_Main:", s[6]);
        Assert.Contains("window InGameUI_Pause:", s[7]);
        Assert.Contains("window InGameUI_Main:", s[8]);
        Assert.Contains("window InGameUI_Pause:", s[9]);
        // The resume command alone does not close the pause window; only Back in s[11] does.
        Assert.Contains("window InGameUI_Pause:", s[10]);
        Assert.Contains("window InGameUI_Main:", s[11]);
        Assert.NotEqual(Time(s[11]), Time(s[12]));
    }

    private static string Time(string screen)
    {
        // Returns the number from the play screen's "time: N s" line as text. Empty text comes
        // back if the line is missing, so two screens without it would compare equal.
        return Regex.Match(screen, @"time: ([0-9.]+) s").Groups[1].Value;
    }
}

// A run of the example played as it goes: each command's screen is read before the next is sent.
public sealed class PlayRun : IDisposable
{
    /// <summary>
    /// Footholds whose in-reach line names one of these are never picked by Play's default jumps or
    /// by SafeSide.
    /// </summary>
    private static readonly string[] Hazards = { "plate_thorn", "plate_fire", "plate_sign" };
    private readonly Process process;
    /// <summary>
    /// Every screen read so far, in order: [0] is the start screen and each later one answers a
    /// single command.
    /// </summary>
    public readonly List<string> Screens = new List<string>();

    public PlayRun(string dataDir, params string[] options)
    {
        ProcessStartInfo start = ExampleRun.StartInfo(dataDir, options);
        process = Process.Start(start);
        // Standard error is read and thrown away, so the child never stops on a full error pipe.
        process.ErrorDataReceived += (sender, e) => { };
        process.BeginErrorReadLine();
        // Reads the start screen, so Screen is defined before the first Do.
        Read();
    }

    public string Screen { get { return Screens[Screens.Count - 1]; } }
    public int Score { get { return int.Parse(Regex.Match(Screen, @"score: (\d+)").Groups[1].Value); } }
    public int Coins { get { return int.Parse(Regex.Match(Screen, @"coins: (\d+)").Groups[1].Value); } }
    /// <summary>
    /// The two \S+ match the coordinates, e.g. "(0," and "-300)" in "character: (0, -300) on #1
    /// center plate_wood1", giving 1.
    /// </summary>
    public int Landed { get { return int.Parse(Regex.Match(Screen, @"character: \S+ \S+ on #(\d+)").Groups[1].Value); } }
    public IEnumerable<string> InReach { get { return Screen.Split('\n').Where(l => l.StartsWith("in reach: ")); } }

    /// <summary>
    /// For "in reach: #1 center plate_wood1 at (0, -300)", word 3 is "center". Number turns word 2,
    /// "#1", into 1 and Height takes -300.
    /// </summary>
    public string Side(string reach) { return reach.Split(' ')[3]; }
    private static int Number(string reach) { return int.Parse(reach.Split(' ')[2].Substring(1)); }
    private static int Height(string reach) { return int.Parse(Regex.Match(reach, @", (-?\d+)\)").Groups[1].Value); }

    // Sends commands (one a line); Screen is the screen after the last.
    public string Do(string commands)
    {
        foreach (string command in commands.Split('\n').Where(c => c.Length > 0))
        {
            process.StandardInput.WriteLine(command);
            Read();
            // Any "error:" in a screen fails the test at the command that caused it.
            Assert.DoesNotContain("error:", Screen);
        }
        return Screen;
    }

    private void Read()
    {
        List<string> lines = new List<string>();
        string line;
        // A screen ends at the first blank line after at least one line, or at end of output.
        while ((line = process.StandardOutput.ReadLine()) != null && !(line.Length == 0 && lines.Count > 0))
        {
            lines.Add(line);
        }
        // The trailing newline is kept so that assertions such as "boost: 3\n" also match the last
        // line of a screen.
        Screens.Add(string.Join("\n", lines) + "\n");
    }

    // Waits until the screen shows text (at most a minute).
    public string WaitFor(string text)
    {
        // Sends up to sixty one-second waits, stopping as soon as the text appears; the assertion
        // then fails if it never did.
        for (int i = 0; i < 60 && !Screen.Contains(text); i++) { Do("wait 1"); }
        Assert.Contains(text, Screen);
        return Screen;
    }

    // The side of the lowest foothold in reach that is no hazard.
    public string SafeSide()
    {
        // Sorting by height ascending picks the lowest; First throws if every foothold in reach is
        // a hazard.
        return Side(InReach.Where(r => !Hazards.Any(r.Contains)).OrderBy(Height).First());
    }

    // Jumps to the lowest foothold in reach that is no hazard until done(screen), or until a
    // foothold showing target is in reach: then taps toward it and returns its number.
    public int Play(Func<string, bool> done, string target = null)
    {
        // At most 300 rounds, each a jump or a short wait, before giving up with the last screen.
        for (int i = 0; i < 300; i++)
        {
            // -1 says the condition was met, not a foothold reached.
            if (done != null && done(Screen)) { return -1; }
            // Leaves as soon as the game is neither ready nor in play, for example at a revive
            // offer or GameOver; the throw below then reports the screen.
            if (!Regex.IsMatch(Screen, "state: (Ready|InPlay)")) { break; }
            bool idle = Screen.Contains("state: InPlay_Idle");
            string pick = target == null ? null : InReach.Where(r => r.Contains(target)).OrderBy(Height).FirstOrDefault();
            // Taps are sent only when the character is idle, since a tap in mid-jump may not take.
            if (idle && pick != null)
            {
                Do("tap " + Side(pick));
                // The number lets the caller check where the character lands, as in the sticky and
                // spring checks.
                return Number(pick);
            }
            pick = InReach.Where(r => !Hazards.Any(r.Contains)).OrderBy(Height).FirstOrDefault();
            // With no safe foothold, or while a jump is in the air, it waits half a second and
            // looks again.
            Do(idle && pick != null ? "tap " + Side(pick) + "\nwait 0.8" : "wait 0.5");
        }
        throw new Exception("not reached; last screen:\n" + Screen);
    }

    public void Dispose()
    {
        process.StandardInput.Close();
        // Closing input ends the command stream. A program still running after 30 seconds is
        // killed so the test does not hang.
        if (!process.WaitForExit(30000)) { process.Kill(); }
        process.Dispose();
    }
}
