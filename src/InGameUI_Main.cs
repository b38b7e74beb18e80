/*
 * Shows the in-game score, high score, coin and active boost badge, then keeps the score and coin
 * labels current from Update_InGame_Score and Update_Coin events. ChangeState events record
 * whether play is running, and an application pause sends the pause event only then. The boost
 * percentages are read once in Awake from table constants. Each falls back to 0.5 when its
 * constant is absent or not typed as a float.
 */
using UnityEngine;

public class InGameUI_Main : GameEventHandler 
{
	public UILabel scoreLabel; //현재 점수
	public UILabel highScore; //하이스코어 점수
	public UILabel coinLabel; //코인

    public UILabel coinItemLabel; //코인 아이템 사용
    public UILabel scoreItemLabel; //점수 아이템 사용

    public GameObject enableCoinItem;
    public GameObject enableScoreItem;

	//점수아이템 효과 변수
    float scoreAddPercent = 0;
    //코인아이템 효과 변수
    float coinAddPercent = 0;

    bool isPlaying = false;

	#region Main Methods
	// Use this for initialization
	private void Awake()
    {
        TableManager.Instance.GetConstraints("trophy_percent", ref scoreAddPercent, 0.5f);
        TableManager.Instance.GetConstraints("wallet_percent", ref coinAddPercent, 0.5f);

        NJUtil.Resize3vs4(transform);
    }

	private void OnEnable()
	{
		RegisterGameEvent(GameEventType.Update_InGame_Score);
        RegisterGameEvent(GameEventType.Update_Coin);
        RegisterGameEvent(GameEventType.ChangeState);
        SetUI();
	}

	private void OnDisable()
	{
		UnregisterGameEvent();
	}

    void OnApplicationPause(bool pause)
	{
		// A pause outside InPlay_Idle or InPlay_Jumping, such as during Ready or GameOver, is
		// ignored.
		if (isPlaying && pause)
		{
			OnClickButton_Pause();
		}
		else
		{

		}
    }

    public override void OnDestroy()
	{
		UnregisterGameEvent();
		base.OnDestroy();
	}
	#endregion	

	#region Event Methods
	public override void HandleGameEvent(GameEvent ge)
	{
		switch (ge.event_type)
		{
			case GameEventType.ChangeState:
				{
					GameStateInfo info = ge.ReadClass() as GameStateInfo;
					if (info != null)
                    {
						isPlaying = info.currentState == GameState.InPlay_Idle || info.currentState == GameState.InPlay_Jumping;
                    }
				}
				break;
            case GameEventType.Update_InGame_Score:
				{
					int currentScore = ge.ReadInt();
					// The "n0" format adds group separators and no decimals, so 12345 shows as
					// 12,345 in a culture that uses commas.
					NJUtil.SetText(ref scoreLabel, currentScore.ToString("n0"));
				}
				break;
            case GameEventType.Update_Coin:
				{
					int coin = ge.ReadInt();
					NJUtil.SetText(ref coinLabel, coin.ToString("n0"));
				}
				break;
			default:
				break;
		}
	}
	#endregion

	#region UI Methods
	private void SetUI()
	{
		NJUtil.SetText(ref scoreLabel, DataManager.GetData.commonInfo.GetLastScore().ToString("n0"));
		highScore.text = DataManager.GetData.commonInfo.GetHighScore().ToString("n0"); 
		NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));

		//아이템 버프 표기
        enableCoinItem.SetActive(false);
        enableScoreItem.SetActive(false);
        // Only one badge can show: item 3 selects the score badge and 4 the coin badge, and any
        // other value leaves both hidden.
        if (DataManager.GetData.commonInfo.GetUsedBoostItem() == 3)
        {
            // 0.5 becomes 50 and formats as "50", giving "+50%"; 0.125 gives "12.5", and the
            // "#,#.#" pattern drops a zero decimal.
            var percent = (scoreAddPercent*100).ToString("#,#.#");
            scoreItemLabel.text = string.Format("+{0}%",percent);
            enableScoreItem.SetActive(true);
        }
        else if (DataManager.GetData.commonInfo.GetUsedBoostItem() == 4)
        {
            var percent = (coinAddPercent * 100).ToString("#,#.#");
            coinItemLabel.text = string.Format("+{0}%", percent);
            enableCoinItem.SetActive(true);
        }
    }
	#endregion

	public void OnClickButton_Pause()
	{
		NJUtil.SendGameEvent(GameEventType.InGame_Pause, null, true);
	}
}
