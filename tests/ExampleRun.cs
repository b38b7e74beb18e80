/*
 * Runs the example as a player would: the built program (Example.dll, copied beside the tests)
 * as a child process with its own --data folder and the commands piped to its standard input.
 * A child process starts with none of the game's static state that the tests leave behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

public static class ExampleRun
{
    // The device id of the stand-in, which the example keeps: the save is encrypted with it.
    public const string ExampleDevice = "standin-device-0001";

    // The commands that take a new player through the title and the intro to the lobby.
    public const string ToLobby = "wait 6\nkey escape\nkey escape\nkey escape\n";

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "example-run-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // The built program with its --data folder and options, its standard streams redirected.
    public static ProcessStartInfo StartInfo(string dataDir, params string[] options)
    {
        ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(dataDir);
        foreach (string option in options)
        {
            start.ArgumentList.Add(option);
        }
        return start;
    }

    // The screens printed: [0] at the start, [i] after the i-th command.
    public static string[] Run(string commands, string dataDir, params string[] options)
    {
        ProcessStartInfo start = StartInfo(dataDir, options);
        using (Process process = Process.Start(start))
        {
            Task<string> errors = process.StandardError.ReadToEndAsync();
            Task<string> output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(commands);
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
            {
                process.Kill();
                throw new TimeoutException("the example did not end: " + commands);
            }
            errors.Wait();
            return output.Result.Split("\n> ");
        }
    }

    // A save made through the game's own code (tables loaded as at boot), for a player who has
    // seen the intro; change adds what the test needs. Returns the --data folder that holds it.
    public static string Seed(Action<UserData> change)
    {
        GameFixture.LoadTables();
        SystemInfo.deviceUniqueIdentifier = ExampleDevice;
        string dir = NewDataDir();
        PlayerPrefs.FilePath = Path.Combine(dir, "PlayerPrefs.json");
        DataManager.GetUserData();
        DataManager.GetData.commonInfo.CloseIntro();
        change(DataManager.GetData);
        DataManager.SetUserData();
        PlayerPrefs.Save();
        GameFixture.ResetEngine();
        return dir;
    }
}
