// The play prefabs (see Scenes.cs): the foothold, the character, the homing coin and the in-game
// windows. Each holds what its script's fields need. Sizes are px in the play
// frame "World" (Scenes.RootScale): footholds sit at x = -240/0/240, so every box stays under
// 240 px wide. The character's origin ends on a foothold's origin: the foothold's own box lies
// just below that line, its hazard and pickup boxes just above it, where the character's body is.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterPlayPrefabs()
	{
		Prefab(PrefabName.Item_Foothold, () => BuildFoothold());
		Prefab(PrefabName.Item_Character, () => BuildCharacter());
		Prefab(PrefabName.InGameEffect_Homing_Coin, () => BuildHomingCoin());
		Prefab(PrefabName.InGameUI_NextRound, () => BuildNextRound());
		Prefab(PrefabName.InGameUI_Main, () => BuildInGameMain());
		Prefab(PrefabName.InGameUI_DeathScene, () => BuildDeathScene());
		Prefab(PrefabName.InGameUI_Pause, () => BuildPause());
		Prefab(PrefabName.InGameUI_Tutorial, () => BuildTutorial());
		Prefab(PrefabName.InGameUI_ViewAds, () => BuildViewAds());
	}

	// ---- the foothold ----

	static GameObject BuildFoothold()
	{
		GameObject root = Obj(PrefabName.Item_Foothold.ToString());
		// Below the landing line: the dead zone takes it once its origin is at or below the zone's line.
		Box(root, 200, 30, TagNames.Foothold.ToString(), 0, -15);
		Item_Foothold f = root.AddComponent<Item_Foothold>();

		// One look per Property, in the enum's order (SetImage indexes by (int)property).
		int count = System.Enum.GetValues(typeof(TableContext_Data.Property)).Length - 1;
		f.fhPropertyObj = new GameObject[count];
		for (int i = 0; i < count; i++) {
			string property = ((TableContext_Data.Property)i).ToString();
			f.fhPropertyObj[i] = Shown(root, property, property);
			f.fhPropertyObj[i].SetActive(false);
		}
		Hazard(f, TableContext_Data.Property.plate_thorn);
		FootholdSpecialTrigger broken = Hazard(f, TableContext_Data.Property.plate_brokenwood);
		broken.valueObjs = new[] { Shown(broken.gameObject, "Intact", "plate_brokenwood_intact"), Shown(broken.gameObject, "Broken", "plate_brokenwood_broken") };
		broken.valueObjs[1].SetActive(false);
		FootholdSpecialTrigger fire = Hazard(f, TableContext_Data.Property.plate_fire);
		fire.valueObjs = new[] { Shown(fire.gameObject, "FlameL", "fire_flame", -50, 20), Shown(fire.gameObject, "FlameR", "fire_flame", 50, 20) };
		FootholdSpecialTrigger sign = Hazard(f, TableContext_Data.Property.plate_sign);
		sign.valueObj = Shown(sign.gameObject, "Flipped", "plate_sign_flipped");
		sign.valueObj.SetActive(false);

		GameObject sticky = f.fhPropertyObj[(int)TableContext_Data.Property.plate_sticky];
		f.stickyAnim = Anim(sticky, false, Clip("foothold_sticky", 0.3f));
		f.stickyChild = Shown(sticky, "StickyGoo", "plate_sticky_goo").transform;

		// The pickups: direct children (the homing start is the root plus the coin's localPosition).
		f.coinObj = Shown(root, "Coin", "item_coin", 0, 70);
		Box(f.coinObj, 60, 60);
		f.coinObj.AddComponent<TriggerChecker_Coin>().parentItem = f;
		f.jetpackObj = Shown(root, "Jetpack", "item_jetpack", 0, 70);
		Box(f.jetpackObj, 60, 60);
		f.jetpackObj.AddComponent<TriggerChecker_Jetpack>().parentItem = f;
		f.magnetObj = Shown(root, "Magnet", "item_magnet", 0, 70);
		Box(f.magnetObj, 60, 60);
		f.magnetObj.AddComponent<TriggerChecker_Magnet>().parentItem = f;
		f.coinObj.SetActive(false);
		f.jetpackObj.SetActive(false);
		f.magnetObj.SetActive(false);

		// The coin caught by hand: shown, it plays once and hides itself at the clip's end.
		f.getCoinAnimObj = Shown(root, "GetCoin", "fx_get_coin", 0, 120);
		f.getCoinAnimObj.AddComponent<EventChecker_GetCoin>();
		Anim(f.getCoinAnimObj, true, Clip("get_coin", 0.5f, "EndAnimation"));
		f.getCoinAnimObj.SetActive(false);

		f.textLabel = Label(root, "Text", 0, -40);
		f.landingEffect = Shown(root, "LandingEffect", "fx_landing");
		f.landingPosition = Obj("LandingPosition", root).transform;
		f.characterPosition = Obj("CharacterPosition", f.landingPosition.gameObject).transform;
		return root;
	}

	// A hazard's trigger inside the look of its property (active only while the foothold has it).
	static FootholdSpecialTrigger Hazard(Item_Foothold f, TableContext_Data.Property property)
	{
		GameObject look = f.fhPropertyObj[(int)property];
		FootholdSpecialTrigger trigger = Child<FootholdSpecialTrigger>(look, property + "_Trigger");
		trigger.specialType = property;
		Box(trigger.gameObject, 160, 40, null, 0, 20);
		return trigger;
	}

	// ---- the character ----

	static GameObject BuildCharacter()
	{
		GameObject root = Obj(PrefabName.Item_Character.ToString());
		Box(root, 100, 120, TagNames.Character.ToString(), 0, 60);
		Item_Character c = root.AddComponent<Item_Character>();

		c.characterAction_Idle = Obj("Idle", root);
		c.idle1 = Sprite(c.characterAction_Idle, "Idle1", "", 0, 70);
		c.idle2 = Sprite(c.characterAction_Idle, "Idle2", "", 0, 70);
		c.footIdle = Sprite(c.characterAction_Idle, "FootIdle", "", 0, 10);
		c.characterAction_JumpC = Obj("JumpC", root);
		c.jump1 = Sprite(c.characterAction_JumpC, "Jump1", "", 0, 70);
		c.footJumpC1 = Sprite(c.characterAction_JumpC, "FootJumpC1", "", 0, 10);
		c.characterAction_JumpL = Obj("JumpL", root);
		c.jump2 = Sprite(c.characterAction_JumpL, "Jump2", "", 0, 70);
		c.footJumpL = Sprite(c.characterAction_JumpL, "FootJumpL", "", 0, 10);
		c.characterAction_JumpR = Obj("JumpR", root);
		c.jump3 = Sprite(c.characterAction_JumpR, "Jump3", "", 0, 70);
		c.footJumpR = Sprite(c.characterAction_JumpR, "FootJumpR", "", 0, 10);
		c.characterAction_Fall = Obj("Fall", root);
		c.fall = Sprite(c.characterAction_Fall, "Fall", "", 0, 70);
		c.footJumpC2 = Sprite(c.characterAction_Fall, "FootJumpC2", "", 0, 10);

		c.landingPosition = Obj("LandingPosition", root).transform;
		// Auto-jumps move only through the curve: straight from start to target.
		c.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		// The magnet's reach: larger than the body, across the three columns and a few footholds up.
		c.magnetCollider = Obj("MagnetCollider", root);
		Box(c.magnetCollider, 560, 800, TagNames.Magnet_Collider.ToString(), 0, 100);
		c.magnetCollider.AddComponent<Item_CharacterMagnet>();
		c.magnetCollider.SetActive(false);

		c.fxJetpack = Shown(root, "FxJetpack", "fx_jetpack", 0, 20);
		c.fxMagnet = Shown(root, "FxMagnet", "fx_magnet", 0, 60);
		c.fxRevive = Shown(root, "FxRevive", "fx_revive", 0, 60);
		return root;
	}

	static GameObject BuildHomingCoin()
	{
		GameObject root = Obj(PrefabName.InGameEffect_Homing_Coin.ToString());
		Sprite(root, "Coin", "item_coin");
		Box(root, 40, 40);
		root.AddComponent<InGameEffect_HomingCoin>();
		root.SetActive(false);
		return root;
	}

	// ---- the in-game windows ----

	// Placed by world position at the camera's top anchor (its container is a scene root at scale
	// 1), so its content sits in a px frame of its own. The rising dead zone meets the lower
	// trigger (background change), then the upper one (the banner closes).
	static GameObject BuildNextRound()
	{
		InGameUI_NextRound w = Window<InGameUI_NextRound>(PrefabName.InGameUI_NextRound);
		GameObject frame = Obj("Frame", w.gameObject);
		frame.transform.localScale = Vector3.one * RootScale;
		w.mSprite = Sprite(frame, "Banner", "next_round");
		w.contentLabel = Label(frame, "Content");
		NextRound_DownTrigger down = Child<NextRound_DownTrigger>(frame, "DownTrigger", 0, -540);
		down.parentUI = w;
		Box(down.gameObject, 720, 10);
		NextRound_UpTrigger up = Child<NextRound_UpTrigger>(frame, "UpTrigger", 0, 640);
		up.parentUI = w;
		Box(up.gameObject, 720, 10);
		return w.gameObject;
	}

	static GameObject BuildInGameMain()
	{
		InGameUI_Main w = Window<InGameUI_Main>(PrefabName.InGameUI_Main);
		GameObject root = w.gameObject;
		w.scoreLabel = Label(root, "Score", 0, 560);
		w.highScore = Label(root, "HighScore", 0, 510);
		w.coinLabel = Label(root, "Coins", 260, 560);
		w.enableScoreItem = Shown(root, "ScoreBoost", "boost_0003", -260, 480);
		w.scoreItemLabel = Label(w.enableScoreItem, "ScoreBoostValue", 40, 0);
		w.enableCoinItem = Shown(root, "CoinBoost", "boost_0004", 260, 480);
		w.coinItemLabel = Label(w.enableCoinItem, "CoinBoostValue", 40, 0);
		Shown(root, "PauseButton", "btn_pause", -300, 580);
		return root;
	}

	// The death scene of a stage: its clip (named by gameover_list.animation_id) plays a sound
	// part-way (DeathSceneSoundEvent) and calls EndAnimation at its end, all on this object.
	static GameObject BuildDeathScene()
	{
		InGameUI_DeathScene w = Window<InGameUI_DeathScene>(PrefabName.InGameUI_DeathScene);
		GameObject root = w.gameObject;
		root.AddComponent<DeathSceneSoundEvent>();
		string[] scenes = { "crusher", "furnace", "cook", "alien" };
		string[] sounds = { "CrusherSound", "FurnaceSound", "CookSound", "AlienSound" };
		AnimationClip[] clips = new AnimationClip[scenes.Length];
		for (int i = 0; i < scenes.Length; i++) {
			clips[i] = Clip("gameover_" + scenes[i], 2.5f, "EndAnimation");
			clips[i].AddEvent(new AnimationEvent { time = 0.5f, functionName = sounds[i] });
		}
		w.mAnimation = Anim(root, false, clips);
		// The character caught in the scene (the clips move it; one pair serves them all).
		w.characterSprite = new[] { Sprite(root, "Character") };
		w.footSprite = new[] { Sprite(root, "Foot", "", 0, -60) };
		w.triggerObj = Shown(root, "Trigger", "btn_skip", 0, -500);
		return root;
	}

	static GameObject BuildPause()
	{
		InGameUI_Pause w = Window<InGameUI_Pause>(PrefabName.InGameUI_Pause);
		GameObject root = w.gameObject;
		w.titleLabel = Label(root, "Title", 0, 560);
		w.coinLabel = Label(root, "Coins", 260, 560);
		w.headScoreLabel = Label(root, "ScoreTitle", -150, 400);
		w.currentScoreLabel = Label(root, "Score", -150, 350);
		w.headHighScoreLabel = Label(root, "HighScoreTitle", 150, 400);
		w.highScoreLabel = Label(root, "HighScore", 150, 350);

		w.questProgressingObj = Obj("Quest", root, 0, 100);
		w.questDescLabel = Label(w.questProgressingObj, "QuestDescription", 0, 60);
		w.questProgressbar = Child<UIProgressBar>(w.questProgressingObj, "QuestProgressBar");
		w.questProgressLabel = Label(w.questProgressbar.gameObject, "QuestProgress");
		w.rewardCoin = Shown(w.questProgressingObj, "RewardCoin", "icon_coin", 0, -80);
		w.rewardCharacter = Obj("RewardCharacter", w.questProgressingObj, 0, -80);
		w.faceSprite = Sprite(w.rewardCharacter, "RewardFace");
		w.footSprite = Sprite(w.rewardCharacter, "RewardFoot", "", 0, -60);
		w.rewardItem = Obj("RewardBoost", w.questProgressingObj, 0, -80);
		w.itemSprite = Sprite(w.rewardItem, "RewardBoostIcon");
		w.questAllClearObj = Obj("QuestAllClear", root, 0, 100);
		w.questAllClearLabel = Label(w.questAllClearObj, "AllClearText");

		w.bgmSprite = Sprite(root, "BGM", "", -100, -250);
		w.sfxSprite = Sprite(root, "SFX", "", 100, -250);
		Shown(root, "BackButton", "btn_back", 0, -450);
		return root;
	}

	static GameObject BuildTutorial()
	{
		InGameUI_Tutorial w = Window<InGameUI_Tutorial>(PrefabName.InGameUI_Tutorial);
		w.step1Obj = Shown(w.gameObject, "Step1", "tutorial_touch_center", 0, -300);
		w.label1 = Label(w.step1Obj, "Step1Text", 0, 100);
		w.step2Obj = Shown(w.gameObject, "Step2", "tutorial_touch_right", 240, -300);
		w.label2 = Label(w.step2Obj, "Step2Text", 0, 100);
		return w.gameObject;
	}

	static GameObject BuildViewAds()
	{
		InGameUI_ViewAds w = Window<InGameUI_ViewAds>(PrefabName.InGameUI_ViewAds);
		GameObject root = w.gameObject;
		w.coinLabel = Label(root, "Coins", 260, 560);
		w.contentLabel = Label(root, "Content", 0, 300);
		w.countLabel = Label(root, "Countdown", 0, 150);
		GameObject ads = Shown(root, "AdsButton", "btn_ads", -150, -100);
		w.freeLabel = Label(ads, "Free");
		GameObject coin = Shown(root, "CoinButton", "icon_coin", 150, -100);
		w.priceLabel = Label(coin, "Price");
		w.endGameObj = Shown(root, "EndGameButton", "btn_end_game", 0, -350);
		w.endLabel = Label(w.endGameObj, "EndGame");
		return root;
	}
}
