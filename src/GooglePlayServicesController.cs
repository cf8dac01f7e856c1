/*
 * Wraps Google Play Games sign-in, leaderboard, score posting and achievement unlocking through
 * Unity's Social API. Both UI screens sign in first when needed. The leaderboard screen, and the
 * achievement screen after a fresh sign-in, post the stored high score before opening.
 * UnlockAchievement reports full progress when signed in. When signed out, it marks the
 * achievement locally with a login prompt, so the prompt appears once per achievement.
 */
using UnityEngine;

using UnityEngine.UI;

using GooglePlayGames;

public class GooglePlayServicesController : MonoBehaviour 
{
	public GameObject buttonLogin;
	public Text loginStatus;

	/// <summary>
	/// Read from the generated ids class; used both for posting scores and for opening the
	/// leaderboard.
	/// </summary>
	public static string leaderboardsID = PowerLevelWarrior2.GPGSIds.leaderboard_highest_power_level;
	
	void Start ()
	{
		if(Social.localUser.authenticated)
		{
			buttonLogin.SetActive(false);
		}
	}

	/// <summary>
	/// Activate makes Play Games the active Social platform, so it has to run before Social calls
	/// here reach Play Games.
	/// </summary>
	public static void GPGActivate ()
	{
		PlayGamesPlatform.Activate();
	}
	
	public void GPGLogin ()
	{
    	Social.localUser.Authenticate ((bool success) => 
    	{
	        if(success)
            {
	            buttonLogin.SetActive(false);
	            BattleText.TriggerBonusPopUp("Success");
            }
	        else
            {
        		loginStatus.text = "Failed to login";
            }
        });
	}
	
	public static void GlobalGPGLogin ()
	{
    	Social.localUser.Authenticate ((bool success) => 
    	{
	        if(success)
            {
            }
	        else
            {
            }
        });
	}
	
	public void ShowLeaderboardsUI ()
	{
		if(Social.localUser.authenticated)
		{
	        PostScore(DataManager.GetHighscore());
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardsID);
		}
		else
		{
        	Social.localUser.Authenticate ((bool success) => 
        	{
	        	if(success)
                {
		            PostScore(DataManager.GetHighscore());
				    PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardsID);
                }
                else
                {
                	
                }
            });
	    }
	}

	public void ShowAchievementUI ()
	{
	    if(Social.localUser.authenticated)
	    {
			PlayGamesPlatform.Instance.ShowAchievementsUI();
	    }
	    else
	    {
        	Social.localUser.Authenticate ((bool success) => 
        	{
	        	if(success)
                {
		            PostScore(DataManager.GetHighscore());
			        PlayGamesPlatform.Instance.ShowAchievementsUI();
                }
                else
                {
                }
            });
	    }
	}
	
	public static void PostScore (long value)
	{
	    if(Social.localUser.authenticated)
	    {
            Social.ReportScore(value,
                leaderboardsID, (bool success) => 
            {
                if(success)
                {
                }
                else
                {
                }
            });
    	}
	}
	
	public static void UnlockAchievement (string achievementID)
	{
	    if(Social.localUser.authenticated)
	    {
            // The local unlock is recorded in the callback whatever the success flag is, so a
            // failed report still marks the item.
            Social.ReportProgress(achievementID, 100.0f, (bool success) => 
            {
                DataManager.UnlockItem(achievementID);
            });
	    }
	    else
	    {
		    // Once an achievement is marked here, a later signed-in call still reports it, since
		    // that branch ignores the local flag.
		    if(!DataManager.IsItemUnlocked(achievementID))
		    {
		        BattleText.TriggerNextWaveScreenText("Login to unlock achievement!");
		        DataManager.UnlockItem(achievementID);
		    }
	    }
	}
}
