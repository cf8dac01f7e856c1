/*
 * Runs one stage. Start loads a main, side or generated challenge, spawns the player and input UI,
 * and caches the wall positions as static borders. Update drives waves until gameOver, then runs
 * the end sequence once and shows the result screen after a delay. A wave starts only when
 * enemyCount is zero and both start timers have run out, and clearing the last wave sets success.
 * During play it also computes bonus values and periodically drops a rewarded-video pickup,
 * alternating EXP and power point types.
 */
using UnityEngine;


using UnityEngine.UI;

public class StageController : MonoBehaviour 
{

	private GameObject player;
	
	public bool isGeneratedLevel;
	
	
	// Objects to spawn
	public GameObject UI_PlayerInput;
	/// <summary>
	/// The current input UI is destroyed on pause and at stage end, and recreated on continue.
	/// </summary>
	public GameObject UI_PlayerInputInstance;
	public Transform playerSpawnPoint;
	public GameObject UI_stageController;	

	public bool success;
	
	
	private GameObject UI_gameOver;
	private bool gameOverTrigger;
    
	/// <summary>
	/// Static, so it keeps its value across scene loads; Start resets it to false.
	/// </summary>
	public static bool gameOver = false;
	
	// Borders
	public GameObject sky;
	public GameObject floor;
	public GameObject wallLeft;
	public GameObject wallRight;
	/// <summary>
	/// Set from the wall, sky and floor positions in Start.
	/// </summary>
	public static float borderLeft;
	public static float borderRight;
	public static float borderSky;
	public static float borderFloor;
	
	
	public Challenge challenge;
	private int currentWave;
	
    /// <summary>
    /// Waves start only while this is zero or less; this class reads it but never changes it.
    /// </summary>
    public int enemyCount;
	
	private AdsController adsController;

    public AchievementController achievement;

	//
	// Bonus
	//
	public int ppBonusValue;
	public int ppCollected;
	public int enemiesDefeated;
	[HideInInspector]
	public long expBonusValue;
	
	/// <summary>
	/// Static alternation flag for DropBonus: true prefers a power point drop, false an EXP drop.
	/// Start doesn't reset it, so the alternation carries over between stages.
	/// </summary>
	[HideInInspector]
	public static bool dropSwitch;
	[HideInInspector]
	public GameObject expBonus;
	/// <summary>
	/// Set by the pickup after a completed video; blocks any further drops for the rest of the
	/// stage.
	/// </summary>
	[HideInInspector]
	public bool rewardCollected;
	
	[HideInInspector]
	public GameObject ppBonus;
	[HideInInspector]
	public GameObject dropBonus;
	/// <summary>
	/// The first drop check waits 60 seconds of scaled time, and later checks come every 45.
	/// </summary>
	[HideInInspector]
	public float timeToDropBonus = 60f;
	
	private bool showEndGameUi;
	
	/// <summary>
	/// Delay after the field empties before the wave timer runs; both timers reset whenever enemies
	/// remain.
	/// </summary>
	public float startGameTimer;
    public float endGameTimer = 1.5f;
	
	public float startGameTimerReset = 1.0f;
	private float startWaveTimer;
	private float startWaveTimerReset = 1.5f;
	
    /// <summary>
    /// TriggerEventDisableListner clears this 1.5 seconds after disableTriggerEvent is raised.
    /// </summary>
    public static bool triggerEvent;
    public static bool disableTriggerEvent;
    public float triggerEventDisableTimer = 1.5f;
    public bool triggerEventDebugger;
	
	/// <summary>
	/// Loads both pickup prefabs from Resources and zeroes the bonus values; enemiesDefeated keeps
	/// its inspector value.
	/// </summary>
	void DropBonusInit ()
	{
		expBonus = Resources.Load("Items/Bonus-EXP") as GameObject;
        ppBonus = Resources.Load("Items/Bonus-PP") as GameObject;
        dropBonus = null;
        
        ppBonusValue = 0;
        ppCollected = 0;
        expBonusValue = 0;
	}

	/// <summary>
	/// Spawns one pickup above the player, preferring the type dropSwitch selects and falling back
	/// to the other. Only the preferred choice flips the switch, so a fallback keeps the same
	/// preference next time. Each type needs a positive value and the player below the matching
	/// cap; if neither qualifies, nothing spawns.
	/// </summary>
	void DropBonus ()
	{
		if(dropSwitch)
		{
		    if(ppBonusValue > 0 && DataManager.GetStat(DataManager.powerPointsPool) < DataManager.powerPointsCap)
		    {
	            dropBonus = Instantiate(ppBonus);
		        // The spawn point is three quarters of the player's height above it, the same
		        // offset BonusRewardVideo hovers at. The pickup gets this controller so it can
		        // read and clear the values.
		        dropBonus.transform.position = player.transform.position + Vector3.up * player.transform.localScale.y * 0.75f;
		        dropBonus.GetComponent<BonusRewardVideo>().stageController = this;
		        
	            dropSwitch = false;
		    }
		    else if(expBonusValue > 0 && DataManager.GetStat(DataManager.level) < DataManager.levelCap)
		    {
	            dropBonus = Instantiate(expBonus);
		        dropBonus.transform.position = player.transform.position + Vector3.up * player.transform.localScale.y * 0.75f;
		        dropBonus.GetComponent<BonusRewardVideo>().stageController = this;
		    }
		}
		else
		{
		    if(expBonusValue > 0 && DataManager.GetStat(DataManager.level) < DataManager.levelCap)
		    {
	            dropBonus = Instantiate(expBonus);
		        dropBonus.transform.position = player.transform.position + Vector3.up * player.transform.localScale.y * 0.75f;
		        dropBonus.GetComponent<BonusRewardVideo>().stageController = this;
	            
	            dropSwitch = true;
		    }
		    else if(ppBonusValue > 0 && DataManager.GetStat(DataManager.powerPointsPool) < DataManager.powerPointsCap)
		    {
	            dropBonus = Instantiate(ppBonus);
		        dropBonus.transform.position = player.transform.position + Vector3.up * player.transform.localScale.y * 0.75f;
		        dropBonus.GetComponent<BonusRewardVideo>().stageController = this;
		    }
		}
	}

    // Drop Ads bonus calculation based on initial generation of bonus rewards and any reward collected...
    // Altering exp or power points gain/spawn will alter the bonus calculation aswell!
	void DropBonusLogic ()
	{		
		// set currency reward of level based on all gained points... used as bonus reward
        ppBonusValue = (int)((ppCollected + enemiesDefeated + DataManager.GetStat(DataManager.level)) * 0.1f);
		
		// set/readjust exp reward bonus
		if(expBonusValue < (int)(DataManager.GetStat(DataManager.expToLevelUp) * 0.05f))
		{
			// The EXP bonus is 5% of the EXP needed to level and is only raised here. Example:
			// ppCollected 40, enemiesDefeated 50 and level 10 give ppBonusValue (int)(100*0.1) =
			// 10, and expToLevelUp 1000 gives expBonusValue 50.
			expBonusValue = (int)(DataManager.GetStat(DataManager.expToLevelUp) * 0.05f);
		}
		
		// A drop is tried only once the timer has run out, at least one enemy is down and no
		// reward has been taken. The timer resets to 45 whether or not a video was ready or a drop
		// spawned, so a missed chance waits a full interval.
		timeToDropBonus -= Time.deltaTime;
		if(timeToDropBonus <= 0f && !rewardCollected && enemiesDefeated > 0)
		{
			if(BoolitAdsMediation.BoolitAdsIsRewardedVideoReady())
			{
				// An existing pickup blocks a new one; the pickup's Continue clears dropBonus.
				if(dropBonus == null && timeToDropBonus <= 0f)
				{
					DropBonus();
				}
			}
			timeToDropBonus = 45f;
		}
	}

	private void Start ()
	{
	    // Statics survive scene loads, so stage-start flags are reset here.
	    triggerEvent = false;

		// Base init
		DropBonusInit();
		
		if (adsController == null) 
        {
			// Needs an object tagged AdsController, either in the scene or carried over by
			// DontDestroyOnLoad.
			adsController = GameObject.FindWithTag("AdsController").GetComponent<AdsController>();
		}

		// Each stage start advances the interstitial counter.
		adsController.GetAds();
		DataManager.DeactivateRewardsLogic();

        gameOver = false;
		
		// borders init
		borderLeft = wallLeft.transform.position.x;
		borderRight = wallRight.transform.position.x;
		borderSky = sky.transform.position.y;
		borderFloor = floor.transform.position.y;
		
		// PowerLevelPlayer instantiate
		player = Instantiate(Resources.Load("Characters/Player Characters/Player-" +
		                                DataManager.GetCharacter())) as GameObject;
		
		UI_PlayerInputInstance = Instantiate(UI_PlayerInput);


        GameObject initialChallenge;

        // if it is a tutorial or a defaul generated challenge then...
        if(!isGeneratedLevel)
        {
            // load challenge prafab        
            if(DataManager.IsMainChallenge())
            {
                // Main challenges load Challenges/Challenge-<index>, and side challenges load
                // Challenge-<index>-<side index>, for example Challenge-3-2.
                initialChallenge = Resources.Load("Challenges/Challenge-" +
                DataManager.GetChallengeIndex()) as GameObject;
            }
            else
            {
                Debug.Log("Challenge-" + DataManager.GetChallengeIndex() +
                    "-" + DataManager.GetSideChallengeIndex());

                initialChallenge = Resources.Load("Challenges/Challenge-" +
                    DataManager.GetChallengeIndex() +
                    "-" + DataManager.GetSideChallengeIndex()) as GameObject;

            }

            // init challenge logic/flow
            challenge = initialChallenge.GetComponent<Challenge>();
        }
        else /* if it is a generated challenge like endurance for example */
        {
            // Generation has to be moved out here because generation needs 
            // to be deactivated in case of a tutorial level!
            
            GameObject generatedChallenge =
                ChallengeGenerator.CreateChallengeGameobject();

            // For generated levels, WaveController activates the wave objects in place instead of
            // instantiating them.
            challenge = generatedChallenge.GetComponent<Challenge>();

            ChallengeGenerator.GenerateChallenge(challenge);
        }

		// With enemyCount at 0, the first wave appears after about 1 second, because
		// startWaveTimer starts at 0.
		startGameTimer = startGameTimerReset;
		
		DataManager.InitMovesList();
	}
	
	private void Update ()
	{
		// Stops at game over, so a loss never spawns another wave or turns into a success.
		if (!gameOver)
		{
			WaveController();
		}
        // Runs in every state, including after game over.
        TriggerEventDisableListner();

        // Debugger
        triggerEventDebugger = triggerEvent;

		// Level end
		if (gameOver)
		{
			// Once triggered
			if (!gameOverTrigger)
			{
				// Challenge finished
				if (success) 
				{
					// Marks the level complete, and advances challenge progress only when this was
					// the furthest challenge reached, so replaying an earlier one doesn't skip
					// ahead.
					DataManager.TriggerLevelComplete(DataManager.GetCurrentChallengeLevel());
					
					if(DataManager.GetChallengeProgress() == DataManager.GetChallengeIndex())
					{
					    DataManager.SetChallengeProgress(DataManager.GetChallengeProgress() + 1);
					}

			        // Unlockables are keyed by their object name, so the banner shows only the
			        // first time.
			        if(challenge.unlockable != null &&
			           !DataManager.IsItemUnlocked(challenge.unlockable.name))
			        {
			            DataManager.UnlockItem(challenge.unlockable.name);
			            
			            BattleText.TriggerNextWaveScreenText("Ability unlocked!");
			        }

                    TriggerAchievement();
				}

				// Always
                // Disable e.g. hud/cameras
                UI_stageController.SetActive(false);
				// This part runs after both wins and losses.
				Destroy(UI_PlayerInputInstance);

				DataManager.rewardDeactivate = true;

				if (dropBonus != null)
				{
				    // A pickup left on screen is removed before the result screen.
				    Destroy(dropBonus);
				}



				gameOverTrigger = true;
			}
			
			if (!showEndGameUi)
			{
			    // Waits 1.5 seconds of scaled time before the interstitial check and the result
			    // UI, so it needs a time scale above 0.
			    endGameTimer -= Time.deltaTime;
			    if(endGameTimer <= 0f)
			    {
    				// Result UI
    				adsController.ShowAds();
    				// The result screen is told whether this was a generated level and whether the
    				// stage succeeded.
    				UI_gameOver = Instantiate(Resources.Load("UI/UI-GameOver")) as GameObject;
    				UI_gameOver.GetComponent<UIGameOver>()
                    .OnTriggerGameOver(isGeneratedLevel, success);
    				showEndGameUi = true;
			    }
			}
		} 
		else 
		{
			// Bonus timing runs only while the stage is still in play.
			DropBonusLogic();
		}
	}

	private void WaveController ()
	{
		// The next wave waits for enemyCount to reach zero, then startGameTimer, then
		// startWaveTimer. Any living enemy resets both timers, so after a cleared wave the gap is
		// 1 + 1.5 = 2.5 seconds.
		if (enemyCount <= 0) 
		{
			startGameTimer -= Time.deltaTime;
			
			if(startGameTimer <= 0f)
			{
					// Load next wave of challenge raw list
					if (currentWave < challenge.waves.Length) 
					{
						startWaveTimer -= Time.deltaTime;
						if(startWaveTimer <= 0f)
						{
				            // Moves the player back to the spawn point at each wave start.
				            player.transform.position = playerSpawnPoint.position;

							GameObject wave;
					        if(!isGeneratedLevel)
					        {
					            // Prefab waves are instantiated; generated waves already exist and
					            // are only activated.
					            wave = Instantiate(challenge.waves[currentWave]);
					        }
					        else
					        {
					            wave = challenge.waves[currentWave];
					            wave.SetActive(true);
					        }

					        // The banner shows the 1-based wave number.
					        BattleText.TriggerNextWaveScreenText("WAVE\n" + (currentWave+1));
							currentWave++;

							startWaveTimer = startWaveTimerReset;
						}
					}
					// Or trigger success on the last wave
					else
					{
	                    // Clearing the last wave is the only place success becomes true.
	                    player.GetComponent<CharacterStats>().DestroyUIHub();

						success = true;
						gameOver = true;

		                startWaveTimer = startWaveTimerReset;
					}
			}
		}
		else
		{
			startWaveTimer = startWaveTimerReset;
			startGameTimer = startGameTimerReset;
		}
	}
	
	// buttons to used by ui
	public void PauseGame()
	{
		// Destroys the input UI instead of hiding it, and ContinueGame instantiates a new one, so
		// each pause pairs with one continue.
		Time.timeScale = 0f;
		
		UI_stageController.SetActive(false);
		Destroy(UI_PlayerInputInstance);
	}
	
	public void ContinueGame()
	{
		Time.timeScale = 1f;
		
		UI_stageController.SetActive(true);
		UI_PlayerInputInstance = Instantiate(UI_PlayerInput);
        player.GetComponent<CharacterStats>().TriggerUIHub(true);
	}
	
	
	private void TriggerEventDisableListner ()
	{
        if(disableTriggerEvent)
        {
            triggerEventDisableTimer -= Time.deltaTime;
            if(triggerEventDisableTimer <= 0f)
            {
                // Restores the 1.5-second delay for the next raise.
                triggerEventDisableTimer = 1.5f;
                triggerEvent = false;
                disableTriggerEvent = false;
            }
        }
	}

    private void TriggerAchievement ()
    {
        // achievement is set by an AchievementController without startTrigger; stages without one
        // skip this.
        if(achievement != null)
        {
            achievement.TriggerAchivement();
        }
    }
}
