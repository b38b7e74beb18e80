/*
 * Turns game events into a single current game state and broadcasts each change as a ChangeState
 * event. The event carries a GameStateInfo holding the previous and new state. Awake subscribes
 * and creates that info object before any event can reach the handler, and Start then sets the
 * Init state.
 */
using UnityEngine;

public class StateManager : EventSingleton<StateManager>
{
    #region Member variable
    private GameStateInfo stateInfo = null;
	#endregion

	#region Main Methods
	// Use this for initialization
	private void Awake()
	{
        RegisterGameEvent(GameEventType.OnClickButton_GameStart);
        RegisterGameEvent(GameEventType.EndofZoomout);
        RegisterGameEvent(GameEventType.InRangedItemCheck_Complete);

        RegisterGameEvent(GameEventType.Dead_Character);
        RegisterGameEvent(GameEventType.JumpStart);


        RegisterGameEvent(GameEventType.DeathScene_End);
        RegisterGameEvent(GameEventType.Request_GameOver);


        stateInfo = new GameStateInfo();
    }

    private void Start()
    {
        Init();
    }

    public override void OnDestroy()
	{
		UnregisterGameEvent();
		base.OnDestroy();
	}
	#endregion	

	#region Method
	public override void HandleGameEvent(GameEvent ge)
	{
		switch (ge.event_type)
		{
			case GameEventType.OnClickButton_GameStart:
				DataManager.GetData.commonInfo.UsedItemIndex();
				SetState(GameState.Ready);
				break;
			case GameEventType.EndofZoomout:
				SetState(GameState.InPlay_Idle);
				break;


            // Landing returns to InPlay_Idle only while a jump is in progress; in any other state
            // this event changes nothing.
            case GameEventType.InRangedItemCheck_Complete:
                if (stateInfo.currentState == GameState.InPlay_Jumping)
                {
                    SetState(GameState.InPlay_Idle);
                }
                break;
            case GameEventType.JumpStart:
                SetState(GameState.InPlay_Jumping);
                break;
            case GameEventType.Dead_Character:
                DeadType deathType = ge.ReadEnum<DeadType>();
                // Only these two death types switch to InPlay_Jumping; every other death type
                // leaves the state as it is.
                if (deathType == DeadType.ThrowtheBrokenWood || deathType == DeadType.ThrowtheSign)
                {
                    SetState(GameState.InPlay_Jumping);
                }
                break;
            case GameEventType.Request_GameOver:
                SetState(GameState.GameOver);
				break;
			case GameEventType.DeathScene_End:
				SetState(GameState.Init);
				break;
			default:
			break;
		}
	}

    private void Init()
    {
        SetState(GameState.Init);
    }

    private void SetState(GameState state)
    {
        // stateInfo is reused rather than recreated. beforeState takes the old current state even
        // when the new one is equal, so a repeated SetState(InPlay_Jumping) reports Jumping to
        // Jumping.
        stateInfo.beforeState = stateInfo.currentState;
        stateInfo.currentState = state;
        NJUtil.SendGameEvent_Class<GameStateInfo>(GameEventType.ChangeState, stateInfo);
    }
	#endregion
}
