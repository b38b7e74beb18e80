/*
 * Deactivates this component's own game object when EndAnimation is called.
 */
using UnityEngine;

public class EventChecker_GetCoin : MonoBehaviour {

	public void EndAnimation()
	{
		this.gameObject.SetActive(false);
	}
}
