using Xunit;

public class StartUpTests : GameTest
{
	[Fact]
	public void Job1_loader_and_splash_open_the_game_scene_with_settings_wheel_and_music()
	{
		Assert.Contains("scene game", Do("show"));
		Assert.Contains("sound music", Out);
		Assert.False(G.isGamePaused);
	}
}
