/*
 * Shifts chosen transforms for the 9:19.5 resolution by adding to each transform's local position
 * the offset at the same index in movePosition. It runs once, in Awake, and only when both lists
 * are non-empty and of equal length.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolusionChecker : MonoBehaviour
{
	public List<Transform> targetTransform;
	public List<Vector3> movePosition;

	void Awake()
	{
		if (EventSingleton<GameManager>.Instance.currentResolution == ResolutionType.resolution_9v19_5
			&& targetTransform != null && targetTransform.Count > 0 && targetTransform.Count == movePosition.Count)
		{
			ChangePosition();
		}
	}

	void ChangePosition()
	{
		for (int i = 0; i < targetTransform.Count; i++)
		{
			// Example: a local position of (0, 100, 0) with an offset of (0, -40, 0) becomes (0,
			// 60, 0).
			targetTransform[i].localPosition += movePosition[i];
		}
	}
}
