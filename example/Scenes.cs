// The host's part of the engine: the Title and Main scenes and every prefab that
// NJUtil.GetPrefab_Path names, built in code through the same UnityEngine calls that Unity's
// scene and prefab files would make. The tests use the same builders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// px to world units, as NGUI's UIRoot: 1 wu = 640 px.
	public const float RootScale = 2f / 1280f;

	/// <summary>
	/// Copied into GameManager.isAssetBundle when BuildTitle runs, so it has to be set before the
	/// Title scene is loaded; changing it later does not reach a GameManager that already exists.
	/// </summary>
	public static bool AssetBundle;

	/// <summary>
	/// Both scene builders are stored by name, so Engine.LoadScene("Title") or LoadScene("Main")
	/// can rebuild them later. The prefab registrations only store builders; no object is made
	/// here.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Title", BuildTitle);
		Engine.RegisterScene("Main", BuildMain);
		RegisterLobbyPrefabs();
		RegisterPlayPrefabs();
	}

	static void Prefab(PrefabName name, Func<GameObject> build)
	{
		// The prefab is registered under the path that NJUtil.GetPrefab_Path gives. For example,
		// PrefabName.UI_Main is stored as "Prefabs/UI_Main", so a load by that path reaches this
		// builder.
		Resources.RegisterPrefab(NJUtil.GetPrefab_Path(name), build);
	}

	// ---- building blocks ----

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// Parenting with worldPositionStays false keeps local values. Setting localPosition
		// afterwards puts x and y in the parent's local units, which are pixels under a root
		// scaled by RootScale. For example, y = 560 under UI Root ends up at 560 × 2/1280 = 0.875
		// world units.
		if (parent != null) { go.transform.SetParent(parent.transform, false); }
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Child<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, float x = 0, float y = 0)
	{
		return Child<UILabel>(parent, name, x, y);
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName = "", float x = 0, float y = 0)
	{
		UISprite s = Child<UISprite>(parent, name, x, y);
		// The default "" leaves the sprite with an empty name, so only callers that pass a name
		// get a visible sprite.
		s.spriteName = spriteName;
		return s;
	}

	public static UILabel[] Labels(GameObject parent, string name, int count)
	{
		UILabel[] labels = new UILabel[count];
		// Children are named by suffixing the index (name0 to name(count-1)). A count of 0 gives
		// an empty array and adds no children.
		for (int i = 0; i < count; i++) { labels[i] = Label(parent, name + i); }
		return labels;
	}

	public static UISprite[] Sprites(GameObject parent, string name, int count)
	{
		UISprite[] sprites = new UISprite[count];
		for (int i = 0; i < count; i++) { sprites[i] = Sprite(parent, name + i); }
		return sprites;
	}

	// A trigger box in the object's local units (px under the roots).
	public static BoxCollider Box(GameObject go, float width, float height, string tag = null, float centerX = 0, float centerY = 0)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The depth is fixed at 1 and the centre has z 0, so only width, height and the x/y offset
		// vary. A null tag leaves the object's current tag unchanged.
		box.size = new Vector3(width, height, 1);
		box.center = new Vector3(centerX, centerY, 0);
		if (tag != null) { go.tag = tag; }
		return box;
	}

	// A clip that ends after its length; eventName (if any) is called at its end.
	public static AnimationClip Clip(string name, float length, string eventName = null, bool loop = false)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length, loop = loop };
		// The event's time equals the clip length, so the named method is called when the clip
		// finishes, not at its start.
		if (eventName != null) { clip.AddEvent(new AnimationEvent { time = length, functionName = eventName }); }
		return clip;
	}

	public static Animation Anim(GameObject go, bool playAutomatically, params AnimationClip[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = playAutomatically;
		// Each clip is stored under its own name, so a clip is later played by the name it was
		// given in Clip().
		foreach (AnimationClip clip in clips) { anim.AddClip(clip, clip.name); }
		return anim;
	}

	// A window prefab: kept inactive, as UIController turns it on after storing it.
	public static T Window<T>(PrefabName type) where T : MonoBehaviour
	{
		// The root is named after the enum member. UIType is set only when T derives from
		// UIMaster. Other window types get the panel and component but no type.
		GameObject root = Obj(type.ToString());
		root.AddComponent<UIPanel>();
		T window = root.AddComponent<T>();
		UIMaster master = window as UIMaster;
		if (master != null) { master.UIType = type; }
		// Deactivating the root comes last, after every component is attached, so the stored
		// window starts inactive as the comment above requires.
		root.SetActive(false);
		return window;
	}

	// ---- Title ----

	static void BuildTitle()
	{
		GameObject uiRoot = Obj("UI Root");
		// The Title scene's UI root uses the same pixel scale as the Main scene's roots, so pixel
		// offsets mean the same distance in both scenes.
		uiRoot.transform.localScale = Vector3.one * RootScale;
		GameObject camera = Obj("Camera", uiRoot);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		GameManager manager = Obj("GameManager").AddComponent<GameManager>();
		// Title always starts the manager in Dev mode. Only the asset-bundle switch comes from the
		// host.
		manager.projectType = ProjectType.Dev;
		manager.isAssetBundle = AssetBundle;
	}

	// ---- Main ----

	static void BuildMain()
	{
		// The play frame: footholds, the character, homing coins and the cameras share it.
		GameObject world = Obj("World");
		// The play frame has the same scale as UI Root, so footholds, cameras and UI share one
		// pixel unit (640 px per world unit).
		world.transform.localScale = Vector3.one * RootScale;

		GameObject movingCamera = Obj("MovingCamera", world);
		movingCamera.AddComponent<Camera>();
		GameObject slowMovingCamera = Obj("SlowMovingCamera", world);
		slowMovingCamera.AddComponent<Camera>();
		GameObject fixedCamera = Obj("FixedCamera", world);
		fixedCamera.AddComponent<Camera>();

		// Offsets of ±640 px are ±1 world unit, the bottom and top edges of a 1280-px-tall frame
		// around the moving camera. The bottom guide's anchor is disabled, so it stays where it
		// was put.
		GameObject bottomGuide = Obj("BottomGuidePosition", movingCamera, 0, -640);
		bottomGuide.AddComponent<UIAnchor>().enabled = false;
		GameObject deadZone = Obj("DeadZone", movingCamera, 0, -640);
		deadZone.AddComponent<DeadZone>();
		deadZone.AddComponent<UIAnchor>();
		// The box is 720 × 400 px and centred 200 px below its object. It therefore spans
		// camera-local y from −640 down to −1040, entirely below the frame's bottom edge. Its tag
		// is "DeadZone", the enum name.
		Box(deadZone, 480 + 240, 400, TagNames.DeadZone.ToString(), 0, -200);
		GameObject startSmoothPoint = Obj("StartSmoothPoint", movingCamera, 0, 200);
		GameObject topAnchor = Obj("MoveCameraTopAnchor", movingCamera, 0, 640);
		GameObject slowBottomGuide = Obj("SlowBottomGuidePosition", slowMovingCamera, 0, -640);

		GameObject createItemParent = Obj("Footholds", world);
		// FirstItemPosition and CharacterPosition (below) share y = −500, so the first foothold
		// and the character start at the same height.
		GameObject firstItemPosition = Obj("FirstItemPosition", world, 0, -500);
		GameObject createParent = Obj("Characters", world);
		GameObject characterPosition = Obj("CharacterPosition", world, 0, -500);
		GameObject homingParents = Obj("HomingCoins", world);

		GameObject background = Obj("Background", world);
		Transform[] backgroundObjs = new Transform[3];
		Transform[] slowBackgroundObjs = new Transform[3];
		// Index i of the fast and slow background arrays is created together.
		// slowBackgroundObjs[0], [1] and [2] later parent the A, B and C slow layers.
		for (int i = 0; i < 3; i++) {
			backgroundObjs[i] = Obj("BG_" + i, background).transform;
			slowBackgroundObjs[i] = Obj("SlowBG_" + i, background).transform;
		}

		// The managers wake (and register for events) before the touch panel's TouchController:
		// BackGroundManager and UIController must see ChangeState first.
		GameObject managers = Obj("Managers");

		// The UI: windows, the in-game containers and the touch panel.
		GameObject uiRoot = Obj("UI Root");
		uiRoot.transform.localScale = Vector3.one * RootScale;
		GameObject uiCamera = Obj("Camera", uiRoot);
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		// The shape fitters are attached to UI Root before any window container is added, and they
		// act only on the groups made inside AddShapeFitters.
		AddShapeFitters(uiRoot);
		// Kept at scale 1 with its parent at the origin: it is placed by world position.
		GameObject nextRound = Obj("InGameUI_NextRound");

		StateManager state = Child<StateManager>(managers, "StateManager");

		BackGroundManager bg = Child<BackGroundManager>(managers, "BackGroundManager");
		// The atlases are named with the AtlasName members ("Character_01", "Character_02"), the
		// same strings used to name atlases elsewhere.
		bg.atlases = new[] { Child<UIAtlas>(managers, AtlasName.Character_01.ToString()), Child<UIAtlas>(managers, AtlasName.Character_02.ToString()) };
		bg.movingCamera = movingCamera.transform;
		bg.slowMovingCamera = slowMovingCamera.transform;
		bg.fixedCamera = fixedCamera.transform;
		bg.backgroundObjs = backgroundObjs;
		bg.slowBackgroundObjs = slowBackgroundObjs;
		bg.bottomGuidePosition = bottomGuide.transform;
		bg.slowBottomGuidePosition = slowBottomGuide.transform;
		bg.startSmoothPoint = startSmoothPoint.transform;
		bg.moveCameraTopAnchor = topAnchor.transform;
		bg.widgetMainA = Child<UIWidget>(background, "WidgetMainA");
		bg.widgetMainB = Child<UIWidget>(background, "WidgetMainB");
		bg.mainTextureA1 = Child<UITexture>(bg.widgetMainA.gameObject, "MainTextureA1");
		bg.mainTextureA2 = Child<UITexture>(bg.widgetMainA.gameObject, "MainTextureA2");
		bg.mainTextureB1 = Child<UITexture>(bg.widgetMainB.gameObject, "MainTextureB1");
		bg.mainTextureB2 = Child<UITexture>(bg.widgetMainB.gameObject, "MainTextureB2");
		// Every per-stage array below is sized from this count. Texture names are 1-based: i = 0
		// gives "bg_stage1_a" and "bg_stage1_b", and i = 7 gives "bg_stage8_b".
		int stages = 8;
		bg.bgAList = new Texture2D[stages];
		bg.bgBList = new Texture2D[stages];
		bg.widget_bgObjects = new UIWidget[stages];
		bg.slowBG_A = new UIWidget[stages];
		bg.slowBG_B = new UIWidget[stages];
		bg.slowBG_C = new UIWidget[stages];
		for (int i = 0; i < stages; i++) {
			bg.bgAList[i] = new Texture2D { name = "bg_stage" + (i + 1) + "_a" };
			bg.bgBList[i] = new Texture2D { name = "bg_stage" + (i + 1) + "_b" };
			bg.widget_bgObjects[i] = Child<UIWidget>(background, "StageBG_" + (i + 1));
			bg.slowBG_A[i] = Child<UIWidget>(slowBackgroundObjs[0].gameObject, "SlowBG_A" + (i + 1));
			bg.slowBG_B[i] = Child<UIWidget>(slowBackgroundObjs[1].gameObject, "SlowBG_B" + (i + 1));
			bg.slowBG_C[i] = Child<UIWidget>(slowBackgroundObjs[2].gameObject, "SlowBG_C" + (i + 1));
		}
		bg.homingParents = homingParents;
		// The blur is a component on the fixed camera's object, not a separate object.
		bg.fixed2CameraBlur = fixedCamera.AddComponent<SuperBlur.SuperBlur>();
		// The same next-round object is given to UIController below, so both managers act on one
		// instance.
		bg.nextRoundObj = nextRound;

		UIController ui = Child<UIController>(managers, "UIController");
		// An empty array rather than null, so code that loops over the blurs runs zero times
		// instead of hitting a null.
		ui.blurs = new SuperBlur.SuperBlur[0];
		ui.UI_BaseParent = Obj("UI_BaseParent", uiRoot);
		ui.InGameUI_NextRound = nextRound;
		ui.InGameUI_Main = Obj("InGameUI_Main", uiRoot);
		ui.InGameUI_DeathScene = Obj("InGameUI_DeathScene", uiRoot);
		ui.InGameUI_Pause = Obj("InGameUI_Pause", uiRoot);
		ui.InGameUI_Tutorial = Obj("InGameUI_Tutorial", uiRoot);
		ui.InGameUI_ViewAds = Obj("InGameUI_ViewAds", uiRoot);
		ui.shadowObj = Obj("Shadow", uiRoot);
		ui.touchedPanel = Obj("TouchedPanel", uiRoot);

		FootholdController footholds = Child<FootholdController>(managers, "FootholdController");
		footholds.createItemParent = createItemParent;
		footholds.firstItemPosition = firstItemPosition.transform;

		PlayerController player = Child<PlayerController>(managers, "PlayerController");
		player.createParent = createParent;
		player.characterPosition = characterPosition.transform;

		// TouchController lives on the touched panel under UI Root. UI Root was created after
		// Managers, and scene activation wakes root objects in creation order, depth first. So
		// TouchController wakes after every manager, which gives the event-registration order that
		// the earlier comment requires.
		TouchController touch = ui.touchedPanel.AddComponent<TouchController>();
		touch.animLObj = Obj("TouchAnimL", ui.touchedPanel);
		touch.animCObj = Obj("TouchAnimC", ui.touchedPanel);
		touch.animRObj = Obj("TouchAnimR", ui.touchedPanel);
	}
}
