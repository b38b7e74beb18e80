/*
 * Controls the player character on the play field: it plays jumps, lands on footholds, falls,
 * plays the death motions, revives and runs the magnet timer. Jump picks a target and starts the
 * ExcuteJump coroutine. ExcuteJump moves the character either along a parabola (normal jumps) or
 * along an animation curve (spring, trampoline and jetpack auto-jumps). At the end it either
 * grounds the character on currentGroundedItem or starts a fall. Trigger callbacks can end a jump
 * early on a moving foothold through AdjustLandingPoint. Game events from other objects switch
 * state, kill, revive and enable the magnet. Coroutines are started and stopped by name, and
 * StopAllCoroutines is the usual way to cut every running motion at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Receives events through GameEventHandler after Awake registers them. The two static foothold
/// fields are shared by every instance and are read and written by the coroutines, the triggers and
/// the event handler.
/// </summary>
public class Item_Character : GameEventHandler
{
    #region Variables

    /// <summary>
    /// Normal uses the parabolic path in ExcuteJump. Every other value is an auto-jump whose
    /// duration is scaled by its own speed factor from the constraint table.
    /// </summary>
    public enum JumpType
    {
        Normal = 0,
        Jetpack,
        Spring,
        Trampoline,
    }

    #endregion


    #region Public methods

    /// <summary>
    /// Returns the transform's local position. AdjustLandingPoint and OnTriggerExit compare it
    /// against a foothold's landing position.
    /// </summary>
    public Vector3 GetLandingPosition {
        get { return this.transform.localPosition; }
    }

    /// <summary>
    /// Set from FootholdController on Complete_CheckedReviveFoothold and cleared by ResetPosition.
    /// Resurrection_Character does nothing while this is null.
    /// </summary>
    public static Item_Foothold reviveFootholdItem;
    /// <summary>
    /// The foothold the character stands on, or the one a targeted jump is heading for. Null during
    /// an untargeted jump, which makes ExcuteJump end in a fall unless a trigger sets it first.
    /// </summary>
    public static Item_Foothold currentGroundedItem;

    public bool HasReviveFootholdItem {
        get { return Item_Character.reviveFootholdItem != null; }
    }

    /// <summary>
    /// Filled by SetImage from the current character's table node. jump1, jump2 and jump3 all
    /// receive the Jump sprite, and the two centre foot sprites share Foot_Jump_C.
    /// </summary>
    public UISprite idle1;
    public UISprite idle2;
    public UISprite footIdle;
    public UISprite jump1;
    public UISprite footJumpC1;
    public UISprite jump2;
    public UISprite footJumpL;
    public UISprite jump3;
    public UISprite footJumpR;
    public UISprite fall;
    public UISprite footJumpC2;

    /// <summary>
    /// Pose objects. SetCharacterAction turns on only the one that matches the requested type.
    /// </summary>
    public GameObject characterAction_Idle;
	public GameObject characterAction_Fall;
    public GameObject characterAction_JumpC;
    public GameObject characterAction_JumpR;
    public GameObject characterAction_JumpL;

	/// <summary>
	/// Offset added to the transform position to decide whether a jump faces left, right or centre.
	/// </summary>
	public Transform landingPosition;
	/// <summary>
	/// Maps auto-jump progress (0 to 1) to the lerp factor between start and target.
	/// </summary>
	public AnimationCurve animCurve;
    /// <summary>
    /// Active only while CheckMagneticTimer runs. Revive and ResetPosition also switch it off.
    /// </summary>
    public GameObject magnetCollider;

    public GameObject fxJetpack;
    public GameObject fxMagnet;
    public GameObject fxRevive;

    #endregion


    #region Protected methods

    /// <summary>
    /// Registers for events before any can arrive and hides all effects. It then loads the tuning
    /// values into the private fields by reference, passing one literal per key, for example 300
    /// for character_max_distance.
    /// </summary>
    private void Awake()
    {
        RegisterGameEvent(GameEventType.ChangeState);
        RegisterGameEvent(GameEventType.Dead_Character);
        RegisterGameEvent(GameEventType.Update_CharacterIndex);
        RegisterGameEvent(GameEventType.Resurrection_Character);
        RegisterGameEvent(GameEventType.Enable_Magnetic);
        RegisterGameEvent(GameEventType.Complete_CheckedReviveFoothold);
        RegisterGameEvent(GameEventType.GetItem_Foothold);

        this.fxJetpack.SetActive(false);
        this.fxMagnet.SetActive(false);
        this.fxRevive.SetActive(false);

        // Constraints
        MonoSingleton<TableManager>.Instance.GetConstraints("character_max_distance", ref this.characterMaxDistance, 300);
        MonoSingleton<TableManager>.Instance.GetConstraints("jump_speed", ref this.jumpSpeed, 0.2f);
        MonoSingleton<TableManager>.Instance.GetConstraints("spring_jump_speed", ref this.springJumpSpeed, 5.5f);
        MonoSingleton<TableManager>.Instance.GetConstraints("trampoline_jump_speed", ref this.trampolineJumpSpeed, 5.5f);
        MonoSingleton<TableManager>.Instance.GetConstraints("jetpack_jump_speed", ref this.jetpackJumpSpeed, 2.0f);
        MonoSingleton<TableManager>.Instance.GetConstraints("sticky_escape_count", ref this.stickyEscapeCount, 2);
        MonoSingleton<TableManager>.Instance.GetConstraints("magnetic_max_time", ref this.magneticMaxTime, 20);
    }

    /// <summary>
    /// Applies the current character's sprites and the idle pose once the object starts.
    /// </summary>
    private void Start()
    {
		this.SetImage();
    }

    /// <summary>
    /// Unregisters from events before the base teardown runs.
    /// </summary>
    public override void OnDestroy()
    {
        this.UnregisterGameEvent();

        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge)
    {
        switch (ge.event_type)
        {
		    // Caches the state because both trigger callbacks act only during InPlay_Jumping.
		    case GameEventType.ChangeState:
			    var gameState_Data = ge.ReadClass() as GameStateInfo;
                currentState = gameState_Data.currentState;

			    // A Jumping to Idle transition is a landing. The plate landed on decides whether
			    // the next jump is automatic.
			    if (gameState_Data.beforeState == GameState.InPlay_Jumping && 
                    gameState_Data.currentState == GameState.InPlay_Idle)
			    {
                    if (Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_spring || 
                        Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_trampoline)
				    {
					    // For spring and trampoline plates, height is a pass count from the table
					    // (spring_pass_count with 5, trampoline_pass_count with 10). It is sent
					    // with the jump type so the receiver can launch the auto-jump.
					    int height = 0;
					    Item_Character.JumpType jumptType = JumpType.Spring;
                        if (Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_spring)
                        {
						    MonoSingleton<TableManager>.Instance.GetConstraints("spring_pass_count", ref height, 5);
					    }
                        else if(Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_trampoline)
					    {
						    MonoSingleton<TableManager>.Instance.GetConstraints("trampoline_pass_count", ref height, 10);
						    jumptType = Item_Character.JumpType.Trampoline;
					    }
                        NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_34");
						NJUtil.SendGameEvent(GameEventType.Auto_Jump, null, true, height, jumptType);
				    }
				    else
				    {
					    // An ordinary plate still sends Auto_Jump, but with false, zero passes and
					    // Normal.
					    NJUtil.SendGameEvent(GameEventType.Auto_Jump, null, false, 0, JumpType.Normal);
				    }
			    }
                break;
		    case GameEventType.Dead_Character:
			    var deadType = ge.ReadEnum<DeadType>();

                // The magnet loop sound keeps playing until stopped, so it is stopped here when a
                // magnet is active at death.
                if (this.enableMagnetic)
                {
                    NJUtil.SendGameEvent(GameEventType.StopSound, null, "SFX_30");
                }

                // isHitThorn is set before the coroutine starts so OnTriggerEnter ignores
                // footholds during the thorn motion. StopAllCoroutines also ends any jump, fall,
                // follow or magnet timer.
                if (deadType == DeadType.HittheThorn || deadType == DeadType.HittheFire)
                {
                    this.isHitThorn = true;

                    this.StopAllCoroutines();
                    this.StartCoroutine("HitThorn");
				}
				else if (deadType == DeadType.ThrowtheBrokenWood || deadType == DeadType.ThrowtheSign)
                {
                    this.StopAllCoroutines();
                    this.StartCoroutine("Only_FallingCharacter");
                }
                break;
		    case GameEventType.Enable_Magnetic:
                // Resetting the elapsed time and restarting the timer gives a second magnet the
                // full duration again.
                this.magnetTime = 0f;

                // 공통.꺼질 때까지 초기화
                this.StopCoroutine("CheckMagneticTimer");
                this.StartCoroutine("CheckMagneticTimer");
                break;
		    case GameEventType.Update_CharacterIndex:
			    this.SetImage();
                break;
		    case GameEventType.Resurrection_Character:
                if (Item_Character.reviveFootholdItem != null)
                {
                    // StopAllCoroutines ends the magnet timer and any endless fall or thorn loop.
                    // That is why the magnet state and the death flags are cleared by hand below.
                    this.StopAllCoroutines();

                    NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_31");
                    NJUtil.SendGameEvent(GameEventType.StopSound, null, 
                        "SFX_30");

                    // 부활 후 자석자동 꺼짐
                    this.enableMagnetic = false;
                    this.magnetCollider.SetActive(false);
                    this.fxMagnet.SetActive(false);

                    this.isOnlyFall = false;
                    this.isHitThorn = false;

                    this.isStickyFoothold = false;
                    this.stickyCheckCount = 0;

                    this.fxMagnet.SetActive(false);

                    // Places the character on the revive foothold and makes it the grounded item,
                    // so the next Jump starts from there.
                    this.transform.localPosition = Item_Character.reviveFootholdItem.GetLandingPosition;
                    this.SetCharacterAction(CharacterActionType.IDLE);

                    Item_Character.currentGroundedItem = Item_Character.reviveFootholdItem;
                    Item_Character.currentGroundedItem.SetGrounded(this.transform);

					// Switching the effect off then on re-enables it even if it was still active
					// from an earlier revive.
					this.fxRevive.SetActive(false);
					this.fxRevive.SetActive(true);

                    DataManager.GetData.commonInfo.CharacterRevive();

                    // CheckNextItem and Revive_Character_SetComplete are sent only after the
                    // position, grounding and revive count are updated.
                    NJUtil.SendGameEvent(GameEventType.CheckNextItem, null);
                    NJUtil.SendGameEvent(GameEventType.Revive_Character_SetComplete, null);
                }
			    break;
			case GameEventType.Complete_CheckedReviveFoothold:
				// Copies the foothold chosen by FootholdController so a later
				// Resurrection_Character can use it.
				Item_Character.reviveFootholdItem = FootholdController.reviveFootholdItem;
                break;
            case GameEventType.GetItem_Foothold:
                // Turns a picked-up item into its effect event. MAGNET and JETPACK are handled,
                // and other types are ignored.
                TableContext_Data.RespawnItemType respawnItemType = ge.ReadEnum<TableContext_Data.RespawnItemType>();
                if (respawnItemType == TableContext_Data.RespawnItemType.MAGNET)
                {
                    NJUtil.SendGameEvent(GameEventType.Enable_Magnetic, null);
                }
                else if (respawnItemType == TableContext_Data.RespawnItemType.JETPACK)
                {
                    NJUtil.SendGameEvent(GameEventType.Enable_JetPack, null);
                }
                break;
        }
    }

	private void SetImage()
	{
        // Looks up the node of the currently selected character and applies each sprite slot. It
        // then resets the pose to idle, so a character change mid-play also shows the idle pose.
        var data = MonoSingleton<TableManager>.Instance.GetCharacterList(DataManager.GetData.characterInfo.currentCharacter);
        NJUtil.ChangeSprite(this.idle1, data, CharacterSpriteName.Idle_1);
        NJUtil.ChangeSprite(this.idle2, data, CharacterSpriteName.Idle_2);
        NJUtil.ChangeSprite(this.footIdle, data, CharacterSpriteName.Foot_Idle);
        NJUtil.ChangeSprite(this.jump1, data, CharacterSpriteName.Jump);
        NJUtil.ChangeSprite(this.footJumpC1, data, CharacterSpriteName.Foot_Jump_C);
        NJUtil.ChangeSprite(this.jump2, data, CharacterSpriteName.Jump);
        NJUtil.ChangeSprite(this.footJumpL, data, CharacterSpriteName.Foot_Jump_L);
        NJUtil.ChangeSprite(this.jump3, data, CharacterSpriteName.Jump);
        NJUtil.ChangeSprite(this.footJumpR, data, CharacterSpriteName.Foot_Jump_R);
        NJUtil.ChangeSprite(this.fall, data, CharacterSpriteName.Fall);
        NJUtil.ChangeSprite(this.footJumpC2, data, CharacterSpriteName.Foot_Jump_C);

        // 기본 액션.
        this.SetCharacterAction(CharacterActionType.IDLE);
	}

    /// <summary>
    /// Each pose object is active exactly when its type matches, so JUMP_LEFT leaves only
    /// characterAction_JumpL on.
    /// </summary>
    private void SetCharacterAction(CharacterActionType _type)
    {
        this.characterAction_Idle.SetActive(_type == CharacterActionType.IDLE);
        this.characterAction_Fall.SetActive(_type == CharacterActionType.FALL);
        this.characterAction_JumpC.SetActive(_type == CharacterActionType.JUMP_CENTER);
        this.characterAction_JumpR.SetActive(_type == CharacterActionType.JUMP_RIGHT);
        this.characterAction_JumpL.SetActive(_type == CharacterActionType.JUMP_LEFT);
    }

	/// <summary>
	/// Returns the character to a fresh start at pos. It stops every coroutine, clears the landing
	/// and sticky flags, the passed list and both static footholds, hides the effects, then
	/// announces Reset_Character.
	/// </summary>
	public void ResetPosition(Vector3 pos)
    {
        this.StopAllCoroutines();

        this.transform.localPosition = pos;

        this.isFirstMoveEnd = false;
        this.isHitThorn = false;

        this.isStickyFoothold = false;
        this.stickyCheckCount = 0;
        this.passedFootholdList.Clear();

        Item_Character.reviveFootholdItem = null;
        Item_Character.currentGroundedItem = null;

        this.magnetCollider.SetActive(false);

        this.fxJetpack.SetActive(false);
        this.fxMagnet.SetActive(false);
        this.fxRevive.SetActive(false);

        this.SetCharacterAction(CharacterActionType.IDLE);

        this.currentJumpType = JumpType.Normal;
        NJUtil.SendGameEvent(GameEventType.Reset_Character, null);
    }

    public void Jump(Item_Character.JumpType _jumpType, TouchPosition tp, 
        float xPos, Vector3 targetPos, Item_Foothold target = null)
    {
        // The type is recorded before the thorn check below. Any non-Normal type marks the jump as
        // automatic, which selects the curve path in ExcuteJump.
        this.currentJumpType = _jumpType;
        this.isAutoJump = _jumpType != JumpType.Normal;

        // Stops the foothold follower, so it no longer overwrites the position once the character
        // leaves.
        this.StopCoroutine("MoveWithFoothold");

        // Standing on a thorn plate blocks the jump entirely: no coroutine starts and the grounded
        // item is kept.
        if (Item_Character.currentGroundedItem != null && 
            Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_thorn)
        {
            return;
        }

        Item_Character.currentGroundedItem = null;

        this.passedFootholdList.Clear();

        this.isOnlyFall = false;
        this.isFirstMoveEnd = false;
        this.isTargetingMove = target != null;

        // On a sticky plate each jump attempt counts. With stickyEscapeCount 2, the first attempt
        // only hops in place (count 1) and the second clears the flag (count 2), so that jump runs
        // normally.
        if (this.isStickyFoothold)
        {
            ++(this.stickyCheckCount);

            if (this.stickyCheckCount >= stickyEscapeCount)
            {
                this.isStickyFoothold = false;
            }
        }

        if (this.isStickyFoothold)
        {
            this.StopCoroutine("StickyJump");
            this.StartCoroutine("StickyJump");
        }
        else
        {
            // Any real jump resets the escape count, so the next sticky plate needs the full count
            // again.
            this.stickyCheckCount = 0;

            if (this.isTargetingMove == false)
            {
                // An untargeted jump goes straight up to xPos at the current height plus
                // characterMaxDistance. For example, y 100 with 300 gives a target y of 400. The
                // two-argument constructor sets z to 0.
                targetPos = this.transform.localPosition;
                targetPos = new Vector3(xPos, targetPos.y + this.characterMaxDistance);
            }
            else
            {
                // A targeted jump claims its foothold now, so ExcuteJump grounds the character on
                // it when the flight ends.
                Item_Character.currentGroundedItem = target;
            }

            // The pose compares the landing point, not the raw position, with the target x. Equal
            // x values give the centre jump pose.
            Vector3 curCharacterPos = this.landingPosition.localPosition + this.transform.localPosition;

            if (curCharacterPos.x < targetPos.x)
            {
                this.SetCharacterAction(CharacterActionType.JUMP_RIGHT);
            }
            else if (curCharacterPos.x > targetPos.x)
            {
                this.SetCharacterAction(CharacterActionType.JUMP_LEFT);
            }
            else
            {
                this.SetCharacterAction(CharacterActionType.JUMP_CENTER);
            }

            this.targetPosition = targetPos;
            // The target height is broadcast before the motion starts.
            NJUtil.SendGameEvent(GameEventType.JumpStart, null, targetPos.y);
            this.StartCoroutine("ExcuteJump");
        }
    }

    /// <summary>
    /// Hops 30 units up from the stored sticky origin and back down. Progress moves at five times
    /// deltaTime toward 0.5, so each half takes about 0.1 s, after which the idle pose returns.
    /// </summary>
    private IEnumerator StickyJump()
    {
        NJUtil.SendGameEvent(GameEventType.Sticky_Jumped, null);

        this.SetCharacterAction(CharacterActionType.FALL);

        Vector3 currentPos = this.stickyFoothold_originPos;
        Vector3 targetPos = new Vector3(currentPos.x, currentPos.y + 30.0f, currentPos.z);

        bool isDown = false;

		float maxTime = 0.5f;
        float stackTime = 0.0f;

        while (true)
        {
            this.transform.localPosition = Vector3.Lerp(currentPos, targetPos, stackTime / maxTime);

            // The exit check comes after the position is set, so the last frame puts the character
            // exactly back at the origin.
            if (isDown && stackTime == 0)
            {
                break;
            }

            if (isDown == false)
            {
                stackTime += (Time.deltaTime * 5.0f);
            }
            else
            {
                stackTime -= (Time.deltaTime * 5.0f);
            }

            // Clamping at the ends flips the direction at the top and stops at zero at the bottom,
            // which the exit check above needs to match exactly.
            if (isDown == false && stackTime >= maxTime)
            {
                stackTime = maxTime;
                isDown = true;
            }
            else if (isDown && stackTime <= 0.0f)
            {
                stackTime = 0.0f;
            }

            yield return null;
        }

        this.SetCharacterAction(CharacterActionType.IDLE);
    }

    private IEnumerator ExcuteJump()
    {
        NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_8");

        // The auto-jump lerps from the start to the target through animCurve. Progress runs from 0
        // to autoJumpSpeed.
        if (this.isAutoJump)
        {
            // 자동점프 수학공식
            float stackValue = 0.0f;
            Vector3 startPos = this.transform.localPosition;

            // maxDistance is the diagonal from the left edge at height 0 to the mirrored right
            // edge at characterMaxDistance. Progress grows by deltaTime times maxDistance over
            // curDistance, so a flight lasts autoJumpSpeed times curDistance over maxDistance. For
            // example, jumpSpeed 0.2 times spring 5.5 gives 1.1 s for a full diagonal and 0.55 s
            // for half of it.
            var v_start = new Vector3(CommonInfo.LEFT_POSITION, 0);
            var v_end = new Vector3(CommonInfo.LEFT_POSITION * -1f, this.characterMaxDistance);
            float maxDistance = Vector3.Distance(v_start, v_end);
            float curDistance = Vector3.Distance(startPos, this.targetPosition);

            float addValue = 1.0f;
            if (this.currentJumpType == JumpType.Spring)
            {
                addValue = this.springJumpSpeed;
            }
            else if (this.currentJumpType == JumpType.Trampoline)
            {
                addValue = this.trampolineJumpSpeed;
            }
            else if(this.currentJumpType == JumpType.Jetpack)
            {
                addValue = this.jetpackJumpSpeed;
            }

            // A Normal type never reaches this branch, so addValue of 1 applies only to auto types
            // not listed above.
            float autoJumpSpeed = this.jumpSpeed * addValue;

            if (this.currentJumpType == JumpType.Jetpack)
            {
                this.fxJetpack.SetActive(true);
            }

            while (true)
            {
                // Clamping lets the final frame evaluate the curve at exactly 1. The loop then
                // breaks on the following check, after that frame has been shown.
                if (stackValue >= autoJumpSpeed)
                {
                    stackValue = autoJumpSpeed;
                }

                this.transform.localPosition = Vector3.Lerp(startPos, this.targetPosition, 
                    this.animCurve.Evaluate(stackValue / autoJumpSpeed));
                
                yield return null;

                if (stackValue == autoJumpSpeed)
                {
                    break;
                }

                stackValue += (Time.deltaTime * (maxDistance / curDistance));
            }

			// The jetpack effect is switched off at the end of the flight. OnTriggerExit also
			// switches it off when it cuts the flight short.
			if (this.fxJetpack.activeSelf == true)
			{
				this.fxJetpack.SetActive(false);
			}
        }
        else
        {
			// 일반점프 수학공식
			#region 수학

			Vector3 vStartPos = this.transform.localPosition;		// 시작 위치
			Vector3 vEndPos = this.targetPosition;					// 끝 위치
			Vector3 vPos = this.transform.localPosition;			// 플레이어의 위치
			float fV_X = 0;				// x축 시작 속도
			float fV_Y = 0;				// y축 시작 속도
			float fg = 0;				// 중력 가속도
			float fEndTime = 0;			// 끝 시간
			float fHeight = 0;
			float fEndHeight = 0;
			// jumpSpeed is the time to the apex, and the apex lies characterMaxDistance above the
			// start.
			float fMaxTime = jumpSpeed;  // 하강지점의 시간			
			float fMaxHeight = vStartPos.y + characterMaxDistance;        // 최대 높이

			// 높이차이
			fEndHeight = vEndPos.y - vStartPos.y;
			fHeight = fMaxHeight - vStartPos.y;

			// These choices give an apex at exactly fMaxTime. For example, height 300 and time 0.2
			// give a gravity of 600 / 0.04 = 15000 and a vertical speed of 2 * 300 / 0.2 = 3000.
			fg = 2 * fHeight / (fMaxTime * fMaxTime);
			fV_Y = Mathf.Sqrt(2 * fg * fHeight);

			// 끝시간은 2차방정식 (at^2 + bt + c = 0)
			float a = fg;
			// The equation solves vY*t - 0.5*g*t^2 = fEndHeight, doubled to g*t^2 - 2*vY*t +
			// 2*fEndHeight = 0. With the numbers above and an end height of 0, the roots are 0 and
			// 0.4.
			float b = -2 * fV_Y;
			float c = 2 * fEndHeight;
			// A target above the apex has no real root. With the root term forced to 0, the end
			// time becomes vY/g, the apex time.
			float _sr = Mathf.Sqrt(b * b - 4 * a * c);
            if (float.IsNaN (_sr)) {
				_sr = 0;
			}
			// The larger root is taken, so the character lands on the descending side of the arc.
			fEndTime = (-b + _sr) / (2 * a);

			// 시간에 따라 도달할 수 있는 거리로 시작속도를 구한다.
			fV_X = -(vStartPos.x - vEndPos.x) / fEndTime;

			#endregion

            float stackTime = 0.0f;

			while (true)
			{
                vPos.x = vStartPos.x + (fV_X * stackTime);
                vPos.y = vStartPos.y + (fV_Y * stackTime) - (0.5f * fg * stackTime * stackTime);
				vPos.z = 0;

                this.transform.localPosition = vPos;

				yield return null;

				// The check follows the yield, so the last computed frame is shown before the
				// position snaps to the exact target.
				if (stackTime >= fEndTime)
				{
					this.transform.localPosition = vEndPos;
					break;
				}
                
                stackTime += Time.deltaTime;
            }
        }

        // Marks the flight as over. After this, OnTriggerEnter lands only targeted jumps, and
        // FallingCharacter is allowed to run.
        this.isFirstMoveEnd = true;

        // Landing makes the foothold carry the character and stores whether it is sticky. It also
        // keeps the landing spot for StickyJump, follows a moving plate, and reports the foothold
        // number.
        if (Item_Character.currentGroundedItem != null)
        {
            this.SetCharacterAction(CharacterActionType.IDLE);
            Item_Character.currentGroundedItem.SetGrounded(this.transform);
            this.isStickyFoothold = Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_sticky;
            this.stickyFoothold_originPos = this.transform.localPosition;

            if (Item_Character.currentGroundedItem.IsMoveFoothold)
            {
                this.StartCoroutine("MoveWithFoothold");
            }

            NJUtil.SendGameEvent(GameEventType.OnGroundedCharacter, null, 
				Item_Character.currentGroundedItem.GetNumber);
        }
        else
        {
            // No foothold was set by a target or a trigger, so the character drops.
            this.StartCoroutine("FallingCharacter");
        }
    }

	/// <summary>
	/// Distance moved per frame, so the fall speed depends on frame rate.
	/// </summary>
	private float fallingSpeed = 0.05f;
    /// <summary>
    /// Runs only after an untargeted flight has finished. It drops forever until the dead zone
    /// trigger or another event stops all coroutines. For a targeted jump it ends at once without
    /// moving.
    /// </summary>
    private IEnumerator FallingCharacter()
    {
        if (this.isTargetingMove == false && this.isFirstMoveEnd)
        {
            NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_33");

            this.SetCharacterAction(CharacterActionType.IDLE);

            while (true)
            {
                this.transform.Translate((Vector3.down * this.fallingSpeed), Space.Self);
                yield return null;
            }
        }
    }

    private IEnumerator Only_FallingCharacter()
    {
        // isOnlyFall makes OnTriggerEnter ignore footholds, so the falling body cannot land. The
        // fall continues until the dead zone.
        this.isOnlyFall = true;

        NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_33");
		
        this.SetCharacterAction(CharacterActionType.FALL);

        while (true)
        {
            this.transform.Translate((Vector3.down * this.fallingSpeed), Space.Self);
            yield return null;
        }
    }

    /// <summary>
    /// Position at the moment of the last landing. StickyJump hops from and back to this point.
    /// </summary>
    private Vector3 stickyFoothold_originPos = Vector3.zero;
    /// <summary>
    /// Moving footholds entered during the flight. Leaving one of them while at or above its
    /// landing height lands the character on it through OnTriggerExit.
    /// </summary>
    private List<Item_Foothold> passedFootholdList = new List<Item_Foothold>();

	private IEnumerator AdjustLandingPoint()
	{
		// Both positions are local positions. Since GetLandingPosition equals the current
		// position, targetPos works out to the foothold's landing point; only its y is used and x
		// stays put. For example, y 510 over a foothold at 500 eases down to 500 over 0.05 s.
		Vector3 distance = this.GetLandingPosition - Item_Character.currentGroundedItem.GetLandingPosition;
		Vector3 currentPos = this.transform.localPosition;
        Vector3 targetPos = currentPos - distance;

        float maxValue = 0.05f;
        float stackValue = 0f;

        float startValue = currentPos.y;
        float endValue = targetPos.y;

        float currentValue_Float = 0.0f;
        Vector3 currentValue_Vector = new Vector3(currentPos.x, currentValue_Float, 0.0f);

        while (true)
        {
            currentValue_Float = Mathf.Lerp(startValue, endValue, stackValue / maxValue);

            currentValue_Vector.y = currentValue_Float;
            this.transform.localPosition = currentValue_Vector;

            // The break check comes before the yield, so the frame that reaches maxValue is the
            // last one and ends exactly on the target.
            if (stackValue == maxValue)
            {
                break;
            }

            yield return null;

            stackValue += Time.deltaTime;

            if (stackValue > maxValue)
            {
                stackValue = maxValue;
            }
        }

        this.SetCharacterAction(CharacterActionType.IDLE);

        // These are the same grounding steps as the end of ExcuteJump, since this path replaces
        // the cancelled flight.
        Item_Character.currentGroundedItem.SetGrounded(this.transform);
        this.isStickyFoothold = Item_Character.currentGroundedItem.GetFootholdProperty == TableContext_Data.Property.plate_sticky;
        this.stickyFoothold_originPos = this.transform.localPosition;

        if (Item_Character.currentGroundedItem.IsMoveFoothold)
        {
            this.StartCoroutine("MoveWithFoothold");
        }

		NJUtil.SendGameEvent(GameEventType.OnGroundedCharacter, null, 
			Item_Character.currentGroundedItem.GetNumber);
        
        yield return null;
	}

    private IEnumerator MoveWithFoothold()
    {
        // Copies the foothold's character position at the end of every frame. It stops when the
        // grounded item is cleared or no longer moves, and Jump also stops it by name.
        while (true)
        {
            if (Item_Character.currentGroundedItem == null || Item_Character.currentGroundedItem.IsMoveFoothold == false)
            {
                break;
            }

            this.transform.localPosition = Item_Character.currentGroundedItem.GetCharacterPosition;

            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator HitThorn()
    {
        // Shows the fall pose, waits 0.5 s, then moves up by a speed that drops by deltaTime each
        // frame. At 0.1 the speed turns negative after about 0.1 s, so the body rises briefly and
        // then falls ever faster until something stops all coroutines.
        this.SetCharacterAction(CharacterActionType.FALL);

        // 딜레이.
        yield return new WaitForSeconds(0.5f);

        NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_33");
        
        float startSpeed = 0.1f;
        Vector3 curValue = Vector3.up;

        while (true)
        {
            this.transform.Translate(curValue * startSpeed, Space.Self);
            yield return null;

            startSpeed -= Time.deltaTime;
        }
    }

	private IEnumerator CheckMagneticTimer()
	{
		// 우선 끄고 소리 처리
		NJUtil.SendGameEvent(GameEventType.StopSound, null, 
			"SFX_30");
		NJUtil.SendGameEvent(GameEventType.PlaySound, null, 
			"SFX_30");

		// 자석 활성화
		this.enableMagnetic = true;
		this.magnetCollider.SetActive(true);
		this.fxMagnet.SetActive(true);

		// 자석 타이머
		while (true)
		{
			// Runs until the elapsed time exceeds magneticMaxTime seconds. The Enable_Magnetic
			// handler zeroes magnetTime before each restart.
			if (this.magnetTime > this.magneticMaxTime)
			{
				break;
			}

			magnetTime += Time.deltaTime;
			yield return null;
		}

		this.enableMagnetic = false;
		this.magnetCollider.SetActive(false);
		this.fxMagnet.SetActive(false);

		NJUtil.SendGameEvent(GameEventType.StopSound, null, 
			"SFX_30");
	}

	private void OnTriggerEnter(Collider other)
    {
        // The dead zone is checked before the death flags, so a character in a thorn or falling
        // motion still dies here. The Fall death type starts no further motion in HandleGameEvent.
        if (other.CompareTag(TagNames.DeadZone.ToString()))
        {
            Item_Character.currentGroundedItem = null;

            StopAllCoroutines();
            NJUtil.SendGameEvent(GameEventType.Dead_Character, null, DeadType.Fall);

			return;
        }

        if (this.isHitThorn == true || this.isOnlyFall == true)
            return;
        
        // Footholds count only while the game state is InPlay_Jumping, as cached from ChangeState.
        if (other.CompareTag(TagNames.Foothold.ToString()) && currentState == GameState.InPlay_Jumping)
        {
            Item_Foothold target = other.GetComponent<Item_Foothold>();

            if (target == null)
            {
                return;
            }

            // After the flight ends, only a targeted jump lands on the foothold it touches. An
            // untargeted one keeps falling.
            if (this.isFirstMoveEnd == true)
            {
                // These are the same grounding steps as the end of ExcuteJump, applied to the
                // foothold actually touched.
                if (this.isTargetingMove == true)
                {
                    this.SetCharacterAction(CharacterActionType.IDLE);
                    target.SetGrounded(this.transform);
                    this.isStickyFoothold = target.GetFootholdProperty == TableContext_Data.Property.plate_sticky;
                    this.stickyFoothold_originPos = this.transform.localPosition;
                    Item_Character.currentGroundedItem = target;
                    
                    if (Item_Character.currentGroundedItem.IsMoveFoothold)
                    {
                        this.StartCoroutine("MoveWithFoothold");
                    }

                    NJUtil.SendGameEvent(GameEventType.OnGroundedCharacter, null, 
						Item_Character.currentGroundedItem.GetNumber);
                }
            }
            else
            {
                // During the flight, each moving foothold is recorded once, matched by
                // itemUniqueIndex, so OnTriggerExit can recognise it later.
                bool checkPassed = false;
                for (int i = 0; i < this.passedFootholdList.Count; ++i)
                {
                    if (this.passedFootholdList[i].mStateInfo.itemUniqueIndex == 
                        target.mStateInfo.itemUniqueIndex)
                    {
                        checkPassed = true;
                        break;
                    }
                }

                if (checkPassed == false && target.IsMoveFoothold == true)
                {
                    this.passedFootholdList.Add(target);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Foothold.ToString()) && currentState == GameState.InPlay_Jumping)
        {
            Item_Foothold target = other.GetComponent<Item_Foothold>();

            if (target == null)
            {
                return;
            }

            if (this.isFirstMoveEnd == false)
            {
                // Leaving a recorded moving foothold while at or above its landing height means
                // the character passed up through it. The flight is cancelled and the character
                // settles onto it.
                if (this.GetLandingPosition.y >= target.GetLandingPosition.y)
                {
                    bool checkPassed = false;
                    for (int i = 0; i < this.passedFootholdList.Count; ++i)
                    {
                        if (target.mStateInfo.itemUniqueIndex == this.passedFootholdList[i].mStateInfo.itemUniqueIndex)
                        {
                            checkPassed = true;
                            break;
                        }
                    }

                    if (checkPassed == true)
                    {
					    this.isFirstMoveEnd = true;
					    Item_Character.currentGroundedItem = target;

					    this.fxJetpack.SetActive(false);
					    // ExcuteJump was started by name, so it can be stopped by name here before
					    // AdjustLandingPoint takes over the landing.
					    this.StopCoroutine("ExcuteJump");
					    this.StartCoroutine("AdjustLandingPoint");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Apex height of a normal jump and the height added for an untargeted target. It also sets the
    /// reference diagonal for auto-jump timing.
    /// </summary>
    private int characterMaxDistance;
    private float springJumpSpeed;
    private float trampolineJumpSpeed;
    private float jetpackJumpSpeed;
    private Vector3 targetPosition;

    #endregion

    #region 자석 관련

    private int magneticMaxTime;
    private bool enableMagnetic;
    private float magnetTime;

    #endregion

    #region 발판 체크용

    private GameState currentState;
	private bool isFirstMoveEnd;
	private bool isTargetingMove;
	/// <summary>
	/// Time to the apex of a normal jump, and the base duration multiplied by each auto-jump
	/// factor.
	/// </summary>
	private float jumpSpeed;
    private bool isHitThorn;
    private bool isOnlyFall;
    private bool isStickyFoothold;
    private bool isAutoJump;

    private Item_Character.JumpType currentJumpType;

    /// <summary>
    /// Number of jump attempts needed to leave a sticky plate. Only StickyJump hops happen before
    /// it is reached.
    /// </summary>
    private int stickyEscapeCount;
    private int stickyCheckCount;

    #endregion
}
