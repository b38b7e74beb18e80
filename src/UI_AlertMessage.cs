/*
 * Listens for ShowAlertMessage events and shows each event's string in a label while replaying the
 * notice animation.
 */
using UnityEngine;

public class UI_AlertMessage : GameEventHandler {

    public UILabel mLabel;
    public Animation mAnim;

    private void Awake() {
        RegisterGameEvent(GameEventType.ShowAlertMessage);
    }

    public override void OnDestroy() {
        UnregisterGameEvent();
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge) {
        if (ge.event_type == GameEventType.ShowAlertMessage)
        {
            // Stopping first makes a new message restart the animation even if the previous one is
            // still playing.
            mAnim.Stop();

            string desc = ge.ReadString();
            ShowMessage(desc);
        }
    }

    private void ShowMessage(string desc) {
        mLabel.text = desc;
        mAnim.Play("Notice_Item");
    }



}
