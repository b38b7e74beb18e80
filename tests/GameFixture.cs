/*
 * Shared set-up: a fresh engine for each test and the shipped tables loaded as the game boots.
 * Engine.Reset() marks its objects destroyed without sending OnDestroy, so event receivers
 * would stay in GameEventHandler's static lists; destroying every object first unregisters them.
 * The sign-in state outlives the reset too: signed out here.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameFixture
{
    public const string Device = "test-device-A";

    public static void ResetEngine()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.transform.parent == null).ToList())
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
        Engine.Reset();
        SystemInfo.deviceUniqueIdentifier = Device;
        Application.systemLanguage = SystemLanguage.English;
        Social.SignInFails = false;
    }

    // Boots as the Title scene does: GameManager.Start downloads (reads Resources/DataTables)
    // and its completion handler runs TableManager.Init.
    public static TableManager LoadTables()
    {
        ResetEngine();
        new GameObject("Camera").AddComponent<Camera>();
        Engine.ActiveScene = "Title";
        GameManager manager = GameManager.Instance;
        Engine.Step();
        Assert.True(manager.IsAssetBundleInit);
        Assert.Empty(Engine.Errors);
        return TableManager.Instance;
    }

    // Tables loaded and a fresh save (PlayerPrefs are empty after the reset).
    public static UserData NewGame()
    {
        LoadTables();
        DataManager.GetUserData();
        return DataManager.GetData;
    }
}

// A receiver whose handling the test supplies.
public class Probe : GameEventHandler
{
    public Action<GameEvent> onEvent;

    public static Probe Listen(GameEventType type, Action<GameEvent> onEvent)
    {
        Probe probe = new GameObject("Probe").AddComponent<Probe>();
        probe.onEvent = onEvent;
        probe.RegisterGameEvent(type);
        return probe;
    }

    public override void HandleGameEvent(GameEvent ge)
    {
        if (onEvent != null)
        {
            onEvent(ge);
        }
    }
}
