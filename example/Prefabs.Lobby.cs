// The lobby's window prefabs (see Scenes.cs): the title, the intro, the lobby and its windows,
// the shop's list item, the result window and the alert message. Each holds what its script's
// public fields need; windows are kept inactive (Scenes.Window<T>).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The coin packs of the shipped currency_list (UI_Currency sets them up only if it has as many).
	const int CurrencyPacks = 4;
	// The boost slots: one for each boost_list row, named by its idx.
	const int BoostSlots = 5;

	/// <summary>
	/// Binds each lobby PrefabName to its builder. The builders are passed as lambdas and are not
	/// run here.
	/// </summary>
	static void RegisterLobbyPrefabs()
	{
		Prefab(PrefabName.UI_Title, () => BuildTitleWindow());
		Prefab(PrefabName.UI_Intro, () => BuildIntro());
		Prefab(PrefabName.UI_Main, () => BuildLobby());
		Prefab(PrefabName.UI_Shop, () => BuildShop());
		Prefab(PrefabName.Item_CharacterList, () => BuildCharacterListItem());
		Prefab(PrefabName.UI_Currency, () => BuildCurrency());
		Prefab(PrefabName.UI_Quest, () => BuildQuest());
		Prefab(PrefabName.UI_Config, () => BuildConfig());
		Prefab(PrefabName.UI_ChestOdds, () => BuildChestOdds());
		Prefab(PrefabName.UI_Credit, () => BuildCredit());
		Prefab(PrefabName.UI_RemoveAds, () => BuildRemoveAds());
		Prefab(PrefabName.UI_GameQuit, () => BuildGameQuit());
		Prefab(PrefabName.UI_AlertMessage, () => BuildAlertMessage());
		Prefab(PrefabName.UI_GameOver, () => BuildGameOver());
		Prefab(PrefabName.UI_RateAPP, () => BuildRateApp());
	}

	// An object shown by a sprite, so that the screen names it while it is active.
	static GameObject Shown(GameObject parent, string name, string spriteName, float x = 0, float y = 0)
	{
		// Returns the GameObject rather than the sprite, so callers can switch the piece on and
		// off with SetActive. x and y default to 0.
		return Sprite(parent, name, spriteName, x, y).gameObject;
	}

	// The window's top bar: moved down clear of the notch at 9:19.5 (UIMaster's targets).
	static GameObject TopBar(UIMaster w)
	{
		// The bar sits at y 560 in the window. targetTransform and movePosition are parallel
		// lists, so entry 0 moves this bar by (0, -60, 0). Both lists are replaced, leaving the
		// window with this single target.
		GameObject bar = Obj("TopBar", w.gameObject, 0, 560);
		w.targetTransform = new List<Transform> { bar.transform };
		w.movePosition = new List<Vector3> { new Vector3(0, -60, 0) };
		return bar;
	}

	static GameObject BuildTitleWindow()
	{
		// The title window holds only its logo; no UI_Title fields are set here.
		UI_Title w = Window<UI_Title>(PrefabName.UI_Title);
		Sprite(w.gameObject, "Logo", "title_logo", 0, 200);
		return w.gameObject;
	}

	static GameObject BuildIntro()
	{
		UI_Intro w = Window<UI_Intro>(PrefabName.UI_Intro);
		GameObject content = Obj("Content", w.gameObject);
		w.contentTransform = content.transform;
		// Builds three pages named Page1 to Page3 with sprites intro_01 to intro_03. The literal 0
		// gives two-digit sprite names only while there are fewer than ten pages.
		w.objList = new GameObject[3];
		for (int i = 0; i < w.objList.Length; i++) {
			w.objList[i] = Shown(content, "Page" + (i + 1), "intro_0" + (i + 1));
		}
		return w.gameObject;
	}

	static GameObject BuildLobby()
	{
		UI_Main w = Window<UI_Main>(PrefabName.UI_Main);
		GameObject root = w.gameObject;
		GameObject bar = TopBar(w);
		// The high score title and value hang below the bar at -40 and -90, and the coin count
		// sits 260 px to the right.
		w.highScoreTitleLabel = Label(bar, "HighScoreTitle", 0, -40);
		w.highScoreLabel = Label(bar, "HighScore", 0, -90);
		w.coinLabel = Label(bar, "Coins", 260, 0);
		GameObject character = Obj("Character", root, 0, 100);
		w.face1Sprite = Sprite(character, "Face1");
		w.face2Sprite = Sprite(character, "Face2");
		// The foot sprite gets an empty sprite name and sits 60 px below the faces.
		w.footSprite = Sprite(character, "Foot", "", 0, -60);
		// The collapsed boost button (SetUI keeps it hidden) shows the armed boost.
		w.itemButtonObj = Obj("CurrentBoostButton", root, 0, -260);
		w.currentItemSprite = Sprite(w.itemButtonObj, "CurrentBoost");

		// The boost list: a scroll view whose centred slot is the chosen boost.
		w.itemScrollObj = Obj("BoostList", root, 0, -380);
		// The scroll view is on BoostList and the UICenterOnChild is on its Grid child.
		// Host.Center finds both under the window and looks up a slot among the grid's children.
		w.mScrollView = w.itemScrollObj.AddComponent<UIScrollView>();
		GameObject grid = Obj("Grid", w.itemScrollObj);
		w.mCenter = grid.AddComponent<UICenterOnChild>();
		w.itemSlotObj = new GameObject[BoostSlots];
		w.itemSlotSprite = new UISprite[BoostSlots];
		w.itemSlotLabel = new UILabel[BoostSlots];
		for (int i = 0; i < BoostSlots; i++) {
			// Slots are named 1 to 5 and spaced 150 px apart: slot i sits at x = i × 150, so the
			// fifth is at 600. The three arrays share the slot index.
			GameObject slot = Obj((i + 1).ToString(), grid, i * 150, 0);
			w.itemSlotObj[i] = slot;
			w.itemSlotSprite[i] = Sprite(slot, "Boost" + (i + 1));
			w.itemSlotLabel[i] = Label(slot, "Boost" + (i + 1) + "Count", 40, -40);
		}

		GameObject quest = Obj("QuestButton", bar, -260, 0);
		// The quest button's animation holds two clips, Quest_Idle and Quest_Complete.
		w.questAnim = Anim(quest, false, Clip("Quest_Idle", 1f, null, true), Clip("Quest_Complete", 1f, null, true));
		return root;
	}

	static GameObject BuildShop()
	{
		UI_Shop w = Window<UI_Shop>(PrefabName.UI_Shop);
		GameObject root = w.gameObject;
		GameObject bar = TopBar(w);
		w.titleLabel = Label(bar, "Title");
		w.coinLabel = Label(bar, "Coins", 260, 0);
		w.charNameLabel = Label(root, "CharacterName", 0, -250);

		// The character list: the items are made under the wrap content, which the centring holds.
		GameObject scroll = Obj("ScrollView", root);
		// UIWrapContent and UICenterOnChild share the Grid object. The list items made under the
		// wrap content are therefore the children the centring chooses from.
		w.mScrollView = scroll.AddComponent<UIScrollView>();
		GameObject grid = Obj("Grid", scroll);
		w.mWarpContent = grid.AddComponent<UIWrapContent>();
		w.mCenter = grid.AddComponent<UICenterOnChild>();

		// The submit button carries three alternative faces: a plain one, a coin price and an ad
		// count, each with its own label.
		w.submitButtonObj = Obj("Submit", root, 0, -400);
		w.submitCommon = Obj("SubmitCommon", w.submitButtonObj);
		Label(w.submitCommon, "Button");
		w.submitCoin = Shown(w.submitButtonObj, "SubmitCoin", "icon_coin");
		Label(w.submitCoin, "CoinPrice", 40, 0);
		w.submitAds = Shown(w.submitButtonObj, "SubmitAds", "icon_ads");
		Label(w.submitAds, "AdsWatched", 40, 0);
		return root;
	}

	// One character of the shop's list: its face and foot in each of the three states.
	static GameObject BuildCharacterListItem()
	{
		// Built with Obj rather than Window<T>, so this root gets no window set-up.
		GameObject root = Obj("Item_CharacterList");
		Item_CharacterList item = root.AddComponent<Item_CharacterList>();
		GameObject character = Obj("Character", root);
		item.childTransform = character.transform;
		item.enableObj = Shown(character, "Owned", "shop_owned");
		item.disableObj = Shown(character, "ForSale", "shop_for_sale");
		item.lockObj = Shown(character, "Locked", "shop_locked");
		// The sprite arrays follow this order: index 0 is owned, 1 is for sale and 2 is locked.
		// Each state object gets its own face and foot sprites.
		GameObject[] states = { item.enableObj, item.disableObj, item.lockObj };
		item.face1Sprite = new UISprite[states.Length];
		item.face2Sprite = new UISprite[states.Length];
		item.footSprite = new UISprite[states.Length];
		for (int i = 0; i < states.Length; i++) {
			item.face1Sprite[i] = Sprite(states[i], "Face1");
			item.face2Sprite[i] = Sprite(states[i], "Face2");
			item.footSprite[i] = Sprite(states[i], "Foot", "", 0, -60);
		}
		return root;
	}

	static GameObject BuildCurrency()
	{
		UI_Currency w = Window<UI_Currency>(PrefabName.UI_Currency);
		GameObject root = w.gameObject;
		GameObject bar = TopBar(w);
		w.titleLabel = Label(bar, "Title");
		w.coinLabel = Label(bar, "Coins", 260, 0);
		// The four arrays share the pack index.
		w.buttonObjs = new GameObject[CurrencyPacks];
		w.coinValueLabel = new UILabel[CurrencyPacks];
		w.purchaseTypeAds = new GameObject[CurrencyPacks];
		w.purchaseTypeInapp = new GameObject[CurrencyPacks];
		for (int i = 0; i < CurrencyPacks; i++) {
			// A pack is the button that OnClickButton_Purchased gets; SetUI names it by its table idx.
			GameObject pack = Obj((i + 1).ToString(), root, 0, 300 - i * 200);
			w.buttonObjs[i] = pack;
			w.coinValueLabel[i] = Label(pack, "Pack" + (i + 1) + "Coins", -100, 0);
			// The ad face and the in-app face both sit at x 150, as alternatives. The ad face
			// carries a timer label and the in-app face carries a price.
			w.purchaseTypeAds[i] = Shown(pack, "Pack" + (i + 1) + "Ad", "icon_ads", 150, 0);
			Label(w.purchaseTypeAds[i], "Pack" + (i + 1) + "AdTimer");
			w.purchaseTypeInapp[i] = Obj("Pack" + (i + 1) + "InApp", pack, 150, 0);
			Label(w.purchaseTypeInapp[i], "Pack" + (i + 1) + "Price");
		}
		return root;
	}

	static GameObject BuildQuest()
	{
		UI_Quest w = Window<UI_Quest>(PrefabName.UI_Quest);
		GameObject root = w.gameObject;
		GameObject bar = TopBar(w);
		w.titleLabel = Label(bar, "Title");
		w.coinLabel = Label(bar, "Coins", 260, 0);
		// Two backgrounds sit on the root: the plain one and the completion glow.
		w.bgSprite = Sprite(root, "Background", "quest_bg");
		w.yellowBGSprite = Sprite(root, "CompleteGlow", "quest_bg_yellow");

		// The content holds the description, the progress bar, the skip text and three alternative
		// reward faces (coin, character and boost), all at y -100.
		w.contentObj = Obj("Content", root);
		w.descLabel = Label(w.contentObj, "Description", 0, 200);
		w.progressBar = Child<UIProgressBar>(w.contentObj, "ProgressBar", 0, 100);
		w.progressLabel = Label(w.progressBar.gameObject, "Progress");
		w.skipLabel = Label(w.contentObj, "Skip", 0, -300);
		w.rewardCoin = Shown(w.contentObj, "RewardCoin", "icon_coin", 0, -100);
		w.rewardCoinValueLabel = Label(w.rewardCoin, "RewardCoins", 40, 0);
		w.rewardChar = Obj("RewardCharacter", w.contentObj, 0, -100);
		w.faceSprite = Sprite(w.rewardChar, "RewardFace");
		w.footSprite = Sprite(w.rewardChar, "RewardFoot", "", 0, -60);
		w.rewardItem = Obj("RewardBoost", w.contentObj, 0, -100);
		w.itemSprite = Sprite(w.rewardItem, "RewardBoostIcon");

		// The all-clear object is a sibling of the content, not inside it.
		w.allClearObj = Obj("AllClear", root);
		w.allClearLabel = Label(w.allClearObj, "AllClearText");

		// The reward window: enabled, its clip plays and calls back at its end.
		w.rewardWindow = Shown(root, "RewardWindow", "quest_reward_window");
		// AnimationEnd sits on the animated object itself, because animation events call methods
		// on that object's components. The clip's Callback_AnimationEnd is addressed there.
		w.rewardWindow.AddComponent<AnimationEnd>();
		Anim(w.rewardWindow, true, Clip("quest_reward", 1.5f, "Callback_AnimationEnd"));
		w.rewardCoin_W = Shown(w.rewardWindow, "RewardWindowCoin", "icon_coin");
		w.rewardChar_W = Obj("RewardWindowCharacter", w.rewardWindow);
		w.face2Sprite = Sprite(w.rewardChar_W, "RewardWindowFace");
		w.foot2Sprite = Sprite(w.rewardChar_W, "RewardWindowFoot", "", 0, -60);
		w.rewardItem_W = Obj("RewardWindowBoost", w.rewardWindow);
		w.item2Sprite = Sprite(w.rewardItem_W, "RewardWindowBoostIcon");
		// The reward window is built active, with all its children, and only then switched off.
		w.rewardWindow.SetActive(false);
		return root;
	}

	static GameObject BuildConfig()
	{
		UI_Config w = Window<UI_Config>(PrefabName.UI_Config);
		GameObject root = w.gameObject;
		// Config has no top bar; its title is a plain label at y 560.
		w.titleLabel = Label(root, "Title", 0, 560);
		// The sound toggles are sprites with an empty sprite name, placed 200 px apart.
		w.bgmSprite = Sprite(root, "BGM", "", -100, 300);
		w.sfxSprite = Sprite(root, "SFX", "", 100, 300);
		w.termsButtonLabel = Label(root, "Terms", 0, 0);
		w.gachaButtonLabel = Label(root, "ChestOdds", 0, -100);
		w.creditButtonLabel = Label(root, "Credits", 0, -200);
		return root;
	}

	static GameObject BuildChestOdds()
	{
		UI_ChestOdds w = Window<UI_ChestOdds>(PrefabName.UI_ChestOdds);
		w.titleLabel = Label(w.gameObject, "Title", 0, 560);
		w.headLabel = Label(w.gameObject, "Head", 0, 300);
		w.contentLabel = Label(w.gameObject, "Odds", 0, 0);
		return w.gameObject;
	}

	static GameObject BuildCredit()
	{
		UI_Credit w = Window<UI_Credit>(PrefabName.UI_Credit);
		w.titleLabel = Label(w.gameObject, "Title", 0, 560);
		// The names scroll up through a clipped panel.
		GameObject scroll = Obj("ScrollView", w.gameObject);
		// Host.DescribeWindow reports this panel as scrolled once its clip offset moves off 0.
		w.scrollViewPanel = scroll.AddComponent<UIPanel>();
		UILabel names = Label(scroll, "Names", 0, -400);
		// The names label holds fixed text, starts 400 px below the centre and is 1600 px tall.
		names.text = "Design\nProgramming\nArt\nSound\nThank you for playing";
		names.height = 1600;
		w.nameWidget = names;
		return w.gameObject;
	}

	static GameObject BuildRemoveAds()
	{
		UI_RemoveAds w = Window<UI_RemoveAds>(PrefabName.UI_RemoveAds);
		w.titleLabel = Label(w.gameObject, "Title", 0, 560);
		w.contentLabel = Label(w.gameObject, "Content", 0, 200);
		w.priceLabel = Label(w.gameObject, "Price", 0, -100);
		w.backLabel = Label(w.gameObject, "Back", 0, -300);
		return w.gameObject;
	}

	static GameObject BuildGameQuit()
	{
		UI_GameQuit w = Window<UI_GameQuit>(PrefabName.UI_GameQuit);
		// The quit prompt has one label, at the window's origin.
		w.descLabel = Label(w.gameObject, "Question");
		return w.gameObject;
	}

	static GameObject BuildRateApp()
	{
		UI_RateAPP w = Window<UI_RateAPP>(PrefabName.UI_RateAPP);
		// Rate and Back sit side by side at x -100 and 100.
		w.titleLabel = Label(w.gameObject, "Title", 0, 560);
		w.contentLabel = Label(w.gameObject, "Content", 0, 200);
		w.rateLabel = Label(w.gameObject, "Rate", -100, -300);
		w.backLabel = Label(w.gameObject, "Back", 100, -300);
		return w.gameObject;
	}

	// Not a UIMaster: UIController turns it on once and it listens for ShowAlertMessage.
	static GameObject BuildAlertMessage()
	{
		// The root is named from the enum value, and a UIPanel is added before the alert script.
		GameObject root = Obj(PrefabName.UI_AlertMessage.ToString());
		root.AddComponent<UIPanel>();
		UI_AlertMessage alert = root.AddComponent<UI_AlertMessage>();
		alert.mLabel = Label(root, "Message");
		alert.mAnim = Anim(root, false, Clip("Notice_Item", 2f));
		// Left inactive until UIController turns it on.
		root.SetActive(false);
		return root;
	}

	static GameObject BuildGameOver()
	{
		UI_GameOver w = Window<UI_GameOver>(PrefabName.UI_GameOver);
		GameObject root = w.gameObject;
		GameObject bar = TopBar(w);
		w.titleLabel = Label(bar, "Title");
		w.coinLabel = Label(bar, "Coins", 260, 0);

		// The result: its appear clip calls back at its end (UI_GameOver waits for it).
		GameObject result = Obj("Result", root, 0, 250);
		// AnimationEnd on the result object receives Callback_AnimationEnd at the end of the
		// appear clip; the default clip has no callback.
		result.AddComponent<AnimationEnd>();
		w.mainAnim = Anim(result, false, Clip("resurlt_ui_default", 0.1f), Clip("resurlt_ui_appear", 1f, "Callback_AnimationEnd"));
		w.rHishScoreLabel = Label(result, "ScoreTitle", 0, 100);
		w.rScoreLabel = Label(result, "Score", 0, 50);
		// The new-best effect sits above the score, at y 150.
		w.newHighScoreFXObj = Shown(result, "NewBest", "fx_new_best", 0, 150);
		w.rRewardLabel = Label(result, "CoinsTitle", 0, -50);
		w.rCoinLabel = Label(result, "RunCoins", 0, -100);
		// Play again sits on the root, outside the animated result.
		w.playAgainLabel = Label(root, "PlayAgain", 0, -500);

		// The chest: bought with coins (or an ad), it opens and calls back at the end.
		GameObject gacha = Obj("Chest", root, 0, -200);
		// The chest carries AnimationEnd for the open clip's callback, and GachaSoundPlay beside
		// its Animation.
		gacha.AddComponent<AnimationEnd>();
		gacha.AddComponent<GachaSoundPlay>();
		w.gachaAnim = Anim(gacha, false, Clip("gacha_idle", 1f, null, true), Clip("gacha_open", 1.5f, "Callback_AnimationEnd"));
		w.getCoinLabel = Label(gacha, "ChestTitle", 0, 120);
		// The chest button holds both the price label and the ad label, as alternatives.
		w.gachaButtonObj = Obj("ChestButton", gacha, 0, -120);
		w.gachaPriceLabel = Label(w.gachaButtonObj, "ChestPrice");
		w.gachaAdsLabel = Label(w.gachaButtonObj, "ChestAd");
		// The three possible chest rewards (coins, a boost and a character) all share the chest's
		// origin.
		w.rewardCoin = Shown(gacha, "ChestCoins", "icon_coin");
		w.rewardCoinValueLabel = Label(w.rewardCoin, "ChestCoinValue", 40, 0);
		w.rewardItem = Obj("ChestBoost", gacha);
		w.itemSprite = Sprite(w.rewardItem, "ChestBoostIcon");
		w.rewardCharacter = Obj("ChestCharacter", gacha);
		w.face1Sprite = Sprite(w.rewardCharacter, "ChestFace1");
		w.face2Sprite = Sprite(w.rewardCharacter, "ChestFace2");
		w.footSprite = Sprite(w.rewardCharacter, "ChestFoot", "", 0, -60);
		return root;
	}
}
