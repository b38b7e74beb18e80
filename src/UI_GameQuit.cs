/*
 * Shows a quit-confirmation panel whose text comes from the caption table on each enable; Quit
 * ends the application, and Close asks for this panel to be closed.
 */
using UnityEngine;

public class UI_GameQuit : UIMaster {

    public UILabel descLabel;

    public override void Awake() {
        base.Awake();
        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        descLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0017");
    }

    void OnDisable() {
        UnregisterGameEvent();
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge) {
        switch (ge.event_type) {
        }
    }

    public void OnClickButton_Quit() {
        // Application.Quit is ignored in the editor.
        Application.Quit();
    }

    public void OnClickButton_Close() {
        NJUtil.SendGameEvent(GameEventType.Close_UI, PrefabName.UI_GameQuit);
    }
}
