/*
 * Drives the game through scripted commands and checks the visible text, sounds and saved
 * ObscuredPrefs values after free play, continues, story wins and a restart. Each test sets
 * Settings directly where it needs a starting state. It then uses Do to send messages, wait and
 * show the scene, and Drop to land or miss a ball. Gem totals carry across the steps of a test, so
 * changing any reward or price shifts every later expected number in that test.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// Jobs 2, 3, 4 and 19: free play, continues, story mode, and what a restart keeps.
public class PlayTests : GameTest
{
	[Fact]
	public void Job2_free_play_scores_levels_up_and_a_miss_ends_it_with_gifts_saved()
	{
		Settings.gamesPlayedValue = 9;   // this game is the 10th: a gift
		Do("send GameController restartInFreeplayMode", "wait 1");
		string said = "";
		// Drop returns what was said while it ran, and joining all ten results keeps the level-up
		// sound wherever it fell.
		for (int i = 0; i < 10; i++) said += Drop(true);
		var shown = Do("show");
		Assert.Contains("HUDWheel/ScoreText: 10", shown);
		Assert.Contains("LevelText: Level 3", shown);
		Assert.Contains("SpeedValueText: 200", shown);
		Assert.Contains("GemsText: 530", shown);   // 500 + a gem a point + 10 for each of two level-ups
		Assert.Contains("sound level_up", said);

		Assert.Contains("sound game_over", Drop(false));
		shown = Do("show");
		Assert.Contains("HighScoreText: 10", shown);
		Assert.Contains("GemsText: 560", shown);   // + 20 for the high score, + 10 for the 10th game
		Assert.Contains("CONTINUE?", shown);
		// Reading ObscuredPrefs shows that the gems and high score were saved at game over, not
		// only displayed.
		Assert.Equal(560, ObscuredPrefs.GetInt("gemsValue"));
		Assert.Equal(10, ObscuredPrefs.GetInt("highScoreValue"));
	}

	[Fact]
	public void Job3_continues_with_gems_a_credit_or_a_video_keep_the_score_until_time_runs_out()
	{
		Do("send GameController restartInFreeplayMode", "wait 1");
		Drop(true); Drop(true); Drop(false);
		// One second after the miss, the continue countdown reads 9.
		Assert.Contains("CONTINUE? 9", Do("wait 1", "show"));
		Assert.Contains("ContinueDialog/GemsContinue", Do("send GameController RestartGame true", "show"));
		var shown = Do("send ContinueDialog OnContinueWith gems", "show");
		Assert.Contains("HUDWheel/ScoreText: 2", shown);
		Assert.Contains("GemsText: 406", shown);   // 500 + 2 + 4 for the high score - 100

		Drop(false);
		shown = Do("send GameController RestartGame true", "send ContinueDialog OnContinueWith credits", "show");
		Assert.Contains("HUDWheel/ScoreText: 2", shown);
		// The credit continue keeps the score at 2 and uses up the single first-run credit,
		// leaving 0.
		Assert.Contains("ContinueText: 0", shown);

		Drop(false);   // no credit left: that button does nothing
		Do("send GameController RestartGame true", "send ContinueDialog OnContinueWith credits");
		// The game stays over, so the same miss can still be continued by video below.
		Assert.True(G.isGameOver);
		shown = Do("send GameController RestartGame true", "send ContinueDialog OnContinueWith videoad", "show");
		Assert.Contains("HUDWheel/ScoreText: 2", shown);

		Drop(false);
		// Waiting twelve seconds lets the countdown run out, and restarting then begins again from
		// score 0.
		Assert.DoesNotContain("CONTINUE?", Do("wait 12", "show"));
		Assert.Contains("HUDWheel/ScoreText: 0", Do("send GameController RestartGame true", "show"));

		// Buying a continue: no to the video, yes to 100 gems.
		Drop(false);
		shown = Do("send GameController continueBonusClick", "send Modal buttonClicked NO", "send Modal buttonClicked YES", "show");
		Assert.Contains("ContinueText: 1", shown);
		// 406 less 100 gives 306, and the bought continue lifts ContinueText from 0 to 1.
		Assert.Contains("GemsText: 306", shown);
	}

	[Fact]
	public void Job4_story_win_gives_stars_gems_credits_saves_them_and_unlocks_items()
	{
		// Lollipop is open with a star on 3, 4 and 5 colours: a win on 2 completes it.
		Settings.unlockLevel("Lollipop");
		foreach (int n in new[] { 3, 4, 5 }) Settings.setStarsForStage("Lollipop", n, 15);
		Do("send GameController onPlayButtonClick", "send LevelSelector/Page1/Row1/Lollipop enterStage Lollipop",
			"send StageMenuSelector playStage 2", "wait 1");
		// One real landing plus 49 direct score increases makes 50 points, enough for PERFECT and
		// three stars.
		Drop(true);
		for (int i = 1; i < 50; i++) G.increaseScore("RedBall");   // as 49 more landings do
		var shown = Do("wait 6", "show");
		Assert.Contains("HUDWonGame/CongratulationsMsg: PERFECT!", shown);
		Assert.Contains("GemsResults: 100", shown);
		Assert.Contains("CreditsResults: 3", shown);
		Assert.Contains("sound stars_3", Out);
		// Completing Lollipop unlocks its free-play item for both the false and the true argument.
		Assert.True(Settings.isFreePlayItemUnlocked("Lollipop", false) && Settings.isFreePlayItemUnlocked("Lollipop", true));

		shown = Do("send HUDWonGame closeWonMessageAndShowMenuInspector true", "wait 1", "show");
		Assert.Contains("StageMenuSelector/StageCompletePanel", shown);
		// The single first-run credit plus the three won gives 4.
		Assert.Contains("ContinueText: 4", shown);

		// Leaving with 15 points (the back key) is a win with one star.
		Do("send StageMenuSelector playStage 2", "wait 1");
		for (int i = 0; i < 15; i++) G.increaseScore("RedBall");
		Assert.Contains("CongratulationsMsg: YOU WIN!", Do("back", "wait 6", "show"));

		Do("quit");
		// After quitting, the saved Lollipop progress still has three stars on 2 colours, so the
		// later one-star win did not lower it.
		Assert.Contains("\"stars2Colors\":3", ObscuredPrefs.GetString("StageProgress_Lollipop"));
	}

	[Fact]
	public void Job19_settings_progress_and_results_survive_a_restart()
	{
		Settings.gemsValue = 1000;
		Do("send infoCreditsSetting SwitchLang infoCreditsSetting/WholeHudList/SettingsTab/Languages/pl",
			"send GameController gameMenuClick musiconoffBTN",
			"send GameController onPlayButtonClick", "send LevelSelector/Page1/Row1/Swirly enterStage Swirly",
			"send StageMenuSelector unlockColors \"StageMenuSelector/3 colors\"", "send Modal buttonClicked YES", "wait 1",
			"send GameController restartInFreeplayMode", "send freePlaySelector showFreePlayMenu", "wait 1",
			"send FreePlayMenuContainer/FreePlayMenu/WheelsTab/List/Gear unlockItem FreePlayMenuContainer/FreePlayMenu/WheelsTab/List/Gear",
			"send Modal buttonClicked YES", "send freePlaySelector hideFreePlayMenu", "wait 1");
		// One point and then a miss set the high score to 1 and count one game played.
		Drop(true); Drop(false);
		Do("quit");

		// Music was switched off before quitting, so the restart plays no music.
		Assert.DoesNotContain("sound music", Restart());
		var shown = Do("show");
		Assert.Contains("GemsText: 303", shown);   // 1000 - 300 - 400 + 1 + 2 for the high score
		Assert.Contains("HighScoreText: 1", shown);
		Assert.Contains("GamesPlayedText: 1", shown);
		// The level label comes back in the language chosen before the restart.
		Assert.Contains("LevelText: Poziom 1", shown);
		Assert.True(Settings.getStageProgressForName("Swirly").unlocked3colors);
		Assert.True(Settings.isFreePlayItemUnlocked("Gear", false));
	}
}
