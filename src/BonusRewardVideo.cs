/*
 * A bonus pickup spawned by the stage controller. It floats after the player and offers a rewarded
 * video for either EXP or power points. Start shows a one-time tutorial and pauses time, and
 * Update retargets the hover position and destroys the pickup after ten seconds. OpenInfoWindow
 * pauses time and describes the reward, and ShowBonusRewardVideo plays the ad with a listener that
 * grants the reward on completion. Both listeners finish in Continue, which restores the time
 * scale and clears the stage controller's dropBonus reference.
 */
using UnityEngine;

using UnityEngine.UI;

using ZKWCryptoPlayerPrefs;

public class BonusRewardVideo : MonoBehaviour 
{
	private Transform target;
	
	private Vector3 newPosition;
	private float distance;
	
	public bool isExpBonus;
	public bool isPowerPointBonus;
	
	public GameObject tutorialWindow;
	
	public GameObject infoWindow;
	public Text infoTextObject;
	
	public StageController stageController;
	
	private string infoText = "Watch reward video and\nrecieve ";
	
	private float timeToDie = 10f;
	
	// Use this for initialization
	void Start ()
	{
		// The tutorial is marked unlocked at once, so it only appears on the first pickup; time is
		// frozen here, and Continue is what sets the time scale back to 1.
		if(!DataManager.IsItemUnlocked("Reward Tutorial"))
		{
			Instantiate(tutorialWindow);
			Time.timeScale = 0f;
			DataManager.UnlockItem("Reward Tutorial");
		}

		infoWindow.SetActive(false);
		
        if(GameObject.FindWithTag("Player") != null)
        {
		    target = GameObject.FindWithTag("Player").transform;
        }
		
		newPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Without a player the pickup neither moves nor expires.
		if(target != null)
		{
	        distance = Vector3.Distance(transform.position, target.position);
	        // The pickup only retargets when it drifts more than 4 units away or sits closer than
	        // the player's width. The target is three quarters of the player's height above it, so
	        // a player scale of 2 puts it 1.5 units up.
	        if(distance > 4f || distance < target.localScale.x)
	        {
	            newPosition = target.transform.position + Vector3.up * target.localScale.y * 0.75f;
	        }
		
	        // This counts scaled time, so it stops while the tutorial or info window holds the
	        // time scale at 0.
	        timeToDie -= Time.deltaTime;
	        if(timeToDie <= 0f)
	        {
	            Destroy(gameObject);
	        }
		}
	}
	
	void LateUpdate()
	{
		// Each frame moves 2*deltaTime of the remaining gap, an easing that slows near the target;
		// at 60 fps that is about 3% per frame.
		transform.position = Vector3.Lerp(transform.position, newPosition, 2f * Time.deltaTime);
	}
	
	public void OpenInfoWindow ()
	{
		Time.timeScale = 0f;
		
		if(isExpBonus)
		{
		    // Picks singular or plural wording; a value of 1 or less reads "point".
		    if(stageController.expBonusValue > 1)
		    {
		        infoText += DataManager.ParseLongInteger(stageController.expBonusValue) + " EXP points.";
		    }
		    else
		    {
                infoText += DataManager.ParseLongInteger(stageController.expBonusValue) + " EXP point.";
		    }
		}
		
		if(isPowerPointBonus)
		{
		    if(stageController.ppBonusValue > 1)
		    {
		        infoText += DataManager.ParseLongInteger(stageController.ppBonusValue) + " Power Points.";
		    }
		    else
		    {
		        infoText += DataManager.ParseLongInteger(stageController.ppBonusValue) + " Power Point.";
		    }
		}
		infoTextObject.text = infoText;
		
		infoWindow.SetActive(true);
	}
	
	public void Continue ()
	{
		Time.timeScale = 1f;
		
		// Clearing this lets StageController.DropBonus spawn another pickup later.
		stageController.dropBonus = null;
		Destroy(gameObject);
	}
	
	public void ShowBonusRewardVideo ()
	{
		if(isExpBonus)
		{
	        BoolitAdsMediation.BoolitAdsRewardedVideoShow
	        (new BoolitAdsMediation.BoolitAdsListner(ExpListner));
		}
		
		if(isPowerPointBonus)
		{
	        BoolitAdsMediation.BoolitAdsRewardedVideoShow
	        (new BoolitAdsMediation.BoolitAdsListner(PowerPointListner));
		}
	}
	
	
    void ExpListner(string adState)
    {            
        // On completion the next video is requested and the EXP goes to the player's stats.
        // rewardCollected then stops any further drops this stage.
        if(adState == "Complete")
        {
	        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
			CharacterStats stats = target.GetComponent<CharacterStats>();
			
			stats.AddExp(stageController.expBonusValue);
			
			stageController.expBonusValue = 0;
			stageController.rewardCollected = true;
			
			Continue();
        }
        
        // Closing without completion grants nothing; a new video is requested only if none is
        // ready.
        if(adState.Equals("Closed"))
        {
	        if(!BoolitAdsMediation.BoolitAdsIsRewardedVideoReady())
	        {
		        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
		    }
            Continue();
        }
    }

    void PowerPointListner(string adState)
    {
        if(adState == "Complete")
        {
	        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
	        DataManager.AddPowerPoints(stageController.ppBonusValue);
	        
	        // Zeroing these restarts power point accumulation, because StageController recomputes
	        // ppBonusValue from them every frame.
	        stageController.enemiesDefeated = 0;
	        stageController.ppCollected = 0;
	        
	        stageController.rewardCollected = true;
	        
	        Continue();
        }

        if(adState.Equals("Closed"))
        {
	        if(!BoolitAdsMediation.BoolitAdsIsRewardedVideoReady())
	        {
		        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
		    }
            Continue();
        }

    }

}
