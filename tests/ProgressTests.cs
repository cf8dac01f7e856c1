/*
 * Tests how power level, experience and power points move between CharacterStats, DataManager and
 * the customisation components. Stage tests go through StagePlayer, which prepares challenge 1 as
 * a main challenge and runs briefly until a player exists. The upgrade tests build components by
 * hand and step the host before asserting. Power points are kept twice, as the spendable amount
 * and as the pool, and the tests check that spending and refunds change only the first.
 * Leaderboard and achievement results are read from the maps on PlayGamesPlatform.Instance.
 */
using System.Linq;
using GooglePlayGames;
using PowerLevelWarrior2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Challenge 1 is set as the current main challenge before the 0.1-second run, so the stage
    /// loads it and spawns the player whose stats are returned.
    /// </summary>
    CharacterStats StagePlayer()
    {
        Stage();
        ChallengePrefab(1, "Stage-Forest", 1);
        DataManager.SetChallengeType(true);
        DataManager.SetChallengeIndex(1);
        Host.Run(0.1f);
        return Player().GetComponent<CharacterStats>();
    }

    [Fact]
    public void PowerLevelFollowsEnergyAndLevelUpGivesPowerPointsAndStrength()
    {
        // Activating Play Games and signing in first lets the new highscore reach the leaderboard
        // map.
        GooglePlayServicesController.GPGActivate();
        GooglePlayServicesController.GlobalGPGLogin();
        var stats = StagePlayer();
        // At level 1 with no energy, the power level is 15. Energy of 100 doubles it to 30, which
        // also becomes the highscore and the posted leaderboard score.
        Assert.Equal(15, stats.currentPowerLevel);
        var hub = GameObject.Find("UI-Hub(Clone)").GetComponent<UICharacterHub>();
        Assert.Equal("15 PL", hub.PLV_Text.text);
        Assert.Equal("Rice", hub.NAME_Text.text);
        stats.curEnergy = 100;
        Host.Step();
        Assert.Equal(30, stats.currentPowerLevel);
        Assert.Equal(30, DataManager.GetHighscore());
        Assert.Equal(30, PlayGamesPlatform.Instance.scores[GPGSIds.leaderboard_highest_power_level]);
        Assert.True(hub.HIGHSCORE_Text.gameObject.activeSelf);

        // 30 exp at level 1 passes the threshold of 25, leaving 5. The threshold rises to 27, 2
        // power points are granted, and the base power level becomes 20 for level 2.
        stats.AddExp(30);
        Assert.Equal(2, stats.level);
        Assert.Equal(5, stats.currentExp);
        Assert.Equal(27, DataManager.GetStat(DataManager.expToLevelUp));
        Assert.Equal(2, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal(20, stats.basePowerLevel);
        // The hub's level text changes only after the next step.
        Assert.Contains("LEVEL 2", Popups("UI-LevelUpPopUp"));
        Host.Step();
        Assert.Equal("2", hub.LEVEL_Text.text);

        // Exp for several levels one level below the cap stops at the cap.
        DataManager.SetStat(DataManager.level, DataManager.levelCap - 1);
        stats.level = DataManager.levelCap - 1;
        stats.AddExp(1000);
        Assert.Equal(DataManager.levelCap, stats.level);
    }

    [Fact]
    public void PowerLevelOver9000UnlocksTheAchievement()
    {
        GooglePlayServicesController.GPGActivate();
        GooglePlayServicesController.GlobalGPGLogin();
        // At level 301 the achievement is not reached by the stage start alone. Filling the energy
        // on the next step is what unlocks it.
        DataManager.SetStat(DataManager.level, 301);
        var stats = StagePlayer();
        Assert.False(PlayGamesPlatform.Instance.achievements.ContainsKey(GPGSIds.achievement_its_over_9000));
        stats.curEnergy = 100;
        Host.Step();
        // A reported achievement shows progress 100, and DataManager also records it as unlocked.
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements[GPGSIds.achievement_its_over_9000]);
        Assert.True(DataManager.IsItemUnlocked(GPGSIds.achievement_its_over_9000));
    }

    /// <summary>
    /// Fills every public Text field of the controller by reflection, so each status text exists
    /// without being named, and adds one stats panel with its button.
    /// </summary>
    UICharacterCustomization Customization()
    {
        var custom = Make<UICharacterCustomization>("CustomizationController");
        foreach (var field in typeof(UICharacterCustomization).GetFields().Where(f => f.FieldType == typeof(Text)))
            field.SetValue(custom, Make<Text>(field.Name, custom.transform));
        custom.panels = new[] { Make("Panel-Stats", custom.transform) };
        custom.panelButtons = new[] { Make<Button>("Button-Stats", custom.transform) };
        return custom;
    }

    /// <summary>
    /// Builds a stat upgrade tagged StatUpgrade with five star icons. The object name is the stat
    /// name followed by its rank, which is the key that reset clears later.
    /// </summary>
    StatUpgrade Stat(string name, int rank, int value, int cost)
    {
        var stat = Make<StatUpgrade>(name + rank, null, "StatUpgrade");
        stat.gameObject.AddComponent<Image>();
        stat.statName = name; stat.statRank = rank; stat.statValue = value; stat.statCost = cost;
        stat.locked = Make("Locked", stat.transform);
        stat.unlocked = Make("Unlocked", stat.transform);
        stat.textStatCost = Make<Text>("Cost", stat.transform);
        stat.textRank = Make<Text>("Rank", stat.transform);
        stat.textRequiredToUnlock = Make<Text>("Required", stat.transform);
        stat.levelIcons = Enumerable.Range(0, 5).Select(i => Make<Image>("Star" + i, stat.transform)).ToArray();
        stat.ButtonAdd = Make<Button>("Add", stat.transform);
        stat.ButtonRemove = Make<Button>("Remove", stat.transform);
        stat.notEnoughPP = Make("NotEnoughPP", stat.transform);
        return stat;
    }

    /// <summary>
    /// Sets the spendable points and the pool to the same value, as if none had been spent.
    /// </summary>
    static void Points(int points)
    {
        DataManager.SetStat(DataManager.powerPoints, points);
        DataManager.SetStat(DataManager.powerPointsPool, points);
    }

    [Fact]
    public void StatUpgradeSpendsAndRefundsPointsAndTheTotalsFollow()
    {
        Points(10);
        // At level 5 the rank-1 stat shows as unlocked. Each level costs 3 points, taking 10 to 7
        // here.
        DataManager.SetStat(DataManager.level, 5);
        var custom = Customization();
        var stat = Stat("Base Power Level", 1, 2, 3);
        Host.Step();
        Assert.True(stat.unlocked.activeSelf);
        stat.AddLevel();
        Assert.Equal(7, DataManager.GetStat(DataManager.powerPoints));
        Host.Step();
        // A second AddLevel on the very next step is ignored and leaves level 1. After 0.3 seconds
        // the same call goes through.
        stat.AddLevel();
        Assert.Equal(1, stat.statLevel);
        Host.Run(0.3f);
        stat.AddLevel();
        Assert.Equal(2, stat.statLevel);
        Assert.Equal(4, DataManager.GetStat(DataManager.powerPoints));
        // Stars up to the current level take activeStar, so index 1, the second star, is lit at
        // level 2, and index 2 is not.
        Assert.Equal(stat.activeStar, stat.levelIcons[1].color);
        Assert.Equal(stat.unactiveStar, stat.levelIcons[2].color);
        // Each level adds the stat value of 2 to the upgrade total, so two levels give 4.
        Assert.Equal(4, DataManager.GetStat(DataManager.basePowerLevelUpgrade));
        Host.Step();
        Assert.Equal("110", custom.textBasePowerLevelStatus.text);
        // The power points status shows spendable points over the pool, 4 of 10.
        Assert.Equal("4/10", custom.textPowerPointsStatus.text);
        Host.Run(0.3f);
        // RemoveLevel also needs the 0.3-second gap. It refunds 3 points and takes 2 off the
        // upgrade total.
        stat.RemoveLevel();
        Assert.Equal(1, stat.statLevel);
        Assert.Equal(7, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal(2, DataManager.GetStat(DataManager.basePowerLevelUpgrade));
        // Level 5 times 10, raised by 0.3 per upgrade point.
        Assert.Equal(80, StagePlayer().basePowerLevel);

        // ResetStats returns all points to the pool value of 10 and clears both the per-rank key
        // and the upgrade total.
        custom.ResetStats();
        Assert.Equal(10, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal(0, DataManager.GetStat("Base Power Level1"));
        Assert.Equal(0, DataManager.GetStat(DataManager.basePowerLevelUpgrade));
    }

    /// <summary>
    /// Builds an ability upgrade with locked and unlocked panels and four buttons. The test reads
    /// buttons[0] before equipping and buttons[1] after.
    /// </summary>
    AbilityUpgrade Ability(string type, GameObject ability, int cost)
    {
        var upgrade = Make<AbilityUpgrade>("Ability " + ability.name);
        upgrade.abilityType = type;
        upgrade.ability = ability;
        upgrade.abilityCost = cost;
        upgrade.textAbilityName = Make<Text>("Name", upgrade.transform);
        upgrade.textAbilityCost = Make<Text>("Cost", upgrade.transform);
        upgrade.panels = new[] { Make<Image>("Locked", upgrade.transform).gameObject, Make("Unlocked", upgrade.transform) };
        upgrade.buttons = Enumerable.Range(0, 4).Select(i => Make("Button" + i, upgrade.transform)).ToArray();
        return upgrade;
    }

    [Fact]
    public void AbilityEquipSwapsPointsAndThePlayerLoadsTheEquippedAttacks()
    {
        Points(10);
        Customization();
        var rush = Attack("PhysicalAttacks/Player/Rush - Dash Strike");
        var upgrade = Ability(DataManager.rushAttack, rush.gameObject, 3);
        Host.Step();
        Assert.Equal("Rush - Dash Strike", upgrade.textAbilityName.text);
        Assert.True(upgrade.buttons[0].activeSelf);
        // Equipping costs 3 points and stores the attack name under the rush slot key.
        upgrade.Equip();
        Assert.Equal(7, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal("Rush - Dash Strike", DataManager.GetEquip(DataManager.rushAttack));
        Host.Step();
        Assert.True(upgrade.equiped);
        Assert.True(upgrade.buttons[1].activeSelf);

        // With the combo prefab also present, a new player CharacterAttacks holds the equipped
        // rush object itself and the combo named Double Strike, and nothing for the small blast.
        Attack("PhysicalAttacks/Player/Combo - Double Strike");
        var attacks = Make<CharacterAttacks>("Player", null, "Player");
        Host.Step();
        Assert.Same(rush, attacks.rushAttack);
        Assert.Equal("Combo - Double Strike", attacks.combo.attackName);
        Assert.Null(attacks.smallBlast);

        // After 0.3 seconds, Unequip refunds the 3 points and leaves the slot as an empty name.
        Host.Run(0.3f);
        upgrade.Unequip();
        Assert.Equal(10, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal("", DataManager.GetEquip(DataManager.rushAttack));
    }

    /// <summary>
    /// Builds a transformation upgrade under the given slot and registers its skin as a Skins/
    /// prefab. Level and cost decide which equip key it uses and what it charges.
    /// </summary>
    TransformationUpgrade Transformation(Transform slot, string skin, int level, int cost)
    {
        var upgrade = Make<TransformationUpgrade>("Upgrade " + skin, slot);
        upgrade.transformation = Prefab("Skins/" + skin, Make<TransformationAbility>(skin).gameObject).GetComponent<TransformationAbility>();
        upgrade.transformationLevel = level;
        upgrade.transformationCost = cost;
        upgrade.textTransformationName = Make<Text>("Name", upgrade.transform);
        upgrade.textTransformationCost = Make<Text>("Cost", upgrade.transform);
        upgrade.panelLocked = Make<Image>("Locked", upgrade.transform).gameObject;
        upgrade.panelUpgrade = Make("Upgrade", upgrade.transform);
        upgrade.panelUnlocked = Make("Unlocked", upgrade.transform);
        upgrade.buttonEquip = Make("Equip", upgrade.transform);
        upgrade.buttonUnequip = Make("Unequip", upgrade.transform);
        upgrade.buttonEquiped = Make("Equiped", upgrade.transform);
        upgrade.buttonNotEnoughPP = Make("NotEnoughPP", upgrade.transform);
        return upgrade;
    }

    [Fact]
    public void TransformationEquipAlongABranchRefundsTheWholeBranch()
    {
        Points(20);
        Customization();
        var slot1 = Make("Slot 1").transform;
        var slot2 = Make("Slot 2").transform;
        var super = Transformation(slot1, "Rice - Super", 1, 5);
        var ultra = Transformation(slot1, "Rice - Ultra", 1, 4);
        var super2 = Transformation(slot2, "Rice - Super 2", 2, 7);
        super.children.Add(super2);
        Host.Step();
        // The shown name drops the character prefix, so Rice - Super becomes Super. Super 2 stays
        // disabled while its parent is not equipped.
        Assert.Equal("Super", super.textTransformationName.text);
        Assert.False(super2.isEnabled);
        // Equipping Super enables its child, Super 2. Each equip is followed by 0.3 seconds before
        // the next upgrade call.
        super.Equip();
        Host.Run(0.3f);
        Assert.True(super.equiped);
        Assert.True(super2.isEnabled);
        super2.Equip();
        Host.Run(0.3f);
        // Super costs 5 and Super 2 costs 7, taking 20 down to 8. The 12 spent on the branch is
        // what Super reports as its pool value.
        Assert.Equal(8, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal("Rice - Super 2", DataManager.GetEquip(DataManager.transformationLevel2));
        Assert.Equal(12, super.GetTransformationPowerPointPoolValue());

        // Equipping Ultra at level 1 refunds the whole Super branch, 8 plus 12 for 20, then
        // charges 4, leaving 16. It also clears level 2 and disables Super 2.
        ultra.Equip();
        Host.Run(0.3f);
        Assert.Equal(16, DataManager.GetStat(DataManager.powerPoints));
        Assert.Equal("Rice - Ultra", DataManager.GetEquip(DataManager.transformationLevel1));
        Assert.Equal("", DataManager.GetEquip(DataManager.transformationLevel2));
        Assert.False(super2.isEnabled);
        // Unequipping refunds the 4, restoring the full 20.
        ultra.Unequip();
        Assert.Equal(20, DataManager.GetStat(DataManager.powerPoints));
    }
}
