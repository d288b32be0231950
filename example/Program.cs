// The engine's part for the game's scripts: builds the scene as code, loads it through the engine
// stand-in, turns typed lines into touches and button clicks, and prints the screen after each.
//   down / up   the finger goes on / off the screen (one frame)
//   wait S      S seconds of frames at Application.targetFrameRate
//   any word    a click on a button that sends that message to GameLogic (one frame)
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// The first argument, when given, is the save folder; otherwise saves go to a folder named
		// save beside the program's binaries.
		Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Blank lines are skipped because Command reads words[0], and splitting an empty line
			// leaves no words at all.
			if (line.Trim() != "") Command(line.Trim());
		}
	}

	// Save files go to saveFolder. After the first frame the sound toggle sends its starting value.
	public static void Start(string saveFolder)
	{
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = saveFolder;
		EngineHost.Load(BuildScene);
		EngineHost.Frame();
		GameObject.Find("GameLogic").SendMessage("onSwitchSound");
		printScreen();
	}

	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "wait") {
			// Seconds become whole frames: at 30 frames a second, wait 1.5 runs 45 frames and wait
			// 0.01 rounds to 0, which only prints the screen again. The number is read with a dot
			// as decimal point whatever the system culture.
			double frames = Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * Application.targetFrameRate);
			for (int i = 0; i < frames; i++) EngineHost.Frame();
		} else {
			if (words[0] == "down" || words[0] == "up") {
				// Touch only records the finger; the Frame below turns the change into
				// GetMouseButtonDown or GetMouseButtonUp for that one frame.
				EngineHost.Touch(words[0] == "down");
			} else {
				// An unknown word finds no receiver and only logs an error, so a typo does not
				// stop the run.
				GameObject.Find("GameLogic").SendMessage(words[0]);
			}
			EngineHost.Frame();
		}
		printScreen();
	}

	/// <summary>
	/// Runs inside EngineHost.Load, which holds back Awake and OnEnable until this method returns,
	/// so the fields set after each AddComponent below are in place when the scripts wake. A
	/// pending LoadLevel runs it again to rebuild the scene.
	/// </summary>
	public static void BuildScene()
	{
		with<Camera>("Main Camera");
		SpriteRenderer background = with<SpriteRenderer>("background");
		background.sprite = new Sprite { bounds = new Bounds { size = new Vector3(4, 8, 0) } };
		background.gameObject.AddComponent<Resize2DSpriteToFullScreen>();
		with<AudioManager>("AudioManager");

		GameObject toiletCover = new GameObject("toiletCover");
		// printScreen shows this z angle rounded to whole degrees as the lid value.
		toiletCover.transform.eulerAngles = new Vector3(0, 0, -87);
		SpriteRenderer dropSign = with<SpriteRenderer>("toiletCoverDropSign");
		dropSign.enabled = false;

		// The drop is a prefab: an inactive object that the pool copies.
		PeeDrop peeDrop = with<PeeDrop>("peeDrop");
		// Deactivated before the build ends, so the load never wakes this PeeDrop; its copies
		// start inactive and wake when Spawn activates them.
		peeDrop.gameObject.SetActive(false);
		peeDrop.ToiletWaterLevel = new GameObject("toiletWaterLevel").transform;
		peeDrop.PissOffBouncePos = new GameObject("pissOffBouncePos").transform;
		peeDrop.PissOffBouncePos.position = new Vector3(-0.5f, 0.8f, 0);
		peeDrop.InitNormalPeeDropVelocity = new Vector3(0.5f, -2, 0);
		peeDrop.InitMissedPeeDropVelocity = new Vector3(-1, 0.5f, 0);

		Boy boy = with<Boy>("boy");
		boy.peeDrop = peeDrop;
		boy.peePoint = new GameObject("peePoint").transform;
		boy.peePoint.position = new Vector3(0, 1, 0);

		UIPanel missedPanel = with<UIPanel>("MissedPanel");
		missedPanel.enabled = false;
		missedPanel.gameObject.AddComponent<TweenPosition>();
		with<UILabel>("MissedTitle");
		with<UILabel>("MissedHint");
		with<UILabel>("MissedPeedHowMuch");

		UIButtonEnableSelf rateButton = with<UIButtonEnableSelf>("rateButton");
		rateButton.self = rateButton.gameObject.AddComponent<UIButtonColor>();

		Game game = with<Game>("GameLogic");
		game.boyObject = boy.gameObject;
		game.toiletCover = toiletCover;
		game.toiletCoverDropSign = dropSign.gameObject;
		game.boomEffect = with<SpriteRenderer>("boom").gameObject;
		game.scoreLabel = with<UILabel>("score").gameObject;
		game.bestScoreLabel = with<UILabel>("best").gameObject;
		game.soundButton = with<UIToggle>("soundButton").gameObject;
		game.rateButton = rateButton.gameObject;
		game.tutorial = new GameObject("tutorial");
		game.popupHelpPanel = new GameObject("popupHelp");
		game.popupHelpPanel.SetActive(false);
		game.socialTwitter = with<SocialTwitter>("SocialTwitter").gameObject;
		game.socialFacebook = with<SocialFacebook>("SocialFacebook").gameObject;
		game.leaderboard = with<Leaderboard>("Leaderboard").gameObject;
	}

	/// <summary>
	/// Each call makes a fresh object under that name, which GameObject.Find and printScreen later
	/// look up.
	/// </summary>
	static T with<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static void printScreen()
	{
		Game game = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		GameObject panel = GameObject.Find("MissedPanel");
		UIPanel missed = panel.GetComponent<UIPanel>();
		// The missed panel counts as shown only if it is enabled, not fully transparent, and its
		// TweenPosition has been toggled in; otherwise the second line says hidden.
		bool missedShows = missed.enabled && missed.alpha > 0 && panel.GetComponent<TweenPosition>().shown;
		Console.WriteLine("screen: score " + text(game.scoreLabel) + " | " + text(game.bestScoreLabel)
			+ " | tutorial " + shows(game.tutorial.activeSelf) + " | help " + shows(game.popupHelpPanel.activeSelf)
			+ " | boy " + game.boyObject.GetComponent<Boy>().State
			+ " | lid " + game.toiletCover.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture));
		// Line breaks in the hint become spaces so each screen stays two printed lines.
		Console.WriteLine("        missed panel " + (missedShows ? "shows: " + text(GameObject.Find("MissedTitle")) + " | "
			+ text(GameObject.Find("MissedHint")).Replace("\n", " ") + " | " + text(GameObject.Find("MissedPeedHowMuch")) : "hidden"));
	}

	static string text(GameObject label) { return label.GetComponent<UILabel>().text; }

	static string shows(bool active) { return active ? "shows" : "hidden"; }
}
