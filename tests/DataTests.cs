/*
 * Tests of the saved player data that DataManager keeps: stats, equips, unlocked items, game
 * energy, highscore and challenge progress, with the reset and delete commands of DataManager and
 * of UIController. Most tests call DataManager with no scene at all. The power point test and the
 * blast damage test build the common objects and a player first, since their results show on
 * components and floating text. BlastHit fires one prepared ki blast at a fresh fighter whose
 * state the caller sets, and gives back the health it lost.
 */
using System;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void DeleteSavedDataHandsBackEarnedPointsAndResetsProgress()
    {
        // Deleting saved data puts the character back to Rice, level 1 with 0 exp and 25 to level
        // up, and turns the whole pool of 12 earned points into spendable points, replacing the 3
        // unspent ones. Upgrades and equips are cleared except the combo, which returns to Double
        // Strike, while the highscore of 500 is kept.
        DataManager.SetCharacter("Bean");
        DataManager.SetStat(DataManager.level, 5);
        DataManager.SetStat(DataManager.currentExp, 9);
        DataManager.SetStat(DataManager.powerPoints, 3);
        DataManager.SetStat(DataManager.powerPointsPool, 12);
        DataManager.SetStat(DataManager.luckUpgrade, 4);
        DataManager.Equip(DataManager.rushAttack, "Rush - Dash Strike");
        DataManager.Equip(DataManager.transformationLevel1, "Rice - Super");
        DataManager.SetHighscore(500);
        DataManager.DeleteSavedData();
        Assert.Equal("Rice", DataManager.GetCharacter());
        Assert.Equal(1, DataManager.GetStat(DataManager.level));
        Assert.Equal(0, DataManager.GetStat(DataManager.currentExp));
        Assert.Equal(25, DataManager.GetStat(DataManager.expToLevelUp));
        Assert.Equal(12, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal(0, DataManager.GetStat(DataManager.luckUpgrade));
        Assert.Equal("", DataManager.GetEquip(DataManager.rushAttack));
        Assert.Equal("", DataManager.GetEquip(DataManager.transformationLevel1));
        Assert.Equal("Combo - Double Strike", DataManager.GetEquip(DataManager.comboAttack));
        Assert.Equal(500, DataManager.GetHighscore());
    }

    [Fact]
    public void ResetStatsRefundsUpgradesButKeepsTheLevel()
    {
        DataManager.SetStat(DataManager.level, 5);
        DataManager.SetStat(DataManager.powerPoints, 1);
        DataManager.SetStat(DataManager.powerPointsPool, 9);
        DataManager.SetStat(DataManager.speedUpgrade, 3);
        DataManager.Equip(DataManager.bigBlast, "Big Bang");
        DataManager.Equip(DataManager.transformationLevel4, "Rice - Super 4");
        // UIController's reset brings the level back to 1, while DataManager.ResetStats below
        // keeps level 5, refunds the pool of 9 as spendable points, zeroes the upgrade and clears
        // the big blast and the transformation.
        new UIController().ResetStats();
        Assert.Equal(1, DataManager.GetStat(DataManager.level));
        Assert.Equal("", DataManager.GetEquip(DataManager.transformationLevel4));
        DataManager.SetStat(DataManager.level, 5);
        DataManager.SetStat(DataManager.speedUpgrade, 3);
        DataManager.Equip(DataManager.transformationLevel4, "Rice - Super 4");
        DataManager.ResetStats();
        Assert.Equal(5, DataManager.GetStat(DataManager.level));
        Assert.Equal(9, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal(0, DataManager.GetStat(DataManager.speedUpgrade));
        Assert.Equal("", DataManager.GetEquip(DataManager.bigBlast));
        Assert.Equal("", DataManager.GetEquip(DataManager.transformationLevel4));
    }

    [Fact]
    public void UnlockAllOpensEveryChallengeAtTheCaps()
    {
        // Unlocking everything sets progress to 100 and energy, level and point pool to their
        // caps.
        DataManager.UnlockAll();
        Assert.Equal(100, DataManager.GetChallengeProgress());
        Assert.Equal(DataManager.maxGameEnergy, DataManager.GetGameEnergy());
        Assert.Equal(DataManager.levelCap, DataManager.GetStat(DataManager.level));
        Assert.Equal(DataManager.powerPointsCap, DataManager.GetStat(DataManager.powerPointsPool));
    }

    [Fact]
    public void DeletePlayerPrefsClearsEverythingAndThePlayTime()
    {
        // The play time object is tagged TotalGameTime and runs one second, so it has some time to
        // lose. Deleting all prefs must zero it, empty the character and any other key such as the
        // controls flag, and lock the Player Init item again.
        var time = Make<TotalGameTime>("TotalGameTime", null, "TotalGameTime");
        Host.Run(1f);
        PlayerPrefs.SetString("Init Controls Scale", "True");
        new UIController().DeletePlayerPrefs();
        Assert.Equal(0f, time.totalGameTime);
        Assert.Equal("", DataManager.GetCharacter());
        Assert.Equal("", PlayerPrefs.GetString("Init Controls Scale"));
        Assert.False(DataManager.IsItemUnlocked("Player Init"));
    }

    [Fact]
    public void ItemsEquipsAndEnergyAreKept()
    {
        DataManager.UnlockItem("Big Bang");
        Assert.True(DataManager.IsItemUnlocked("Big Bang"));
        // LockItem undoes UnlockItem.
        DataManager.LockItem("Big Bang");
        Assert.False(DataManager.IsItemUnlocked("Big Bang"));
        DataManager.Equip(DataManager.smallBlast, "Ki Blast");
        Assert.Equal("Ki Blast", DataManager.GetEquip(DataManager.smallBlast));
        // Consuming twice from 1 stops at 0 rather than going below, and AddEnergy then adds 9 to
        // that 0.
        DataManager.SetGameEnergy(1);
        DataManager.ConsumeGameEnergy();
        DataManager.ConsumeGameEnergy();
        Assert.Equal(0, DataManager.GetGameEnergy());
        DataManager.AddEnergy(9);
        Assert.Equal(9, DataManager.GetGameEnergy());
    }

    [Fact]
    public void HighscoreRoundTripsThroughItsDottedFormat()
    {
        Assert.Equal(0, DataManager.GetHighscore());
        // Thousands are split by dots: 1234567 reads 1.234.567, and the highscore stored from that
        // number reads back as the same number.
        Assert.Equal("1.234.567", DataManager.ParseLongInteger(1234567));
        DataManager.SetHighscore(1234567);
        Assert.Equal(1234567, DataManager.GetHighscore());
    }

    [Fact]
    public void StatsScaleWithLevelThenUpgrade()
    {
        DataManager.SetStat(DataManager.level, 10);
        DataManager.SetStat(DataManager.basePowerLevelUpgrade, 2);
        // Level 10 with two upgrades of the stat, a base of 10 and a step of 0.3 give 160.
        Assert.Equal(160f, DataManager.StatCalculate(10, DataManager.basePowerLevelUpgrade, 0.3f), 3);
        // With divisor 10, 3.47 becomes 3.4, not 3.5: the value is cut to one decimal, not rounded
        // to the nearest.
        Assert.Equal(3.4f, DataManager.RoundToDecimal(3.47f, 10), 3);
    }

    [Fact]
    public void PowerPointsStopAtTheCap()
    {
        Common();
        Make("Player", null, "Player");
        // With the pool 7 under the cap, adding 10 only counts 7: the pool reaches the cap,
        // spendable points grow by 7 and the floating text says +7.
        DataManager.SetStat(DataManager.powerPointsPool, DataManager.powerPointsCap - 7);
        DataManager.AddPowerPoints(10);
        Assert.Equal(DataManager.powerPointsCap, DataManager.GetStat(DataManager.powerPointsPool));
        Assert.Equal(7, DataManager.GetStat(DataManager.powerPoints));
        Assert.Contains("+7\nPower Point", Popups("UI-FloatText"));
    }

    /// <summary>A blast thrown at a standing fighter; returns the health it took.</summary>
    long BlastHit(Action<CharacterActions> target, bool crit)
    {
        // One test calls this five times, so each call starts from Fresh and builds its own
        // fighter tagged Player.
        Fresh();
        Common();
        var fighter = Fighter("Target", "Player");
        Skin(fighter.transform, "Target", 1);
        var actions = fighter.GetComponent<CharacterActions>();
        Host.Step();
        var stats = fighter.GetComponent<CharacterStats>();
        // 100000 health keeps any hit from killing the fighter, so the loss can be read off
        // directly.
        stats.health = stats.curHealth = 100000;
        stats.curEnergy = 50;
        // The caller's state is set after the first step, so the fighter's own start-up does not
        // undo it.
        target(actions);
        var blast = UnityEngine.Object.Instantiate(Blast("EnergyAttacks/Player/Ki Blast").gameObject);
        var attack = blast.GetComponent<EnergyAttack>();
        // The blast starts 2 units left of the fighter, moves right and is detached, so it flies
        // at its target on its own and must be gone within 0.5 seconds.
        blast.transform.position = new Vector3(-2, 0, 0);
        attack.targetTag = "Player";
        attack.target = fighter.transform;
        attack.power = 10;
        attack.critChance = crit;
        attack.targetEnergyReturn = 10;
        attack.playerDirection = Vector3.right;
        attack.blastPivot = blast.transform;
        attack.detached = true;
        Host.Run(0.5f);
        Assert.True(blast == null);
        return 100000 - stats.curHealth;
    }

    [Fact]
    public void BlastDamageFollowsCritsAndSparesBlockingShieldedAndTeleportingTargets()
    {
        long hit = BlastHit(a => { }, false);
        // Power 10 takes 700 to 1000 health, a critical hit 1000 to 1250.
        Assert.InRange(hit, 700, 1000);
        Assert.InRange(BlastHit(a => { }, true), 1000, 1250);

        // A block takes nothing and, with an energy return of 10, brings the fighter from 50 to 55
        // energy.
        Assert.Equal(0, BlastHit(a => a.blocking = true, false));
        Assert.Equal(55, Player().GetComponent<CharacterStats>().curEnergy);

        // An immortal fighter takes nothing and shows Immortality Shield; a fighter that has just
        // teleported takes nothing either.
        Assert.Equal(0, BlastHit(a => a.isImmortal = true, false));
        Assert.Contains("Immortality Shield", Popups("UI-FloatText"));

        Assert.Equal(0, BlastHit(a => a.Teleport(0, 0), false));
    }
}
