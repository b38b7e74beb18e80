/*
 * Panel that fills three labels with table captions each time it is enabled, and asks to be closed
 * by sending a Close_UI event that names its own prefab.
 */
using UnityEngine;

public class UI_ChestOdds : UIMaster {

    public UILabel titleLabel;
    public UILabel headLabel;
    public UILabel contentLabel;


    public override void Awake() {
        base.Awake();

        // Resize3vs4 is applied after the base Awake has run.
        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        SetUI();
    }
    void OnDisable() {

    }

    private void SetUI() {
        titleLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0012");
        headLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0013");
        contentLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0014");
    }

    public void OnClickButton_Close() {
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_ChestOdds);
    }
}
