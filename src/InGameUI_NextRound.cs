/*
 * Next-round overlay whose sprite is stretched past the screen height, and which turns hits
 * reported by its two trigger children into game events.
 */
using UnityEngine;

public class InGameUI_NextRound : MonoBehaviour {

	public UISprite mSprite;

    public UILabel contentLabel;


    void Awake() {
        // Adds 180 to the screen height so the sprite reaches past both screen edges.
        mSprite.height = (int)NJUtil.GetScreenHeight() + 180;
    }

    void OnEnable() {
        int nextStage = DataManager.GetData.commonInfo.GetLastStage() + 1;
    }

    public void OnHit_DownPoint() {
        NJUtil.SendGameEvent(GameEventType.ChangeBackGround, null);
    }

    public void OnHit_UpPoint() {
        NJUtil.SendGameEvent(GameEventType.CloseNextRound, null);
    }
}
