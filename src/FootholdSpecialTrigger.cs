/*
 * Drives the hazard behaviour of one foothold child: thorns, breaking wood, timed fire and a
 * flipping sign. Item_Foothold calls SetOn when a foothold is laid out, SetPlayerGrounded on
 * landing and jumping, and SetOff when it stops. The game events ChangeState and Touched arm the
 * checks or reset them. OnTriggerStay and the coroutines turn a grounded player on an active
 * hazard into a Dead_Character event.
 */
using UnityEngine;
using System.Collections;


public class FootholdSpecialTrigger : GameEventHandler
{
	#region package
	/// <summary>
	/// Chooses which hazard branch this child runs. SetOn only starts a hazard when the foothold's
	/// table property equals this value.
	/// </summary>
	public TableContext_Data.Property specialType;
	public GameObject valueObj;
	/// <summary>
	/// For broken wood, index 0 is the intact look and index 1 the broken look. For fire, every
	/// entry is scaled in and out.
	/// </summary>
	public GameObject[] valueObjs;

	private Item_Foothold parentItem;

	private GameState currentState;
	private bool isCheckStart;
	private bool isPlayerGrounded;

	/// <summary>
	/// Static, so this flag is shared by every trigger in the scene. Once one hazard fires or
	/// starts breaking, all triggers stop checking until the next ChangeState event.
	/// </summary>
	private static bool isChecking = true;
	private float brokenwoodStackTime;
	private float reverseTime;
	private float maxBrokenwoodTime;
	private bool isFireOn;
	/// <summary>
	/// Length in seconds of each fire scale tween. FireTimeChecker also waits this long after the
	/// first shrink.
	/// </summary>
	private float fireSizeChangeTime = 0.05f;
	#endregion

	#region GameEventHandler
	private void Awake()
	{
		parentItem = GetComponentInParent<Item_Foothold>();

		// Both timings come from the constraints table, read by ref into the fields.
		MonoSingleton<TableManager>.Instance.GetConstraints("wood_broken_time", ref maxBrokenwoodTime, 0.5f);
		MonoSingleton<TableManager>.Instance.GetConstraints("fire_reverse_time", ref reverseTime, 0.3f);
	}
	void OnEnable()
	{
		RegisterGameEvent(GameEventType.ChangeState);
		RegisterGameEvent(GameEventType.Touched);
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
			currentState = (ge.ReadClass() as GameStateInfo).currentState;
			// Hazards are armed only in InPlay_Idle; any other state disarms them.
			isCheckStart = currentState == GameState.InPlay_Idle;
			isChecking = (currentState == GameState.InPlay_Idle);
			break;
		case GameEventType.Touched:
			// A Touched event cancels a pending wood break and clears its timer, so the next
			// landing starts counting from zero.
			isPlayerGrounded = false;
			brokenwoodStackTime = 0f;
			StopCoroutine("BrokenWoodTimeChecker");
			break;
		}
	}
	#endregion

	#region Public Function
	public void SetOn(TableContext_Data.Property fhProperty)
	{
		brokenwoodStackTime = 0f;

		// Inactive children are skipped because coroutines cannot start on an inactive object.
		if (!gameObject.activeSelf)
			return;

		switch (specialType)
		{
		case TableContext_Data.Property.Invalid:
		case TableContext_Data.Property.plate_wood1:
		case TableContext_Data.Property.plate_wood2:
		case TableContext_Data.Property.plate_wood3:
		case TableContext_Data.Property.plate_wood4:
		case TableContext_Data.Property.plate_wood5:
		case TableContext_Data.Property.plate_wood6:
		case TableContext_Data.Property.plate_thorn:
			break;
		case TableContext_Data.Property.plate_brokenwood:
			if (fhProperty == specialType && valueObjs != null)
			{
				valueObjs[0].SetActive(true);
				valueObjs[1].SetActive(false);
			}
			break;
		case TableContext_Data.Property.plate_fire:
			if (fhProperty == specialType)
			{
				// Coroutines are stopped first so that a reused foothold never runs two fire or
				// sign timers at once.
				StopAllCoroutines();
				StartCoroutine("FireTimeChecker");
			}
			break;
		case TableContext_Data.Property.plate_sign:
			if (fhProperty == specialType)
			{
				StopAllCoroutines();
				StartCoroutine("SignTimeChecker");
			}
			break;
		}
	}
	public void SetOff()
	{
		StopAllCoroutines();
	}

	public void SetPlayerGrounded(bool isEnable)
	{
		isPlayerGrounded = isEnable;
	}
	public void SetUniqueNumber(int number)
	{
	}
	#endregion

	#region
	void OnTriggerStay(Collider other)
	{
		if (!isChecking)
			return;
		switch (specialType)
		{
		case TableContext_Data.Property.plate_thorn:
			if (isCheckStart && isPlayerGrounded)
			{
				if (other.CompareTag(TagNames.Character.ToString()))
				{
					// Both flags are cleared before the death event is sent, so the next physics
					// frame cannot report a second death.
					isChecking = false;
					isCheckStart = false;
					isPlayerGrounded = false;
					NJUtil.SendGameEvent(GameEventType.Dead_Character, null, DeadType.HittheThorn);
				}
			}
			break;
		case TableContext_Data.Property.plate_brokenwood:
			if ((isChecking) && isPlayerGrounded)
			{
				// Clearing the shared flag makes the countdown start only once per landing. Thorn
				// and fire checks elsewhere are also paused until the state returns to
				// InPlay_Idle.
				isChecking = false;
				StartCoroutine("BrokenWoodTimeChecker");
			}
			break;
		case TableContext_Data.Property.plate_fire:
			if ((isChecking) && isPlayerGrounded && isFireOn)
			{
				isChecking = false;
				isPlayerGrounded = false;
				StopCoroutine("FireTimeChecker");
				NJUtil.SendGameEvent(GameEventType.Dead_Character, null, DeadType.HittheFire);
			}
			break;
		}
	}
	#endregion

	#region Coroutine BrokenWoodTimeChecker()
	/// <summary>
	/// Counts time spent standing on broken wood. At maxBrokenwoodTime (default 0.5 s) it kills the
	/// player, tells the parent to stop its coroutines and swaps to the broken look.
	/// </summary>
	IEnumerator BrokenWoodTimeChecker()
	{
		while (true)
		{
			brokenwoodStackTime += Time.deltaTime;
			if (brokenwoodStackTime >= maxBrokenwoodTime)
			{
				isPlayerGrounded = false;
				NJUtil.SendGameEvent(GameEventType.Dead_Character, null, DeadType.ThrowtheBrokenWood);
				parentItem.SetBrokenWood();
				valueObjs[0].SetActive(false);
				valueObjs[1].SetActive(true);
				break;
			}
			yield return null;
		}
	}
	#endregion

	#region Coroutine FireTimeChecker()
	/// <summary>
	/// Alternates fire on and off for reverseTime each. stackTime counts up while the fire is on
	/// and down while it is off. Example with 0.3: on from 0 to 0.3, then off from 0.3 back below
	/// 0, then on again.
	/// </summary>
	IEnumerator FireTimeChecker()
	{
		float stackTime = 0;
		isFireOn = false;

		if (valueObjs != null)
		{
			for (int i = 0; i < valueObjs.Length; i++)
			{
				StartCoroutine(FireSizeChange(valueObjs[i].transform, isFireOn));
			}
			yield return new WaitForSeconds(fireSizeChangeTime);
		}

		while (true)
		{
			// When the fire turns off, stackTime is clamped to reverseTime so the off phase lasts
			// exactly as long as the on phase.
			if (isFireOn && stackTime > reverseTime)
			{
				stackTime = reverseTime;
				isFireOn = false;
				for (int i = 0; i < valueObjs.Length; i++)
				{
					StartCoroutine(FireSizeChange(valueObjs[i].transform, isFireOn));
				}
			}
			else if (!isFireOn && stackTime < 0)
			{
				stackTime = 0;
				isFireOn = true;
				for (int i = 0; i < valueObjs.Length; i++)
				{
					StartCoroutine(FireSizeChange(valueObjs[i].transform, isFireOn));
				}
			}


			if (isFireOn)
			{
				stackTime += Time.deltaTime;
			}
			else
			{
				stackTime -= Time.deltaTime;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Lerps the scale from zero to one, or from one to zero, over fireSizeChangeTime. stackValue
	/// is clamped so the last frame lands exactly on the end scale, and the equality test then ends
	/// the loop.
	/// </summary>
	IEnumerator FireSizeChange(Transform fireTransform, bool isOn)
	{
		float maxValue = fireSizeChangeTime;
		float stackValue = 0;
		Vector3 startValue = isOn ? Vector3.zero : Vector3.one;
		Vector3 endValue = isOn ? Vector3.one : Vector3.zero;
		while (true)
		{
			if (stackValue >= maxValue)
			{
				stackValue = maxValue;
			}
			fireTransform.localScale = Vector3.Lerp(startValue, endValue, stackValue / maxValue);

			if (stackValue == maxValue)
			{
				break;
			}
			stackValue += Time.deltaTime;
			yield return null;
		}
	}
	#endregion

	#region Coroutine SignTimeChecker()
	/// <summary>
	/// Toggles valueObj through the same up and down timer, using sign_reverse_time (default 1 s).
	/// valueObj is shown while isSignOff is true. A grounded player in that phase dies and the loop
	/// ends.
	/// </summary>
	IEnumerator SignTimeChecker()
	{
		float signReverseTime = 0f;
		MonoSingleton<TableManager>.Instance.GetConstraints("sign_reverse_time", ref signReverseTime, 1f);
		float stackTime = 0f;
		bool isSignOff = false;
		while (true)
		{
			if (isSignOff)
			{
				// The activeSelf checks avoid calling SetActive again on every frame.
				if (valueObj != null && !valueObj.activeSelf)
				{
					valueObj.SetActive(true);
				}
			}
			else
			{
				if (valueObj != null && valueObj.activeSelf)
				{
					valueObj.SetActive(false);
				}
			}

			if (isPlayerGrounded && isSignOff)
			{
				isPlayerGrounded = false;
				NJUtil.SendGameEvent(GameEventType.Dead_Character, null, DeadType.ThrowtheSign);
				break;
			}

			if (isSignOff)
			{
				stackTime += Time.deltaTime;
			}
			else
			{
				stackTime -= Time.deltaTime;
			}
			// The first frame drives stackTime below zero, so the sign enters its isSignOff phase
			// after one frame.
			if (isSignOff && stackTime >= signReverseTime)
			{
				stackTime = signReverseTime;
				isSignOff = false;
			}
			else if (!isSignOff && stackTime <= 0)
			{
				stackTime = 0;
				isSignOff = true;
			}
			yield return null;
		}
	}
	#endregion
}
