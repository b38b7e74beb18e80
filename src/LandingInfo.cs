/*
 * Routes lane touches, jumps, UI windows and small effect helpers through game events rather than
 * direct calls between classes. TouchController gates the three lane buttons with isEnableTouch
 * and broadcasts Touched. PlayerController handles that same event by picking a landing foothold
 * and making the shared character jump, and it records quest progress on state changes.
 * UIController keeps a stack of open windows, creates prefabs lazily by name, and drives the
 * pause, revive and game-over flow. The static PlayerController.charInstanceObj is created in
 * PlayerController.Init and read by UIController and the homing coin, so it must exist before
 * their paths run.
 */
using System;

public class PlayerController : GameEventHandler
{
	/// <summary>
	/// Shared character instance, also read by UIController's revive logic and
	/// InGameEffect_HomingCoin; it is created once and then reused across later Init calls.
	/// </summary>
	public static UnityEngine.GameObject charInstanceObj;
	public UnityEngine.Transform characterPosition;
	public UnityEngine.GameObject createParent;
	/// <summary>
	/// Built on the first jump that has candidates and then kept, so the sort delegate is created
	/// only once.
	/// </summary>
	private static System.Comparison<Item_Foothold> landingComparison;

	public PlayerController() { }
	private void Awake()
    {
		RegisterGameEvent(GameEventType.ChangeState, null);
		RegisterGameEvent(GameEventType.Set_FootHold_InitComplete, null);
		RegisterGameEvent(GameEventType.Touched, null);
		RegisterGameEvent(GameEventType.Next_Stage, null);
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
			case GameEventType.Set_FootHold_InitComplete:
				// Runs once the footholds report that they are ready, so the character is placed
				// relative to a finished layout.
				Init();
				break;
			case GameEventType.Touched:
				TouchPosition tp = ge.ReadEnum<TouchPosition>();
				float xPos = ge.ReadFloat();
				// The jump starts before the tutorial check, so a Right touch both jumps and
				// completes the tutorial.
				StartJump(tp, xPos);
				if (DataManager.GetData.commonInfo.GetEnableTutorial() && tp == TouchPosition.Right)
				{
					DataManager.GetData.commonInfo.CompleteTutorial();
				}
				break;
			case GameEventType.Next_Stage:
				int stage = ge.ReadInt();
				DataManager.GetData.commonInfo.InGameChangeState(stage);
				break;
			case GameEventType.ChangeState:
				GameStateInfo stateInfo = ge.ReadClass() as GameStateInfo;
				// Quest progress is checked on every state change; CheckQuest acts only on Ready
				// and GameOver.
				CheckQuest(stateInfo.currentState, DataManager.GetData.questInfo.CurrentQuest().GetQuestTableData().quest_type);
				break;
		}
	}
	private void Init()
    {
		// Unity's overloaded equality also treats a destroyed object as null, so a destroyed
		// instance is recreated here.
		bool isNewCharacter = charInstanceObj == null;
		if (charInstanceObj == null)
		{
			charInstanceObj = NGUITools.AddChild(createParent, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(PrefabName.Item_Character));
		}
		// The position is reset on every Init, including when an existing character is reused.
		charInstanceObj.GetComponent<Item_Character>().ResetPosition(characterPosition.transform.localPosition);
		// Create_CharacterItem is sent only when a new instance was made in this call, after its
		// position is set.
		if (isNewCharacter)
		{
			NJUtil.SendGameEvent(GameEventType.Create_CharacterItem, null);
		}
	}
	private void StartJump(TouchPosition tp, float xPos)
	{
		// When no foothold qualifies, Jump still runs, with a zero landing position and a null
		// target.
		UnityEngine.Vector3 landingPosition = UnityEngine.Vector3.zero;
		Item_Foothold targetFoothold = null;
		if (FootholdController.InRangedItem.Count > 0)
		{
			System.Collections.Generic.List<Item_Foothold> candidates = new System.Collections.Generic.List<Item_Foothold>();
			for (int i = 0; i < FootholdController.InRangedItem.Count; i++)
			{
				Item_Foothold foothold = FootholdController.InRangedItem[i].GetComponent<Item_Foothold>();
				// A foothold that already holds the character is skipped, so the jump never
				// targets the current platform.
				if (foothold.mStateInfo.isGroundedCharacter)
				{
					continue;
				}
				// Only footholds whose spawn lane matches the touched lane are kept, so each touch
				// chooses among one lane's footholds.
				if (tp == TouchPosition.Left && foothold.GetSpawnPosition == TableContext_Data.SpawnPosition.LEFT)
				{
					candidates.Add(foothold);
				}
				else if (tp == TouchPosition.Center && foothold.GetSpawnPosition == TableContext_Data.SpawnPosition.CENTER)
				{
					candidates.Add(foothold);
				}
				else if (tp == TouchPosition.Right && foothold.GetSpawnPosition == TableContext_Data.SpawnPosition.RIGHT)
				{
					candidates.Add(foothold);
				}
			}
			if (candidates.Count > 0)
			{
				if (landingComparison == null)
				{
					landingComparison = (Item_Foothold a, Item_Foothold b) => a.GetLandingPosition.y.CompareTo(b.GetLandingPosition.y);
				}
				// Sorts by landing height in ascending order and takes the lowest; for example,
				// candidates at y 3.2 and 1.5 give a landing at 1.5.
				candidates.Sort(landingComparison);
				landingPosition = candidates[0].GetLandingPosition;
				targetFoothold = candidates[0];
			}
		}
		charInstanceObj.GetComponent<Item_Character>().Jump(Item_Character.JumpType.Normal, tp, xPos, landingPosition, targetFoothold);
	}
	/// <summary>
	/// Applies quest progress for the current quest type; states other than Ready and GameOver do
	/// nothing.
	/// </summary>
	private void CheckQuest(GameState currentState, UserActionType _type)
	{
		switch (currentState)
		{
			case GameState.Ready:
				if (_type == UserActionType.GCOIN || _type == UserActionType.GSCORE)
				{
					// Coin and score quests of the G types are reset at the start of each run, so
					// only the new run counts toward them.
					DataManager.GetData.questInfo.CurrentQuest().InitValue();
				}
				break;
			case GameState.GameOver:
				if (_type == UserActionType.CHAR)
				{
					int character = DataManager.GetData.characterInfo.currentCharacter;
					DataManager.GetData.questInfo.CurrentQuest().AddValueList(character);
				}
				else if (_type == UserActionType.ASCORE || _type == UserActionType.GSCORE)
				{
					int score = DataManager.GetData.commonInfo.GetLastScore();
					DataManager.GetData.questInfo.CurrentQuest().AddValue(score);
				}
				else if (_type == UserActionType.GCOIN || _type == UserActionType.ACOIN)
				{
					int coin = DataManager.GetData.commonInfo.GetLastCoin();
					DataManager.GetData.questInfo.CurrentQuest().AddValue(coin);
				}
				else if (_type == UserActionType.STAGE)
				{
					int stage = DataManager.GetData.commonInfo.GetLastStage();
					// Stage quests replace the value with the last stage reached instead of adding
					// to it.
					DataManager.GetData.questInfo.CurrentQuest().ChangeValue(stage);
				}
				else if (_type == UserActionType.PLAY)
				{
					DataManager.GetData.questInfo.CurrentQuest().AddValue(1);
				}
				else if (_type == UserActionType.BOOST)
				{
					// A boost play counts only when a boost item index above zero was used in the
					// run.
					if (DataManager.GetData.commonInfo.GetUsedBoostItem() > 0)
					{
						DataManager.GetData.questInfo.CurrentQuest().AddValue(1);
					}
				}
				else if (_type == UserActionType.REVIVE && DataManager.GetData.commonInfo.GetEnableRevive())
				{
					DataManager.GetData.questInfo.CurrentQuest().AddValue(1);
				}
				break;
		}
	}
}

public class TouchController : GameEventHandler
{
	public UnityEngine.GameObject animLObj;
	public UnityEngine.GameObject animCObj;
	public UnityEngine.GameObject animRObj;
	
	/// <summary>
	/// Gate checked by all three Touch_ methods; it is turned on and off by state, revive,
	/// auto-jump and death events.
	/// </summary>
	private bool isEnableTouch;
	/// <summary>
	/// Set on revive and cleared by the first touch afterwards; while it is set, state changes and
	/// a fall do not disable touch.
	/// </summary>
	private bool isResurrection;

	public TouchController() { }
	private void Awake()
    {
		RegisterGameEvent(GameEventType.ChangeState, null);
		RegisterGameEvent(GameEventType.Auto_Jump, null);
		RegisterGameEvent(GameEventType.Resurrection_Character, null);
		RegisterGameEvent(GameEventType.Touched, null);
		RegisterGameEvent(GameEventType.Dead_Character, null);
		RegisterGameEvent(GameEventType.Enable_JetPack, null);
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
				GameStateInfo stateInfo = ge.ReadClass() as GameStateInfo;
				GameState state = stateInfo.currentState;
				// Ready to InPlay_Idle is the start of a run; the boost used for the run decides
				// whether touch opens.
				if (stateInfo.beforeState == GameState.Ready && stateInfo.currentState == GameState.InPlay_Idle)
				{
					if (!DataManager.GetData.commonInfo.GetEnableTutorial())
					{
						int usedItemIndex = DataManager.GetData.commonInfo.GetUsedBoostItem();
						if (usedItemIndex > 0)
						{
							TableContext_Data.Boost_Node boost = MonoSingleton<TableManager>.Instance.GetData().boost_list.Find((TableContext_Data.Boost_Node item) => item.idx == usedItemIndex);
							// A jetpack sends Enable_JetPack and leaves touch closed; this class
							// also handles that event and sets the gate to false.
							if (boost.boost_type == TableContext_Data.Boost_Node.BoostType.JETPACK)
							{
								NJUtil.SendGameEvent(GameEventType.Enable_JetPack, null);
							}
							else if (boost.boost_type == TableContext_Data.Boost_Node.BoostType.MAGNET)
							{
								NJUtil.SendGameEvent(GameEventType.Enable_Magnetic, null);
								isEnableTouch = true;
							}
							else
							{
								isEnableTouch = true;
							}
						}
						else
						{
							isEnableTouch = true;
						}
					}
					else
					{
						isEnableTouch = true;
					}
				}
				else if (!(stateInfo.beforeState == GameState.InPlay_Jumping && stateInfo.currentState == GameState.InPlay_Idle))
				{
					if (!isResurrection)
					{
						isEnableTouch = state == GameState.InPlay_Idle;
					}
					else
					{
						isEnableTouch = true;
					}
				}
				break;
			case GameEventType.Auto_Jump:
				bool isAutoJump = ge.ReadBool();
				// Touch is enabled only when auto-jump ends (false); a true value leaves the gate
				// as it is.
				if (!isAutoJump)
				{
					isEnableTouch = true;
				}
				break;
			case GameEventType.Resurrection_Character:
				isResurrection = true;
				isEnableTouch = true;
				break;
			case GameEventType.Touched:
				TouchPosition tp = ge.ReadEnum<TouchPosition>();
				UnityEngine.GameObject animObj = null;
				if (tp == TouchPosition.Left)
				{
					animObj = animLObj;
				}
				else if (tp == TouchPosition.Center)
				{
					animObj = animCObj;
				}
				else if (tp == TouchPosition.Right)
				{
					animObj = animRObj;
				}
				// Turning the lane's object off and then on restarts its activation each time,
				// even when it is already active.
				if (animObj != null)
				{
					animObj.SetActive(false);
				}
				animObj.SetActive(true);
				if (isResurrection)
				{
					isResurrection = false;
				}
				break;
			case GameEventType.Dead_Character:
				DeadType deadType = ge.ReadEnum<DeadType>();
				// Fire and thorn deaths always close touch; a fall closes it only when no revive
				// is pending.
				if (deadType == DeadType.HittheFire || deadType == DeadType.HittheThorn)
				{
					isEnableTouch = false;
				}
				if (!isResurrection && deadType == DeadType.Fall)
				{
					isEnableTouch = false;
				}
				break;
			case GameEventType.Enable_JetPack:
				isEnableTouch = false;
				break;
		}
    }

	public void Touch_Left()
    {
		if (isEnableTouch)
		{
			// Sends the touched lane and a fixed x position; PlayerController reads the two values
			// in that order.
			NJUtil.SendGameEvent(GameEventType.Touched, null, TouchPosition.Left, CommonInfo.LEFT_POSITION);
		}
	}

	public void Touch_Center()
    {
		if (isEnableTouch)
		{
			// The center lane passes 0 as its x position.
			NJUtil.SendGameEvent(GameEventType.Touched, null, TouchPosition.Center, 0);
		}
	}

	public void Touch_Right()
    {
		if (isEnableTouch)
		{
			NJUtil.SendGameEvent(GameEventType.Touched, null, TouchPosition.Right, CommonInfo.RIGHT_POSITION);
		}
	}
}

public class UIController : GameEventHandler
{
	public SuperBlur.SuperBlur[] blurs;
	/// <summary>
	/// Cache of instantiated UI prefabs, filled lazily by GetObject so each prefab is created at
	/// most once.
	/// </summary>
	private System.Collections.Generic.Dictionary<PrefabName, UnityEngine.GameObject> objectDict = new System.Collections.Generic.Dictionary<PrefabName, UnityEngine.GameObject>();
	/// <summary>
	/// Stack of open windows; the last entry is visible, and pushing or popping hides or shows the
	/// neighbouring entry.
	/// </summary>
	private System.Collections.Generic.List<PrefabName> stackWindows = new System.Collections.Generic.List<PrefabName>();
	private GameState currentState;
	private bool isIntroEnd;
	public UnityEngine.GameObject UI_BaseParent;
	public UnityEngine.GameObject InGameUI_NextRound;
	public UnityEngine.GameObject InGameUI_Main;
	public UnityEngine.GameObject InGameUI_DeathScene;
	public UnityEngine.GameObject InGameUI_Pause;
	public UnityEngine.GameObject InGameUI_Tutorial;
	public UnityEngine.GameObject InGameUI_ViewAds;
	public UnityEngine.GameObject touchedPanel;
	public UnityEngine.GameObject shadowObj;
	private bool isGameOver;
	/// <summary>
	/// Reset at game over; when it is true, a fall no longer offers the boost-based revive.
	/// </summary>
	private bool isReviveItem;
	/// <summary>
	/// Set after an ad revive is chosen, so a later fall in the same run goes straight to game
	/// over.
	/// </summary>
	private bool isRetryGame;
	/// <summary>
	/// True while the revive offer is shown; Escape then declines the revive instead of pausing.
	/// </summary>
	private bool waitChooseRevive;
	private int apprateUI_ViewCount;
	public static bool isCurrentDeathScene = false;

	public UIController() {}
	private void Awake()
    {
		RegisterGameEvent(GameEventType.ChangeState, null);
		RegisterGameEvent(GameEventType.View_UI, null);
		RegisterGameEvent(GameEventType.OnClickButton_GameStart, null);
		RegisterGameEvent(GameEventType.Close_UI, null);
		RegisterGameEvent(GameEventType.DeathScene_End, null);
		RegisterGameEvent(GameEventType.Dead_Character, null);
		RegisterGameEvent(GameEventType.InGame_Pause, null);
		RegisterGameEvent(GameEventType.Complete_Tutorial, null);
		RegisterGameEvent(GameEventType.Choose_Revive, null);
		RegisterGameEvent(GameEventType.DeathScene_Start, null);
		RegisterGameEvent(GameEventType.GameOver_MainAnimation_Start, null);
		RegisterGameEvent(GameEventType.UI_View_Complete, null);
		RegisterGameEvent(GameEventType.UI_Hide, null);
		SetNextRound();
		SetBlur(false);
		GetObject(PrefabName.UI_AlertMessage).SetActive(true);
		MonoSingleton<TableManager>.Instance.GetConstraints("rate_app_count", ref apprateUI_ViewCount, 5);
	}
	/// <summary>
	/// Shows the title for five scaled seconds, then either the intro or the main window, and waits
	/// one more frame before sending OnView_Main.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		touchedPanel.SetActive(false);
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_7");
		GetObject(PrefabName.UI_Title).SetActive(true);
		EventSingleton<GameServiceManager>.Instance.Login((bool isSuccess) => { });
		yield return new UnityEngine.WaitForSeconds(5f);
		GetObject(PrefabName.UI_Title).SetActive(false);
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, "BGM_3");
		if (DataManager.GetData.commonInfo.GetViewIntro())
		{
			GetObject(PrefabName.UI_Intro).SetActive(true);
		}
		else
		{
			ViewUI(PrefabName.UI_Main);
			// Skipping the intro ends it here; otherwise CloseUI(UI_Intro) sets this flag.
			isIntroEnd = true;
		}
		yield return null;
		NJUtil.SendGameEvent(GameEventType.OnView_Main, null);
    }

	private void Update()
	{
		// Before the intro ends, Escape only sends Intro_Escape and no other input is handled.
		if (!isIntroEnd)
		{
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
			{
				NJUtil.SendGameEvent(GameEventType.Intro_Escape, null);
			}
			return;
		}
		if (currentState == GameState.Init)
		{
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && !UI_GameOver.isMainAnimationPlaying)
			{
				// Escape in Init closes the top window of the stack, unless the game-over main
				// animation is playing.
				CloseUI(stackWindows[stackWindows.Count - 1]);
			}
		}
		else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && !DataManager.GetData.commonInfo.GetEnableTutorial())
		{
			if (!waitChooseRevive)
			{
				if (currentState == GameState.InPlay_Idle || currentState == GameState.InPlay_Jumping)
				{
					// A running game (timeScale not 0) sends true to pause; a paused game sends
					// false to resume.
					bool isPause = UnityEngine.Time.timeScale != 0f;
					NJUtil.SendGameEvent(GameEventType.InGame_Pause, null, isPause);
				}
			}
			else
			{
				NJUtil.SendGameEvent(GameEventType.Choose_Revive, null, false);
			}
		}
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
				GameStateInfo stateInfo = ge.ReadClass() as GameStateInfo;
				currentState = stateInfo.currentState;
				if (currentState == GameState.Init)
				{
					// Returning to Init after a game over only restarts the music; the main window
					// is not pushed again.
					if (!isGameOver)
					{
						if (isIntroEnd)
						{
							NJUtil.SendGameEvent(GameEventType.PlaySound, null, "BGM_3");
							ViewUI(PrefabName.UI_Main);
						}
					}
					else
					{
						NJUtil.SendGameEvent(GameEventType.PlaySound, null, "BGM_3");
					}
				}
				if (currentState == GameState.Ready)
				{
					SetBlur(false);
					touchedPanel.SetActive(true);
					GetObject(PrefabName.InGameUI_Main).SetActive(true);
				}
				else if (currentState == GameState.GameOver)
				{
					isRetryGame = false;
					isReviveItem = false;
					isGameOver = true;
					touchedPanel.SetActive(false);
					GetObject(PrefabName.InGameUI_Main).SetActive(false);
					// The rate prompt replaces the death scene once the play count reaches the
					// configured threshold and no AppRate key is stored; closing it shows the
					// death scene.
					if (!NJUtil.PlayerPrefs_HasKey(PlayerPrefsKey.AppRate) && DataManager.GetData.achievementInfo.GetPlayingCount() >= apprateUI_ViewCount)
					{
						SetBlur(true);
						GetObject(PrefabName.UI_RateAPP).SetActive(true);
					}
					else
					{
						GetObject(PrefabName.InGameUI_DeathScene).SetActive(true);
					}
				}
				// In the tutorial, the first step into play hides the touch panel and shows the
				// tutorial UI until Complete_Tutorial restores the panel.
				if (stateInfo.beforeState == GameState.Ready && stateInfo.currentState == GameState.InPlay_Idle && DataManager.GetData.commonInfo.GetEnableTutorial())
				{
					touchedPanel.SetActive(false);
					GetObject(PrefabName.InGameUI_Tutorial).SetActive(true);
				}
				break;
			case GameEventType.UI_View_Complete:
				PrefabName viewedName = ge.ReadEnum<PrefabName>();
				if (viewedName == PrefabName.InGameUI_ViewAds)
				{
					SetBlur(true);
				}
				break;
			case GameEventType.UI_Hide:
				PrefabName hiddenName = ge.ReadEnum<PrefabName>();
				if (hiddenName == PrefabName.InGameUI_ViewAds)
				{
					SetBlur(false);
				}
				break;
			case GameEventType.DeathScene_Start:
				isCurrentDeathScene = true;
				UI_GameOver.isFirstOpen = true;
				ViewUI(PrefabName.UI_GameOver);
				break;
			case GameEventType.DeathScene_End:
				isCurrentDeathScene = false;
				GetObject(PrefabName.InGameUI_DeathScene).SetActive(false);
				break;
			case GameEventType.View_UI:
				PrefabName viewName = ge.ReadEnum<PrefabName>();
				ViewUI(viewName);
				break;
			case GameEventType.Close_UI:
				PrefabName closeName = ge.ReadEnum<PrefabName>();
				CloseUI(closeName);
				break;
			case GameEventType.OnClickButton_GameStart:
				// Starting a game empties the window stack, so the next ViewUI starts a new stack
				// without blur.
				stackWindows.Clear();
				break;
			case GameEventType.Dead_Character:
				DeadType deadType = ge.ReadEnum<DeadType>();
				if (deadType == DeadType.Fall)
				{
					Item_Foothold reviveFoothold = Item_Character.reviveFootholdItem;
					if (reviveFoothold != null && reviveFoothold.IsNormalFoothold)
					{
						bool hasReviveBoost = false;
						// When the used boost index is 2, the boost revive path is chosen; for any
						// other index isReviveItem is set, which rules out that path.
						if (DataManager.GetData.commonInfo.GetUsedBoostItem() == 2)
						{
							hasReviveBoost = true;
						}
						else
						{
							isReviveItem = true;
						}
						bool hasReviveFoothold = PlayerController.charInstanceObj.GetComponent<Item_Character>().HasReviveFootholdItem;
						if (hasReviveFoothold)
						{
							// Trace for index 2: first fall, isReviveItem false, so the character
							// revives and the flag is set; second fall shows the ad offer if
							// isRetryGame is false; a fall after choosing that revive requests
							// game over.
							if (hasReviveBoost && !isReviveItem)
							{
								NJUtil.SendGameEvent(GameEventType.Resurrection_Character, null);
								isReviveItem = true;
							}
							else if (!isRetryGame)
							{
								waitChooseRevive = true;
								GetObject(PrefabName.InGameUI_Main).SetActive(false);
								GetObject(PrefabName.InGameUI_ViewAds).SetActive(true);
							}
							else
							{
								NJUtil.SendGameEvent(GameEventType.Request_GameOver, null);
							}
						}
						else
						{
							NJUtil.SendGameEvent(GameEventType.Request_GameOver, null);
						}
					}
					else
					{
						NJUtil.SendGameEvent(GameEventType.Request_GameOver, null);
					}
				}
				break;
			case GameEventType.Choose_Revive:
				bool isRevive = ge.ReadBool();
				// The offer is closed either way; accepting marks isRetryGame so that no further
				// ad revive is offered this run.
				waitChooseRevive = false;
				GetObject(PrefabName.InGameUI_ViewAds).SetActive(false);
				if (isRevive)
				{
					GetObject(PrefabName.InGameUI_Main).SetActive(true);
					isRetryGame = true;
					NJUtil.SendGameEvent(GameEventType.Resurrection_Character, null);
				}
				else
				{
					NJUtil.SendGameEvent(GameEventType.Request_GameOver, null);
				}
				break;
			case GameEventType.InGame_Pause:
				bool isPause = ge.ReadBool();
				SetBlur(isPause);
				GetObject(PrefabName.InGameUI_Main).SetActive(!isPause);
				GetObject(PrefabName.InGameUI_Pause).SetActive(isPause);
				touchedPanel.SetActive(!isPause);
				// Pausing stops scaled time, which Update then reads to decide whether the next
				// Escape pauses or resumes.
				UnityEngine.Time.timeScale = isPause ? 0f : 1f;
				break;
			case GameEventType.Complete_Tutorial:
				touchedPanel.SetActive(true);
				GetObject(PrefabName.InGameUI_Tutorial).SetActive(false);
				break;
			case GameEventType.GameOver_MainAnimation_Start:
				SetBlur(true);
				break;
		}
	}
	private void SetNextRound()
	{
		GetObject(PrefabName.InGameUI_NextRound).SetActive(true);
	}
	/// <summary>
	/// The blur components and the shadow object are always switched together.
	/// </summary>
	private void SetBlur(bool isEnable)
	{
		for (int i = 0; i < blurs.Length; i++)
		{
			blurs[i].enabled = isEnable;
		}
		shadowObj.SetActive(isEnable);
	}
	/// <summary>
	/// Names below 100 are created under the public field of this class whose name equals the enum
	/// name, for example InGameUI_Main under the InGameUI_Main field; other names go under
	/// UI_BaseParent. When no field matches, nothing is created and null is returned. Every call
	/// also resets the cached object's local position to zero.
	/// </summary>
	private UnityEngine.GameObject GetObject(PrefabName _name)
	{
		if ((int)_name < 100)
		{
			System.Reflection.FieldInfo[] fields = GetType().GetFields();
			UnityEngine.GameObject parent = null;
			for (int i = 0; i < fields.Length; i++)
			{
				if (_name.ToString().Equals(fields[i].Name))
				{
					parent = fields[i].GetValue(this) as UnityEngine.GameObject;
					break;
				}
			}
			if (parent != null && !objectDict.ContainsKey(_name))
			{
				objectDict.Add(_name, NGUITools.AddChild(parent, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(_name)));
			}
		}
		else if (!objectDict.ContainsKey(_name))
		{
			objectDict.Add(_name, NGUITools.AddChild(UI_BaseParent, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(_name)));
		}
		if (objectDict.ContainsKey(_name))
		{
			objectDict[_name].transform.localPosition = UnityEngine.Vector3.zero;
			return objectDict[_name];
		}
		return null;
	}
	private void ViewUI(PrefabName _name)
	{
		// Names without "UI_" are ignored; names with the InGameUI_ prefix contain it and pass.
		if (!_name.ToString().Contains("UI_"))
		{
			return;
		}
		// During the death scene, GameOver and Currency swap in place; GameOver rebuilds the stack
		// as [UI_Main, UI_GameOver] so that Escape and close go back to the main window.
		if (isCurrentDeathScene && (_name == PrefabName.UI_GameOver || _name == PrefabName.UI_Currency))
		{
			if (_name == PrefabName.UI_GameOver)
			{
				stackWindows.Clear();
				stackWindows.Add(PrefabName.UI_Main);
				stackWindows.Add(PrefabName.UI_GameOver);
				GetObject(PrefabName.UI_Currency).SetActive(false);
				GetObject(_name).SetActive(true);
			}
			else
			{
				GetObject(PrefabName.UI_Currency).SetActive(true);
				GetObject(PrefabName.UI_GameOver).SetActive(false);
			}
			return;
		}
		// For example, a stack of [UI_Main] plus X becomes [UI_Main, X]: UI_Main is hidden, X is
		// shown and blur turns on.
		stackWindows.Add(_name);
		if (stackWindows.Count > 1)
		{
			SetBlur(true);
			GetObject(stackWindows[stackWindows.Count - 2]).SetActive(false);
			GetObject(stackWindows[stackWindows.Count - 1]).SetActive(true);
		}
		else
		{
			SetBlur(false);
			GetObject(_name).SetActive(true);
		}
	}
	private void CloseUI(PrefabName _name)
	{
		if (!_name.ToString().Contains("UI_"))
		{
			return;
		}
		// Closing Currency during the death scene returns to GameOver, which also rebuilds the
		// stack.
		if (isCurrentDeathScene && _name == PrefabName.UI_Currency)
		{
			ViewUI(PrefabName.UI_GameOver);
			return;
		}
		if (_name == PrefabName.UI_RateAPP)
		{
			SetBlur(false);
			GetObject(_name).SetActive(false);
			GetObject(PrefabName.InGameUI_DeathScene).SetActive(true);
			return;
		}
		if (_name == PrefabName.UI_Intro)
		{
			isIntroEnd = true;
			GetObject(_name).SetActive(false);
			ViewUI(PrefabName.UI_Main);
			return;
		}
		// Outside Init, only the special cases above close anything. In Init the top entry is
		// popped whatever name was passed, and blur turns off once one window remains.
		if (currentState == GameState.Init)
		{
			if (stackWindows.Count > 1)
			{
				GetObject(stackWindows[stackWindows.Count - 1]).SetActive(false);
				GetObject(stackWindows[stackWindows.Count - 2]).SetActive(true);
				stackWindows.RemoveAt(stackWindows.Count - 1);
				if (stackWindows.Count == 1)
				{
					SetBlur(false);
				}
			}
			else
			{
				// With only one window left, closing pushes UI_GameQuit on top of it instead of
				// popping.
				SetBlur(true);
				stackWindows.Add(PrefabName.UI_GameQuit);
				GetObject(stackWindows[stackWindows.Count - 2]).SetActive(false);
				GetObject(stackWindows[stackWindows.Count - 1]).SetActive(true);
			}
		}
	}
}

public class AnimationEnd : UnityEngine.MonoBehaviour
{
	public AnimationEnd() { }
	/// <summary>
	/// Forwards the call to OnCompleteAnimation, and does nothing when no handler is assigned.
	/// </summary>
	public void Callback_AnimationEnd()
	{
		if (OnCompleteAnimation != null)
		{
			OnCompleteAnimation();
		}
	}

	public System.Action OnCompleteAnimation;
}

public class DeadZone : UnityEngine.MonoBehaviour
{
	public DeadZone() { }

}

public class DeathSceneSoundEvent : UnityEngine.MonoBehaviour
{
	public DeathSceneSoundEvent() { }
	/// <summary>
	/// Each method sends one PlaySound event with a fixed sound id.
	/// </summary>
	public void CrusherSound()
	{
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_23");
	}

	public void FurnaceSound()
	{
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_24");
	}

	public void CookSound()
	{
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_25");
	}

	public void AlienSound()
	{
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_26");
	}
}

public class GachaSoundPlay : UnityEngine.MonoBehaviour
{
	public GachaSoundPlay() { }
	public void OnGachaSoundEvent()
	{
	}
}

public class InGameEffect_HomingCoin : UnityEngine.MonoBehaviour
{
	[UnityEngine.HideInInspector]
	public HomingCoinInfo mInfo = new HomingCoinInfo();
	/// <summary>
	/// Moves from the start position toward the character's current position, read every frame,
	/// over 0.4 seconds. The clamp after each yield sets stackTime to exactly maxTime, so the
	/// inequality test ends the loop. If nothing hit the coin by then, it reports the hit itself
	/// and deactivates.
	/// </summary>
	private System.Collections.IEnumerator Homing()
	{
		UnityEngine.Vector3 firstLocalPosition = transform.localPosition;
		UnityEngine.Vector3 characterLocalPosition = UnityEngine.Vector3.zero;
		float maxTime = 0.4f;
		float stackTime = 0f;
		while (!mInfo.isHit && stackTime != maxTime)
		{
			characterLocalPosition = PlayerController.charInstanceObj.transform.localPosition;
			// With a delta of 0.1, the fractions are 0, 0.25, 0.5 and 0.75 on successive frames,
			// following the character as it moves.
			transform.localPosition = UnityEngine.Vector3.Lerp(firstLocalPosition, characterLocalPosition, stackTime / maxTime);
			stackTime += UnityEngine.Time.deltaTime;
			yield return null;
			if (stackTime > maxTime)
			{
				stackTime = maxTime;
			}
		}
		// isHit is shared with OnTriggerEnter, so a coin is reported at most once per activation.
		if (!mInfo.isHit)
		{
			mInfo.isHit = true;
			NJUtil.SendGameEvent(GameEventType.HittheHomingCoin, null, mInfo.uniqueIndex);
			gameObject.SetActive(false);
		}
	}

	public InGameEffect_HomingCoin() { }
	public void Init(int uniqueIndex)
	{
		mInfo.uniqueIndex = uniqueIndex;
	}
	/// <summary>
	/// Each activation resets the flags and restarts homing from the current position; disabling
	/// stops the coroutine.
	/// </summary>
	private void OnEnable()
	{
		mInfo.isActiveItem = true;
		mInfo.isHit = false;
		StartCoroutine("Homing");
	}

	private void OnDisable()
	{
		mInfo.isActiveItem = false;
		StopAllCoroutines();
	}

	private void OnTriggerEnter(UnityEngine.Collider other)
	{
		// Only colliders tagged Character count as a hit; the index from Init is sent with the
		// event.
		if (other.CompareTag(TagNames.Character.ToString()) && !mInfo.isHit)
		{
			mInfo.isHit = true;
			NJUtil.SendGameEvent(GameEventType.HittheHomingCoin, null, mInfo.uniqueIndex);
			gameObject.SetActive(false);
		}
	}
}
