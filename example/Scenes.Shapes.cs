// The Main scene's screen-shape fitters: a PwSetResolution over two interface groups (one with a
// SetResolutionItem) and the background, and a ResolusionChecker for the 9:19.5 offsets.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void AddShapeFitters(GameObject uiRoot)
	{
		GameObject top = Obj("TopGroup", uiRoot, 0, 560);
		SetResolutionItem item = top.AddComponent<SetResolutionItem>();
		item.containerTransform = Obj("TopContainer", top).transform;
		item.v3Pos_9v19_5 = new Vector3(0, -60, 0);
		item.v3Pos_3v4 = new Vector3(0, 40, 0);
		item.v3Scale_3v4 = Vector3.one * 0.75f;
		GameObject bottom = Obj("BottomGroup", uiRoot, 0, -560);

		PwSetResolution fitter = uiRoot.AddComponent<PwSetResolution>();
		fitter.targetObject = new[] { top.transform, bottom.transform };
		fitter.backGroundImage = Sprite(uiRoot, "BackGroundImage", "bg_main");
		fitter.autoResize = true;

		ResolusionChecker checker = uiRoot.AddComponent<ResolusionChecker>();
		checker.targetTransform = new List<Transform> { bottom.transform };
		checker.movePosition = new List<Vector3> { new Vector3(0, 60, 0) };
	}
}
