/*
 * Unlocks one achievement, either right away in Start when startTrigger is set, or later:
 * otherwise it registers itself with the stage controller, which calls TriggerAchivement when the
 * stage finishes successfully.
 */
using UnityEngine;

public class AchievementController : MonoBehaviour 
{
	public bool startTrigger;
	public string achievementID;
	
    void Start ()
    {
	    if(startTrigger)
	    {
		    GooglePlayServicesController.UnlockAchievement(achievementID);
			Debug.Log("Achievement Unlocked");
	    }
		else
		{
			GameObject gc = GameObject.FindWithTag("GameController");
			gc.GetComponent<StageController>().achievement = this;
		}
    }
	
	public void TriggerAchivement ()
	{
		GooglePlayServicesController.UnlockAchievement(achievementID);
		Debug.Log("Achievement Unlocked");
	}
	
}
