using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The "game" scene: camera, game controller and sounds, wheel and its colliders, prefabs, HUDs, dialogs and
// services; the menus come from Menus.Build.
static class GameScene
{
	// Every stage wheel (the GameMode.STAGEMENU_* names: STAGEMENU_BACKSCHOOL -> "Backschool").
	static readonly string[] Wheels = Enum.GetNames(typeof(GameMode)).Where(n => n.StartsWith("STAGEMENU_"))
		.Select(n => n[10] + n.Substring(11).ToLower()).ToArray();
	// Ball tags in spawnBall's order (a 2-colour wheel has red and white).
	static readonly string[] BallTags = { "RedBall", "GreenBall", "YellowBall", "BlueBall", "WhiteBall" };
	// Sounds that AudioManager plays from its prefabs (the others have their own AudioSource).
	static readonly string[] GameSounds = { "ball_scored_backschool", "ball_scored_water", "badluck", "buy_sound",
		"collect_single", "game_tap", "levelmenu_open", "menu_close", "menu_open", "menuitem_selected", "modal_sound",
		"swipe", "unlock_explosion", "stars_1", "stars_2", "stars_3" };
	static readonly string[] Voices = { "voice_awesome", "voice_cute", "voice_dontworry", "voice_fantastic",
		"voice_gamesplayed", "voice_great", "voice_greatjob", "voice_highscore", "voice_incredible", "voice_jipijaj",
		"voice_marvelous", "voice_nogems", "voice_perfect", "voice_sweet", "voice_tryagain", "voice_youwin" };

	// Geometry: the wheel at the origin, its coloured ring at radius Ring, the centre collider inside it, the ball
	// resting above at y = 7 (spawnBall's spot) and falling straight down through the ring, then into the centre
	// well before the next ball spawns. The free-play menu lifts the wheel to y = 5 (overshooting to 5.5, scaled
	// up to 1.5 by the level effects): the centre must not reach the resting ball there.
	const float Ring = 1.5f, RingDot = 0.3f, Centre = 0.7f, BallRadius = 0.3f;
	const int DotsPerColour = 12;

	public static void Build()
	{
		var cam = B.Obj("Main Camera", null, typeof(Camera)).Tagged("MainCamera").GetComponent<Camera>();
		B.Obj("EventSystem", null, typeof(EventSystem));

		// The game controller with its inspector values, its sounds and the AudioSource for one-shots.
		var gc = B.Obj("GameController", null, typeof(GameControllerScript), typeof(AudioManager), typeof(AudioSource))
			.Tagged("GameController");
		var g = gc.GetComponent<GameControllerScript>();
		g.OTPREKY = "local-prefs-key"; g.OTINTKY = 40213; g.OTSTRKY = "local-string-key"; g.OTBOOKY = 77;
		// First-run defaults, words that Settings.translatePLToInt knows: 500 gems, 1 continue, score 0, level 1, 0 games.
		g.SGV = "piecset"; g.SBC = "jeden"; g.SHS = "zero"; g.SHL = "jeden"; g.SGP = "zero";
		var am = gc.GetComponent<AudioManager>();
		am.gameController = gc;
		AudioSource Source(string clip) => Clip(B.Obj(clip, gc.transform, typeof(AudioSource)), clip);
		g.backgroundMusic = Source("music");
		foreach (var (field, clip) in new[] { ("ballSpawnSound", "ball_spawn"), ("ballDroppedSound", "ball_dropped"),
			("ballScoredSound", "ball_scored"), ("levelUpSound", "level_up"), ("levelUpSummertimeSound", "level_up_summertime"),
			("levelUpBackschoolSound", "level_up_backschool"), ("levelUpHalloweenSound1", "level_up_halloween1"),
			("levelUpHalloweenSound2", "level_up_halloween2"), ("levelUpHalloweenSound3", "level_up_halloween3"),
			("levelUpChristmasSound1", "level_up_christmas1"), ("levelUpChristmasSound2", "level_up_christmas2"),
			("levelUpChristmasSound3", "level_up_christmas3"), ("backgroundSound", "background_summertime"),
			("backgroundSoundHalloween", "background_halloween"), ("backgroundSoundChristmas", "background_christmas"),
			("gameOverSound", "game_over") })
			B.Set(am, field, Source(clip));
		am.gameSounds = GameSounds.Select(SoundPrefab).ToArray();
		am.voicesSounds = Voices.SelectMany(v => new[] { v, "pl_" + v }).Select(SoundPrefab).ToArray();

		// The wheel, its centre collider and the coloured ring colliders for every wheel and colour count.
		var circle = B.Obj("circle", null, typeof(SpriteRenderer));
		Trigger(B.Obj("Center", circle.transform, typeof(CollideWithCenterScript)), Centre, Vector2.zero);
		g.circle = circle;
		g.wheelColliders = (from w in Wheels from n in Enumerable.Range(2, 4) select WheelCollider(n, w)).ToArray();
		B.Obj("LollipopStick", null, typeof(SpriteRenderer)).Tagged("LollipopStick");
		var santa = B.Obj("ChristmasSantaAnim").Off();
		foreach (var part in new[] { "Santa", "Hand", "Snow" }) B.Obj(part, santa.transform, typeof(SpriteRenderer));
		g.ChristmasSantaAnim = santa;
		var bg = B.Obj("Background", null, typeof(SpriteRenderer), typeof(BackgroundAnimator)).GetComponent<BackgroundAnimator>();
		bg.mainCamera = cam;
		g.gameBackground = bg;

		// The ball: a body at the spawn point with a collider and its sprite.
		var ball = Engine.Prefab("Ball");
		ball.transform.position = new Vector3(0f, 7f, -0.4f);
		ball.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Trigger(ball, BallRadius, Vector2.zero);
		B.Obj("BallSprite", ball.transform, typeof(SpriteRenderer), typeof(RotateBall));
		g.prefabBall = ball;
		// Particle prefabs; the themed score effects hold a sub-system named after the theme.
		foreach (var f in new[] { "prefabBallSpawn", "prefabBallDropped", "prefabLevelUp", "prefabLevelUpPlanets",
			"prefabLevelUpBoyslife", "prefabLevelUpBackschool", "prefabLevelUpHearts", "prefabLevelUpHalloween",
			"prefabLevelUpChristmas", "prefabBackgroundAnimHalloween", "prefabBackgroundAnimChristmas", "prefabBallScored",
			"prefabBallScoredHearts", "prefabBallScoredBirthday", "prefabBallScoredSummertime", "prefabBallScoredBackschool",
			"prefabUnlockItem", "prefabFireworks" })
		{
			var p = Engine.Prefab(f.Substring(6));
			p.AddComponent<ParticleSystem>();
			if (f.StartsWith("prefabBallScored") && f != "prefabBallScored")
				B.Obj(f.Substring(16), p.transform, typeof(ParticleSystem));
			B.Set(g, f, p);
		}
		g.prefabGameOver = B.Obj("GameOverParticle", null, typeof(ParticleSystem));

		// Services.
		B.Obj("Purchaser", null, typeof(Purchaser));
		B.Obj("UnityAdListener", null, typeof(UnityAdListener));
		B.Obj("Translator", null, typeof(Translator));
		B.Obj("HUDFPS", null, typeof(GUIText), typeof(HUDFPS2));
		B.Obj("TargetFrameRate", null, typeof(TargetFrameRate));

		// The UI.
		var canvas = B.Obj("GUIContainer", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).transform;
		g.GUIContainer = canvas.gameObject;

		var top = B.Obj("HUDTop", canvas).Tagged("GUI HUD Top").transform;
		g.gemsImage = Img("GemsImage", top);
		g.gemsText = B.Label("GemsText", top);
		g.continueImage = Img("ContinueImage", top);
		g.continueText = B.Label("ContinueText", top);

		var wheel = B.Obj("HUDWheel", canvas).Tagged("GUI HUD Wheel").transform;
		g.scoreText = B.Label("ScoreText", wheel);
		g.lastScoreText = B.Label("LastScoreText", wheel);
		g.playButton = Btn("PlayButton", wheel, "PLAY");
		g.levelUpText = B.Label("LevelUpText", wheel).gameObject.Off();
		g.levelUpText.transform.position = new Vector3(0f, 3.1f, 0f);

		// HUDStats: nine texts, the free-play stats.
		var stats = B.Obj("HUDStats", canvas).transform;
		g.levelText = B.Label("LevelText", stats);
		g.highScoreText = B.Label("HighScoreText", stats);
		g.highLevelText = B.Label("HighLevelText", stats);
		g.gamesPlayedText = B.Label("GamesPlayedText", stats);
		g.speedValueText = B.Label("SpeedValueText", stats);
		foreach (var l in new[] { "HighScoreLabel", "HighLevelLabel", "GamesPlayedLabel", "SpeedLabel" }) B.Label(l, stats);
		g.HUDStats = stats.gameObject;

		// HUDStoryMode: the six stars (HUDStars), the progress slider and the percentage with its shadow.
		var story = B.Obj("HUDStoryMode", canvas).Off().transform;
		var stars = B.Obj("HUDStars", story).transform;
		for (int i = 1; i <= 6; i++) Img("Star" + i, stars);
		g.HUDStars = stars.gameObject;
		g.percentageInStory = B.Obj("PercentageSlider", story, typeof(Slider)).GetComponent<Slider>();
		g.percentageInStoryText = B.Label("PercentageText", story, "0%");
		B.Label("PercentageShadow", g.percentageInStoryText.transform);
		g.HUDStoryMode = story.gameObject;

		// Home screen buttons (the remove-ads and music buttons are found by tag).
		var home = B.Obj("HUDHomeScreenButtons", canvas).transform;
		foreach (var b in new[] { "StoreBTN", "RemoveAdsBTN", "ShareRateBTN", "SettingsBTN", "InfoBTN", "MusicBTN", "LeaderBoardsBTN" })
			Btn(b, home, b.Substring(0, b.Length - 3).ToUpper());
		home.Find("RemoveAdsBTN").gameObject.Tagged("RemoveAdsButton");
		home.Find("MusicBTN").gameObject.Tagged("MusicImage");
		g.HUDHomeScreenButtons = home.gameObject;
		g.HUDHomeScreenButtons_WP8 = B.Obj("HUDHomeScreenButtons_WP8", canvas).Off();
		g.HUDHomeScreenButtons_Underground = B.Obj("HUDHomeScreenButtons_Underground", canvas).Off();

		// The continue prompt after a game over: its text, the countdown (child 0) and the button (child 1).
		var cont = B.Obj("ContinueTextObject", canvas, typeof(Text)).Tagged("GUI Continue Text");
		B.Label("ContinueCounter", cont.transform);
		g.continueTextButton = Btn("ContinueButton", cont.transform, "CONTINUE");
		g.continueTextObject = cont;

		var info = Img("AchievementInfo", canvas).gameObject.Off();
		info.transform.position = new Vector3(0f, -3.51f, 0f);
		g.achievementInfoText = B.Label("AchievementText", info.transform);
		g.achievementInfoImage = info;
		g.removeAdsSlider = Img("RemoveAdsSlider", canvas).gameObject.Off();
		g.AdDealsWallSlider = Img("AdDealsWallSlider", canvas).gameObject.Off();
		g.InterstitialHolder = B.Obj("InterstitialHolder", canvas).Off();

		g.HUDWonGame = WonScreen(g, canvas);
		g.continueDialog = ContinueDialog(g, canvas);
		g.mySpinner = Spinner(g, canvas);
		g.modalDialog = Modal(g, canvas);

		Menus.Build(g, canvas);
		// The overlays stay on top of the menus.
		g.mySpinner.transform.SetAsLastSibling();
		g.modalDialog.transform.parent.SetAsLastSibling();
	}

	// The won screen: stars "1" to "3", messages, results and the buttons that WonStarsScreen finds by name.
	static GameObject WonScreen(GameControllerScript g, Transform canvas)
	{
		var won = B.Obj("HUDWonGame", canvas, typeof(Image), typeof(WonStarsScreen)).Off();
		var w = won.GetComponent<WonStarsScreen>();
		w.gameController = g;
		var stars = B.Obj("Stars", won.transform).transform;
		w.star1 = Img("1", stars).gameObject; w.star2 = Img("2", stars).gameObject; w.star3 = Img("3", stars).gameObject;
		w.CongratulationsMsg = B.Label("CongratulationsMsg", won.transform).gameObject;
		w.CongratulationsMsgBottom = B.Obj("CongratulationsMsgBottom", won.transform, typeof(CanvasGroup));
		B.Label("Title", w.CongratulationsMsgBottom.transform);
		B.Label("Info", w.CongratulationsMsgBottom.transform);
		w.ResultsPanel = B.Obj("ResultsPanel", won.transform, typeof(CanvasGroup));
		w.gemsResults = B.Label("GemsResults", w.ResultsPanel.transform);
		w.creditsResults = B.Label("CreditsResults", w.ResultsPanel.transform);
		w.ButtonsPanel = B.Obj("ButtonsPanel", won.transform);
		foreach (var b in new[] { "BackBTN", "ReplayBTN", "RateBTN", "LeaderBoardBTN", "ShareBTN", "StoreBTN", "PlayNextBTN", "RemoveAdsBTN" })
			Btn(b, w.ButtonsPanel.transform, b.Substring(0, b.Length - 3).ToUpper());
		g.removeAdsInWonButton = w.ButtonsPanel.transform.Find("RemoveAdsBTN").gameObject;
		w.ButtonsPanel_Underground = B.Obj("ButtonsPanel_Underground", won.transform);
		w.BirthdayFireworks = B.Obj("BirthdayFireworks", won.transform, typeof(ParticleSystem)).Off();
		return won;
	}

	// The continue dialog: continue with a credit, with gems or after a video, each with its disabled cover.
	static GameObject ContinueDialog(GameControllerScript g, Transform canvas)
	{
		var dlg = B.Obj("ContinueDialog", canvas, typeof(Image), typeof(ContinueController)).Off();
		var c = dlg.GetComponent<ContinueController>();
		c.gameController = g;
		GameObject Part(string name, string caption, params string[] children)
		{
			var p = Img(name, dlg.transform).gameObject;
			foreach (var ch in children) B.Obj(ch, p.transform);
			B.Label("Text", p.transform, caption);   // after the children that the controller indexes
			return p;
		}
		c.creditsContinue = Part("CreditsContinue", "CREDIT", "ContinueCostInfo");
		c.creditsContinueDisabled = Part("CreditsContinueDisabled", "NO CREDITS", "BuyCreditsInfo", "BuyCreditsBTN");
		c.gemsContinue = Part("GemsContinue", "100 GEMS", "ContinueCostInfo");
		c.gemsContinueDisabled = Part("GemsContinueDisabled", "NOT ENOUGH GEMS");
		c.videoAdContinue = Part("VideoAdContinue", "VIDEO");
		c.videoAdContinueDisabled = Part("VideoAdContinueDisabled", "NO VIDEO", "NoInternet", "NotReady").Off();
		c.iosCancelButton = Part("IOSCancelBTN", "CANCEL");
		return dlg;
	}

	// The loading spinner: its icon (child 0, faded as a group) and the abort button.
	static GameObject Spinner(GameControllerScript g, Transform canvas)
	{
		var spin = B.Obj("Spinner", canvas, typeof(Image), typeof(SpinnerController)).Off();
		B.Obj("SpinnerIcon", spin.transform, typeof(Image), typeof(CanvasGroup));
		var s = spin.GetComponent<SpinnerController>();
		s.gameController = g;
		s.AbortBTN = Btn("AbortBTN", spin.transform, "ABORT").Off();
		return spin;
	}

	// The yes/no dialog under its overlay, parked off screen; YesBTN and NoBTN with captions, the coupon field.
	static ModalController Modal(GameControllerScript g, Transform canvas)
	{
		var overlay = B.Obj("ModalOverlay", canvas, typeof(Image)).Off();
		var modal = B.Obj("Modal", overlay.transform, typeof(Image), typeof(ModalController));
		modal.transform.position = new Vector3(6.8f, 3.6f, 0f);
		var m = modal.GetComponent<ModalController>();
		m.gameController = g;
		m.modalDialogYesNo = modal;
		m.modalDialogYesNoText = B.Label("Question", modal.transform);
		foreach (var b in new[] { "YesBTN", "NoBTN" }) B.Label("Text", Img(b, modal.transform).transform);
		m.AdDealsBtnInModalExit = Img("AdDealsBTN", modal.transform).gameObject.Off();
		m.CouponEnter = B.Obj("CouponEnter", modal.transform).Off();
		var input = B.Obj("CouponInput", m.CouponEnter.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		// The field shows what is typed and passes it on, as its change event is wired in the editor.
		var typed = B.Label("Text", input.transform);
		input.onValueChanged.AddListener(v => { typed.text = v; m.OnTextEdited(typed); });
		m.iosCancelButton = Img("IOSCancelBTN", modal.transform).gameObject.Off();
		return m;
	}

	static Image Img(string name, Transform parent) => B.Obj(name, parent, typeof(Image)).GetComponent<Image>();

	// A button: an image with its caption in a child "Text".
	static GameObject Btn(string name, Transform parent, string caption)
	{
		var b = Img(name, parent).gameObject;
		B.Label("Text", b.transform, caption);
		return b;
	}

	static AudioSource Clip(GameObject go, string clip)
	{
		var s = go.GetComponent<AudioSource>();
		s.clip = new AudioClip { name = clip };
		return s;
	}

	static GameObject SoundPrefab(string name)
	{
		var p = Engine.Prefab(name);
		p.AddComponent<AudioSource>();
		Clip(p, name);
		return p;
	}

	static void Trigger(GameObject go, float radius, Vector2 offset)
	{
		var c = go.AddComponent<CircleCollider2D>();
		c.radius = radius;
		c.offset = offset;
		c.isTrigger = true;
	}

	// "N colors WHEEL": one child per colour, tagged like the balls, each a ring arc of small circle colliders.
	static GameObject WheelCollider(int colours, string wheel)
	{
		var p = Engine.Prefab(colours + " colors " + wheel);
		for (int i = 0; i < colours; i++)
		{
			var seg = B.Obj(colours == 2 && i == 1 ? "WhiteBall" : BallTags[i], p.transform, typeof(CollideWithWheelScript));
			seg.tag = seg.name;
			for (int k = 0; k < DotsPerColour; k++)
			{
				float a = (i + (k + 0.5f) / DotsPerColour) * 2f * Mathf.PI / colours;
				Trigger(seg, RingDot, new Vector2(Ring * Mathf.Sin(a), Ring * Mathf.Cos(a)));
			}
		}
		return p;
	}
}
