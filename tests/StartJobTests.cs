/*
 * The start's jobs, walked through the example as a player would.
 * s[i] is the screen after the i-th command. The sound manager's stop is checked in-process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class StartJobTests
{
    /// <summary>
    /// s[0] is the first screen. After the first wait the Main scene shows UI_Title with store and
    /// notifications started, and after the second UI_Intro has replaced it. No screen may show an
    /// error.
    /// </summary>
    [Fact]
    public void BootShowsTheTitleThenTheIntroWithTheManagersStarted()
    {
        string[] s = ExampleRun.Run("wait 3\nwait 3\n", ExampleRun.NewDataDir());
        Assert.Contains("scene: Title", s[0]);
        Assert.Contains("scene: Main", s[1]);
        Assert.Contains("window UI_Title", s[1]);
        Assert.Contains("record: store: purchasing unavailable", s[1]);
        Assert.Contains("record: notifications: initialized", s[1]);
        Assert.DoesNotContain("window UI_Title", s[2]);
        Assert.Contains("window UI_Intro", s[2]);
        Assert.DoesNotContain("error:", string.Concat(s));
    }

    [Fact]
    public void BootFromTheAssetServerAndStayOnTheTitleWithoutIt()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the test output directory to the folder holding stubs/asset_server.py.
        while (!File.Exists(Path.Combine(root, "stubs", "asset_server.py"))) { root = Path.GetDirectoryName(root); }
        using (Process server = Process.Start("python3", Path.Combine(root, "stubs", "asset_server.py") + " --port 8000")) {
            // Gives the stub server time to listen on port 8000 before the game asks it for files.
            System.Threading.Thread.Sleep(1500);
            string[] up = ExampleRun.Run("wait 6\n", ExampleRun.NewDataDir(), "--assetbundle");
            // The server is stopped before the next run, which must fail on AssetFileList.json and
            // stay on Title. Stopping it also frees port 8000 for the listener below.
            server.Kill();
            server.WaitForExit();
            Assert.Contains("/1.0.0/android/datatables.bundle ok", up[1]);
            Assert.Contains("window UI_Intro", up[1]);
        }
        string[] down = ExampleRun.Run("wait 6\n", ExampleRun.NewDataDir(), "--assetbundle");
        Assert.Contains("AssetFileList.json failed", down[1]);
        Assert.Contains("scene: Title", down[1]);

        // A server that answers the file list with "not found", then one that drops the bundle's connection.
        Func<string, string, string> answer = (status, body) =>
            "HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body;
        // Connection i gets answers[i]: a 404 for the file list, then a list naming
        // datatables.bundle, then an empty reply for every later one, which only closes the
        // connection. Content-Length counts characters, which equals bytes for this ASCII text.
        string[] answers = { answer("404 Not Found", "<html>Not Found</html>"),
            answer("200 OK", "{\"datatable\": [{\"version\": 1, \"assetname\": \"datatables\", \"uri\": \"datatables.bundle\"}]}"), "" };
        TcpListener listener = new TcpListener(IPAddress.Any, 8000);
        listener.Start();
        Task.Run(() => {
            for (int i = 0; ; i++) {            // (the client tries a dropped request again: dropped too)
                using (TcpClient client = listener.AcceptTcpClient()) {
                    // One read takes the request; the reply does not depend on it.
                    client.GetStream().Read(new byte[4096]);
                    client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes(answers[Math.Min(i, 2)]));
                }
            }
        });
        try {
            // The first run hits the 404 on the file list. The second gets the list and then loses
            // the bundle's connection. Both must stay on Title without an error.
            foreach (string failed in new[] { "AssetFileList.json failed", "datatables.bundle failed" }) {
                string[] s = ExampleRun.Run("wait 6\n", ExampleRun.NewDataDir(), "--assetbundle");
                Assert.Contains(failed, s[1]);
                Assert.Contains("scene: Title", s[1]);
                Assert.DoesNotContain("error:", s[1]);
            }
        } finally {
            // Stopping the listener makes the pending AcceptTcpClient throw, which ends the
            // background loop.
            listener.Stop();
        }
    }

    [Fact]
    public void PauseSavesAndTheNextStartHasTheSameData()
    {
        string dir = ExampleRun.NewDataDir();
        // Buys in the currency window, leaves it and pauses. The saved PlayerPrefs.json must not
        // show coin as plain text, and a new start on the same directory shows 50 coins and no
        // intro.
        ExampleRun.Run(ExampleRun.ToLobby + "click UI_Main.OnClickButton_Currency\nclick UI_Currency.OnClickButton_Purchased 1\nkey escape\npause\n", dir);
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));
        Assert.DoesNotContain("coin", prefs);
        string[] s = ExampleRun.Run("wait 6\n", dir);
        Assert.Contains("window UI_Main: HighScoreTitle=\"Best\" HighScore=\"0\" Coins=\"50\"", s[1]);
        Assert.DoesNotContain("UI_Intro", s[1]);
    }

    [Fact]
    public void TheReminderIsScheduledInTheBackgroundAndCancelledOnReturn()
    {
        string[] s = ExampleRun.Run(ExampleRun.ToLobby + "pause\nresume\n", ExampleRun.NewDataDir());
        // ToLobby fills s[1] to s[4], so s[5] is the screen after pause and s[6] the one after
        // resume.
        Assert.Contains("record: notification scheduled: Come back and jump higher! in 12h", s[5]);
        Assert.Contains("record: notifications: all cancelled\nrecord: notification badge: 0", s[6]);
    }

    [Fact]
    public void LobbyMusicStopsWithItsToggleAndStaysOff()
    {
        string dir = ExampleRun.NewDataDir();
        string[] s = ExampleRun.Run(ExampleRun.ToLobby + "click UI_Main.OnClickButton_Config\nclick UI_Config.OnClickButton_BGM\nquit\n", dir);
        // s[4] is the lobby with BGM_3 playing, and s[6], after the BGM toggle, plays nothing.
        // After quitting, the next start on the same directory still plays no BGM_3.
        Assert.Contains("sounds: BGM_3", s[4]);
        Assert.Contains("sounds: -", s[6]);
        s = ExampleRun.Run("wait 6\n", dir);
        Assert.DoesNotContain("BGM_3", s[1]);
    }

    [Fact]
    public void AStopSilencesEverySourceOfThatSound()
    {
        GameFixture.LoadTables();
        NJUtil.SendGameEvent(GameEventType.PlaySound, "SFX_30");
        NJUtil.SendGameEvent(GameEventType.PlaySound, "SFX_30");
        AudioSource[] sources = AudioManager.Instance.GetComponents<AudioSource>();
        // Two plays of one sound use two AudioSources on the AudioManager, and a single stop must
        // silence both.
        Assert.Equal(2, sources.Count(a => a.isPlaying));
        NJUtil.SendGameEvent(GameEventType.StopSound, "SFX_30");
        Assert.DoesNotContain(sources, a => a.isPlaying);
    }
}
