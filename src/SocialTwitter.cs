/*
 * Shares a screenshot with a message to Twitter. shareScreenShot stores the message and starts
 * PostScreenshot. PostScreenshot waits for the end of the frame so rendering is complete, copies
 * the whole screen into a temporary RGB24 texture, passes it to UM_ShareUtility.TwitterShare and
 * destroys it. The callbacks only log or set IsUserInfoLoaded. The exception is OnAuth, which
 * starts a screenshot post when task is PostScreenShot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialTwitter : MonoBehaviour {

    //------------------------------------
    // ENTER YOUR KEY HERE
    //------------------------------------
    

    private static string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
    private static string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";  




	/// <summary>
	/// Static, so every instance shares this flag; OnUserDataLoaded sets it and LogOut clears it.
	/// </summary>
	private static bool IsUserInfoLoaded = false;

	private string currentMessage;
	private TwitterTask task = TwitterTask.Init;

	private enum TwitterTask {
		Init,
		PostScreenShot,
		PostText
	}


	void Awake() {
	}

    #region public methods
    IEnumerator PostScreenshot() {
		// We should only read the screen after all rendering is complete
		yield return new WaitForEndOfFrame();
		
		// Create a texture the size of the screen, RGB24 format
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		
		// Read screen contents into the texture
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0 );
		tex.Apply();

		UM_ShareUtility.TwitterShare(currentMessage, tex);

		Destroy( tex );
	}

	public void LogOut() {
		IsUserInfoLoaded = false;
	}
	
	public void shareScreenShot(string message) {
		currentMessage = message;
		StartCoroutine (PostScreenshot ());
	}

    #endregion

    #region private methods
    private void OnUserDataLoadFailed() {
		Debug.Log ("Opps, user data load failed, something was wrong");
	}
	
	private void OnUserDataLoaded()
	{
		IsUserInfoLoaded = true;
	}
	private void OnPost() {
		Debug.Log ("Congrats, you just postet something to twitter");
	}
	
	private void OnPostFailed() {
		Debug.Log ("Opps, post failed, something was wrong");
	}
	
	private void OnInit() {


	}

	private void OnAuth() {
		Debug.Log ("twitter auth sucess!");

		switch(task) {
		case TwitterTask.PostScreenShot:
			StartCoroutine (PostScreenshot());
			break;
		}

	}
    #endregion

}
