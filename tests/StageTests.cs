/*
 * Runs a stage's challenge flow from start to end. Each test builds a scene through the GameTest
 * helpers and sets the saved challenge state through DataManager. It then advances simulated time
 * with Host.Run or Host.Step and checks spawned enemies, StageController flags, save data and UI
 * objects. MainChallenge ties the stage to challenge 1 on "Stage-Forest", and KillEnemies sets
 * every enemy's health to zero. The GameTest constructor resets shared static state before each
 * test, and the tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Each int is the enemy count of one wave, so MainChallenge(1, 2) gives a one-enemy wave
    /// followed by a two-enemy wave. The DataManager calls mark a challenge run at index 1, with
    /// level and scene names that match the prefab built here. The unlockable is registered under
    /// "Unlockables/Big Bang" so that completing the challenge can be checked with
    /// IsItemUnlocked("Big Bang").
    /// </summary>
    StageController MainChallenge(params int[] waves)
    {
        var stage = Stage();
        var challenge = ChallengePrefab(1, "Stage-Forest", waves);
        challenge.unlockable = Prefab("Unlockables/Big Bang", Make("Big Bang"));
        DataManager.SetChallengeType(true);
        DataManager.SetChallengeIndex(1);
        DataManager.SetCurrentChallengeLevel("Challenge-1");
        DataManager.SetCurrentChallengeScene("Stage-Forest");
        return stage;
    }

    static void KillEnemies()
    {
        // Only the health value is changed. The deaths themselves show up on a later frame, so
        // every call here is followed by Host.Run.
        foreach (GameObject enemy in Enemies()) enemy.GetComponent<CharacterStats>().curHealth = 0;
    }

    [Fact]
    public void StagePlaysItsWavesAndCompletesTheChallenge()
    {
        var stage = MainChallenge(1, 2);
        // The achievement ID set here is checked at the end through IsItemUnlocked, so a completed
        // challenge is expected to record it.
        Make<AchievementController>("Achievement").achievementID = PowerLevelWarrior2.GPGSIds.achievement_first_encounter;
        // Within 1.2 simulated seconds the player, the first wave with its single enemy and the
        // "WAVE\n1" popup are expected to exist.
        Host.Run(1.2f);
        Assert.NotNull(Player());
        Assert.Single(Enemies());
        Assert.Equal(1, stage.enemyCount);
        Assert.Contains("WAVE\n1", Popups("UI-NextWavePopUp"));

        // Wave 1 is cleared, so the next 3 seconds should bring wave 2 with its 2 enemies and
        // count one defeat.
        KillEnemies();
        Host.Run(3f);
        Assert.Equal(2, Enemies().Length);
        Assert.Equal(1, stage.enemiesDefeated);

        // Clearing the last wave ends the game as a success. Progress then reads 2, the reward
        // item is unlocked and the retry panel stays hidden.
        KillEnemies();
        Host.Run(3f);
        Assert.True(StageController.gameOver);
        Assert.True(stage.success);
        Assert.True(DataManager.IsChallengeComplete("Challenge-1"));
        Assert.Equal(2, DataManager.GetChallengeProgress());
        Assert.True(DataManager.IsItemUnlocked("Big Bang"));
        var result = GameObject.FindWithTag("UI-GameOver").GetComponent<UIGameOver>();
        Assert.True(result.textSuccess.activeSelf);
        Assert.False(result.panelRetry.activeSelf);
        Assert.True(DataManager.IsItemUnlocked(PowerLevelWarrior2.GPGSIds.achievement_first_encounter));
        // Host must have recorded no exceptions over all three runs.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlayersDeathShowsTheRetryPanelAndRestartSpendsEnergy()
    {
        var stage = MainChallenge(1);
        // Starting with 2 energy makes the single spend from Restart visible as 1 at the end.
        DataManager.SetGameEnergy(2);
        Host.Run(1.2f);
        // The player falls together with the last enemy: still a loss.
        KillEnemies();
        Player().GetComponent<CharacterStats>().curHealth = 0;
        Host.Run(2f);
        Assert.True(StageController.gameOver);
        Assert.False(stage.success);
        Assert.True(Player().GetComponent<CharacterActions>().dead);
        var result = GameObject.FindWithTag("UI-GameOver").GetComponent<UIGameOver>();
        Assert.True(result.textFail.activeSelf);
        Assert.True(result.panelRetry.activeSelf);
        // On a loss the challenge progress stays at 1.
        Assert.Equal(1, DataManager.GetChallengeProgress());
        // UIController is created with new instead of as a component. Restart is expected to cost
        // one energy and reload "Stage-Forest".
        new UIController().Restart();
        Assert.Equal(1, DataManager.GetGameEnergy());
        Assert.Equal("Stage-Forest", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FirstStageShowsTheMovesListPausedUntilContinue()
    {
        var stage = MainChallenge(1);
        // Stage() unlocks "Init Moves List". Locking it again makes this stage behave as a first
        // play and show the moves list.
        DataManager.LockItem("Init Moves List");
        Host.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.FindWithTag("UI-MovesList"));
        Assert.False(stage.UI_stageController.activeSelf);
        // Two seconds pass while the list is open, and no enemy may appear, unlike the 1.2-second
        // runs in the other tests.
        Host.Run(2f);
        Assert.Empty(Enemies());
        // ContinueMatch is expected to restore time, show the stage hub again and create the
        // player input UI. After that, the first wave spawns normally.
        new UIController().ContinueMatch();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(stage.UI_stageController.activeSelf);
        Assert.NotNull(stage.UI_PlayerInputInstance);
        Host.Run(1.2f);
        Assert.Single(Enemies());

        // PauseGame stops time and hides the hub. Continue restores the time scale.
        new UIController().PauseGame();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(stage.UI_stageController.activeSelf);
        new UIController().Continue();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void NextChallengeSpendsEnergyAndLoadsTheFollowingChallenge()
    {
        // Only Common() is built, with no StageController, so NextChallenge runs without a stage
        // in the scene.
        Common();
        // Only challenge 2 is registered, so advancing from index 1 reaches it. No
        // "Challenges/Challenge-3" exists for the second call.
        ChallengePrefab(2, "Stage-Desert", 1);
        DataManager.SetChallengeIndex(1);
        DataManager.SetGameEnergy(3);
        Host.Step();
        // The expected results are: index 2, energy down from 3 to 2, level name "Level-2" and not
        // the prefab's "Challenge-2", the "Stage-Desert" scene, and the "battle" clip from
        // Common's music controller.
        new UIController().NextChallenge();
        Assert.Equal(2, DataManager.GetChallengeIndex());
        Assert.Equal(2, DataManager.GetGameEnergy());
        Assert.Equal("Level-2", DataManager.GetCurrentChallengeLevel());
        Assert.Equal("Stage-Desert", SceneManager.GetActiveScene().name);
        Assert.Equal("battle", GameObject.FindWithTag("GameMusic").GetComponent<AudioSource>().clip.name);
        // After the last challenge there is no next one: nothing is spent or advanced.
        new UIController().NextChallenge();
        Assert.Equal(2, DataManager.GetChallengeIndex());
        Assert.Equal(2, DataManager.GetGameEnergy());
    }
}
