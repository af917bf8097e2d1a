/*
 * Plays the level menu, stage menu, free-play menu, coupons and store through the commands a
 * player's taps send. Results are read from the screen dump and from Settings. Obj finds a GUI
 * object by the tail of its path, even when it is inactive. Click builds a command that passes the
 * button's own path as its argument. Gem amounts are traced from the 500 a new game starts with.
 * StoreTests is separate because the special offer must be switched on in the server data before
 * the boot.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Jobs 5-7, 9 and 20: level menu, stage menu, free-play menu, coupons, purchase verification.
public class MenuStoreTests : GameTest
{
	/// <summary>
	/// Only the GEMS50 code is known to the server in these tests.
	/// </summary>
	public MenuStoreTests() : base(() => File.WriteAllText(CouponsFile, "{\"GEMS50\": {\"status\": true, \"gems\": \"50\"}}")) { }

	// A GUI object by the end of its path ("WheelsTab/List/Gear"), active or not.
	internal static GameObject Obj(string path) => G.GUIContainer.GetComponentsInChildren<Transform>(true).First(t =>
		path.Split('/').Reverse().All(n => { bool ok = t != null && t.name == n; t = t?.parent; return ok; })).gameObject;

	// A button's click that passes the button itself, as the level and item buttons do.
	internal static string Click(string path, string method) => $"send {path} {method} {path}";

	[Fact]
	public void Job5_level_menu_pages_and_stage_unlocks_for_gems_or_after_the_preceding_stage()
	{
		// A left swipe shows page 2, which starts with Birthday.
		Do("send GameController onPlayButtonClick", "swipe left", "wait 1");
		Assert.Contains("LevelSelector/Page2/Row1/Birthday/Label", Do("show"));
		Do("swipe right", "wait 1");
		Assert.Contains("Page1/Row1/Gear/Locked/Text: LOCKED", Do("show"));

		// Gear costs 1000, so YES with 500 gems is refused.
		Do(Click("Row1/Gear", "unlockLevel"));
		Assert.Contains("unlock it now for 1000 gems?", Do("show"));
		Do("send Modal buttonClicked YES");
		Assert.Contains("Not enough gems!", Do("show"));
		Settings.gemsValue = 1500;
		// With 1500 gems the unlock succeeds and leaves 500.
		Do(Click("Row1/Gear", "unlockLevel"), "send Modal buttonClicked YES", "wait 1");
		Assert.DoesNotContain("Gear/Locked", Do("show"));

		// A star on every colour count of Swirly unlocks the next stage, Lollipop, for free: it
		// plays the unlock sound and spends no gems.
		for (int colors = 2; colors <= 5; colors++) Settings.setStarsForStage("Swirly", colors, 15);
		Assert.Contains("sound unlock_explosion", Do(Click("Row1/Lollipop", "unlockLevel")));
		var screen = Do("show");
		Assert.DoesNotContain("Lollipop/Locked", screen);
		Assert.Contains("GemsText: 500", screen);
	}

	[Fact]
	public void Job6_stage_menu_unlocks_colours_for_gems_or_after_a_star_on_the_tier_below()
	{
		// Swirly's 3 colours cost 300 gems, leaving 200.
		Do("send GameController onPlayButtonClick", "send Row1/Swirly enterStage Swirly",
			"send StageMenuSelector unlockColors \"StageMenuSelector/3 colors\"");
		Assert.Contains("unlock it now for 300 gems?", Do("show"));
		Do("send Modal buttonClicked YES", "wait 1");
		Assert.DoesNotContain("3 colors/Locked", Do("show"));

		// A star on 3 colours unlocks 4 colours for free, so the gems stay at 200.
		Settings.setStarsForStage("Swirly", 3, 15);
		Assert.Contains("sound unlock_explosion", Do("send StageMenuSelector unlockColors \"StageMenuSelector/4 colors\""));
		Assert.DoesNotContain("4 colors/Locked", Do("show"));
		Assert.Equal(200, (int)Settings.gemsValue);
	}

	[Fact]
	public void Job7_free_play_menu_buys_a_wheel_and_sets_wheel_colours_and_theme()
	{
		// The Gear wheel costs 400 gems, so 500 − 400 leaves 100.
		Do("send GameController restartInFreeplayMode", "send freePlaySelector showFreePlayMenu", Click("WheelsTab/List/Gear", "unlockItem"));
		Assert.Contains("Unlock it for 400 gems?", Do("show"));
		Do("send Modal buttonClicked YES", "wait 1");
		Assert.True(Obj("WheelsTab/List/Gear").GetComponent<Button>().interactable);
		Assert.False(Obj("WheelsTab/List/Gear/Locked").GetComponent<Image>().enabled);
		Assert.Contains("GemsText: 100", Do("show"));

		// Gear is chosen with 4 colours and the Solid theme; the wheel's child is named after the
		// colour count and the wheel.
		Do("send freePlaySelector setFreePlayModeWheelName Gear", "send freePlaySelector changeTab 1",
			"send freePlaySelector setFreePlayModeWheelColor 4", "send freePlaySelector nextTab",
			"send freePlaySelector setFreePlayModeWheelTheme Solid");
		Assert.Contains(G.circle.transform.Cast<Transform>(), t => t.name.StartsWith("4 colors Gear"));
		Assert.Equal("Solid", Settings.backgroundUsed);

		// With 100 gems left, the Pizza theme is refused and stays locked.
		Do(Click("ThemesTab/List/Pizza", "unlockItem"), "send Modal buttonClicked YES");
		Assert.Contains("Not enough gems!", Do("show"));
		Assert.True(Obj("ThemesTab/List/Pizza/Locked").GetComponent<Image>().enabled);
	}

	[Fact]
	public void Job9_coupons_refuse_unknown_codes_give_gems_and_one_gem_coupon_a_day()
	{
		Do("send GameController EnterCoupon", "wait 1");
		Assert.Contains("Enter your coupon code:", Do("show"));
		// An unknown code gets the invalid-coupon message.
		Do("type CouponEnter NOPE", "send Modal buttonClicked YES", "wait 1");
		Assert.Contains("This coupon is not valid or has expired.", Do("show"));

		// GEMS50 adds 50, so 500 + 50 = 550.
		Do("send GameController EnterCoupon", "wait 1", "type CouponEnter GEMS50", "send Modal buttonClicked YES", "wait 1");
		var screen = Do("show");
		Assert.Contains("You got 50 gems!", screen);
		Assert.Contains("GemsText: 550", screen);

		// A third attempt on the same day is stopped before the code can be entered.
		Do("send GameController EnterCoupon", "wait 1");
		screen = Do("show");
		Assert.Contains("Only one coupon per day!", screen);
		Assert.DoesNotContain("Enter your coupon code:", screen);
	}

	[Fact]
	public void Job20_a_paid_purchase_refused_by_the_server_gives_one_gem_and_not_the_pack()
	{
		// A paid purchase shows the spinner until the server answers. When the server refuses, the
		// spinner goes and only 1 gem is added, giving 501.
		UnityPurchasing.TestPays("swirly.gemspack.5000");
		Assert.True(G.mySpinner.activeSelf);
		Do("wait 2");
		Assert.False(G.mySpinner.activeSelf);
		Assert.Contains("GemsText: 501", Do("show"));
	}
}

// Job 8, with the server's special offer switched on.
public class StoreTests : GameTest
{
	/// <summary>
	/// The offer is switched on in the server JSON before the boot.
	/// </summary>
	public StoreTests() : base(() => File.WriteAllText(Path.Combine(ServerData, "server.json"),
		File.ReadAllText(Path.Combine(ServerData, "server.json")).Replace("\"isOn\": false", "\"isOn\": true"))) { }

	[Fact]
	public void Job8_store_tabs_gem_buys_unpaid_real_money_offer_restore_and_remove_ads()
	{
		Do("send GameController gameMenuClick storeBTN", "wait 2");
		var screen = Do("show");
		Assert.Contains("SpecialOffer/Title: Double gems", screen);
		// The offer doubles the 5000 pack to 10000 in its label.
		Assert.Contains("gemspack.5000/InfoLBL: Special offer: 10000 gems instead of 5000!", screen);
		Assert.DoesNotContain("RestorePurchasesBTN", screen);
		Assert.Contains("open https://www.gamestudio.example/offer", Do("send StoreController openSpecialOfferURL"));
		// Neither an unpaid real-money buy nor a restore changes the 500 gems.
		Do("send StoreController buyGemsForRealMoney GemsTab/List/swirly.gemspack.5000", "send StoreController OnRestorePurchasesBTNClick", "wait 1");
		Assert.Equal(500, (int)Settings.gemsValue);

		// With 500 gems, the 10 credits cost more than the player has.
		Do("send StoreController changeTab 1", "send StoreController buy \"StagesTab/List/10 CREDITS\"");
		Assert.Contains("Not enough gems!", Do("show"));
		Settings.gemsValue = 3000;
		// Starting from 3000, the credits, Lollipop and the Gear item bring gems to 800 and
		// credits to 11.
		Do("send StoreController buy \"StagesTab/List/10 CREDITS\"", "send StoreController buy StagesTab/List/Lollipop",
			"send StoreController nextTab", "send StoreController buy ItemsTab/List/Gear");
		screen = Do("show");
		Assert.Contains("GemsText: 800", screen);
		Assert.Contains("ContinueText: 11", screen);
		// Owned items show no price.
		Assert.DoesNotContain("ItemsTab/List/Gear/BuySell/Price", screen);
		Assert.DoesNotContain("You already own", screen);

		// An owned stage is offered back for half its price.
		Assert.Contains("Question: You already own this stage! Do you want to give it back and recover 500 gems",
			Do("send StoreController buy StagesTab/List/Lollipop", "show"));
		// Giving Lollipop back returns half of its 1000 price, so 800 + 500 = 1300, and locks the
		// stage again.
		screen = Do("send Modal buttonClicked YES", "send StoreController changeTab 1", "wait 1", "show");
		Assert.False(Settings.isStageUnlocked("Lollipop"));
		Assert.Contains("GemsText: 1300", screen);
		Assert.Contains("StagesTab/List/Lollipop/BuySell/Price: - 1000", screen);

		// Without free play, an item first offers free play, and YES buys it.
		Do("send StoreController buy StagesTab/List/FREEPLAY", "send Modal buttonClicked YES", "wait 1",
			"send StoreController nextTab", "send StoreController buy ItemsTab/List/Square");
		// Buying an item without free play first offers free play, and its YES leaves 1250 gems
		// with FREEPLAY unlocked.
		Assert.Contains("Question: Free play items need the free play mode. Unlock it for 100 gems?", Do("show"));
		Assert.Contains("GemsText: 1250", Do("send Modal buttonClicked YES", "wait 1", "show"));
		Assert.True(Settings.isStageUnlocked("FREEPLAY"));

		// Confirming remove-ads without paying leaves ads on.
		Do("send StoreController hideStore", "wait 1", "send GameController gameMenuClick removeadsBTN", "send Modal buttonClicked YES", "wait 1");
		Assert.False(Settings.AreAdsRemoved);
	}
}
