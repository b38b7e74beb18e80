/*
 * Detects the character touching a foothold's jetpack and calls Item_Foothold.GetJetpack. Checking
 * is on only in Init and InPlay_Idle and off in every other state or after a death. It is also
 * turned off after one pickup, so one overlap never grants two jetpacks.
 */
using UnityEngine;

public class TriggerChecker_Jetpack : GameEventHandler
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
			else
			{
				isCheck = false;
			}
			break;
		case GameEventType.Dead_Character:
			isCheck = false;
			break;
		}
	}

	/// <summary>
	/// OnTriggerStay is used so that a character already overlapping the jetpack picks it up when
	/// the state returns to InPlay_Idle.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (!isCheck)
			return;

		if (NJUtil.CompareTag(other, TagNames.Character))
		{
			parentItem.GetJetpack();
			isCheck = false;
		}
	}
}
