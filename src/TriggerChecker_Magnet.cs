/*
 * Detects the character touching a foothold's magnet and calls Item_Foothold.GetMagnet once.
 * Checking is enabled in Init and InPlay_Idle. Other states leave it as it is, and it is turned
 * off only by a death or by the pickup itself.
 */
using UnityEngine;

public class TriggerChecker_Magnet : GameEventHandler
{
	public Item_Foothold parentItem;

	private bool isCheck;

	void OnEnable()
	{
		RegisterGameEvent(GameEventType.ChangeState);
		RegisterGameEvent(GameEventType.Dead_Character);
	}

	void OnDisable()
	{
		UnregisterGameEvent();
	}
	public override void OnDestroy()
	{
		UnregisterGameEvent();
		base.OnDestroy();
	}
	public override void HandleGameEvent(GameEvent ge)
	{
		switch (ge.event_type)
		{
		case GameEventType.ChangeState:
			GameState currentState = (ge.ReadClass() as GameStateInfo).currentState;
			if (currentState == GameState.Init || currentState == GameState.InPlay_Idle)
			{
				isCheck = true;
			}
			break;
		case GameEventType.Dead_Character:
			isCheck = false;
			break;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (!isCheck)
			return;

		if (NJUtil.CompareTag(other, TagNames.Character))
		{
			// The flag is cleared before the pickup so that no further OnTriggerStay call can send
			// the event twice.
			isCheck = false;
			parentItem.GetMagnet();
		}
	}
}
