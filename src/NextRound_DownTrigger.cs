/*
 * Calls the parent next-round UI's down-point handler when a DeadZone-tagged collider enters this
 * trigger.
 */
using UnityEngine;

public class NextRound_DownTrigger : MonoBehaviour {

	public InGameUI_NextRound parentUI;

	private void OnTriggerEnter(Collider other) {
		if(NJUtil.CompareTag(other, TagNames.DeadZone))
			parentUI.OnHit_DownPoint();
	}
}
