using System.Collections;
using UnityEngine;

/// <summary>
/// Shares a screenshot with a message to Facebook, as SocialTwitter does to Twitter.
/// </summary>
public class SocialFacebook : MonoBehaviour {

	public void shareScreenshot(string message) {
		StartCoroutine(PostScreenshot(message));
	}

	IEnumerator PostScreenshot(string message) {
		// The screen is read only after all rendering is complete.
		yield return new WaitForEndOfFrame();

		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();

		UM_ShareUtility.FacebookShare(message, tex);

		Destroy(tex);
	}
}
