using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The rules under free play, continues and story mode: levels and speeds, gem gifts, continues, stars, saved progress.
public class PlayRulesTests : GameTest
{
	[Fact]
	public void Level_rises_every_5_points_and_the_wheel_speed_by_bands_of_levels()
	{
		Do("send GameController restartInFreeplayMode", "wait 1");
		var seen = Enumerable.Range(1, 80).Select(score => { G.increaseScore("RedBall"); return score + ":" + G.levelText.text + "/" + G.speedValueText.text; })
			.ToArray();
		Assert.Equal(new[] { "4:Level 1/150", "5:Level 2/150", "10:Level 3/200", "19:Level 4/200", "20:Level 5/250", "39:Level 8/250",
			"40:Level 9/300", "59:Level 12/300", "60:Level 13/400", "79:Level 16/400", "80:Level 17/500" },
			new[] { 4, 5, 10, 19, 20, 39, 40, 59, 60, 79, 80 }.Select(score => seen[score - 1]));
	}

	[Fact]
	public void Gem_gifts_for_a_new_high_score_and_for_games_played()
	{
		Do("send GameController restartInFreeplayMode", "wait 1");
		int Gift(int score, int highScore, int gamesPlayed, bool doubler = false)
		{
			G.RestartGame();
			for (int i = 0; i < score; i++) G.increaseScore("RedBall");
			Settings.highScoreValue = highScore;
			Settings.gamesPlayedValue = gamesPlayed;
			Settings.GemsDoublerEnabled = doubler;
			int before = Settings.gemsValue;
			G.GameOver(false, false);
			return Settings.gemsValue - before;
		}
		Assert.Equal(14, Gift(7, 0, 1));     // twice the new high score
		Assert.Equal(20, Gift(15, 0, 1));    // at most 20
		Assert.Equal(0, Gift(7, 7, 1));      // not above the high score
		Assert.Equal(10, Gift(0, 0, 10));    // the 10th game
		Assert.Equal(25, Gift(0, 0, 25));
		Assert.Equal(0, Gift(0, 0, 11));
		Assert.Equal(40 + 100, Gift(15, 0, 50, true));   // the doubler doubles both
	}

	[Fact]
	public void Continue_costs_and_when_a_continue_is_possible()
	{
		Do("send GameController restartInFreeplayMode", "wait 1");
		// Buying one: 100 gems for a credit, free with "fornothing", refused (store offered) under 100 gems.
		Settings.gemsValue = 150;
		Settings.bonusContinueCount = 0;
		G.ModalResult("BUY_CONTINUE", "YES");
		G.ModalResult("BUY_CONTINUE", "YES", "fornothing");
		Assert.Equal((50, 2), ((int)Settings.gemsValue, (int)Settings.bonusContinueCount));
		G.ModalResult("BUY_CONTINUE", "YES");
		Assert.Equal((50, 2), ((int)Settings.gemsValue, (int)Settings.bonusContinueCount));
		Assert.Contains("sound voice_nogems", Do("show", "send Modal buttonClicked NO"));

		// During the countdown the dialog offers a credit (gems covered under 100); a credit continue costs one.
		G.GameOver();
		Assert.True(G.isContinuePossible);
		Do("send GameController RestartGame true");
		var dialog = G.continueDialog.GetComponent<ContinueController>();
		Assert.True(dialog.gemsContinueDisabled.activeSelf);
		Assert.False(dialog.creditsContinueDisabled.activeSelf);
		Do("send ContinueDialog OnContinueWith credits");
		Assert.False(G.isGameOver);
		Assert.Equal(1, (int)Settings.bonusContinueCount);

		// None after a won story game, nor once the game is abandoned.
		Do("wait 2");
		G.GameOver(true, false, true);
		Assert.False(G.isContinuePossible);
		G.GameOver();
		G.ModalResult("GOTO_LEVELSELECTOR", "YES");
		Do("wait 1");
		Assert.False(G.isContinuePossible);
		Assert.False(G.continueTextObject.activeSelf);
	}

	[Fact]
	public void Star_thresholds_and_what_the_won_screen_gives()
	{
		var p = Settings.getStageProgressForName("Swirly");
		int Stars(int score) { Settings.setStarsForStage("Swirly", 4, score); return p.stars4Colors; }
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 3 }, new[] { 14, 15, 29, 30, 49, 50, 20 }.Select(Stars));
		Assert.Equal(50, (int)p.highScore4Colors);   // stars and high score never go down

		var won = G.HUDWonGame.GetComponent<WonStarsScreen>();
		(int, int) Award(int score)
		{
			int gems = Settings.gemsValue, credits = Settings.bonusContinueCount;
			won.showWonMessageWithStars(score);
			return (Settings.gemsValue - gems, Settings.bonusContinueCount - credits);
		}
		Assert.Equal(new[] { (0, 0), (50, 1), (75, 2), (100, 3) }, new[] { 14, 15, 30, 50 }.Select(Award));
	}

	// Every field set alone to a value other than its default (bools flipped, ints 2) and read back from the JSON.
	static void EachFieldRoundTrips<T>(Func<T> fresh, Func<T, string> save, Func<string, T> read)
	{
		foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name != "name"))
		{
			var p = fresh();
			f.SetValue(p, f.GetValue(p) is ObscuredBool b ? (object)(ObscuredBool)!b : (ObscuredInt)2);
			Assert.True(save(p) == save(read(save(p))), f.Name + " is not read back");
		}
	}

	[Fact]
	public void Stage_progress_is_saved_and_read_back()
	{
		EachFieldRoundTrips(() => { var p = new StageProgress(); p.initDefault("Gear"); return p; }, p => p.getAsJSON(),
			json => { var p = new StageProgress(); p.setFromJSON("Gear", json); return p; });

		Assert.True(Settings.isStageUnlocked("Swirly"));   // nothing saved yet: only Swirly open
		Assert.False(Settings.isStageUnlocked("Gear"));
		Settings.unlockLevel("Gear");
		Settings.unlockColors("Gear", 3);
		Settings.setStarsForStage("Gear", 2, 30);
		Settings.saveStagesProgress();
		Settings.readStageProgress();
		var g = Settings.getStageProgressForName("Gear");
		Assert.True(g.isUnLocked && g.unlocked3colors && !g.unlocked4colors);
		Assert.Equal((2, 30), ((int)g.stars2Colors, (int)g.highScore2Colors));
	}

	[Fact]
	public void Free_play_progress_is_saved_and_read_back()
	{
		EachFieldRoundTrips(() => new FreePlayProgress(), p => p.getAsJSON(), json => { var p = new FreePlayProgress(); p.setFromJSON(json); return p; });

		Settings.unlockFreePlayItem("Hearts", true);
		Settings.saveAchievements();
		Settings.readAchievements();
		Assert.True(Settings.isFreePlayItemUnlocked("Hearts", true));
		Assert.False(Settings.isFreePlayItemUnlocked("Hearts", false));
		Assert.True(Settings.isFreePlayItemUnlocked("Swirly", false));
	}
}
