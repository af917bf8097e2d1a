/*
 * Drives the running game through text commands sent by the shared GameTest base, and checks the
 * results against the printed screen dump and the static Settings. The checks cover settings,
 * dialogs, sounds, ads, leaderboards and backgrounds. Each test starts from a freshly booted game
 * on new prefs, and commands inside one Do call run in order. The "wait" steps let timed
 * transitions finish before a value is read. VersionCheckTests edits the server's JSON before the
 * boot, so the startup check sees a newer version and other ad-network weights.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 10-18: settings and links, dialogs and the back key, version check, ads, leaderboards, rate reminder,
// sounds and voices, backgrounds, FPS/frame rate/swipes/spinner.
public class AppTests : GameTest
{
	/// <summary>
	/// Object path of the Polish language button; SwitchLang takes this path as its argument.
	/// </summary>
	const string Polish = "infoCreditsSetting/WholeHudList/SettingsTab/Languages/pl";

	[Fact]
	public void Job10_settings_switch_sounds_and_language_reset_high_score_and_open_links()
	{
		Do("send GameController gameMenuClick settingsBTN");
		Assert.Contains("infoCreditsSetting", Do("show"));
		Do("send infoCreditsSetting BackgroundMusicOnOff", "send infoCreditsSetting VoiceMessagesOnOff");
		Assert.Equal((false, false), (Settings.playBackgroundMusic, Settings.playVoiceMessages));
		// Music and voices were both turned off just above, so this third toggle turns music back
		// on and reports a music sound.
		Assert.Contains("sound music", Do("send infoCreditsSetting BackgroundMusicOnOff"));

		Do("send infoCreditsSetting SwitchLang " + Polish);
		// The values are set directly and the text is refreshed, so the reset below has something
		// visible to clear to 0 and level 1.
		Settings.highScoreValue = 42;
		Settings.highLevelValue = 7;
		G.updateHighScoreText();
		Do("send infoCreditsSetting resetFreeplayHighScores");
		// The question is in Polish because the language was switched above.
		Assert.Contains("Question: Czy chcesz wyzerować rekordy gry swobodnej?", Do("show"));
		Do("send Modal buttonClicked YES");
		// Carriage returns are dropped so the two-line expectation matches on any line ending.
		Assert.Contains("HighScoreText: 0\n  HUDStats/HighLevelText: 1", Do("show").Replace("\r", ""));
		// With the thresholds 15, 30 and 50, a score of 40 on two colours gives two stars. The
		// story reset must clear the score but keep those stars.
		Settings.setStarsForStage("Swirly", 2, 40);
		Do("send infoCreditsSetting resetStoryModeHighScores", "send Modal buttonClicked YES");
		var swirly = Settings.getStageProgressForName("Swirly");
		Assert.Equal((0, 2), ((int)swirly.highScore2Colors, (int)swirly.stars2Colors));   // stars stay

		// Each credits button must report an "open" of its link; only the start of each address is
		// matched.
		foreach (var (button, url) in new[] { ("Rate", "market://details?id="), ("Share", "mailto:?subject="),
			("HomePage", "https://www.gamestudio.example/"), ("Privacy", "https://www.gamestudio.example/privacy.html"),
			("Feedback", "mailto:support@gamestudio.example?subject=Feedback") })
			Assert.Contains("open " + url, Do("send infoCreditsSetting creditsButtons " + button));

		Do("send infoCreditsSetting AllSoundsOnOff");
		Assert.False(Settings.playSoundsMusic);
		// With all sounds off, a tab change must print no sound report at all.
		Assert.DoesNotContain("sound", Do("send infoCreditsSetting nextTab"));
	}

	[Fact]
	public void Job11_back_closes_each_layer_in_turn_then_asks_to_quit_and_to_abandon_a_game()
	{
		Do("send GameController gameMenuClick settingsBTN", "send infoCreditsSetting resetFreeplayHighScores");
		// The first back only hides the reset dialog and leaves settings open. The wait lets the
		// dialog finish closing before the state is read.
		Do("back", "wait 0.5");
		Assert.Equal((false, true), (G.modalDialog.isModalVisible, G.infoCreditsSetting.activeSelf));
		Do("back", "wait 0.5");
		Assert.False(G.infoCreditsSetting.activeSelf);
		// With nothing left open, back on the main menu asks to quit.
		Do("back");
		Assert.Contains("Question: Do you really want to quit the game?", Do("show"));
		// One back dismisses the quit question and a second back raises it again; its YES reports
		// a quit.
		Do("back", "wait 0.5", "back");
		Assert.Contains("quit", Do("send Modal buttonClicked YES"));

		// During a free-play game, back asks to abandon instead of to quit.
		Do("send GameController restartInFreeplayMode", "wait 1", "back");
		Assert.Contains("Question: Do you want to abandon this game?", Do("show"));
		Do("send Modal buttonClicked YES", "wait 1");
		Assert.True(G.isGameOver);

		// A lost story game's result screen: replay starts the stage once; back leaves to the menu and starts no new game.
		Do("send GameController onPlayButtonClick", "send LevelSelector/Page1/Row1/Swirly enterStage Swirly",
			"send StageMenuSelector playStage 2", "wait 1");
		// Drop(false) lands the ball on a segment of another colour, which loses the stage with no
		// gems. The 12-second wait lets the result screen appear.
		Drop(false);
		Assert.Contains("HUDWonGame/ResultsPanel/GemsResults: 0", Do("wait 12", "show"));   // TRY AGAIN or DON'T WORRY
		var said = Do("send HUDWonGame replayStageClick", "wait 1");   // replays once, with one ad
		// Exactly one ball spawn and one video ad show that a replay starts the stage only once.
		Assert.Equal((1, 1), (Regex.Matches(said, "sound ball_spawn").Count, Regex.Matches(said, "ad video").Count));
		Drop(false);
		Assert.Contains("HUDWonGame/ResultsPanel/GemsResults: 0", Do("wait 12", "show"));
		said = Do("back", "wait 1", "show");
		Assert.DoesNotContain("sound ball_spawn", said);
		// The panel list ends at the stage menu and no ball spawned, so back from a result screen
		// returns to the menu without starting a game.
		Assert.Contains("panels: HUDTop, HUDWheel, HUDHomeScreenButtons, StageMenuSelector\n", said.Replace("\r", ""));
	}

	[Fact]
	public void Job13_interstitial_unless_removed_and_rewarded_videos_for_a_credit_gems_and_a_continue()
	{
		// Together, the remove-ads answers and the rewarded video leave 2 continue credits and 550
		// gems.
		Do("send GameController gameMenuClick removeadsBTN", "send Modal buttonClicked NO", "send Modal buttonClicked YES");
		Do("send StoreController EarnOnAds");
		string shown = Do("show");
		Assert.Contains("ContinueText: 2", shown);
		Assert.Contains("GemsText: 550", shown);

		// Interstitials are counted from the current total, so shows before this point do not
		// matter.
		int ads = Settings.ShownInterstitials;
		Do("send GameController restartInFreeplayMode", "wait 1");
		Assert.Equal(ads + 1, Settings.ShownInterstitials);
		// A continue paid with a video ad revives the game without adding an interstitial.
		Do("send GameController GameOver", "send GameController RestartGame true", "send ContinueDialog OnContinueWith videoad", "wait 1");
		Assert.False(G.isGameOver);
		Assert.Equal(ads + 1, Settings.ShownInterstitials);
		// With ads removed, a plain restart after game over shows no interstitial either.
		Settings.AreAdsRemoved = true;
		Do("send GameController GameOver", "send GameController RestartGame", "wait 1");
		Assert.False(G.isGameOver);
		Assert.Equal(ads + 1, Settings.ShownInterstitials);
	}

	[Fact]
	public void Job14_leaderboards_load_from_the_server_with_filters_and_login_panels_closed_by_back()
	{
		// A login is set so the player's own places are shown beside the top lists.
		Settings.userAccountLogin = "u1003";
		Do("send GameController gameMenuClick leaderBoards", "wait 1");
		string shown = Do("show");
		Assert.Contains("LeaderBoardsGUI/TopScores: 1. SpinQueen 412 2. BallDropper 388", shown);
		Assert.Contains("LeaderBoardsGUI/Richest: 1. LuckyDrop 2900 2. ColourMatch 2210", shown);
		Assert.Contains("PlayerPlace: #3 / #2 / #2", shown);

		var lb = G.LeaderBoardsGUI.GetComponent<LeaderBoardsController>();
		// Back closes the filters panel before the login panel opens, so only the login panel is
		// active.
		Do("send LeaderBoardsGUI OnFiltersButton", "back", "send LeaderBoardsGUI OnLoginBtnClick");
		Assert.Equal((false, true), (lb.FiltersPanel.activeSelf, lb.LoginRegisterPanel.activeSelf));
		// Two backs close the login panel and then the leaderboards themselves.
		Do("back", "back", "wait 0.5");
		Assert.False(lb.LoginRegisterPanel.activeSelf);
		Assert.DoesNotContain("LeaderBoardsGUI", Do("show"));
	}

	[Fact]
	public void Job15_rate_reminder_on_the_5th_run_then_email_feedback_when_declined()
	{
		// The run counter is written to the prefs before a new boot, so that boot sees a count of
		// 5 and raises the rate reminder.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("gameRunCounter", 5);
		// Out is replaced because Restart boots a new run on the same prefs file.
		Out = Restart();
		Do("wait 1.5");
		Assert.Contains("Question: You have started the game 5 times!", Do("show"));
		// Declining the rating leads to a feedback question, and its YES opens an e-mail.
		Do("send Modal buttonClicked NO");
		Assert.Contains("Question: Would you tell us by e-mail", Do("show"));
		Assert.Contains("open mailto:support@gamestudio.example", Do("send Modal buttonClicked YES"));
	}

	[Fact]
	public void Job16_voices_in_polish_and_themed_background_loops()
	{
		// With no gems, buying a stage makes the voice say there are not enough.
		Settings.gemsValue = 0;
		Do("send StoreController showStore 1", "wait 1");
		string buy = "send StoreController buy StoreController/ProductsList/StagesTab/List/Lollipop";
		Assert.Contains("sound voice_nogems", Do(buy));
		Do("send Modal buttonClicked NO", "wait 1", "send infoCreditsSetting SwitchLang " + Polish);
		// After the switch, the same buy plays the clip with the pl_ prefix.
		Assert.Contains("sound pl_voice_nogems", Do(buy));
		Assert.Null(GameObject.Find("pl_voice_nogems(Clone)"));
		Do("send Modal buttonClicked NO");

		// Each wheel theme loops its own background sound, which is reported when the theme is
		// set.
		Do("send GameController restartInFreeplayMode", "wait 1", "send freePlaySelector setFreePlayModeWheelName Halloween");
		Assert.Contains("sound background_halloween", Do("send freePlaySelector setFreePlayModeWheelTheme Halloween"));
		Do("send freePlaySelector setFreePlayModeWheelName Summertime");
		Assert.Contains("sound background_summertime", Do("send freePlaySelector setFreePlayModeWheelTheme Summertime"));
	}

	[Fact]
	public void Job17_background_themes_colours_animations_and_rescaling_on_a_new_screen_width()
	{
		var bg = G.gameBackground;
		// Hearts is a picture theme. It sets the sprite, starts the tween named tweenBGRotate, and
		// turns the top HUD text to the dark-background colour.
		Do("send GameController restartInFreeplayMode", "wait 0.5", "send freePlaySelector setFreePlayModeWheelTheme Hearts", "wait 0.2");
		Assert.Equal("Hearts", bg.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(DG.Tweening.DOTween.IsTweening("tweenBGRotate"));
		Assert.Equal(Constants.colorForDarkBG, GameObject.FindWithTag("GUI HUD Top").GetComponentInChildren<Text>().color);
		Do("send freePlaySelector setFreePlayModeWheelTheme Solid", "wait 0.2");
		// Solid removes the sprite and uses the free-play solid colour instead.
		Assert.Null(bg.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(Settings.freePlaySolidColor, Settings.backgroundUsedColor);
		Do("send freePlaySelector setFreePlayModeWheelTheme Geometric", "wait 0.2");
		// The scale is noted in portrait 1080×1920, so the switch to a 1920-wide screen can be
		// checked for a rescale above 1.5 times.
		float scale = bg.transform.localScale.x;
		try
		{
			// The resolution is restored in finally, so later tests start in portrait even when
			// the check fails.
			Screen.SetResolution(1920, 1080, false);
			Do("wait 0.6");
			Assert.True(bg.transform.localScale.x > scale * 1.5f);
		}
		finally { Screen.SetResolution(1080, 1920, false); }
	}

	[Fact]
	public void Job18_fps_counter_frame_rate_page_swipes_and_spinner_abort_button()
	{
		Assert.Contains("fps: 60 fps", Do("show"));
		Assert.Equal(60, Application.targetFrameRate);
		// A left swipe on the level menu moves to page 2.
		Do("send GameController onPlayButtonClick", "wait 1", "swipe left", "wait 1");
		Assert.Contains("LevelSelector/Page2/", Do("show"));
		Do("back", "wait 1");

		// After 19 seconds the spinner still has no abort button; it must appear by 21.
		Do("send GameController ShowLoadingSpinner true", "wait 19");
		Assert.DoesNotContain("AbortBTN", Do("show"));
		Do("wait 2");
		Assert.Contains("Spinner/AbortBTN/Text: ABORT", Do("show"));
		// Abort hides the spinner and leaves the game unpaused.
		Do("send Spinner OnAbortBTNClick", "wait 1");
		Assert.DoesNotContain("Spinner", Do("show"));
		Assert.False(G.isGamePaused);
	}
}

// Job 12 with a newer version and a special offer on the server stand-in.
public class VersionCheckTests : GameTest
{
	public VersionCheckTests() : base(() =>
	{
		string file = Path.Combine(ServerData, "server.json");
		File.WriteAllText(file, File.ReadAllText(file).Replace("\"1.9.1.0\"", "\"2.0.0.0\"").Replace("\"isOn\": false", "\"isOn\": true")
			.Replace("\"addeals\": 0, \"heyzap\": 0, \"admob\": 1", "\"addeals\": 3, \"heyzap\": 0"));
	}) { }

	[Fact]
	public void Job12_version_check_gives_the_update_prompt_special_offer_and_ad_networks()
	{
		// With weights 3 and 0 and the third network's entry removed, only the first network is
		// used for interstitials.
		Assert.Equal((true, false, false), (Settings.useAdDealsNetworkInterstitials,
			Settings.useHeyZapNetworkInterstitials, Settings.useAdMobNetworkInterstitials));

		Do("send GameController gameMenuClick storeBTN", "wait 2");
		Assert.Contains("SpecialOffer/Title: Double gems", Do("show"));
		// Here back on the main menu brings the update prompt instead of the quit question, and
		// its YES opens the store page.
		Do("send StoreController hideStore", "wait 1", "back");
		Assert.Contains("Question: A new version of the game is available.", Do("show"));
		Assert.Contains("open market://details?id=", Do("send Modal buttonClicked YES"));
	}
}
