// Stand-in for the mobile services plug-in (ads, Google Play leaderboards, sharing): plain stand-ins
// that print what they are asked. The game services sign in at once and keep each leaderboard's
// best score for this run; nothing reaches a network.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	// The one in the scene, or a new object that holds it.
	public static T instance {
		get {
			if (_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T)) ?? new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	public static T Instance { get { return instance; } }
}

public static class UM_AdManager
{
	static int banners;

	public static void Init() { Debug.Log("ads: init"); }
	public static void LoadInterstitialAd() { Debug.Log("ads: load interstitial"); }
	public static void StartInterstitialAd() { Debug.Log("ads: start interstitial"); }
	public static void ShowInterstitialAd() { Debug.Log("ads: show interstitial"); }

	public static int CreateAdBanner(TextAnchor anchor)
	{
		Debug.Log("ads: create banner " + ++banners + " at " + anchor);
		return banners;
	}

	public static void ShowBanner(int id) { Debug.Log("ads: show banner " + id); }
	public static void HideBanner(int id) { Debug.Log("ads: hide banner " + id); }
}

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }

public class UM_LeaderboardResult { }

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
#pragma warning disable CS0067 // the plug-in raises these on events that the stand-in never has
	public static event Action OnPlayerConnected, OnPlayerDisconnected;
	public static event Action<UM_LeaderboardResult> ActionScoresListLoaded;
#pragma warning restore CS0067

	readonly Dictionary<string, long> best = new Dictionary<string, long>();

	public UM_ConnectionState ConnectionSate { get; private set; }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Connect()
	{
		if (ConnectionSate == UM_ConnectionState.CONNECTED) return;
		Debug.Log("game services: player connected");
		ConnectionSate = UM_ConnectionState.CONNECTED;
		OnPlayerConnected?.Invoke();
	}

	public void SubmitScore(string leaderboardId, long score)
	{
		Debug.Log("game services: submit " + score + " to " + leaderboardId);
		long old;
		if (!best.TryGetValue(leaderboardId, out old) || score > old) best[leaderboardId] = score;
	}

	public void ShowLeaderBoardsUI()
	{
		// The stub prints the kept best scores to the console instead of opening the plug-in's
		// leaderboard screen.
		Debug.Log("game services: leaderboards" + string.Concat(best.Select(b => "\n  " + b.Key + ": " + b.Value)));
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public bool isInitialized {
		get { return SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED; }
	}
}

public class GPLeaderBoard { }

public enum GPCollectionType { FRIENDS }

public static class UM_ShareUtility
{
	public static void TwitterShare(string message, Texture2D picture) { share("Twitter", message, picture); }
	public static void FacebookShare(string message, Texture2D picture) { share("Facebook", message, picture); }

	static void share(string to, string message, Texture2D picture)
	{
		Debug.Log("share to " + to + ": \"" + message + "\" with a " + picture.width + "x" + picture.height + " picture");
	}
}
