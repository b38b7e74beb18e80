/*
 * Boots the game at given screen aspects and checks how the layout adapts. It checks the
 * resolution type chosen, where ResolusionChecker moves its first target, the UI_Intro and UI_Main
 * scales, and PwSetResolution's fitting. It also checks that the Test component carries a player
 * along its jump arc.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShapeTests
{
	static Host Boot(string aspect)
	{
		// The GUID gives every boot a new data directory, so no earlier save is read.
		Host host = new Host(new[] { "--aspect", aspect, "--data", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shape-" + System.Guid.NewGuid()) });
		host.Wait(0.5f);
		return host;
	}

	[Fact]
	public void EachScreenShapePicksItsResolutionAndMovesTheTallTargets()
	{
		// 1:1 matches none of the listed shapes and is expected to fall back to 9:16.
		var shapes = new[] {
			("9:19.5", ResolutionType.resolution_9v19_5), ("9:18.5", ResolutionType.resolution_9v18_5),
			("9:18", ResolutionType.resolution_9v18), ("9:16", ResolutionType.resolution_9v16),
			("10:16", ResolutionType.resolution_10v16), ("3:4", ResolutionType.resolution_3v4),
			("1:1", ResolutionType.resolution_9v16),
		};
		foreach (var (aspect, expected) in shapes) {
			Host host = Boot(aspect);
			Assert.Contains("resolution: " + expected, host.Screen());
			ResolusionChecker checker = Object.FindObjectOfType<ResolusionChecker>();
			// Only the tallest shape lifts the first target, by 60 to -500; every other shape
			// leaves it at -560.
			float offset = expected == ResolutionType.resolution_9v19_5 ? 60 : 0;
			Assert.Equal(-560 + offset, checker.targetTransform[0].localPosition.y, 3);
		}
	}

	[Fact]
	public void WindowsFitTheShape()
	{
		foreach (var (aspect, introScale, mainScale) in new[] { ("3:4", 1f, 0.75f), ("9:19.5", 1.4f, 1f) }) {
			Host host = Boot(aspect);
			DataManager.GetUserData();
			host.Wait(6);
			Assert.Equal(introScale, Object.FindObjectOfType<UI_Intro>().contentTransform.localScale.x, 3);
			// The main window's scale is read after three escape keys from the intro.
			host.Run("key escape"); host.Run("key escape"); host.Run("key escape");
			Assert.Equal(mainScale, Object.FindObjectOfType<UI_Main>().transform.localScale.x, 3);
		}
	}

	[Fact]
	public void SetResolutionFitsItsTargetsOnceOnAMobilePlayer()
	{
		Boot("3:4");
		PwSetResolution fitter = Object.FindObjectOfType<PwSetResolution>();
		fitter.SetResolution();
		Transform withItem = fitter.targetObject[0], plain = fitter.targetObject[1];
		Assert.Equal(0.75f, withItem.localScale.x, 3);
		Assert.Equal(40f, withItem.GetComponent<SetResolutionItem>().containerTransform.localPosition.y, 3);
		Assert.Equal(0.75f, plain.localScale.x, 3);
		// The target without a SetResolutionItem is scaled the same and ends up named
		// Rescale_Parent. The background is sized 720 by 960, which is the 3:4 shape.
		Assert.Equal("Rescale_Parent", plain.name);
		Assert.Equal(720, fitter.backGroundImage.width);
		Assert.Equal(960, fitter.backGroundImage.height);

		// A second SetResolution must not scale again: the target reset to one stays at one.
		plain.localScale = Vector3.one;
		fitter.SetResolution();
		Assert.Equal(1f, plain.localScale.x, 3);
	}

	[Fact]
	public void TheJumpArcComponentCarriesThePlayerOverTheArcToTheEnd()
	{
		Engine.Reset();
		GameObject root = new GameObject("Arc");
		// The root stays inactive while the fields are set, so Unity runs the component's Awake
		// only on activation, after player and positions are assigned.
		root.SetActive(false);
		Test arc = root.AddComponent<Test>();
		arc.player = new GameObject("Player").transform;
		arc.startPosition = new GameObject("Start").transform;
		arc.endPosition = new GameObject("End").transform;
		arc.endPosition.localPosition = new Vector3(240, 50, 0);
		root.SetActive(true);

		float highest = 0;
		for (int i = 0; i < 60; i++) {
			Engine.Step();
			highest = Mathf.Max(highest, arc.player.localPosition.y);
		}
		Assert.True(highest > 50, "the player rises above the end on the way");
		Assert.Equal(new Vector3(240, 50, 0), arc.player.localPosition);
	}
}
