/*
 * Shares text plus a screenshot through an Android send intent and chooser. Both public methods
 * capture a screenshot into persistent data storage and pass its file URI to Share. Share builds
 * an ACTION_SEND intent carrying the image stream and the text, then starts a chooser from the
 * current Unity activity.
 */
using UnityEngine;

public class ScreenshotShare : MonoBehaviour
{
	private string text;
	private string ScreenshotName = "screenshot.png"; 
	
	public void ShareScreenshotWithText (){
		text = "Check out my power level in Power Level Warrior 2! #PowerLevelWarrior2 #power #level #warrior";
		
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName; 
		// A bare file name is saved relative to persistentDataPath on mobile, which is why the
		// path above points there.
		Application.CaptureScreenshot(ScreenshotName); 
		Share(text, "file://" + screenShotPath, string.Empty); 
	}
 
	public void ShareGame ()
	{
	    text = "Power Level Warrior 2 - Google Play " +
	    "https://play.google.com/store/apps/details?id=" +
	    Application.bundleIdentifier +
	    " #PowerLevelWarrior2";
	    
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
		Application.CaptureScreenshot(ScreenshotName);
		Share(text, "file://" + screenShotPath, string.Empty);
	}
	
	/// <summary>
	/// Works only on Android, through AndroidJavaClass and the Unity player activity; subject
	/// becomes the chooser's title.
	/// </summary>
	public void Share (string shareText, string imagePath, string subject = "")
	{
		AndroidJavaClass intentClass = 
			new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = 
			new AndroidJavaObject("android.content.Intent");
	    intentObject.Call<AndroidJavaObject>("setAction",
	    intentClass.GetStatic<string>("ACTION_SEND"));
	    
	    AndroidJavaClass uriClass = 
			new AndroidJavaClass("android.net.Uri");
	    AndroidJavaObject uriObject =
			uriClass.CallStatic<AndroidJavaObject>("parse", imagePath);
		intentObject.Call<AndroidJavaObject>("putExtra",
			intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		intentObject.Call<AndroidJavaObject>("putExtra",
			intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
			
		AndroidJavaClass unity =
			new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity =
			unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jChooser =
			intentClass.CallStatic<AndroidJavaObject>("createChooser",
				intentObject, subject);
		currentActivity.Call("startActivity", jChooser);
	}
}
