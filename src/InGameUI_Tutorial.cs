/*
 * Two-step tutorial overlay. It shows the centre-tap hint first and reveals the right-tap hint
 * only after an OnGroundedCharacter event arrives. Each hint's click hides that hint and sends a
 * Touched event for the matching position.
 */
using UnityEngine;

public class InGameUI_Tutorial : GameEventHandler {
    public GameObject step1Obj;
    public GameObject step2Obj;

    public UILabel label1;
    public UILabel label2;

    private void Awake()
    {
        // Registering in Awake and unregistering in OnDestroy keeps the grounded listener active
        // for the whole life of the object.
        RegisterGameEvent(GameEventType.OnGroundedCharacter);
        step1Obj.SetActive(true);
        step2Obj.SetActive(false);
        label1.text = MonoSingleton<TableManager>.Instance.GetCaption("tutorial_0001");
        label2.text = MonoSingleton<TableManager>.Instance.GetCaption("tutorial_0001");
    }

    public override void OnDestroy() {
        UnregisterGameEvent();
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge)
    {
        // Events only show step two; step one is hidden only by the centre click.
        if (ge.event_type == GameEventType.OnGroundedCharacter) step2Obj.SetActive(true);
    }

    public void OnClick_Center()
    {
        step1Obj.SetActive(false);
        NJUtil.SendGameEvent(GameEventType.Touched, null, TouchPosition.Center, 0);
    }

    public void OnClick_Right()
    {
        step2Obj.SetActive(false);
        // The right tap carries CommonInfo.RIGHT_POSITION, while the centre tap passes 0.
        NJUtil.SendGameEvent(GameEventType.Touched, null, TouchPosition.Right, CommonInfo.RIGHT_POSITION);
    }
}
