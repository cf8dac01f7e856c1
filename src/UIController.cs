/*
 * Provides the handlers that UI buttons call across scenes: pausing and resuming, opening and
 * closing windows, loading and restarting challenges, music switching, share and store links,
 * reward deactivation and clearing saved data. Most methods are thin wrappers around DataManager,
 * SceneManager or Time.timeScale. Pausing sets the time scale to 0, and both resume methods set it
 * back to 1. Each method that starts a challenge spends game energy before it loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ZKWCryptoPlayerPrefs;

public class UIController : MonoBehaviour {

    /// <summary>
    /// GameObject.Find does not return inactive objects, so this static reference is how the hub
    /// can still be reached after PauseGame hides it.
    /// </summary>
    public static GameObject hub;

    public void PauseGame()
    {
        GameObject controls = GameObject.Find("UI_Player_Controls");
        Destroy(controls);
        hub = GameObject.Find("UI_PlayerHub");
        hub.SetActive(false);
        // A time scale of 0 freezes all time-scaled motion and timers until ContinueMatch or
        // Continue sets it back to 1.
        Time.timeScale = 0;
    }

    public static void GlobalPauseGame()
    {
    }

    public void OpenCanvas(GameObject windowOpen)
    {
        // we can add anything else we want before opening a window

        GameObject window = Instantiate(windowOpen);
        // Copying the prefab name removes the "(Clone)" suffix that Unity adds, so the window can
        // be found by its prefab name.
        window.name = windowOpen.name;
    }

    public void CloseCanvas(GameObject self)
    {
        Destroy(self);
    }

    public void TriggerDeactivateRewards()
    {
        DataManager.rewardDeactivate = true;
    }

    public void ContinueMatch()
    {
        GameObject gameController = GameObject.FindWithTag("GameController");
        // The stage controller resumes the match first; then the time scale goes back to 1.
        gameController.GetComponent<StageController>().ContinueGame();
        Time.timeScale = 1;
    }

    public void Continue()
    {
        Time.timeScale = 1;
    }

    public void Restart()
    {
        // A restart costs energy in the same way as starting the challenge does, and it reloads
        // the stored current challenge scene.
        DataManager.ConsumeGameEnergy();
        LoadLevel(DataManager.GetCurrentChallengeScene());
    }

    public void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Does nothing after the last challenge; otherwise spends energy and advances the index
    /// before loading.
    /// </summary>
    public void NextChallenge()
    {
        // Checks that the next prefab exists before spending anything: with index 4 it looks for
        // Challenge-5, and if that is missing nothing changes.
        if (Resources.Load("Challenges/Challenge-" + (DataManager.GetChallengeIndex() + 1)) == null)
        {
            return;
        }
        DataManager.ConsumeGameEnergy();
        // The index moves forward before loading, so the stored scene and the level name "Level-5"
        // both refer to the new challenge.
        DataManager.SetChallengeIndex(DataManager.GetChallengeIndex() + 1);
        GameObject go = Resources.Load("Challenges/Challenge-" + DataManager.GetChallengeIndex()) as GameObject;
        Challenge challenge = go.GetComponent<Challenge>();
        DataManager.SetCurrentChallengeScene(challenge.sceneName);
        DataManager.SetCurrentChallengeLevel("Level-" + DataManager.GetChallengeIndex());
        PlayBattleMusic();
        LoadLevel(challenge.sceneName);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ResetStats()
    {
        DataManager.DeleteSavedData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OpenURL(string url)
    {
        // Builds the store listing link from the app's bundle identifier.
        string appPackage = "market://details?id=" + Application.bundleIdentifier;
        Application.OpenURL(appPackage);
        Debug.Log(appPackage);
    }

    public void MenuFacebook()
    {
        // Each share method opens a sharing page with the app's store link built from the bundle
        // identifier.
        Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
    }

    public void MenuGoogle()
    {
        Application.OpenURL("https://plus.google.com/share?url=https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
    }

    public void MenuTwitter()
    {
        Application.OpenURL("http://twitter.com/home?status=Power+Level+Warrior+2+-+Free+on+Google+Play:+https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier + "+%23indiedev+%23game+%23dragonball+%23alldev+%23googleplay+%23dragonballz+%23rpg");
    }

    public void SetStageSet(string stagePrefabName)
    {
        // Stored through plain PlayerPrefs, not through the crypto prefs cleared in
        // DeletePlayerPrefs.
        PlayerPrefs.SetString("StageSet", stagePrefabName);
    }

    public void SelectCharacter(string characterName)
    {
        DataManager.SetCharacter(characterName);
    }

    public void PlayBattleMusic()
    {
        GameObject music = GameObject.FindWithTag("GameMusic");
        GameMusicController musicController = music.GetComponent<GameMusicController>();
        musicController.PlayBattleMusic();
    }

    public void PlayMenuMusic()
    {
        GameObject music = GameObject.FindWithTag("GameMusic");
        GameMusicController musicController = music.GetComponent<GameMusicController>();
        musicController.PlayMenuMusic();
    }

    public void DeactivateRewards()
    {
        // Does nothing unless at least one bonus is unlocked. The label names the bonus that was
        // active, or "All Bonuses " when both were, so only the exp bonus gives "Exp Bonus
        // Deactivated". Both bonuses are then locked.
        if (DataManager.IsItemUnlocked(DataManager.rewardExpBonus) || DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus))
        {
            string bonusesDeactivated = string.Empty;
            if (DataManager.IsItemUnlocked(DataManager.rewardExpBonus) == true && DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus) == false)
            {
                bonusesDeactivated = "Exp Bonus ";
            }
            else if (DataManager.IsItemUnlocked(DataManager.rewardExpBonus) == false && DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus) == true)
            {
                bonusesDeactivated = "Power Point Drop Bonus ";
            }
            else if (DataManager.IsItemUnlocked(DataManager.rewardExpBonus) == true && DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus) == true)
            {
                bonusesDeactivated = "All Bonuses ";
            }
            BattleText.TriggerBonusPopUp(bonusesDeactivated + "Deactivated");
            DataManager.LockItem(DataManager.rewardExpBonus);
            DataManager.LockItem(DataManager.rewardPowerPointDropBonus);
        }
    }

    public void GooglePlayServicesLogin()
    {
        GooglePlayServicesController.GlobalGPGLogin();
    }

    public void DeletePlayerPrefs()
    {
        // Clears all encrypted prefs and sets the running total game time counter to zero.
        CryptoPlayerPrefs.DeleteAll();

        TotalGameTime totalGameTime = GameObject.FindWithTag("TotalGameTime").GetComponent<TotalGameTime>();
        totalGameTime.totalGameTime = 0f;
    }
}
