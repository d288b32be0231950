/*
 * Keeps a single ad object alive across scene loads and passes calls through to UM_AdManager.
 * Awake initializes the manager, preloads an interstitial and starts the counter. Banner calls
 * reuse the id that CreateBanner stores, so CreateBanner must run first.
 */
using UnityEngine;


public class Ads : SA_Singleton<Ads> {

	private int bannerID;

	private int interstitialCount;

	public Ads(){
	}

	void Awake () {
		DontDestroyOnLoad( gameObject );
		UM_AdManager.Init ();

		UM_AdManager.LoadInterstitialAd();
		interstitialCount = 1;
	}

	public void StartInterstitial(){
		UM_AdManager.StartInterstitialAd();
	}

	public void LoadInterstitial(){
		UM_AdManager.LoadInterstitialAd();
	}

	public void ShowInterstitial(){
		UM_AdManager.ShowInterstitialAd();
	}

	public bool ShowInterstitialEveryXTimes (int times){
		// The counter starts at 1 and is compared before it increments, so with times 3 the third,
		// sixth and later calls show an ad. A times of 0 throws DivideByZeroException.
		if(interstitialCount++%times == 0){
			StartInterstitial();
			return true;
		}
		return false;
	}

	public void CreateBanner(){
		bannerID = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter);
	}
	
	public void ShowBanner(){
		UM_AdManager.ShowBanner (bannerID);
	}
	
	public void HideBanner(){
		UM_AdManager.HideBanner(bannerID);
	}
}
