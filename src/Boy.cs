using UnityEngine;
using System.Collections;

/// <summary>
/// The boy on the toilet: climbs up at the start, pees while the finger is held, and reacts to a
/// miss, an escape and a pinch. Game reads State and sends the reactions.
/// </summary>
public class Boy : MonoBehaviour {
	public enum BoyState { Climbing, Idle, Peeing, Missed, Escaped, Pinched, InHelpMenu };

	private const float CLIMB_TIME = 1f;
	private const float MISSED_PEE_TIME = 1f;
	private const float TIME_TO_NEXT_ROUND = 1f;

	public PeeDrop peeDrop;
	public Transform peePoint;
	public float peeInterval = 0.1f;

	GameObject gameLogic;
	BoyState state;
	float peeTicker;
	float missedPeeTicker;

	/// <summary>
	/// Setting it keeps the old value in LastBoyState, so the help menu can give it back.
	/// </summary>
	public BoyState State {
		get { return state; }
		set {
			LastBoyState = state;
			state = value;
		}
	}

	public BoyState LastBoyState { get; private set; }

	void Start () {
		gameLogic = GameObject.Find("GameLogic");

		StartCoroutine(climb());
	}

	IEnumerator climb() {
		State = BoyState.Climbing;
		Debug.Log("boy climbs");

		yield return new WaitForSeconds(CLIMB_TIME);

		gameLogic.SendMessage("onClimbComplete");
	}

	void Update () {
		switch (state) {
			case BoyState.Idle:
				if (Input.GetMouseButtonDown(0)) {
					State = BoyState.Peeing;

					gameLogic.SendMessage("stopTutorial");
					gameLogic.SendMessage("onStartPee");
					gameLogic.SendMessage("playPeeExtraSound");
				}
			break;

			case BoyState.Peeing:
				pee(PeeDrop.PeeDropType.InToilet);
			break;

			case BoyState.Missed:
				// After a miss the boy keeps peeing off the toilet for a moment.
				missedPeeTicker -= Time.deltaTime;
				if (missedPeeTicker > 0) {
					pee(PeeDrop.PeeDropType.PissedOff);
				}
			break;
		}
	}

	void pee(PeeDrop.PeeDropType type) {
		peeTicker -= Time.deltaTime;
		if (peeTicker <= 0) {
			peeTicker = peeInterval;

			peeDrop.Spawn(peePoint.position).reset(type, peePoint.position);
		}
	}

	public void onMissedFailed() {
		State = BoyState.Missed;
		missedPeeTicker = MISSED_PEE_TIME;
	}

	public void onEscape() {
		State = BoyState.Escaped;

		StartCoroutine(waitForNextRound());
	}

	/// <summary>
	/// Waits for the lid to land on the empty toilet before the next round starts.
	/// </summary>
	IEnumerator waitForNextRound() {
		yield return new WaitForSeconds(TIME_TO_NEXT_ROUND);

		State = BoyState.Idle;
		gameLogic.SendMessage("nextRound");
	}

	public void onPinched() {
		State = BoyState.Pinched;
		Debug.Log("boy pinched");
	}
}
