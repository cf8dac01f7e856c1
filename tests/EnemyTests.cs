/*
 * Tests of enemy behaviour in a one-wave forest challenge: awareness and attacks, targeting,
 * retreat, the rewards of a kill, experience by level gap, transformation, and groups that share a
 * fallen member's power, send it to a leader or shield the leader. WavePrefab builds the stage
 * with a challenge of the given number of enemies, selects it as challenge 1 and returns its first
 * wave, so a test can change the enemy prefabs before Host.Run(1.2f) brings them into play. Group
 * ties prefab members into a group, and Members later finds the spawned ones in that x order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    Challenge challenge;

    Transform WavePrefab(int enemies = 1)
    {
        Stage();
        challenge = ChallengePrefab(1, "Stage-Forest", enemies);
        DataManager.SetChallengeType(true);
        DataManager.SetChallengeIndex(1);
        return challenge.waves[0].transform;
    }

    /// <summary>
    /// The component on the wave child at index, the enemy prefab before it spawns.
    /// </summary>
    static T Of<T>(Transform wave, int index) => wave.GetChild(index).GetComponent<T>();

    [Fact]
    public void EnemyFacesThePlayerWhenAwareAndAttacksInBattle()
    {
        WavePrefab();
        Host.Run(1.2f);
        var enemy = Enemies()[0].GetComponent<EnemyAI>();
        var actions = enemy.GetComponent<CharacterActions>();
        // At x 4 the enemy becomes aware and turns left to face the player; at 2.5 it enters
        // battle, attacks with its combo and closes to 1.05 units or less.
        enemy.transform.position = new Vector3(4, 0, 0);
        Host.Step();
        Assert.True(enemy.awareState);
        Assert.True(actions.lastInputX < 0);
        enemy.transform.position = new Vector3(2.5f, 0, 0);
        Host.Run(0.5f);
        Assert.True(enemy.battleState);
        Assert.True(actions.attacking);
        Assert.Same(actions.attacks.combo, actions.currentAttack);
        Assert.True(actions.TargetDistance() <= 1.05f);
    }

    [Fact]
    public void EnemyStartedBeforeThePlayerIsStillItsTarget()
    {
        Common();
        // The enemy exists before the player is instantiated, yet after one step the player's
        // targeting still lists it.
        var enemy = Enemy(Make("Wave").transform);
        Object.Instantiate(PlayerPrefab());
        Host.Step();
        Assert.Contains(enemy.transform, Player().GetComponent<CharacterTargeting>().targets);
    }

    [Fact]
    public void RetreatDecidesOnceAndRunsUntilItsNextDecision()
    {
        WavePrefab();
        Host.Run(1.2f);
        var enemy = Enemies()[0].GetComponent<EnemyAI>();
        enemy.transform.position = new Vector3(4, 0, 0);
        // Forcing retreat is kept through the next step and sets a positive action time until the
        // enemy decides again.
        enemy.retreatState = true;
        Host.Step();
        Assert.True(enemy.retreatState);
        Assert.True(enemy.actionTime > 0);
    }

    [Fact]
    public void EnemyDeathGivesExpDropsItsRewardsAndUpdatesTheStage()
    {
        var wave = WavePrefab();
        // A drop chance of 100 and luck of 600 make the enemy drop its rewards, and the key to
        // collect is Tier 1.
        wave.GetChild(0).gameObject.AddComponent<DropTierKey>().dropChance = 100;
        DataManager.SetStat(DataManager.luckUpgrade, 600);
        DataManager.SetPickupGeneratedChallengeKeyID("Tier 1");
        var stage = GameObject.FindWithTag("GameController").GetComponent<StageController>();
        Host.Run(1.2f);
        var enemy = Enemies()[0];
        // Two steps after its health hits 0 the enemy is dead, the player has 10 exp, the stage
        // counts no enemies left and one defeated, and targeting has dropped it.
        enemy.GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Host.Step();
        var player = Player().GetComponent<CharacterStats>();
        Assert.True(enemy.GetComponent<CharacterActions>().dead);
        Assert.Equal(10, player.currentExp);
        // The stage's exp bonus starts at 5% of the exp to level up (1) and adds each kill's exp.
        Assert.Equal(11, stage.expBonusValue);
        Assert.Equal(0, stage.enemyCount);
        Assert.Equal(1, stage.enemiesDefeated);
        Assert.DoesNotContain(enemy.transform, Player().GetComponent<CharacterTargeting>().targets);

        // Moving the player to x 5 picks up the drops: one power point, both spendable and in the
        // pool, counted by the stage, and one Tier 1 key out of 10 shown in a popup.
        Player().transform.position = new Vector3(5, 0, 0);
        Host.Step();
        Host.Step();
        Assert.Equal(1, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal(1, DataManager.GetStat(DataManager.powerPointsPool));
        Assert.Equal(1, stage.ppCollected);
        Assert.Equal(1, DataManager.GetGeneratedChallengeKeys("Tier 1"));
        Assert.Contains("Tier 1 key collected 1/10", Popups("UI-NextWavePopUp"));
        // Two seconds later the dead enemy is destroyed.
        Host.Run(2f);
        Assert.True(enemy == null);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData(3, 1, 13)]
    [InlineData(1, 3, 7)]
    public void ExpGainGrowsWithTheEnemysLevelAboveThePlayerAndShrinksBelow(int enemyLevel, int playerLevel, int exp)
    {
        var wave = WavePrefab();
        Of<CharacterStats>(wave, 0).level = enemyLevel;
        DataManager.SetStat(DataManager.level, playerLevel);
        // 100 exp to level up keeps the gain from causing a level-up that would change currentExp.
        // Against the 10 exp of a kill at equal levels, two levels above the player give 13 and
        // two below give 7.
        DataManager.SetStat(DataManager.expToLevelUp, 100);
        Host.Run(1.2f);
        Enemies()[0].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Assert.Equal(exp, Player().GetComponent<CharacterStats>().currentExp);
    }

    [Fact]
    public void WoundedEnemyTransformsOnceThroughItsNextForm()
    {
        var wave = WavePrefab();
        // The enemy gets the Giant skin for a second form, and one transformation stage.
        Skin(wave.GetChild(0), "Clay Clone - Giant", 2);
        var ai = Of<EnemyAI>(wave, 0);
        ai.transformationEvent = true;
        ai.numberOfTransformationStages = 1;
        Host.Run(1.2f);
        var enemy = Enemies()[0];
        var stats = enemy.GetComponent<CharacterStats>();
        var actions = enemy.GetComponent<CharacterActions>();
        // With the enemy unable to attack, 1 health and 90 energy, within 1.5 seconds it moves to
        // form 1 once, doubling its full power level, using up its only stage, leaving the
        // transformation state and raising the stage's trigger event, which the new form's
        // ResetTransformationEvent clears.
        enemy.GetComponent<EnemyAI>().canAttack = false;
        long full = stats.fullPowerLevel;
        stats.curHealth = 1;
        stats.curEnergy = 90;
        Host.Run(1.5f);
        Assert.Equal(1, actions.transformationLevel);
        Assert.Equal("Clay Clone - Giant", actions.transformationName);
        Assert.Equal(full * 2, stats.fullPowerLevel);
        Assert.Equal(0, enemy.GetComponent<EnemyAI>().numberOfTransformationStages);
        Assert.False(enemy.GetComponent<EnemyAI>().transformationState);
        Assert.True(StageController.triggerEvent);
        actions.forms[1].gameObject.SendMessage("ResetTransformationEvent");
        Assert.False(StageController.triggerEvent);
    }

    /// <summary>
    /// Each of the first members joins the group on both sides, gets canAttack off so it stays put,
    /// and is placed 3 units apart from x 5 (5, 8, 11).
    /// </summary>
    EnemyGroupPowerLevelDevide Group(Transform wave, int members)
    {
        var group = wave.gameObject.AddComponent<EnemyGroupPowerLevelDevide>();
        for (int i = 0; i < members; i++)
        {
            group.enemyGroup.Add(wave.GetChild(i));
            Of<EnemyAI>(wave, i).enemyGroup = group;
            Of<EnemyAI>(wave, i).canAttack = false;
            wave.GetChild(i).localPosition = new Vector3(5 + 3 * i, 0, 0);
        }
        return group;
    }

    GameObject[] Members() => Enemies().OrderBy(e => e.transform.position.x).ToArray();

    [Fact]
    public void DefeatedMembersPowerIsSharedAmongTheRest()
    {
        var wave = WavePrefab(3);
        // When the member at x 5 falls, each of the other two gains 30 power, shown in a popup,
        // and ends at 90.
        Group(wave, 3).groupDevide = true;
        Host.Run(1.2f);
        var members = Members();
        members[0].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Assert.Equal(90, members[1].GetComponent<CharacterStats>().enemyFullPowerLevel);
        Assert.Equal(90, members[2].GetComponent<CharacterStats>().fullPowerLevel);
        Assert.Contains("Enemies Power Level Increased by: 30", Popups("UI-NextWavePopUp"));
    }

    [Fact]
    public void OrbCarriesADefeatedMembersPowerToTheLeader()
    {
        var wave = WavePrefab(2);
        // With a leader, the fallen member at x 8 sends its power as an orb to the member at x 5.
        // The trigger event is raised while the orb flies; two seconds later the leader is at 120
        // and the orb is gone, and two more seconds end the event.
        Group(wave, 2).hasMasterEnemy = true;
        Host.Run(1.2f);
        var members = Members();
        members[1].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Host.Step();
        Assert.True(StageController.triggerEvent);
        Host.Run(2f);
        var leader = members[0].GetComponent<CharacterStats>();
        Assert.Equal(120, leader.enemyFullPowerLevel);
        Assert.Equal(120, leader.fullPowerLevel);
        Assert.Null(GameObject.Find("EnemyPowerDrop(Clone)"));
        Host.Run(2f);
        Assert.False(StageController.triggerEvent);
    }

    [Fact]
    public void ShieldKeepsTheLeaderImmortalAndFadesUntilTheOthersFall()
    {
        var wave = WavePrefab(3);
        var group = Group(wave, 3);
        group.immortality = true;
        // The shield particle is made inside the wave; the leader at x 5 holds it and starts
        // immortal.
        group.powerUpParticle = Make<ParticleSystem>("Shield", wave).gameObject;
        Host.Run(1.2f);
        var members = Members();
        var shield = members[0].GetComponentsInChildren<ParticleSystem>()[0];
        Assert.True(members[0].GetComponent<CharacterActions>().isImmortal);
        // One of the two others falling dims the shield to alpha 0.1 while the leader stays
        // immortal; the second falling ends immortality and emission, with a popup, after which
        // the leader can die.
        members[1].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Assert.Equal(0.1f, shield.startColor.a, 3);
        Assert.True(members[0].GetComponent<CharacterActions>().isImmortal);
        members[2].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Assert.False(members[0].GetComponent<CharacterActions>().isImmortal);
        Assert.False(shield.emission.enabled);
        Assert.Contains("Enemy Immortality Disabled", Popups("UI-NextWavePopUp"));
        members[0].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        Assert.True(members[0].GetComponent<CharacterActions>().dead);
        Assert.Empty(Host.Exceptions);
    }
}
