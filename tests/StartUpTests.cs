/*
 * Checks that start-up reaches the game scene with first-run gems and continues, a wheel sprite,
 * music playing and the game unpaused.
 */
using Xunit;

public class StartUpTests : GameTest
{
	[Fact]
	public void Job1_loader_and_splash_open_the_game_scene_with_first_run_settings_wheel_and_music()
	{
		string shown = Do("show");
		Assert.Contains("scene game", shown);
		Assert.Contains("GemsText: 500", shown);       // first-run defaults from the inspector words
		Assert.Contains("ContinueText: 1", shown);
		Assert.Contains("sound music", Out);
		Assert.NotNull(G.circle.GetComponent<UnityEngine.SpriteRenderer>().sprite);
		Assert.False(G.isGamePaused);
	}
}
