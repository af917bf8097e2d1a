/*
 * Checks the rules beneath the menus and the store: prices, stage order, unlocks for stages,
 * colours and free-play items, coupons and purchase handling. It calls Settings and the store
 * directly, and also sends commands. The coupon file is written before the boot so the local
 * server knows three codes. Chain lists the stages in menu order and drives the price and unlock
 * loops. The 500 gems a new game starts with are the reference for showing that refused or unpaid
 * buys cost nothing.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The rules under the menus and the store: prices, the stage chain, unlocks, coupons, purchases.
public class MenuStoreRulesTests : GameTest
{
	/// <summary>
	/// GEMS50 gives gems, OLD is switched off, and ALL carries unlock keywords in its gems field
	/// instead of a number.
	/// </summary>
	public MenuStoreRulesTests() : base(() => File.WriteAllText(CouponsFile, "{\"GEMS50\": {\"status\": true, \"gems\": \"50\"}, " +
		"\"OLD\": {\"status\": false, \"gems\": \"50\"}, \"ALL\": {\"status\": true, \"gems\": \"SWIRLY|IAP|UNLOCKALLLEVELS\"}}")) { }

	/// <summary>
	/// The stages in the order the level menu lists them, before FREEPLAY.
	/// </summary>
	static readonly string[] Chain = { "Swirly", "Lollipop", "Gear", "Square", "Leaves", "Circle", "Triangle", "Pizza", "Hearts",
		"Birthday", "Animals", "Planets", "Summertime", "Boyslife", "Backschool", "Halloween", "Christmas" };
	/// <summary>
	/// The stages that also exist as free-play background items; in the store these carry a BG_
	/// prefix.
	/// </summary>
	static readonly string[] Backgrounds = Chain.Except(new[] { "Swirly", "Gear", "Square", "Circle", "Triangle" }).ToArray();

	[Fact]
	public void Prices_shown_are_the_prices_charged_and_rise_along_the_stage_chain()
	{
		Do("send GameController gameMenuClick storeBTN", "wait 1", "send StoreController changeTab 2");
		foreach (Transform item in MenuStoreTests.Obj("ItemsTab/List").transform)
		{
			bool bg = item.name.StartsWith("BG_");
			// The BG_ prefix is stripped and the flag is set, so a background is priced apart from
			// the wheel of the same name.
			int price = Settings.getItemPrice(bg ? item.name.Substring(3) : item.name, bg);
			Assert.True(price > 0, item.name);
			Assert.Equal("- " + price, item.Find("BuySell").Find("Price").GetComponent<Text>().text);
		}
		Settings.gemsValue = 2000;
		// 2000 minus the price leaves 500, so the Halloween background costs 1500.
		Do("send StoreController buy ItemsTab/List/BG_Halloween");
		Assert.Equal(500, (int)Settings.gemsValue);

		// The loop starts at 2, so Swirly, open from the start, is only compared and never
		// required to cost more than 0.
		for (int i = 2; i < Chain.Length; i++)
			Assert.True(Settings.getStagePrice(Chain[i]) >= Settings.getStagePrice(Chain[i - 1]) && Settings.getStagePrice(Chain[i - 1]) > 0, Chain[i]);
		// Colour unlocks cost 300 for the first nine stages, up to Hearts, and more from Birthday
		// on.
		Assert.All(Chain.Take(9), s => Assert.Equal(300, Settings.getStageColorsPrice(s)));
		Assert.All(Chain.Skip(9), s => Assert.True(Settings.getStageColorsPrice(s) > 300, s));

		Do("send StoreController hideStore", "wait 1", "send GameController onPlayButtonClick", "swipe left", "wait 1",
			"send Row3/Christmas enterStage Christmas", "send StageMenuSelector unlockColors \"StageMenuSelector/3 colors\"");
		// The colour prompt must quote the same price that getStageColorsPrice returns.
		Assert.Contains("unlock it now for " + Settings.getStageColorsPrice("Christmas") + " gems?", Do("show"));
	}

	[Fact]
	public void Stage_chain_follows_the_level_menu_and_a_stage_is_complete_with_a_star_on_every_colour_count()
	{
		Do("send GameController onPlayButtonClick", "wait 1");
		// FREEPLAY follows the chain as the last level button; inactive buttons are included.
		Assert.Equal(Chain.Append("FREEPLAY"), G.LevelSelector.GetComponentsInChildren<LevelActivity>(true).Select(l => l.name));
		for (int i = 0; i < Chain.Length; i++)
		{
			// Swirly has no predecessor, returned as an empty string, and it is the only stage
			// unlocked at the start.
			Assert.Equal(i == 0 ? "" : Chain[i - 1], Settings.getPrecedingStageName(Chain[i]));
			Assert.Equal(i == 0, Settings.isStageUnlocked(Chain[i]));
			Assert.NotNull(Settings.getStageProgressForName(Chain[i]));
		}
		// Stars on 2 to 4 colours are not enough; the stage is complete only once 5 colours also
		// has a star.
		for (int colors = 2; colors <= 4; colors++) Settings.setStarsForStage("Lollipop", colors, 50);
		Assert.False(Settings.isStageCompleted("Lollipop"));
		Settings.setStarsForStage("Lollipop", 5, 15);
		Assert.True(Settings.isStageCompleted("Lollipop"));
		Assert.False(Settings.isStageCompleted("FREEPLAY"));
	}

	[Fact]
	public void Each_free_play_item_unlocks_alone_items_need_free_play_and_colours_need_a_star_on_the_tier_below()
	{
		var items = Chain.Select(n => (n, bg: false)).Concat(Backgrounds.Select(n => (n, bg: true))).ToArray();
		// Swirly is skipped because it is open from the start. Each other item is unlocked alone,
		// must be the only one besides Swirly, and is then locked again.
		foreach (var item in items.Skip(1))
		{
			Settings.unlockFreePlayItem(item.n, item.bg);
			Assert.Equal(new[] { ("Swirly", false), item }, items.Where(x => Settings.isFreePlayItemUnlocked(x.n, x.bg)));
			Settings.lockFreePlayItem(item.n, item.bg);
		}
		Assert.False(G.StoreController.GetComponent<StoreController>().buyFreePlayFromOutside("Swirly", false, null));
		// Without FREEPLAY, buying a wheel leaves it locked and the gems at 500.
		Settings.lockStage("FREEPLAY");
		Do("send StoreController buy ItemsTab/List/Circle");
		Assert.False(Settings.isFreePlayItemUnlocked("Circle", false));
		Assert.Equal(500, (int)Settings.gemsValue);

		// One star on 2 colours unlocks 3 colours for free, while 4 colours still asks for 300
		// gems.
		Settings.setStarsForStage("Swirly", 2, 15);
		Do("send GameController onPlayButtonClick", "send Row1/Swirly enterStage Swirly",
			"send StageMenuSelector unlockColors \"StageMenuSelector/4 colors\"");
		Assert.Contains("unlock it now for 300 gems?", Do("show"));
		Assert.Contains("sound unlock_explosion", Do("send StageMenuSelector unlockColors \"StageMenuSelector/3 colors\""));
		Assert.True((bool)Settings.getStageProgressForName("Swirly").unlocked3colors);
		Assert.False((bool)Settings.getStageProgressForName("Swirly").unlocked4colors);
		Assert.Equal(500, (int)Settings.gemsValue);
	}

	/// <summary>
	/// Opens the coupon dialog, types the code and confirms, waiting after opening and after
	/// confirming.
	/// </summary>
	void Coupon(string code) =>
		Do("send GameController EnterCoupon", "wait 1", "type CouponEnter " + code, "send Modal buttonClicked YES", "wait 1");

	[Fact]
	public void Only_a_gem_coupon_uses_up_the_day_and_the_next_day_allows_another()
	{
		// With yesterday as the last date, a coupon can be used today.
		var yesterday = DateTime.Now.AddDays(-1);
		Settings.lastDateCouponUsed = yesterday;
		Coupon("OLD");
		Assert.Contains("not valid or has expired", Do("show"));
		Coupon("ALL");
		Assert.True(Settings.isStageUnlocked("Christmas"));
		// ALL unlocks stages but leaves the date. GEMS50 gives 500 + 50 = 550 and marks today, so
		// the next attempt is refused.
		Assert.Equal(yesterday, Settings.lastDateCouponUsed);
		Coupon("GEMS50");
		Assert.Equal(550, (int)Settings.gemsValue);
		Assert.Equal(DateTime.Today, Settings.lastDateCouponUsed.Date);
		Do("send GameController EnterCoupon", "wait 1");
		Assert.Contains("Only one coupon per day!", Do("show"));
	}

	[Fact]
	public void Real_money_buys_are_unpaid_and_a_paid_purchase_grants_its_product()
	{
		// The server address is restored in finally so later tests reach the server again.
		string server = WWW.ServerBase;
		try
		{
			Do("send GameController gameMenuClick storeBTN", "wait 1");
			// Every real-money gem button except EarnOnAds is pressed. With no payment made, gems
			// stay at 500 and no product is granted.
			foreach (Transform entry in MenuStoreTests.Obj("GemsTab/List").transform)
				if (entry.name != "EarnOnAds") Do("send StoreController buyGemsForRealMoney GemsTab/List/" + entry.name);
			Do("wait 1");
			Assert.Equal(500, (int)Settings.gemsValue);
			Assert.False(Settings.AreAdsRemoved || Settings.GemsDoublerEnabled || Settings.isStageUnlocked("Christmas"));

			WWW.ServerBase = "http://127.0.0.1:1";   // the verification can't connect: the game grants the product
			UnityPurchasing.TestPays("swirly.gemspack.12500");
			Do("wait 1");
			// 13000 is the 500 start plus the 12500 pack, checked both in memory and in the saved
			// prefs.
			Assert.Equal(13000, (int)Settings.gemsValue);
			Assert.Equal(13000, ObscuredPrefs.GetInt("gemsValue", 0));

			// The offer multiplier doubles the 5000 pack: 13000 + 10000 = 23000.
			Settings.isSpecialOfferAvailable = true; Settings.offerMultipier = 2;
			SwirlyUtils.ProductPurchased("swirly.gemspack.5000", "test");
			Assert.Equal(23000, (int)Settings.gemsValue);
			SwirlyUtils.ProductPurchased("swirly.removeads", "test");
			Assert.True(Settings.AreAdsRemoved);
			// Once ads are removed, the remove-ads button shows the earn-on-ads sprite.
			Assert.Equal("earnonads", GameObject.FindGameObjectWithTag("RemoveAdsButton").GetComponent<Image>().sprite.name);
			// The flag is reset so the combined product must set it again.
			Settings.AreAdsRemoved = false;
			SwirlyUtils.ProductPurchased("swirly.gemsx2noads", "test");
			Assert.True(Settings.GemsDoublerEnabled && Settings.AreAdsRemoved);
			SwirlyUtils.ProductPurchased("swirly.unlockallstages", "test");
			Assert.All(Chain, s => Assert.True(Settings.isStageUnlocked(s), s));
		}
		finally { WWW.ServerBase = server; }
	}
}
