/*
 * Checks game rules with xUnit facts built on GameTest. Most facts call game classes directly
 * (Translator, MyLeaderBoards, PlayerProfile, Crypt) and assert on what they return. The swipe
 * fact instead drives the stub engine frame by frame with Engine.MouseDown, Engine.Step and
 * Engine.MouseUp, then reads which settings tab is active. The language fact writes a saved code
 * through ObscuredPrefs and expects it to take effect after Restart.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The rules that jobs 10-18 rest on: language fallback, leaderboard replies, players' platforms, Crypt, swipes.
public class AppRulesTests : GameTest
{

	/// <summary>
	/// Reads the yes-button text in the current language, so each assertion shows which language
	/// table SwitchLanguage picked.
	/// </summary>
	static string Yes => Translator.Get("CODE.MODAL.BTN.YES");

	[Fact]
	public void Language_exact_code_then_its_superset_then_english_also_for_a_saved_code()
	{
		Translator.SwitchLanguage("pl");
		Assert.Equal("TAK", Yes);
		Translator.SwitchLanguage("en-GB");
		Assert.Equal("YES", Yes);
		Translator.SwitchLanguage("pl-PL");
		Assert.Equal("TAK", Yes);
		// A region with no table of its own is expected to end on English, and so is "sys", which
		// must also leave currentLangCode as "en".
		Translator.SwitchLanguage("de-DE");
		Assert.Equal("YES", Yes);
		Translator.SwitchLanguage("pl");
		Translator.SwitchLanguage("sys");
		Assert.Equal("YES", Yes);
		Assert.Equal("en", Settings.currentLangCode);

		// The saved "pl-PL" must still resolve to Polish after Restart, through the same
		// exact-then-superset fallback.
		ObscuredPrefs.SetString("currentLangCode", "pl-PL");
		Restart();
		Assert.Equal("TAK", Yes);
	}

	/// <summary>
	/// count is 3 but data holds two players; the second has an empty usr and no tme, os or
	/// country. Single quotes are swapped for double quotes before parsing.
	/// </summary>
	const string Reply = "{'count': 3, 'playerpos': 2, 'data': {'1': {'userid': 'u1', 'usr': 'Ann', 'scr': '412', 'gem': '90', 'ply': '31',"
		+ " 'tme': '600', 'os': 'ios', 'country': 'PL'}, '2': {'userid': 'u2', 'usr': '', 'scr': '17', 'gem': '5', 'ply': '2'}}}";

	[Fact]
	public void Leaderboard_reply_gives_count_minus_one_players_the_player_place_and_ignores_non_json()
	{
		var boards = new MyLeaderBoards();
		Assert.True(boards.IsLeaderboardEmpty(LeaderBoardTypes.LBTYPES_TOPSCORES));
		boards.UpdateLeaderBoard(Reply.Replace('\'', '"'), LeaderBoardTypes.LBTYPES_TOPSCORES);
		var players = boards.GetCurrentLeaderboard(LeaderBoardTypes.LBTYPES_TOPSCORES).playersArray;
		Assert.Equal(2, players.Length);
		Assert.Equal(("Ann", 412, 90, 31), ((string)players[0].userName, (int)players[0].highscore, (int)players[0].gems, (int)players[0].gamesPlayed));
		// The empty usr is expected to be replaced by the userid.
		Assert.Equal("u2", (string)players[1].userName);
		Assert.Equal(2, boards.PlayerPlaceOnLeaderboard(LeaderBoardTypes.LBTYPES_TOPSCORES));
		Assert.True(boards.IsLeaderboardEmpty(LeaderBoardTypes.LBTYPES_RICHEST));

		// A non-JSON reply must leave the board parsed before it unchanged.
		boards.UpdateLeaderBoard("error", LeaderBoardTypes.LBTYPES_TOPSCORES);
		Assert.Equal(2, boards.GetCurrentLeaderboard(LeaderBoardTypes.LBTYPES_TOPSCORES).playersArray.Length);
		// Without playerpos the player's place is expected to be 0.
		boards.UpdateLeaderBoard(Reply.Replace("'playerpos': 2, ", "").Replace('\'', '"'), LeaderBoardTypes.LBTYPES_RICHEST);
		Assert.Equal(0, boards.PlayerPlaceOnLeaderboard(LeaderBoardTypes.LBTYPES_RICHEST));
	}

	[Fact]
	public void Player_platforms_and_ios_win_unknown_and_the_local_player()
	{
		// An unknown code such as "bb10" is expected to map to "android".
		foreach (var (code, os) in new[] { ("and", "android"), ("ios", "ios"), ("win", "windows"), ("bb10", "android") })
			Assert.Equal(os, (string)new PlayerProfile("lbuser", osType: code).os);
		Settings.userAccountLogin = "me";
		var local = new PlayerProfile("local");
		// A profile given no osType takes its login from Settings and is expected to be android
		// with 500 gems.
		Assert.Equal(("me", "android", 500), ((string)local.login, (string)local.os, (int)local.gems));
	}

	[Fact]
	public void Crypt_round_trips_with_md5_and_sha256_keys()
	{
		const string key = "a-key-of-this-test", text = "{\"status\": \"true\", \"gems\": \"50\"}";
		string md5 = Crypt.Encrypt(text, key), sha = Crypt.EncryptSHA256(text, key);
		Assert.NotEqual(text, md5);
		Assert.NotEqual(md5, sha);
		Assert.Equal(text, Crypt.Decrypt(md5, key));
		Assert.Equal(text, Crypt.DecryptSHA256(sha, key));
		// Try turns a throw into null, so a wrong key and a mismatched hash method both pass
		// whether they throw or return other text.
		Assert.NotEqual(text, Try(() => Crypt.Decrypt(md5, "another-key")));
		Assert.NotEqual(text, Try(() => Crypt.Decrypt(sha, key)));
	}

	static string Try(Func<string> f)
	{
		try { return f(); }
		catch (Exception) { return null; }
	}

	[Fact]
	public void Swipe_counts_when_fast_long_and_within_30_degrees_of_horizontal()
	{
		Do("send GameController gameMenuClick settingsBTN", "wait 1");
		var ic = G.infoCreditsSetting.GetComponent<InfoCreditsSettingsController>();
		// Presses at the screen centre, runs the given number of frames, then releases at centre
		// plus (x, y) and runs one more frame. Returns 0, 1 or 2 for the settings, info or third
		// tab.
		int Drag(float x, float y, int frames)
		{
			var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Engine.MouseDown(c);
			for (int i = 0; i < frames; i++) Engine.Step();
			Engine.MouseUp(c + new Vector2(x, y));
			Engine.Step();
			return ic.SettingsTab.activeSelf ? 0 : ic.InfoTab.activeSelf ? 1 : 2;
		}
		Assert.Equal(0, Drag(300, 0, 1));    // right on the first tab: no previous tab
		Assert.Equal(1, Drag(-300, 0, 1));   // left: next tab
		Assert.Equal(0, Drag(300, 0, 1));    // right: previous tab
		Assert.Equal(0, Drag(-45, 0, 1));    // under 50 px
		Assert.Equal(0, Drag(-300, 0, 30));  // 600 px/s, under 1000
		Assert.Equal(0, Drag(-300, 250, 1)); // 40 degrees off the axis
		Assert.Equal(0, Drag(0, -300, 1));   // vertical
		Assert.Equal(1, Drag(-300, 140, 1)); // 25 degrees off the axis
	}
}
