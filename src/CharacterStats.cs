using UnityEngine;
using System;

public class CharacterStats : MonoBehaviour
{
	#region References
	private string characterName;
	
	public GameObject UI_StatsHub;
	private UICharacterHub hub;
	
	private CharacterActions characterActions;
	
	private long playerBasePowerLevel;
	private long playerFullPowerLevel;
	[HideInInspector]
	public long enemyBasePowerLevel;
	[HideInInspector]
	public long enemyFullPowerLevel;
	#endregion
	
	#region Stats
	#region Enemy AI Elite Level
	[Header("Enemy AI Elite Level")]
	public bool scaleLevelToPlayer;
	public int eliteLevel;
	#endregion
	
	#region Experience
	public int level;
	[HideInInspector]
	public float currentExp;
	[HideInInspector]
	public float expToLevelUp;
	#endregion

	#region Power Level
	public long basePowerLevel;
	public long fullPowerLevel;
	[HideInInspector]
	public long currentPowerLevel;
	public long currentHighscore;
	#endregion
	
	#region Vitals
	public long health;
	public long curHealth;
	[HideInInspector]
	public float energy = 100f;
	public float curEnergy;
	[HideInInspector]
	public float energyLevel;
	#endregion

	#region Damage
	[HideInInspector]
	public long attackPower;
	[HideInInspector]
	public float energyPower;
	#endregion

	#region Defence
	[HideInInspector]
	public float damageResist;
	#endregion

	#region Move Speed
	[HideInInspector]
	private float baseSpeed = 10f;
	public float speed;
	#endregion
	
	#region Movement Abilities
	public float powerUp;
	public float powerDash;
	#endregion
	#endregion
	
	#region Luck and Critical Chances
	public float luck;
	public float criticalChance;
	#endregion
	
	#region PowerPoint Drop Chance
	public float ppDropChance;
	
	private float updateHighscoreTimer;
	
	private bool Over9000;
	#endregion
	
	// Use this for initialization
	void Start ()
	{
		currentHighscore = DataManager.GetHighscore();
		characterActions = GetComponent<CharacterActions>();
		InitCharacterStats(false);
		InitCharacterUIHub();
	}
	
	void Update ()
	{
		CalculateCharacterStats();
		if(gameObject.tag == "Player") {
			if(DataManager.GetStat(DataManager.level) < DataManager.levelCap) {
				if(Input.GetKeyUp(KeyCode.Space)) {
					AddExp(DataManager.GetStat(DataManager.expToLevelUp));
				}
			}
		}
	}
	
	void LateUpdate()
	{
		UpdateCharacterHub();
	}
	
	private void InitCharacterStats(bool islevelUp)
	{
		if (gameObject.tag == "Player") {
			playerBasePowerLevel = (long) DataManager.StatCalculate(DataManager.basePowerLevel, DataManager.basePowerLevelUpgrade, DataManager.basePowerLevelUpgradeMultiplier);
			playerFullPowerLevel = (long) DataManager.StatCalculate(DataManager.fullPowerLevel, DataManager.fullPowerLevelUpgrade, DataManager.fullPowerLevelUpgradeMultiplier);
			
			UpdateBaseStats();
			
			if(!islevelUp) {
				health = (long) (((float)basePowerLevel + (float)fullPowerLevel) / 2f * DataManager.healthMultiplier);
				if(health < DataManager.minimumAlowedHealth) {
					health = DataManager.minimumAlowedHealth;
				}
			}
			
			// Move Speed
			speed = (int)DataManager.GetStat(DataManager.speedUpgrade);
			
			// Luck
			luck = (int)DataManager.GetStat(DataManager.luckUpgrade);
			criticalChance = luck * DataManager.luckCriticalChanceMultiplier;
			
			// PowerPointDrop
			ppDropChance = luck * DataManager.luckPowerPointDropChanceMultiplier + DataManager.basePowerPointDropChance;
			if(DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus)) {
				ppDropChance *= DataManager.rewardPowerPointDropBonusValue;
			}
			
			// Level
			level = (int)DataManager.GetStat(DataManager.level);
			currentExp = (long)DataManager.GetStat(DataManager.currentExp);
			expToLevelUp = (long)DataManager.GetStat(DataManager.expToLevelUp);
			
			if(!islevelUp) {
				curHealth = health;
				curEnergy = 25;
			}
			
			// Power Up
			powerUp = (int)(DataManager.defaultPowerUpSpeed * ((float)basePowerLevel / (float)fullPowerLevel));
			
			UpdateHealth();
			BasePowerLevelHandler();
			
		} else {
			if(scaleLevelToPlayer) {
				eliteLevel = (int)DataManager.GetStat(DataManager.level);
				level = (int)DataManager.GetStat(DataManager.level);
			}
			
			enemyBasePowerLevel = basePowerLevel;
			enemyFullPowerLevel = fullPowerLevel;
			
			UpdateBaseStats();
			
			health = (long) (((float)basePowerLevel + (float)fullPowerLevel) / 2f * DataManager.healthMultiplier);
			if(health < DataManager.minimumAlowedHealth) {
				health = DataManager.minimumAlowedHealth;
			}
			
			curHealth = health;
			
			// Power Up
			powerUp = (int)(DataManager.defaultPowerUpSpeed * ((float)basePowerLevel / (float)fullPowerLevel));
	
			BasePowerLevelHandler();
		}
	}
	
	public void UpdateBaseStats()
	{
		TransformationAbility activeTransformation =
			characterActions.forms[characterActions.transformationLevel];
		
		if (tag == "Player") {
			basePowerLevel = (long)(playerBasePowerLevel * activeTransformation.formPowerLevelMultiplier);
			fullPowerLevel = (long)(playerFullPowerLevel * activeTransformation.formPowerLevelMultiplier);
			
		} else if (tag == "Enemy") {
			basePowerLevel = (long)(enemyBasePowerLevel * activeTransformation.formPowerLevelMultiplier);
			fullPowerLevel = (long)(enemyFullPowerLevel * activeTransformation.formPowerLevelMultiplier);
		}
	}
	
	private void CalculateCharacterStats ()
	{
		if (curHealth <= 0) {
			curHealth = 0;
		}
		
		if (curEnergy <= 0) {
			curEnergy = 0;
		} else if (curEnergy >= energy) {
			curEnergy = energy;
		}
		
		energyLevel = curEnergy / energy;
		
		if (characterActions.forms[characterActions.transformationLevel].keepFullPowerLevel) {
			currentPowerLevel = fullPowerLevel;
		} else {
			currentPowerLevel = (long)(basePowerLevel + ((fullPowerLevel - basePowerLevel) * energyLevel));
		}
		if(gameObject.tag == "Player" && currentPowerLevel > currentHighscore) {
			currentHighscore = currentPowerLevel;
			DataManager.SetHighscore(currentHighscore);
			GooglePlayServicesController.PostScore(currentHighscore);
			Debug.Log("CSC: " + currentPowerLevel + "\nHSC: " + currentHighscore + "\nSHS: " + DataManager.GetHighscore());
			updateHighscoreTimer = 2f;
		}
		attackPower = (long)(currentPowerLevel * DataManager.attackPowerMultiplier);
		energyPower = (long)(currentPowerLevel * DataManager.energyPowerMultiplier);
		damageResist = (long)(currentPowerLevel * DataManager.defenseMultiplier);
		
		// Move Speed
		powerDash = DataManager.speed + (speed * DataManager.speedPowerDashUpgradeMultiplier);
		
		if (DataManager.GetStat(DataManager.level) == DataManager.levelCap) {
			currentExp = expToLevelUp;
		}
		
		ItsOver9000();
	}
	
	private void ItsOver9000 ()
	{
		if(currentPowerLevel > 9000 && !Over9000 && gameObject.tag == "Player") {
			#if UNITY_ANDROID
				GooglePlayServicesController.UnlockAchievement(PowerLevelWarrior2.GPGSIds.achievement_its_over_9000);
			#endif	
				Over9000 = true;
		}
	}
	
	public bool CriticalDamageTrigger()
	{
		float chance = UnityEngine.Random.Range(0f,100f);
		Debug.Log("Crit Odds: " + chance);
		if (chance <= criticalChance) {
			return true;
		}
		return false;
	}
	
	public bool PowerPointDropTrigger()
	{
		float chance = UnityEngine.Random.Range(0f,100f);
		Debug.Log("Drop odds: " + chance);
		if (chance <= ppDropChance) {
			return true;
		}
		return false;
	}

	// Character Stats Hub
	private void InitCharacterUIHub()
	{
		UI_StatsHub = Instantiate(UI_StatsHub);
		UI_StatsHub.SetActive(true);
		hub = UI_StatsHub.GetComponent<UICharacterHub>();
	}

	private void UpdateCharacterHub()
	{
		characterName = characterActions.transformationName;
		if(hub.NAME_Text != null) {
			hub.NAME_Text.text = characterName;
		}
	    if(UI_StatsHub != null) {
			hub.HP_ProgressBar.fillAmount = (float) curHealth / (float) health;
			hub.HP_Text.text = DataManager.ParseLongInteger(curHealth);
			hub.EN_ProgressBar.fillAmount = curEnergy / energy;
			if(hub.PLV_Text != null) {
				hub.PLV_Text.text = DataManager.ParseLongInteger(currentPowerLevel) + " PL";
			}
			if(hub.EXP_ProgressBar != null) {
				hub.EXP_ProgressBar.fillAmount = currentExp / expToLevelUp;
			}
			if(hub.EXP_Text != null) {
				hub.EXP_Text.text = (int)(100 * (currentExp / expToLevelUp)) + "%";
			}
			if(hub.LEVEL_Text != null) {
				hub.LEVEL_Text.text = "" + level;
			}
			if(hub.PP_Text != null) {
				hub.PP_Text.text = DataManager.ParseLongInteger((long)DataManager.GetStat(DataManager.powerPoints)) + 
					" / " + DataManager.ParseLongInteger((long)DataManager.GetStat(DataManager.powerPointsPool));
			}
			if(hub.HIGHSCORE_Text != null) {
				if(updateHighscoreTimer > 0) {
					hub.HIGHSCORE_Text.gameObject.SetActive(true);
					updateHighscoreTimer -= Time.deltaTime;
				} else {
					hub.HIGHSCORE_Text.gameObject.SetActive(false);
				}
			}
			
		}
	}
	
	public void TriggerUIHub(bool enable)
	{
		if(UI_StatsHub != null) {
			UI_StatsHub.SetActive(enable);
		}
	}
	
	public void DestroyUIHub()
	{
		if(UI_StatsHub != null) {
			Destroy(UI_StatsHub);
		}
	}
	
	public void AddExp(float value)
	{
		value = (long) value;
		currentExp += value;
		BattleText.TriggerExpText("+" + DataManager.ParseLongInteger((long)value) + " exp", transform.position + Vector3.up / 2);
		DataManager.SetStat(DataManager.currentExp, currentExp);
		if(DataManager.GetStat(DataManager.level) < DataManager.levelCap) {
			while (currentExp >= expToLevelUp && DataManager.GetStat(DataManager.level) < DataManager.levelCap) {
				LevelUp();
			}
		}
	}
	
	private void LevelUp()
	{
		level++;
		DataManager.SetStat(DataManager.level, level);
		currentExp -= expToLevelUp;
		DataManager.SetStat(DataManager.currentExp, currentExp);
		expToLevelUp *= DataManager.expToLevelUpMultiplier;
		DataManager.SetStat(DataManager.expToLevelUp, (long)expToLevelUp);
		if(DataManager.GetStat(DataManager.powerPointsPool) < DataManager.powerPointsCap) {
			DataManager.AddPowerPoints(DataManager.powerPointLevelUpGain);
		}
		
		InitCharacterStats(true);
		
		BattleText.TriggerLevelUpScreenText("LEVEL " + level);
	}

	public void UpdateHealth()
	{
		float healthRatio = (float) curHealth / (float) health;
		health = (long) (((float)basePowerLevel + (float)fullPowerLevel) / 2f * DataManager.healthMultiplier);
		if(health < DataManager.minimumAlowedHealth) {
			health = DataManager.minimumAlowedHealth;
		}
		curHealth = (long) (health * healthRatio);
	}
	
	public void BasePowerLevelHandler()
	{
		if(basePowerLevel > fullPowerLevel) {
			basePowerLevel = fullPowerLevel;
		}
	}
}
