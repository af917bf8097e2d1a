using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game scene's menus: level and stage menus, store, free-play menu, settings/info/credits and leaderboards.
static class Menus
{
	// The story stages in their unlock order (Settings.getPrecedingStageName), then free play: the level menu's buttons.
	static readonly string[] Stages = { "Swirly", "Lollipop", "Gear", "Square", "Leaves", "Circle", "Triangle", "Pizza", "Hearts",
		"Birthday", "Animals", "Planets", "Summertime", "Boyslife", "Backschool", "Halloween", "Christmas", "FREEPLAY" };
	// The stages and wheels that have a price (all but Swirly and FREEPLAY).
	static readonly string[] Priced = Stages[1..^1];
	// The free-play backgrounds that have a price (Settings.getItemPrice with isBG).
	static readonly string[] Backgrounds = { "Hearts", "Lollipop", "Pizza", "Leaves", "Birthday", "Animals", "Planets",
		"Summertime", "Boyslife", "Backschool", "Halloween", "Christmas" };

	public static void Build(GameControllerScript g, Transform canvas)
	{
		g.LevelSelector = LevelMenu(g, canvas);
		g.StageMenuSelector = StageMenu(g, canvas);
		g.StoreController = Store(g, canvas);
		g.freePlaySelector = FreePlay(g, canvas);
		g.infoCreditsSetting = InfoCredits(g, canvas);
		g.LeaderBoardsGUI = LeaderBoards(g, canvas);
		// The continue dialog's buy buttons open this store.
		g.continueDialog.GetComponent<ContinueController>().storeController = g.StoreController.GetComponent<StoreController>();
	}

	// A UI object (with a RectTransform, as the menus' tweens need) and its components.
	static GameObject UI(string name, Transform parent, params Type[] components) =>
		B.Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());

	// A button with its caption in a child "Text".
	static GameObject Btn(string name, Transform parent, string caption = null)
	{
		var b = UI(name, parent, typeof(Image), typeof(Button));
		B.Label("Text", b.transform, caption ?? name);
		return b;
	}

	static Text Caption(GameObject btn) => btn.transform.Find("Text").GetComponent<Text>();

	// A lock overlay with its "FREE" badge, as the level and stage menus look them up, and a caption.
	static void Locked(Transform parent)
	{
		var locked = UI("Locked", parent, typeof(Image));
		B.Label("FreeUnlock", locked.transform, "FREE");
		B.Label("Text", locked.transform, "LOCKED");
	}

	// A swipe detector on the panel, live while the panel is active, calling next on a left swipe and previous on a right one.
	static void Swipe(GameObject panel, UnityAction next, UnityAction previous)
	{
		var sd = panel.AddComponent<SwipeDetector>();
		sd.swipeController = panel;
		((UnityEvent)B.Get(sd, "m_OnSwipeLeft")).AddListener(next);
		((UnityEvent)B.Get(sd, "m_OnSwipeRight")).AddListener(previous);
	}

	// Level menu: Page1 and Page2, three rows of three stage buttons each (LevelActivity on each, named after its stage).
	static GameObject LevelMenu(GameControllerScript g, Transform canvas)
	{
		var menu = UI("LevelSelector", canvas, typeof(MainMenuController)).Off();
		var mm = menu.GetComponent<MainMenuController>();
		for (int p = 0; p < 2; p++)
		{
			var page = UI("Page" + (p + 1), menu.transform);
			for (int r = 0; r < 3; r++)
			{
				var row = UI("Row" + (r + 1), page.transform);
				for (int i = 0; i < 3; i++)
				{
					string stage = Stages[p * 9 + r * 3 + i];
					var b = UI(stage, row.transform, typeof(Image), typeof(Button), typeof(LevelActivity));
					b.GetComponent<LevelActivity>().gameController = g;
					// The label comes first: LevelActivity takes the first Text below the button, and colours its child too.
					var label = B.Label("Label", b.transform, stage);
					B.Label("Shadow", label.transform);
					UI("Icon", b.transform, typeof(Image));
					Locked(b.transform);
				}
			}
			if (p == 0) mm.Page1 = page; else mm.Page2 = page.Off();
		}
		Swipe(menu, mm.NextLevelsPage, mm.PreviousLevelsPage);
		return menu;
	}

	// Stage menu: the "2 colors" to "5 colors" buttons with Icon, Locked/FreeUnlock (3 to 5) and stars 1 to 3.
	static GameObject StageMenu(GameControllerScript g, Transform canvas)
	{
		var menu = UI("StageMenuSelector", canvas, typeof(StageMenuController)).Off();
		var sm = menu.GetComponent<StageMenuController>();
		sm.gameController = g;
		sm.TapToPlayInfoPanel = B.Label("TapToPlayInfoPanel", menu.transform, "Tap a colour count to play").gameObject;
		sm.StageCompletePanel = B.Label("StageCompletePanel", menu.transform, "Stage complete!").gameObject.Off();
		sm.colorButtons = new GameObject[4];
		for (int n = 2; n <= 5; n++)
		{
			var b = Btn(n + " colors", menu.transform);
			UI("Icon", b.transform, typeof(Image));
			if (n > 2) Locked(b.transform);
			var stars = UI("stars", b.transform);
			for (int s = 1; s <= 3; s++) UI(s.ToString(), stars.transform, typeof(Image));
			sm.colorButtons[n - 2] = b;
		}
		return menu;
	}

	// A store entry bought with gems: BuySell holds its Price and gem Icon.
	static void GemsEntry(string name, Transform list)
	{
		var e = UI(name, list, typeof(Image), typeof(Button));
		UI("Icon", e.transform, typeof(Image));
		B.Label("InfoLBL", e.transform, name);
		var bs = UI("BuySell", e.transform, typeof(Image), typeof(Button));
		B.Label("Price", bs.transform);
		UI("Icon", bs.transform, typeof(Image));
	}

	// A store entry bought with real money, named after its product id: BuySellReal holds its Price.
	static GameObject RealEntry(string productId, Transform list)
	{
		var e = UI(productId, list, typeof(Image), typeof(Button), typeof(CanvasGroup));
		UI("Icon", e.transform, typeof(Image));
		B.Label("InfoLBL", e.transform, productId);
		var bs = UI("BuySellReal", e.transform, typeof(Image), typeof(Button));
		B.Label("Price", bs.transform);
		return e;
	}

	// Store: tab buttons, the gems / stages / items tabs (each tab -> "List" -> entries), special offer, counter.
	static GameObject Store(GameControllerScript g, Transform canvas)
	{
		var store = UI("StoreController", canvas, typeof(StoreController)).Off();
		var sc = store.GetComponent<StoreController>();
		sc.gameController = g;
		sc.modalDialog = g.modalDialog;
		sc.buyItemAnimation = g.prefabUnlockItem;
		sc.GemsCounter = B.Label("GemsCounter", store.transform).gameObject;

		var tabs = UI("Tabs", store.transform);
		var btn = Btn("GemsBTN", tabs.transform, "GEMS");
		sc.GemsBTN = btn.GetComponent<Button>(); sc.GemsBTNCaption = Caption(btn);
		btn = Btn("StagesBTN", tabs.transform, "STAGES");
		sc.StagesBTN = btn.GetComponent<Button>(); sc.StagesBTNCaption = Caption(btn);
		btn = Btn("ItemsBTN", tabs.transform, "ITEMS");
		sc.ItemsBTN = btn.GetComponent<Button>(); sc.ItemsBTNCaption = Caption(btn);

		sc.ProductsList = UI("ProductsList", store.transform);
		sc.GemsTab = UI("GemsTab", sc.ProductsList.transform);
		var list = UI("List", sc.GemsTab.transform).transform;
		Btn("EarnOnAds", list, "FREE GEMS");   // child 0: the store shows it only while a rewarded video is ready
		foreach (var id in IAPGameConstants.consumableIAPKeys) RealEntry(id, list);
		sc.removeAdsItem = RealEntry(IAPGameConstants.noAdskeys[0], list);
		sc.gemsDoubler = RealEntry(IAPGameConstants.noAdskeys[1], list);
		sc.unlockAllStages = RealEntry(IAPGameConstants.noAdskeys[2], list);

		sc.StagesTab = UI("StagesTab", sc.ProductsList.transform).Off();
		list = UI("List", sc.StagesTab.transform).transform;
		foreach (var s in Priced.Prepend("FREEPLAY").Prepend("10 CREDITS")) GemsEntry(s, list);

		sc.ItemsTab = UI("ItemsTab", sc.ProductsList.transform).Off();
		list = UI("List", sc.ItemsTab.transform).transform;
		foreach (var s in Priced.Concat(Backgrounds.Select(b => "BG_" + b))) GemsEntry(s, list);

		sc.SpecialOffer = UI("SpecialOffer", store.transform, typeof(Image), typeof(Button)).Off();
		B.Label("Title", sc.SpecialOffer.transform);
		B.Label("Description", sc.SpecialOffer.transform);
		sc.iosRestorePurchaesBTN = Btn("RestorePurchasesBTN", store.transform, "RESTORE").Off();
		sc.enterCouponCodeBTN = Btn("EnterCouponBTN", store.transform, "COUPON");
		Btn("CloseBTN", store.transform, "X");
		Swipe(store, sc.nextTab, sc.previousTab);
		return store;
	}

	// A free-play wheel or background that can be bought: FreePlayLockedItems and its "Locked" image.
	static void LockedItem(GameControllerScript g, string name, Transform list, bool isBackground)
	{
		var item = Btn(name, list);
		var fl = item.AddComponent<FreePlayLockedItems>();
		fl.gameController = g;
		fl.isBackground = isBackground;
		UI("Locked", item.transform, typeof(Image));
	}

	// Free play: the HUD (freePlaySelector: menu, exit and leaderboard buttons) and the menu with its wheels,
	// colours and themes tabs (each tab -> "List" -> items named after what they select).
	static GameObject FreePlay(GameControllerScript g, Transform canvas)
	{
		var hud = UI("freePlaySelector", canvas, typeof(FreePlayController)).Off();
		var fp = hud.GetComponent<FreePlayController>();
		fp.gameController = g;
		Btn("FreePlayMenuBTN", hud.transform, "WHEEL");
		Btn("ExitFreePlayBTN", hud.transform, "EXIT");
		fp.LeaderBoardFreeplayBTN = Btn("LeaderBoardFreeplayBTN", hud.transform, "TOP");

		fp.FreePlayMenuContainer = UI("FreePlayMenuContainer", canvas).Off();
		fp.FreePlayMenu = UI("FreePlayMenu", fp.FreePlayMenuContainer.transform);
		var menu = fp.FreePlayMenu.transform;
		Btn("WheelsBTN", menu, "WHEELS");
		Btn("ColorsBTN", menu, "COLORS");
		Btn("ThemesBTN", menu, "THEMES");

		var list = UI("List", UI("WheelsTab", menu).transform).transform;
		Btn("Swirly", list);
		foreach (var w in Priced) LockedItem(g, w, list, false);

		list = UI("List", UI("ColorsTab", menu).Off().transform).transform;
		for (int n = 2; n <= 5; n++) Btn(n + " colors", list);

		list = UI("List", UI("ThemesTab", menu).Off().transform).transform;
		var geo = Btn("Geometric", list).transform;
		fp.GeometricMenuDisplay = UI("GeometricMenuDisplay", geo, typeof(Image)).GetComponent<Image>();
		fp.GeometricMenuTextInfo = B.Label("GeometricMenuTextInfo", geo);
		fp.GeometricMenuUnlockedTextInfo = B.Label("GeometricMenuUnlockedTextInfo", geo);
		var solid = Btn("Solid", list).transform;
		fp.SolidColorMenuDisplay = UI("SolidColorMenuDisplay", solid, typeof(Image)).GetComponent<Image>();
		Btn("RandomizeSolidBTN", solid, "RANDOM");
		foreach (var b in Backgrounds) LockedItem(g, b, list, true);

		Btn("CloseBTN", menu, "OK");
		Swipe(fp.FreePlayMenuContainer, fp.nextTab, fp.previousTab);
		return hud;
	}

	// Settings (music, voices and all-sounds toggles at children 0-2, languages, resets), info (links, version) and credits.
	static GameObject InfoCredits(GameControllerScript g, Transform canvas)
	{
		var panel = UI("infoCreditsSetting", canvas, typeof(InfoCreditsSettingsController)).Off();
		var ic = panel.GetComponent<InfoCreditsSettingsController>();
		ic.gameController = g;
		ic.modalDialog = g.modalDialog;
		ic.WholeHudList = UI("WholeHudList", panel.transform);
		var hud = ic.WholeHudList.transform;
		var btn = Btn("SettingsBTN", hud, "SETTINGS");
		ic.SettingsBTN = btn.GetComponent<Button>(); ic.SettingsBTNCaption = Caption(btn);
		btn = Btn("InfoBTN", hud, "INFO");
		ic.InfoBTN = btn.GetComponent<Button>(); ic.InfoBTNCaption = Caption(btn);
		btn = Btn("CreditsBTN", hud, "CREDITS");
		ic.CreditsBTN = btn.GetComponent<Button>(); ic.CreditsBTNCaption = Caption(btn);

		ic.SettingsTab = UI("SettingsTab", hud);
		foreach (var n in new[] { "Music", "Voices", "AllSounds" })
			B.Obj("Toggle", B.Label(n, ic.SettingsTab.transform, n).transform, typeof(Toggle));
		var langs = UI("Languages", ic.SettingsTab.transform).transform;
		Btn("en", langs, "English");
		Btn("pl", langs, "Polski");
		Btn("ResetFreeplay", ic.SettingsTab.transform, "RESET FREE PLAY");
		Btn("ResetStory", ic.SettingsTab.transform, "RESET STORY");

		ic.InfoTab = UI("InfoTab", hud).Off();
		foreach (var n in new[] { "Rate", "Share", "HomePage", "Privacy", "Feedback" }) Btn(n, ic.InfoTab.transform);
		ic.LBLVersion = B.Label("LBLVersion", ic.InfoTab.transform);

		ic.CreditsTab = UI("CreditsTab", hud).Off();
		B.Label("Credits", ic.CreditsTab.transform, "Credits");
		Btn("CloseBTN", panel.transform, "X");
		Swipe(panel, ic.nextTab, ic.previousTab);
		return panel;
	}

	// Leaderboards: the three boards' texts, the player's places, the filters and login panels.
	static GameObject LeaderBoards(GameControllerScript g, Transform canvas)
	{
		var panel = UI("LeaderBoardsGUI", canvas, typeof(LeaderBoardsController)).Off();
		var lb = panel.GetComponent<LeaderBoardsController>();
		lb.gameController = g;
		lb.TopScoresText = B.Label("TopScores", panel.transform);
		lb.RichestText = B.Label("Richest", panel.transform);
		lb.TopPlayersText = B.Label("TopPlayers", panel.transform);
		lb.PlayerPlaceText = B.Label("PlayerPlace", panel.transform);
		lb.FiltersPanel = UI("FiltersPanel", panel.transform).Off();
		lb.LoginRegisterPanel = UI("LoginRegisterPanel", panel.transform).Off();
		Btn("FiltersBTN", panel.transform, "FILTERS");
		Btn("LoginBTN", panel.transform, "LOGIN");
		Btn("CloseBTN", panel.transform, "X");
		return panel;
	}
}
