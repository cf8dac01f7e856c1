/*
 * Tests of generated challenges: info windows that ask for keys, picking up and spending keys, the
 * energy gate, and a generated stage that strings waves from the challenges reached. Window builds
 * an info window tagged GeneratedInfo with its three buttons and key text for key Tier 1; its
 * parent is the selector whose keys it needs when requiresKey is set. The key test follows one
 * selection from the tier 1 selector, through a key pickup, to a started challenge.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GeneratedTests : GameTest
{
    UIGeneratedChallengeInfoWindow Window(string name, bool requiresKey, ChallengeGeneratorSelectChallange parent)
    {
        var window = Make<UIGeneratedChallengeInfoWindow>(name, null, "GeneratedInfo");
        window.requiresKey = requiresKey;
        window.keyID = "Tier 1";
        window.parent = parent;
        window.buttonStart = Make("Start", window.transform);
        window.buttonGetMoreEnergy = Make("GetMoreEnergy", window.transform);
        window.buttonNoKey = Make("NoKey", window.transform);
        window.statusCollectedKeys = Make<Text>("Keys", window.transform);
        return window;
    }

    [Fact]
    public void KeysCollectedInAGeneratedChallengeCountUnderItsKeyAndOpenTheNextWindow()
    {
        Common();
        ChallengePrefab(1, "Stage-Forest", 1);
        DataManager.SetGameEnergy(3);
        var player = Make("Player", null, "Player");
        var tier1 = Make<ChallengeGeneratorSelectChallange>("Endurance Tier 1");
        tier1.keyID = "Tier 1";
        tier1.infoWindow = Prefab("UI/Window-Tier1", Window("Window-Tier1", false, null).gameObject);
        var tier2 = Window("Window-Tier2", true, tier1);
        // With no Tier 1 key yet, the tier 2 window shows its no-key button and tells the player
        // where keys come from.
        Host.Step();
        Assert.True(tier2.buttonNoKey.activeSelf);
        Assert.Equal("Collect keys in Tier 1 challenge!", tier2.statusCollectedKeys.text);

        // Selecting records Tier 1 as the key to collect and, after a step, opens the registered
        // tier 1 window, which needs no key and offers Start.
        tier1.SelectChallenge();
        Assert.Equal("Tier 1", DataManager.GetPickupGeneratedChallengeKeyID());
        Host.Step();
        var opened = GameObject.Find("Window-Tier1(Clone)").GetComponent<UIGeneratedChallengeInfoWindow>();
        Assert.Equal("No key required!", opened.statusCollectedKeys.text);
        Assert.True(opened.buttonStart.activeSelf);

        // A key placed on the player is collected within two steps and removed.
        Object.Instantiate(Resources.Load("Items/TierKey") as GameObject).transform.position = player.transform.position;
        Host.Step();
        Host.Step();
        Assert.Equal(1, DataManager.GetGeneratedChallengeKeys("Tier 1"));
        Assert.Null(GameObject.Find("TierKey(Clone)"));

        // A new tier 2 window now counts 1 of 10 keys and offers Start; starting spends the key
        // and one of 3 energy and loads Stage-Forest.
        var again = Window("Window-Tier2", true, tier1);
        Host.Step();
        Assert.True(again.buttonStart.activeSelf);
        Assert.Equal("1/10", again.statusCollectedKeys.text);
        again.TriggerGeneratedChallenge();
        Assert.Equal(0, DataManager.GetGeneratedChallengeKeys("Tier 1"));
        Assert.Equal(2, DataManager.GetGameEnergy());
        Assert.Equal("Stage-Forest", SceneManager.GetActiveScene().name);
        Assert.Equal("Stage-Forest", DataManager.GetCurrentChallengeScene());
    }

    [Fact]
    public void WithoutEnergyTheGeneratedWindowOffersMoreEnergy()
    {
        // With no energy the window offers more energy instead of Start.
        DataManager.SetGameEnergy(0);
        var window = Window("Window", false, null);
        Host.Step();
        Assert.True(window.buttonGetMoreEnergy.activeSelf);
        Assert.False(window.buttonStart.activeSelf);
    }

    [Fact]
    public void GeneratedStagePlaysWavesOfTheReachedChallengesToSuccess()
    {
        var stage = Stage(generated: true);
        ChallengePrefab(1, "Stage-Forest", 1);
        ChallengePrefab(2, "Stage-Desert", 1);
        ChallengePrefab(3, "Stage-Space", 1);
        // Progress 2 means only challenges 1 and 2 are reached, so the generated challenge has its
        // set number of waves, all inactive, and none named for the third.
        DataManager.SetChallengeProgress(2);
        Host.Step();
        Assert.Equal(ChallengeGenerator.numberOfWaves, stage.challenge.waves.Length);
        foreach (GameObject wave in stage.challenge.waves)
        {
            Assert.False(wave.activeSelf);
            Assert.DoesNotContain("Wave-3", wave.name);
        }
        for (int i = 0; i < ChallengeGenerator.numberOfWaves; i++)
        {
            // Each wave gets 2.6 seconds to bring out its single enemy, which is then killed; 3
            // seconds after the last kill the stage counts a success with one defeat per wave.
            Host.Run(2.6f);
            Assert.Single(Enemies());
            Enemies()[0].GetComponent<CharacterStats>().curHealth = 0;
            Host.Step();
        }
        Host.Run(3f);
        Assert.True(stage.success);
        Assert.Equal(ChallengeGenerator.numberOfWaves, stage.enemiesDefeated);
        Assert.Empty(Host.Exceptions);
    }
}
