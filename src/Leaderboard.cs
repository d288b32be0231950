/*
 * Connects to the game service on wake, listens for its player and score events, submits scores to
 * leaderboards chosen by enum, and opens the leaderboard UI. The task field holds a deferred
 * request: if the connection is not ready, showLeaderboard records ShowLeaderboard and reconnects,
 * and OnPlayerConnected later opens the UI. Handlers are removed in OnDestroy.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour {
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public GUIStyle headerStyle;
	public GUIStyle boardStyle;
	private GPLeaderBoard loadedLeaderBoard;

	private LeaderboardTask task;
	public int hiScore = 100;
	enum LeaderboardTask { Init, ShowLeaderboard }
	GPCollectionType diplayCollection = GPCollectionType.FRIENDS;

	public enum LeaderboardName
	{
		Score,
		TotalPeed,
		TotalPinched,
		PeePerPinch
	}
	
	/// <summary>
	/// Indexed by (int)LeaderboardName, so order must match the enum, e.g. TotalPinched (2) maps to
	/// "leaderboard_totalPinched".
	/// </summary>
	private string[] LeaderboardNameMap = { "leaderboard_score", 
											"leaderboard_totalPeed", 
											"leaderboard_totalPinched",
											"leaderboard_peePerPinch"
										};
	
	void Awake()
	{	
		SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		UM_GameServiceManager.ActionScoresListLoaded += OnScoreListLoaded;

		// If already connected, the handler runs now; task still holds its default Init, so no UI
		// opens.
		if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			OnPlayerConnected();	
		}


		task = LeaderboardTask.Init;
	}

	void OnDestroy()
	{
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
		UM_GameServiceManager.ActionScoresListLoaded -= OnScoreListLoaded;
	}
	
	
	public void submitHighScore(LeaderboardName name, int score) 
	{
		// An enum value outside 0–3 throws IndexOutOfRangeException here.
		string leaderboardId = LeaderboardNameMap[(int)name];
		SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(leaderboardId, score);
	}
	
	public void showLeaderboard() 
	{
		if(SA_Singleton<GooglePlayConnection>.instance.isInitialized)
		{
			SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
		} 
		else 
		{
			task = LeaderboardTask.ShowLeaderboard;
			SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		}
	}



	private void OnScoreListLoaded(UM_LeaderboardResult result) {
		Debug.Log ("Scores loaded" + result.ToString ());
	}
	
	private void OnPlayerConnected() {
		Debug.Log("Player Authed");
		switch(task)
		{
		case LeaderboardTask.ShowLeaderboard:
			SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
			// Resetting keeps later reconnects from reopening the UI.
			task = LeaderboardTask.Init;
			break;
		}

	}
	
	private void OnPlayerDisconnected() {
		Debug.Log("Player auntification failed");
	}
}
