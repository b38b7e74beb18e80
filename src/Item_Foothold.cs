/*
 * Runs one platform in the run. SetItem takes FootHold_Info, picks the hazard property and the
 * pickup from the first, second or third table info that is present, and turns on the matching
 * visuals. It then hands the property to each FootholdSpecialTrigger child. Landing and jumping
 * pass the grounded state to those children and add score. The trigger checkers call the pickup
 * methods. Entering the dead zone stops the foothold and reports it so it can be recycled.
 */
using UnityEngine;
using System.Collections;

public class Item_Foothold : GameEventHandler
{
	public Transform landingPosition;
	public Transform characterPosition;
	public GameObject[] fhPropertyObj;
	public GameObject coinObj;
	public GameObject jetpackObj;
	public GameObject magnetObj;
	public GameObject getCoinAnimObj;
	public UILabel textLabel;
	public Animation stickyAnim;
	public GameObject landingEffect;
	public Transform stickyChild;

	private FootHold_Info mData;
	private GameState currentState;

	public FootHoldStateInfo mStateInfo = new FootHoldStateInfo();// 발판의 현재 상태 정보

	private bool isReadyItem = true;

	#region Property
	public int GetNumber
	{
		get { return mData != null ? mData.number : 0; }
	}

	public bool IsActive_SecondItem
	{
		get { return mStateInfo.isSecondItem_Active; }
	}

	public bool IsActive_ThirdItem
	{
		get { return mStateInfo.isThirdItem_Active; }
	}


	public bool IsMoveFoothold
	{
		get { return mStateInfo.isMoving; }
	}
	public bool IsNormalFoothold
	{
		// Matches plate_wood1 to plate_wood6 by enum name. plate_brokenwood does not contain this
		// text, so callers test it on its own.
		get { return mData.GetProperty().ToString().Contains("plate_wood"); }
	}

	public TableContext_Data.SpawnPosition GetSpawnPosition
	{
		get { return mData.mySpwanPosition; }
	}

	public Transform GetLandingPositionTransform
	{
		get { return landingPosition; }
	}
	public Vector3 GetLandingPosition
	{
		get { return transform.localPosition; }
	}

	public Vector3 GetCharacterPosition
	{
		// Sums the character anchor's local offset with its parent's local offset, giving a
		// position in the foothold's local space.
		get { return characterPosition.parent.localPosition + characterPosition.localPosition; }
	}
	public TableContext_Data.Property GetFootholdProperty
	{
		get { return mData.GetProperty(); }
	}
	#endregion Property

	#region GameEventHandler
	private void Awake()
	{
		landingEffect.SetActive(false);
	}
	void OnEnable()
	{
		landingEffect.SetActive(false);
		RegisterGameEvent(GameEventType.Resurrection_Character);
		RegisterGameEvent(GameEventType.JumpStart);
		RegisterGameEvent(GameEventType.ChangeState);
		RegisterGameEvent(GameEventType.Sticky_Jumped);
	}

	void OnDisable()
	{
		landingEffect.SetActive(false);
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
			currentState = (ge.ReadClass() as GameStateInfo).currentState;
			if (currentState == GameState.GameOver)
			{
				StopAllCoroutines();
			}
			break;
		case GameEventType.JumpStart:
			mStateInfo.isGroundedCharacter = false;
			break;
		case GameEventType.Resurrection_Character:
			StopItem();
			// A resurrection rebuilds the foothold from its current data, which restores hazards,
			// pickups and the dead-zone check.
			SetItem(mData);
			break;
		case GameEventType.Sticky_Jumped:
			if (mStateInfo.isGroundedCharacter && GetFootholdProperty == TableContext_Data.Property.plate_sticky)
			{
				stickyAnim.Stop();
				stickyAnim.Play("foothold_sticky");
			}
			break;
		}
	}
	#endregion

	#region Public Function
	public void SetItem(FootHold_Info _mData)
	{
		mData = _mData;
		textLabel.text = string.Empty;
		mStateInfo.isGroundedCharacter = false;

		if (mData.isSecondFoothold)
		{
			// The second foothold gets a distinct name so it does not clash with the main foothold
			// of the same number.
			transform.name = string.Format("prefare_{0}", GetNumber);
		}
		else
		{
			transform.name = string.Format("{0}", GetNumber);
		}

		// Foothold 0 starts with the character already standing on it; every other foothold starts
		// its Move coroutine.
		if (GetNumber == 0)
		{
			mStateInfo.isGroundedCharacter = true;
		}
		else
		{
			StartCoroutine("Move");
		}

		// This stays Invalid when there is no table info, so the triggers do nothing. SetImage
		// still shows plate_wood2 in that case.
		TableContext_Data.Property _fhProperty = TableContext_Data.Property.Invalid;
		if (mData.firstTableInfo != null)
		{
			_fhProperty = mData.firstTableInfo.fh_property;
			CheckRespawnItem(mData.firstTableInfo.respawn_item_type);
		}
		else if (mData.secondTableInfo != null)
		{
			_fhProperty = mData.secondTableInfo.fh_property;
			CheckRespawnItem(mData.secondTableInfo.respawn_item_type);
		}
		else if (mData.thirdTableInfo != null)
		{
			_fhProperty = mData.thirdTableInfo.fh_property;
			CheckRespawnItem(mData.thirdTableInfo.respawn_item_type);
		}
		else
		{
			CheckRespawnItem(TableContext_Data.RespawnItemType.NONE);
		}

		SetImage();
		FootholdSpecialTrigger[] _triggers = GetComponentsInChildren<FootholdSpecialTrigger>(true);
		for (int i = 0; i < _triggers.Length; i++)
		{
			_triggers[i].SetUniqueNumber(mStateInfo.itemUniqueIndex);
			_triggers[i].SetOn(_fhProperty);
		}

		isReadyItem = true;
	}

	void CheckRespawnItem(TableContext_Data.RespawnItemType itemType)
	{
		coinObj.SetActive(itemType == TableContext_Data.RespawnItemType.COIN);
		jetpackObj.SetActive(itemType == TableContext_Data.RespawnItemType.JETPACK);
		magnetObj.SetActive(itemType == TableContext_Data.RespawnItemType.MAGNET);
	}
	void SetImage()
	{
		for (int i = 0; i < fhPropertyObj.Length; i++)
		{
			fhPropertyObj[i].SetActive(false);
		}
		TableContext_Data.Property _fhProperty = TableContext_Data.Property.Invalid;
		if (mData.firstTableInfo != null)
		{
			_fhProperty = mData.firstTableInfo.fh_property;
		}
		else if (mData.secondTableInfo != null)
		{
			_fhProperty = mData.secondTableInfo.fh_property;
		}
		else if (mData.thirdTableInfo != null)
		{
			_fhProperty = mData.thirdTableInfo.fh_property;
		}
		else
		{
			_fhProperty = TableContext_Data.Property.plate_wood2;
		}
		// The enum value is used as an array index, so fhPropertyObj must be ordered like
		// TableContext_Data.Property and hold an entry for every value.
		fhPropertyObj[(int)_fhProperty].SetActive(true);

		if (_fhProperty == TableContext_Data.Property.plate_sticky)
		{
			// The sticky overlay starts flattened to zero height.
			stickyChild.localScale = new Vector3(1f, 0, 1f);
		}
	}

	IEnumerator Move()
	{
		yield break;
	}

	public void SetGrounded(Transform character)
	{
		// A sound ID of the literal text "null" means this foothold has no landing sound.
		if (mData.GetSoundID() != "null")
		{
			NJUtil.SendGameEvent(GameEventType.PlaySound, null, mData.GetSoundID());
		}

		FootholdSpecialTrigger[] _fsTriggers = GetComponentsInChildren<FootholdSpecialTrigger>();
		for (int i = 0; i < _fsTriggers.Length; i++)
		{
			_fsTriggers[i].SetPlayerGrounded(true);
		}

		mStateInfo.isGroundedCharacter = true;
		// Snaps the anchor onto the character so that GetCharacterPosition reports where the
		// character landed.
		characterPosition.position = character.position;

		// Each landing adds one point, including landings on hazards.
		DataManager.GetData.commonInfo.InGameAddScore(1);

		if (IsNormalFoothold || GetFootholdProperty == TableContext_Data.Property.plate_brokenwood)
		{
			landingEffect.SetActive(true);
			// The landing effect turns itself off 0.8 s later. OnDisable also hides it if the
			// foothold is recycled first.
			Invoke("DelayedOffEffect", 0.8f);
		}
	}

	public void PlayerJumped()
	{
		FootholdSpecialTrigger[] _fsTriggers = GetComponentsInChildren<FootholdSpecialTrigger>();
		for (int i = 0; i < _fsTriggers.Length; i++)
		{
			_fsTriggers[i].SetPlayerGrounded(false);
		}

		mStateInfo.isGroundedCharacter = false;
	}
	void DelayedOffEffect()
	{
		landingEffect.SetActive(false);
	}
	public void SetBrokenWood()
	{
		StopAllCoroutines();
	}
	public void StopItem()
	{
		StopAllCoroutines();
		mStateInfo.Init();
		FootholdSpecialTrigger[] _triggers = GetComponentsInChildren<FootholdSpecialTrigger>();
		for (int i = 0; i < _triggers.Length; i++)
		{
			_triggers[i].SetOff();
		}
	}
	public void GetCoin(bool isMagnet)
	{
		coinObj.SetActive(false);
		DataManager.GetData.commonInfo.InGameAddCoin(1);
		if (!isMagnet)
		{
			NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_32");
			getCoinAnimObj.SetActive(true);
		}
		else
		{
			Vector3 localPosition = transform.localPosition + coinObj.transform.localPosition;
			NJUtil.SendGameEvent(GameEventType.Start_HomingCoin, null, localPosition.x, localPosition.y, localPosition.z);
		}
	}
	public void GetJetpack()
	{
		jetpackObj.SetActive(false);
		NJUtil.SendGameEvent(GameEventType.GetItem_Foothold, null, TableContext_Data.RespawnItemType.JETPACK);
	}
	public void GetMagnet()
	{
		magnetObj.SetActive(false);
		NJUtil.SendGameEvent(GameEventType.GetItem_Foothold, null, TableContext_Data.RespawnItemType.MAGNET);
	}

	#endregion


	void OnTriggerStay(Collider other)
	{
		// isReadyItem lets the dead-zone report fire only once per SetItem call, even though
		// OnTriggerStay runs every physics frame.
		if (isReadyItem)
		{
			if (other.CompareTag(TagNames.DeadZone.ToString()))
			{
				// The dead-zone line is the world height of the UIAnchor child. The foothold is
				// retired only once its own world y is at or below that line.
				Transform deadZone = other.GetComponentInChildren<UIAnchor>(true).transform;
				float footholdY = transform.position.y;
				float deadZoneY = deadZone.position.y;

				if (footholdY <= deadZoneY)
				{
					isReadyItem = false;
					StopItem();
					mStateInfo.isSecondItem_Active = false;
					mStateInfo.isThirdItem_Active = false;
					NJUtil.SendGameEvent(
						GameEventType.IntoDeadZone_Foothold,
						null,
						mStateInfo.isSecondItem,
						mStateInfo.isThirdItem,
						mStateInfo.itemUniqueIndex);
				}
			}
		}
	}
}
