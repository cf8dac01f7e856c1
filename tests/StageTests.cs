using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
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
        foreach (GameObject enemy in Enemies()) enemy.GetComponent<CharacterStats>().curHealth = 0;
    }

    [Fact]
    public void StagePlaysItsWavesAndCompletesTheChallenge()
    {
        var stage = MainChallenge(1, 2);
        Host.Run(1.2f);
        Assert.NotNull(Player());
        Assert.Single(Enemies());
        Assert.Equal(1, stage.enemyCount);
        Assert.Contains("WAVE\n1", Popups("UI-NextWavePopUp"));

        KillEnemies();
        Host.Run(3f);
        Assert.Equal(2, Enemies().Length);
        Assert.Equal(1, stage.enemiesDefeated);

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
        Assert.Empty(Host.Exceptions);
    }
}
