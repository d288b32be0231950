/*
 * Runs one round of the toilet game: after peeing starts, a random wait passes, a warning sign
 * shakes and the toilet cover swings shut. Update compares the boy's state with the local
 * coverState to decide what a button release means. Releasing while the cover is still idle is a
 * miss. Releasing once the drop has begun is an escape, and a boy still peeing when the shut tween
 * ends is pinched. Landed pee drops call onAddScore, and each ending saves after a second and
 * submits leaderboard scores. iTween callbacks and coroutines started by name carry the timing
 * between these steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Bounds, in seconds, of the random wait between peeing starting and the cover beginning to
    /// drop; toiletCoverDrop picks uniformly between them.
    /// </summary>
    private const float MIN_NEXT_DROP_TIME = 3f;
    private const float MAX_NEXT_DROP_TIME = 8f;
    /// <summary>
    /// Bounds of the cover's shut duration; getDroppingTime moves from the max toward the min as
    /// score rises, so the cover closes faster later on. The min is also reused as the shake size
    /// of the drop sign.
    /// </summary>
    private const float MIN_COVER_DROPPING_TIME = 0.2f;
    private const float MAX_COVER_DROPPING_TIME = 0.25f;
    /// <summary>
    /// Used both as the length of the lid's first rotation in toiletCoverLift and, through
    /// getHintTimeBeforeDrop, as how long the drop sign shakes before the cover starts to fall.
    /// </summary>
    private const float HINT_TIME_BEFORE_DROP = 0.1f;
    /// <summary>
    /// Delay before the tutorial appears after climbing; Update also stops allowing the sigh once
    /// the ticker passes it.
    /// </summary>
    private const float TIME_TO_SHOW_TUTORIAL = 3f;
    /// <summary>
    /// saveGameAfter1Sec submits the pee-per-pinch ratio only once totalPeed exceeds this and at
    /// least one pinch exists.
    /// </summary>
    private const int MIN_PEE_TO_REPORT_PEE_PER_PINCH = 5000;
    private const int XTimeFailedToShowInterstitial = 3;
    public GameObject boyObject;
    public GameObject toiletCover;
    public GameObject toiletCoverDropSign;
	public GameObject boomEffect;
    public GameObject scoreLabel;
    public GameObject bestScoreLabel;
    public GameObject soundButton;
    public GameObject rateButton;
    public GameObject tutorial;
    public GameObject popupHelpPanel;

    public GameObject socialTwitter;
    public GameObject socialFacebook;
    public GameObject leaderboard;

    Boy boyScript;
    UILabel missedPeedHowMuchLabel;

    /// <summary>
    /// Dropping lasts from the start of the warning shake until the shut tween completes; Idle
    /// covers both the raised lid and the lid after it has shut.
    /// </summary>
    enum CoverState { Idle, Dropping };
    CoverState coverState;

    //============ for score ============
    int score;

    //============ for boy Sound ============
    float boySighTime, boySingTime;
    /// <summary>
    /// Seconds since the current drop wait began; compared with boySighTime and boySingTime, which
    /// toiletCoverDrop sets afresh each round.
    /// </summary>
    float boySoundTicker;
    int failedCount;

    /// <summary>
    /// Holds best score and lifetime totals; loaded in Start and written one second after each
    /// ending.
    /// </summary>
    SaveDataByEasySave2 saveData;

    AudioManager AM;

    /// <summary>
    /// onSwitchSound only clears this flag on its first call instead of switching sound.
    /// </summary>
    bool isStarting; //important for avoiding sound to be both on in the first popup

    void Awake(){
        SA_Singleton<Ads>.instance.LoadInterstitial();
    }

    // Use this for initialization
    void Start ()
    {
        Application.targetFrameRate = 30;

        isStarting = true;

        AM = AudioManager.Instance;
        // The toggle starts on exactly when the audio listener is not paused, matching the current
        // global mute.
        soundButton.GetComponent<UIToggle>().startsActive = !AudioListener.pause;
        // Integer Random.Range excludes its max, so this picks intro_game1 to intro_game3.
        AM.PlayBGM("intro_game" + UnityEngine.Random.Range(1, 4));
        AM.PlaySE("restartDrain");

		boyScript = boyObject.GetComponent<Boy>();

        GameObject missedPeedHowMuch = GameObject.Find("MissedPeedHowMuch");
        missedPeedHowMuchLabel = missedPeedHowMuch.GetComponent<UILabel>();

        toiletCoverLift();

		boomEffect.GetComponent<Renderer>().enabled = false;

        score = 0;
        boySighTime = 0;
        boySingTime = 0;
        boySoundTicker = 0;
        failedCount = 0;

        coverState = CoverState.Idle;

        saveData = new SaveDataByEasySave2();
        // On a first launch nothing is stored, so the field defaults (zeros, sound on) stay in
        // place.
        if (saveData.isSaveDataExist()) {
            saveData.Load();
        }

        SA_Singleton<Ads>.instance.CreateBanner();
        SA_Singleton<Ads>.instance.ShowBanner();

        updateScoreLabel();

        if (UniRate.Instance.ratedThisVersion) {
            rateButton.SetActive(false);
        }

        // Cancels any pending tutorial delay and hides it; onClimbComplete schedules it again.
        stopTutorial();
	}
	
	// Update is called once per frame
	void Update () {
		// Input matters only while the boy is peeing; the cover state at the moment of release
		// picks between a miss and an escape.
		switch (boyScript.State) {
            case Boy.BoyState.Peeing:
				if (Input.GetMouseButtonUp(0)) {
                    if (coverState == CoverState.Idle) {
						missedFailed();
                    } else if (coverState == CoverState.Dropping) {
						escape();
					}
				}

                boySoundTicker += Time.deltaTime;

                // The sigh can play only inside the first TIME_TO_SHOW_TUTORIAL seconds; raising
                // boySighTime far above the ticker stops it replaying until toiletCoverDrop picks
                // a new time.
                if (boySoundTicker > boySighTime && boySoundTicker < TIME_TO_SHOW_TUTORIAL) {
                    boySighTime = 1002;

                    AM.PlaySE("sigh_2");
                }
                // Same one-shot pattern for the song; Random.Range(1, 3) picks sing_1 or sing_2.
                if (boySoundTicker > boySingTime) {
                    boySingTime = 7992;
                    AM.PlaySE("sing_" + UnityEngine.Random.Range(1, 3) + "_pitched");
                }
            break;

			case Boy.BoyState.Idle:
			break;
		}
	}

    void playLidOpenSound()
    {
        AM.PlaySE("lidOpen");
    }

    void playPeeExtraSound()
    {
        AM.PlaySE("peeExtra");
    }

    /// <summary>
    /// Raises the lid back to z = 0, then chains four small RotateBy wobbles by adding each
    /// duration into the next delay, so they start at 0.1, 0.25, 0.325 and 0.375 s. The wobbles sum
    /// to zero, leaving the lid where the first tween put it.
    /// </summary>
    void toiletCoverLift() {
		float time = HINT_TIME_BEFORE_DROP;

		iTween.RotateTo(toiletCover, iTween.Hash(
			"z", 0,
			"time", time,
			"easetype", "linear",
            "oncomplete", "playLidOpenSound",
            "oncompletetarget", this.gameObject));

		iTween.RotateBy(toiletCover, iTween.Hash(
			"delay", time,
			"z", -1f/36f,
			"time", 0.15f,
			"easetype", "linear"));
		time += 0.15f;

		iTween.RotateBy(toiletCover, iTween.Hash(
			"delay", time,
			"z", 1f/36f,
			"time", 0.075f,
			"easetype", "linear"));
		time += 0.075f;

		iTween.RotateBy(toiletCover, iTween.Hash(
			"delay", time,
			"z", -1f/72f,
			"time", 0.05f,
			"easetype", "linear"));
		time += 0.05f;

        iTween.RotateBy(toiletCover, iTween.Hash(
            "delay", time,
            "z", 1f / 72f,
            "time", 0.05f,
            "easetype", "linear",
            "oncomplete", "onCoverLiftComplete",
            "oncompletetarget", this.gameObject));
	}

    /// <summary>
    /// Started by name from onStartPee so missedFailed can cancel it during the wait. It draws the
    /// wait, resets the sound ticker with new sigh and sing times, then shakes the drop sign and
    /// schedules the cover's fall to begin as the shake ends.
    /// </summary>
    IEnumerator toiletCoverDrop() {
        // Example: a random 0.5 gives 3 + 0.5 × 5 = 5.5 s.
        float nextDropTime = MIN_NEXT_DROP_TIME + UnityEngine.Random.Range(0f, 1f) * (MAX_NEXT_DROP_TIME - MIN_NEXT_DROP_TIME);

        Debug.Log("nextDropTime: " + nextDropTime);

        boySoundTicker = 0;
        // Sigh time is 1 to 3 s, inside the window Update allows.
        boySighTime = 1 + 2 * UnityEngine.Random.Range(0f, 1f);
        // About 30% of rounds schedule a song between 3 s and the drop: nextDropTime 5.5 and a
        // random 0.4 give 3 + 2.5 × 0.4 = 4 s. Otherwise the time lands beyond nextDropTime + 999,
        // so no song plays during the wait.
        boySingTime = MIN_NEXT_DROP_TIME + ((UnityEngine.Random.Range(0f, 1f) > 0.7f) ? ((nextDropTime - MIN_NEXT_DROP_TIME) * UnityEngine.Random.Range(0f, 1f)) : nextDropTime + 999);

        Debug.Log("boySighTime: " + boySighTime + "    boySingTime:" + boySingTime);

        yield return new WaitForSeconds(nextDropTime);

		iTween.ShakePosition(toiletCoverDropSign, iTween.Hash(
			"time", getHintTimeBeforeDrop(),
			"x", MIN_COVER_DROPPING_TIME,
			"y", MIN_COVER_DROPPING_TIME,
			"onstart", "onShutHintStart",
            "onstarttarget", this.gameObject,
			"oncomplete", "onShutHintComplete",
            "oncompletetarget", this.gameObject));

		iTween.RotateTo(toiletCover, iTween.Hash(
			"delay", getHintTimeBeforeDrop(),
			"z", -87,
			"time", getDroppingTime(),
			"onstart", "onToiletCoverShutStart",
			"onstarttarget", this.gameObject,
			"oncomplete", "onToiletCoverShutComplete",
			"oncompletetarget", this.gameObject));

		// Set as soon as the tweens are scheduled, so a release during the hint shake already
		// counts as an escape.
		coverState = CoverState.Dropping;

        AM.StopBGM();
        AM.PlaySE("lid_begin_drop");
	}

	void onShutHintStart() {
		toiletCoverDropSign.GetComponent<SpriteRenderer>().enabled = true;
	}

	void onShutHintComplete() {
		toiletCoverDropSign.GetComponent<SpriteRenderer>().enabled = false;
	}

	void onCoverLiftComplete() {
		Debug.Log("onCoverLiftComplete");
	}

	void onToiletCoverShutStart() {
		Debug.Log("onToiletCoverShutStart");
	}

    float getDroppingTime()
    {
        float time = 0;

        if (score < 1000)
        {
            // Example: score 400 gives 0.2 + 0.05 × 0.6 = 0.23 s; score 0 gives 0.25 s, and from
            // 1000 on it stays 0.2 s. The 1000f keeps the ratio fractional instead of
            // integer-dividing to 0.
            time = MIN_COVER_DROPPING_TIME + (MAX_COVER_DROPPING_TIME - MIN_COVER_DROPPING_TIME) * ((1000 - score) / 1000f);
        }
        else
        {
            time = MIN_COVER_DROPPING_TIME;
        }

        Debug.Log("shut time:" + time);

        return time;
    }

    float getHintTimeBeforeDrop()
    {
        return HINT_TIME_BEFORE_DROP;
    }

	void onStartPee() {
		Debug.Log("onStartPee: ");

		// Unity's StopCoroutine by name stops only coroutines started by name, which is what lets
		// missedFailed cancel this one.
		StartCoroutine("toiletCoverDrop");
	}

	public void onClimbComplete() {
		Debug.Log("climb complete, ready to pee");

		boyScript.State = Boy.BoyState.Idle;

		coverState = CoverState.Idle;

        // Started by name for the same reason, so stopTutorial can cancel the delay.
        StartCoroutine("showTutorial");
	}

    IEnumerator showTutorial()
    {
        yield return new WaitForSeconds(TIME_TO_SHOW_TUTORIAL);
        Debug.Log("showTutorial");

        tutorial.SetActive(true);
    }

    void stopTutorial()
    {
        Debug.Log("stopTutorial");

        StopCoroutine("showTutorial");
        tutorial.SetActive(false);
    }

    /// <summary>
    /// Runs when the shut tween ends. If the boy is still peeing he is pinched: the boom grows from
    /// zero, the screen shakes, the game-over panel slides in, the pinch is saved and submitted,
    /// and the hurt music starts after 1.5 s. Otherwise the pee and song sounds give way to the
    /// impact sound.
    /// </summary>
    IEnumerator onToiletCoverShutComplete() {
        // Reset first so releases from now on are read against an idle cover.
        coverState = CoverState.Idle;
        if (boyScript.State == Boy.BoyState.Peeing)
        {
            failedCount++;

            //============= player failed view show ===============
            boomEffect.GetComponent<Renderer>().enabled = true;

            boomEffect.transform.localScale = Vector3.zero;
            iTween.ScaleTo(boomEffect, iTween.Hash("x", 1, "y", 1, "time", 0.15f, "easetype", "easeOutBounce"));

            shakeScreen();

            boyScript.onPinched();

            Debug.Log("show pinched failed screen");

            GameObject missedPanel = GameObject.Find("MissedPanel");

            // The panel is found by name; if it is absent only the UI step is skipped, while
            // saving and sounds still run.
            if (missedPanel != null)
            {
                missedPanel.GetComponent<UIPanel>().enabled = true;

                GameObject.Find("MissedTitle").GetComponent<UILabel>().text = "Game Over";
                missedPanel.GetComponent<TweenPosition>().Toggle();

                GameObject.Find("MissedHint").GetComponent<UILabel>().text = "Remove your finger as soon as the cover drops!";
            }

            // Incremented before saveGameAfter1Sec runs, so this pinch counts in both the save and
            // the pee-per-pinch ratio.
            saveData.totalPinched += 1;

            StartCoroutine(saveGameAfter1Sec());

            leaderboard.GetComponent<Leaderboard>().submitHighScore(Leaderboard.LeaderboardName.TotalPinched, saveData.totalPinched);

            AM.StopSE();

            AM.PlaySE("hurt_" + UnityEngine.Random.Range(1, 4));

            AM.StopBGM();

            yield return new WaitForSeconds(1.5f);

            AM.PlayBGM("intro_hurt");
        }
        else {
            AM.StopSE("pee");
            AM.StopSE("sing_1_pitched");
            AM.StopSE("sing_2_pitched");
            AM.PlaySE("lid_impact");
        }
    }

	/// <summary>
	/// Handles a release before the drop began: cancels the pending drop so the cover never falls,
	/// shows the panel titled Missed, saves after a second and switches to the missed music.
	/// </summary>
	void missedFailed() {
        failedCount++;

		boyScript.onMissedFailed();

        StopCoroutine("toiletCoverDrop");

		Debug.Log("show missed failed screen");

        GameObject missedPanel = GameObject.Find("MissedPanel");

        if (missedPanel != null)
        {
            missedPanel.GetComponent<UIPanel>().enabled = true;

            GameObject.Find("MissedTitle").GetComponent<UILabel>().text = "Missed";
            missedPanel.GetComponent<TweenPosition>().Toggle();

            GameObject.Find("MissedHint").GetComponent<UILabel>().text = "Don't remove your finger until\nthe toilet cover drops!";
        }

        StartCoroutine(saveGameAfter1Sec());

        AM.PlaySE("missBoy");
        AM.StopBGM();
        AM.PlayBGM("intro_missed");
	}

	void escape() {
		Debug.Log("escape");

		boyScript.onEscape();
	}

    public void onShowInterstitialAd()
    {
		Debug.Log("onShowInterstitialAd()");

        // Starts the interstitial itself when its count comes round.
        SA_Singleton<Ads>.instance.ShowInterstitialEveryXTimes(XTimeFailedToShowInterstitial);
    }

    void shakeScreen()
    {
        //============ Camera shake ============
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.4f));
    }

	//========================================================
	void onAddScore() {
		score++;
        saveData.totalPeed++;

        // Best score is raised live, so the BEST label changes mid-round.
        if (score > saveData.bestScore) {
            saveData.bestScore = score;
        }

        updateScoreLabel();
    }

    /// <summary>
    /// The delay lets the ending play out before saving; after Save, score and total peed are
    /// submitted. The pinch check keeps the ratio from dividing by zero: totalPeed 6000 and
    /// totalPinched 4 submit 1500.
    /// </summary>
    IEnumerator saveGameAfter1Sec()
    {
        yield return new WaitForSeconds(1f);
        saveData.Save();

        //submit score
        leaderboard.GetComponent<Leaderboard>().submitHighScore(Leaderboard.LeaderboardName.Score, score);
        leaderboard.GetComponent<Leaderboard>().submitHighScore(Leaderboard.LeaderboardName.TotalPeed, saveData.totalPeed);

        if (saveData.totalPeed > MIN_PEE_TO_REPORT_PEE_PER_PINCH && saveData.totalPinched > 0)
        {
            leaderboard.GetComponent<Leaderboard>().submitHighScore(Leaderboard.LeaderboardName.PeePerPinch, (int) ((float)saveData.totalPeed/saveData.totalPinched));
        }
    }
	//=====================================================

    string updateScoreLabel() {
        // Score counts drops and is shown in hundredths, so 1234 becomes "12.34"; the same string
        // feeds the missed panel's peed line.
        string currentScore = "" + (score / 100f).ToString("0.00");
        scoreLabel.GetComponent<UILabel>().text = currentScore;

        string bestScore = "BEST: " + (saveData.bestScore / 100f).ToString("0.00");

        bestScoreLabel.GetComponent<UILabel>().text = bestScore;

        missedPeedHowMuchLabel.text = "You Peed: " + currentScore + " liter";

        return currentScore;
    }

    void nextRound() {
        Debug.Log("nextRound");

        toiletCoverLift();
    }

    public void onRetry() {
        Debug.Log("onRetry");

        // Reloading the scene runs Start again, which resets every round field.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void onHelp()
    {
		// InHelpMenu takes the boy out of Peeing, so Update ignores releases while help is open;
		// onCloseHelp restores LastBoyState.
		boyScript.State = Boy.BoyState.InHelpMenu;

        popupHelpPanel.SetActive(true);
    }

    public void onCloseHelp()
    {
		boyScript.State = boyScript.LastBoyState;

        popupHelpPanel.SetActive(false);
    }

    public void onShare()
    {
        onShareToFacebook();
    }

    public void onRating()
    {
        UniRate.Instance.PromptIfNetworkAvailable();
    }

    public void onShareToFacebook()
    {
        Debug.Log("onShareToFacebook");

        string currentScore = "" + (score / 100f).ToString("0.00");
        string message = currentScore + " Liters in pee pee boy! check out this http://play.google.com/store/apps/details?id=com.example.peepeeboy";

		GameObject.Find("MissedPanel").GetComponent<UIPanel>().alpha = 0 ;
        socialFacebook.GetComponent<SocialFacebook>().shareScreenshot(message);

		StartCoroutine(showMissedPanel());
    }

    public void onShareToTwitter()
    {
        Debug.Log("onShareToTwitter");

        string currentScore = "" + (score / 100f).ToString("0.00");
		string message = currentScore + " Liters in pee pee boy! check out this http://play.google.com/store/apps/details?id=com.example.peepeeboy";

        // SocialTwitter reads the screen at the end of this frame, before showMissedPanel's 0.05 s
        // wait restores the alpha, so the panel is left out of the screenshot.
        GameObject.Find("MissedPanel").GetComponent<UIPanel>().alpha = 0;
        socialTwitter.GetComponent<SocialTwitter>().shareScreenShot(message);

		StartCoroutine(showMissedPanel());
    }

	IEnumerator showMissedPanel()
	{
		yield return new WaitForSeconds(0.05f);

		GameObject.Find("MissedPanel").GetComponent<UIPanel>().alpha = 1;
	}

    public void onShowLeaderboard()
    {
        leaderboard.GetComponent<Leaderboard>().showLeaderboard();
    }

    public void onSwitchSound()
    {
        if (!isStarting)
        {
            AM.switchSound();
        }

        isStarting = false;
    }
}
