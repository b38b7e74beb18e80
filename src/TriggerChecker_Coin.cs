/*
 * Detects a coin pickup on a foothold and calls Item_Foothold.GetCoin, passing whether the touch
 * came from the character or from the magnet's collider. Checking is enabled in Init, InPlay_Idle
 * and InPlay_Jumping. Other states leave it as it is, and a character death turns it off.
 */
using UnityEngine;

public class TriggerChecker_Coin : GameEventHandler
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
			if (currentState == GameState.Init
				|| currentState == GameState.InPlay_Idle
				|| currentState == GameState.InPlay_Jumping)
			{
				isCheck = true;
			}
			break;
		case GameEventType.Dead_Character:
			isCheck = false;
			break;
		}
	}

	/// <summary>
	/// OnTriggerEnter fires once per contact, and GetCoin hides the coin, so each coin counts once.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (!isCheck)
			return;

		if (NJUtil.CompareTag(other, TagNames.Character))
		{
			parentItem.GetCoin(false);
		}

		else if (NJUtil.CompareTag(other, TagNames.Magnet_Collider))
		{
			parentItem.GetCoin(true);
		}
	}
}
