/*
 * Plays the game through Program.Start and Program.Command and checks the console log, named scene
 * objects and the save file. Each typed command goes through capture, which swaps the process-wide
 * Console.Out, so test parallelization is off to keep logs from mixing. Game time moves only on
 * "wait" commands, and those delays set where each assertion falls in a round. Each test gets its
 * own save folder, so saved totals start from nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job played as a player plays it: the example's scene, its typed commands, and what it prints.
/// </summary>
public class JobTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each fact gets a fresh folder from a new
	/// Guid.
	/// </summary>
	readonly string save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());

	string start() { return capture(() => Program.Start(save)); }

	static string play(params string[] commands)
	{
		return capture(() => Array.ForEach(commands, Program.Command));
	}

	static string capture(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The finally puts the console back even when a command throws, so later tests keep
		// writing to the real output.
		try { act(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	// Steps a tenth of a second at a time until the log shows what is looked for.
	static string playUntil(string seen)
	{
		string log = "";
		// The log grows with every step and the whole of it is searched. The cap is 100 steps, or
		// ten seconds of game time, after which the log is returned as it stands and the caller's
		// assertions fail.
		for (int i = 0; i < 100 && !log.Contains(seen); i++) log += play("wait 0.1");
		return log;
	}

	static SaveDataByEasySave2 loadSave()
	{
		SaveDataByEasySave2 saved = new SaveDataByEasySave2();
		saved.Load();
		return saved;
	}

	static string label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// Takes the last match, so the latest submission to that board counts. Last throws when
	/// nothing was submitted, failing the test.
	/// </summary>
	static int submitted(string log, string board) { return int.Parse(Regex.Matches(log, @"submit (\d+) to " + board).Last().Groups[1].Value); }
	static Game game { get { return GameObject.Find("GameLogic").GetComponent<Game>(); } }
	static Boy boy { get { return GameObject.Find("boy").GetComponent<Boy>(); } }
	static bool missedPanelShows { get { return GameObject.Find("MissedPanel").GetComponent<TweenPosition>().shown; } }

	[Fact]
	public void startLiftsTheLidClimbsShowsTheBannerAndMusicAndLaterTheTutorial()
	{
		string log = start() + play("wait 1.2");
		Assert.Contains("sound: lidOpen", log);
		Assert.Contains("ads: create banner", log);
		Assert.Contains("ads: show banner", log);
		Assert.Matches("sound: intro_game[123]", log);
		Assert.Equal("0.00", label("score"));
		Assert.Equal("BEST: 0.00", label("best"));
		Assert.Equal(Boy.BoyState.Idle, boy.State);
		Assert.Equal(0, game.toiletCover.transform.eulerAngles.z, 2);

		// The tutorial must appear between 3.8 s (1.2 + 2.6) and 4.1 s after start, and a press
		// and release then hides it.
		play("wait 2.6");
		Assert.False(game.tutorial.activeSelf);
		play("wait 0.3");
		Assert.True(game.tutorial.activeSelf);
		play("down", "up", "wait 4");
		Assert.False(game.tutorial.activeSelf);
	}

	[Fact]
	public void peeingScoresEachDropThatLandsAndLiftsTheBest()
	{
		start();
		string log = play("wait 2", "down", "wait 0.3");
		Assert.Equal("0.00", label("score"));
		log += play("wait 1.7");
		Assert.Equal(Boy.BoyState.Peeing, boy.State);
		// Carriage returns are dropped so the newline match works under either line ending. The
		// newline also keeps longer sound names that begin with "pee" from matching.
		Assert.Contains("sound: pee\n", log.Replace("\r", ""));
		Assert.True(float.Parse(label("score")) >= 0.1f);
		Assert.Equal("BEST: " + label("score"), label("best"));
	}

	[Fact]
	public void liftingTheFingerBeforeTheDropMissesSavesAndSubmits()
	{
		start();
		// The finger goes up one second after pressing, before the lid has dropped, which counts
		// as a miss.
		string log = play("wait 2", "down", "wait 1", "up");
		Assert.True(missedPanelShows);
		Assert.Equal("Missed", label("MissedTitle"));
		Assert.Equal("Don't remove your finger until\nthe toilet cover drops!", label("MissedHint"));
		Assert.Contains("sound: missBoy", log);
		Assert.Contains("sound: intro_missed", log);

		log = play("wait 2");
		Assert.Contains("sound: missedPee", log);
		SaveDataByEasySave2 saved = loadSave();
		Assert.True(saved.totalPeed > 0);
		Assert.Equal(saved.totalPeed, submitted(log, "leaderboard_totalPeed"));
		Assert.Equal(saved.bestScore, submitted(log, "leaderboard_score"));
		// The peePerPinch board is only expected past 5000 peed, as seeded in the leaderboard test
		// below.
		Assert.DoesNotContain("leaderboard_peePerPinch", log);
	}

	[Fact]
	public void liftingTheFingerWhileTheLidDropsEscapesIntoTheNextRound()
	{
		start();
		play("wait 2", "down");
		// Waits for the drop sound instead of a fixed time, so the finger is lifted while the lid
		// is dropping.
		playUntil("sound: lid_begin_drop");
		string log = play("up", "wait 1.5");
		Assert.Contains("sound: lid_impact", log);
		Assert.Contains("nextRound", log);
		Assert.False(missedPanelShows);
		Assert.Equal(0, game.toiletCover.transform.eulerAngles.z, 2);

		// The score carries over into the next round and keeps growing there.
		float before = float.Parse(label("score"));
		play("down", "wait 1");
		Assert.True(before > 0 && float.Parse(label("score")) > before);
	}

	[Fact]
	public void keepingTheFingerDownAsTheLidLandsIsGameOver()
	{
		start();
		play("wait 2", "down");
		string log = playUntil("show pinched failed screen");
		// The camera leaving the origin shows that the pinch shake ran.
		Assert.NotEqual(Vector3.zero, Camera.main.transform.position);
		log += play("wait 2");
		Assert.True(missedPanelShows);
		Assert.Equal("Game Over", label("MissedTitle"));
		Assert.Equal("Remove your finger as soon as the cover drops!", label("MissedHint"));
		Assert.True(game.boomEffect.GetComponent<Renderer>().enabled);
		Assert.Equal(Boy.BoyState.Pinched, boy.State);
		Assert.Matches("sound: hurt_[123][\\s\\S]*sound: intro_hurt", log);
		// A fresh save folder means this pinch is the first.
		Assert.Equal(1, submitted(log, "leaderboard_totalPinched"));
	}

	[Fact]
	public void progressSurvivesANewStart()
	{
		start();
		// Nine seconds with the finger down lets the lid land on it. The second start reuses the
		// same save folder, which is why the pinch count reaches 2.
		play("wait 2", "down", "wait 9", "wait 2");
		string best = label("best");
		int peed = loadSave().totalPeed;

		start();
		Assert.Equal(best, label("best"));
		string log = play("wait 2", "down", "wait 9", "wait 2");
		Assert.Equal(2, submitted(log, "leaderboard_totalPinched"));
		Assert.True(submitted(log, "leaderboard_totalPeed") > peed);
	}

	[Fact]
	public void retryReloadsTheSceneAndKeepsBestAndAds()
	{
		start();
		// The ads singleton is captured before the retry so the reloaded scene can be shown to
		// keep the same instance.
		Ads ads = SA_Singleton<Ads>.instance;
		play("wait 2", "down", "wait 1", "up", "wait 2");
		string best = label("best");
		play("onRetry");
		Assert.Equal("0.00", label("score"));
		Assert.Equal(best, label("best"));
		Assert.False(missedPanelShows);
		Assert.Same(ads, SA_Singleton<Ads>.instance);
	}

	[Fact]
	public void helpFreezesTheBoyAndClosingGivesItsStateBack()
	{
		start();
		play("wait 2", "down", "onHelp", "up");
		Assert.True(game.popupHelpPanel.activeSelf);
		Assert.Equal(Boy.BoyState.InHelpMenu, boy.State);
		Assert.False(missedPanelShows);
		play("onCloseHelp");
		Assert.False(game.popupHelpPanel.activeSelf);
		Assert.Equal(Boy.BoyState.Peeing, boy.State);
	}

	[Fact]
	public void switchingSoundMutesAndUnmutes()
	{
		start();
		try {
			Assert.False(AudioListener.pause);
			Assert.DoesNotContain("sound: ", play("onSwitchSound", "wait 2", "down", "wait 1"));
			Assert.Contains("sound: missBoy", play("onSwitchSound", "up"));
		} finally {
			// AudioListener.pause is global, so it is reset here or later tests would run muted.
			AudioListener.pause = false;
		}
	}

	[Fact]
	public void sharingHandsTheScoreAndAScreenshotOnWithoutThePanel()
	{
		start();
		play("wait 2", "down", "wait 1", "up", "wait 2");
		string message = "\"" + label("score") + " Liters in ";
		UIPanel panel = GameObject.Find("MissedPanel").GetComponent<UIPanel>();
		foreach (string command in new[] { "onShare", "onShareToFacebook", "onShareToTwitter" }) {
			string log = play(command);
			Assert.Contains(command == "onShareToTwitter" ? "share to Twitter: " + message : "share to Facebook: " + message, log);
			Assert.Contains("with a 1080x1920 picture", log);
			// The panel is hidden for the screenshot and visible again after 0.1 s.
			Assert.Equal(0, panel.alpha);
			play("wait 0.1");
			Assert.Equal(1, panel.alpha);
		}
	}

	[Fact]
	public void ratingAsksForThePromptAndARatedVersionHidesTheButton()
	{
		start();
		Assert.True(game.rateButton.activeSelf);
		Assert.Contains("rating prompt", play("onRating"));
		UniRate.Instance.ratedThisVersion = true;
		try {
			start();
			Assert.False(game.rateButton.activeSelf);
		} finally {
			// UniRate.Instance is shared, so the rated flag is cleared for other tests.
			UniRate.Instance.ratedThisVersion = false;
		}
	}

	[Fact]
	public void leaderboardsListWhatWasSubmittedWithPeePerPinchPast5000()
	{
		// The save is seeded before start with 5001 peed over 2 pinches. The expected value uses
		// integer division, so 5001 / 2 gives 2500.
		Application.persistentDataPath = save;
		Directory.CreateDirectory(save);
		new SaveDataByEasySave2 { totalPeed = 5001, totalPinched = 2 }.Save();
		start();
		string log = play("wait 2", "down", "up", "wait 2");
		SaveDataByEasySave2 saved = loadSave();
		Assert.Equal(saved.totalPeed / saved.totalPinched, submitted(log, "leaderboard_peePerPinch"));

		log = play("onShowLeaderboard");
		Assert.Contains("leaderboard_peePerPinch: " + saved.totalPeed / saved.totalPinched, log);
		Assert.Contains("leaderboard_totalPeed: " + saved.totalPeed, log);
	}

	[Fact]
	public void everyThirdInterstitialCallStartsOneAcrossRetries()
	{
		start();
		// The call counter survives the retry: two calls, then four more, put the third and sixth
		// calls on a start, giving 2 matches.
		Assert.DoesNotContain("start interstitial", play("onShowInterstitialAd", "onShowInterstitialAd", "onRetry"));
		string log = play("onShowInterstitialAd", "onShowInterstitialAd", "onShowInterstitialAd", "onShowInterstitialAd");
		Assert.Equal(2, Regex.Matches(log, "ads: start interstitial").Count);
	}

	[Fact]
	public void theBackgroundFillsTheCameraViewAtTheScreenAspect()
	{
		start();
		Vector3 scale = GameObject.Find("background").transform.localScale;
		Assert.Equal(5.625f / 4, scale.x, 4);
		Assert.Equal(10f / 8, scale.y, 4);
	}

	[Fact]
	public void theButtonEnableSwitchesItsButton()
	{
		start();
		GameObject rateButton = game.rateButton;
		// SendMessage reaches the Enable and Disable methods on the button's components.
		rateButton.SendMessage("Disable");
		Assert.False(rateButton.GetComponent<UIButtonColor>().isEnabled);
		rateButton.SendMessage("Enable");
		Assert.True(rateButton.GetComponent<UIButtonColor>().isEnabled);
	}
}
