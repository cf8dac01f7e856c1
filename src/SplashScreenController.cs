/*
 * Runs one-time setup when the splash object wakes, then counts timer down and loads the next
 * scene. Setup applies resolution, frame rate, graphics and volume defaults, then works through
 * the inspector switches in order. The save can be wiped before player stats are initialised.
 * Unlock-all and a forced level follow. Saved experience is rescaled to the current level, and
 * test mode fills game energy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ZKWCryptoPlayerPrefs;


public class SplashScreenController : MonoBehaviour {

	public int targetFPS;
	public float timer = 4;
	public int targetResolution = 720;

	public int targetPlayerLevel;
	public bool setPlayerLevel;
	public bool deleteSavedData;
	public bool unlockAll;
	public bool isTestMode;




	void Awake(){
		InitGame ();
	}

	void Update () {
		timer -= Time.deltaTime;

		// Run game
		if (timer < 0) {
			// The controls adjustment scene loads until the saved string "Init Controls Scale" is
			// "True".
			if( PlayerPrefs.GetString ("Init Controls Scale") != "True" ){
				SceneManager.LoadScene("AdjustPlayerControls");
			}else{
				SceneManager.LoadScene("MainMenu");
			}
		}
	}

	void InitGame(){



		// Init Graphics
		ScreenResolutionController _resScreen = new ScreenResolutionController ();
		_resScreen.SetDeviceResolution (targetResolution);
		_resScreen.SetFramerateLimit (targetFPS);
		GameSettingsController.SetDefaultGraphicsQuality ();
		GameSettingsController.SetDefaultVolume ();
		GameSettingsController.SetGraphicsQuality ();



		// Delete Saved Data
		if (deleteSavedData) {
			CryptoPlayerPrefs.DeleteAll ();
		}



		// Init Player Data
		DataManager.InitPlayerCharacterStats ();



		// Unlock All
		if (unlockAll) {
			DataManager.UnlockAll ();
		}



		// Set Player Level
		if (setPlayerLevel) {
			DataManager.SetStat(DataManager.level, targetPlayerLevel);
		}



		// Set Player Exp
		int _playerLevel = (int) DataManager.GetStat (DataManager.level);

		float _expToLevelUp = DataManager.GetStat(DataManager.expToLevelUp);
		float _currentExp = DataManager.GetStat(DataManager.currentExp);

		// The level-up requirement is rebuilt from the default by applying the multiplier once per
		// level above 1, truncating each step. Progress keeps its saved fraction: with a default
		// of 100, multiplier 1.5 and level 3, the requirement is 225, and 50 of an old 200 (25%)
		// becomes 56.
		float _currentExpPercent = (_currentExp / _expToLevelUp);

		float _expToLevelUpReset = DataManager.defaultExpToLevelUp;

		for (int i = 1; i < _playerLevel; i++) {
			_expToLevelUpReset *= DataManager.expToLevelUpMultiplier;
			_expToLevelUpReset = (long)_expToLevelUpReset;
		}

		float _currentExpReset = (long) (_expToLevelUpReset * _currentExpPercent);

		// Clamps to the range 0 through one below the requirement, so the rescale never completes
		// a level by itself.
		if(_currentExpReset <= 0){
			_currentExpReset = 0;
		}
		if(_currentExpReset >= _expToLevelUpReset){
			_currentExpReset = _expToLevelUpReset -1;
		}

		DataManager.SetStat(DataManager.expToLevelUp, (long)_expToLevelUpReset);
		DataManager.SetStat(DataManager.currentExp, _currentExpReset);

		// Test Settings
		if( isTestMode ){
			DataManager.SetGameEnergy(DataManager.maxGameEnergy);
		}


		// Google Play Games
		GooglePlayServicesController.GPGActivate ();
		DataManager.rewardDeactivate = true;

	}

}
