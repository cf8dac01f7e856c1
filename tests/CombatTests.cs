/*
 * Xunit tests drive a one-on-one fight through the host's frame loop and check attacks, blasts,
 * energy and transformations, movement, blocking and the camera's target indicator. Fight sets up
 * every test, and each test then presses virtual buttons and steps frames. Where an animation
 * would raise an event such as a hit or a blast release, the test sends that event by hand to the
 * active form that Skin returns, so the result can be asserted in the same frame.
 */
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    GameObject player, enemy;
    CharacterActions actions;
    CharacterStats stats, enemyStats;

    /// <summary>
    /// Builds a stage with a one-enemy forest challenge, selects it as challenge 1 and runs 1.2
    /// seconds, which the later Enemies()[0] relies on to find a spawned enemy. The enemy's AI is
    /// then switched off so it stays at enemyX on the x axis and only the test acts on it, and one
    /// more step lets the components see the new position.
    /// </summary>
    void Fight(float enemyX = 5f)
    {
        Stage();
        ChallengePrefab(1, "Stage-Forest", 1);
        DataManager.SetChallengeType(true);
        DataManager.SetChallengeIndex(1);
        Host.Run(1.2f);
        player = Player();
        enemy = Enemies()[0];
        enemy.GetComponent<EnemyAI>().enabled = false;
        enemy.transform.position = new Vector3(enemyX, 0, 0);
        actions = player.GetComponent<CharacterActions>();
        stats = player.GetComponent<CharacterStats>();
        enemyStats = enemy.GetComponent<CharacterStats>();
        Host.Step();
    }

    /// <summary>
    /// The form at the current transformation level is the visible one, so animation events go to
    /// it; after a transformation this is no longer forms[0].
    /// </summary>
    GameObject Skin() => actions.forms[actions.transformationLevel].gameObject;

    [Fact]
    public void AttackWithItsHitEventLowersTheEnemysHealth()
    {
        // With the enemy one unit away it is in reach, so an Attack press starts the combo and the
        // hit event alone must take at least 2 health and put the enemy in its hit state. A second
        // later the combo has ended.
        Fight(1f);
        long health = enemyStats.curHealth;
        Press("Attack");
        Host.Step();
        Assert.True(actions.attacking);
        Assert.Equal("Combo - Double Strike", actions.currentAttack.attackName);
        Skin().SendMessage("AttackHit", 1f);
        Assert.True(enemyStats.curHealth <= health - 2);
        Assert.True(enemy.GetComponent<CharacterActions>().hit);
        Host.Run(1f);
        Assert.False(actions.attacking);
    }

    [Fact]
    public void BlastFliesToTheEnemyAndDamagesItOnContact()
    {
        Fight();
        // 100 energy covers the blast; the cost traced here is 100 down to 80, so one blast costs
        // 20.
        stats.curEnergy = 100;
        long health = enemyStats.curHealth;
        Press("Blast");
        Host.Step();
        Assert.True(actions.blasting);
        // InitBlastType creates the blast, tagged Blast and aimed at the Enemy tag; ReleaseBlast
        // lets it fly and ends the blasting state.
        Skin().SendMessage("InitBlastType");
        var blast = GameObject.FindWithTag("Blast").GetComponent<EnergyAttack>();
        Assert.Equal("Enemy", blast.targetTag);
        Skin().SendMessage("ReleaseBlast");
        Assert.False(actions.blasting);
        Assert.Equal(80, stats.curEnergy, 1);
        Host.Run(1f);
        // Compared with == so that a destroyed blast counts as null. Its contact has to take at
        // least 2 health and push the enemy past its start at x 5.
        Assert.True(blast == null);
        Assert.True(enemyStats.curHealth <= health - 2);
        Assert.True(enemy.transform.position.x > 5f);
        // The explosion sound lives for its clip's 2 seconds.
        Assert.NotNull(GameObject.Find("Sfx-Explosion(Clone)"));
        Host.Run(2f);
        Assert.Null(GameObject.Find("Sfx-Explosion(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BlastWithoutATargetStartsAndFlies()
    {
        Fight();
        // With the AI back on and no health, the enemy dies, and two steps let the player drop it
        // as a target before the blast is fired with no target at all.
        enemy.GetComponent<EnemyAI>().enabled = true;
        enemyStats.curHealth = 0;
        Host.Step();
        Host.Step();
        Assert.Null(actions.target);
        stats.curEnergy = 100;
        Press("Blast");
        Host.Step();
        Skin().SendMessage("InitBlastType");
        Skin().SendMessage("ReleaseBlast");
        var blast = GameObject.FindWithTag("Blast");
        Host.Run(0.2f);
        // Without a target the released blast still moves, past x 1 within 0.2 seconds.
        Assert.True(blast.transform.position.x > 1f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CameraShowsTheIndicatorOnANearTargetAndOnlyTheArrowOnAFarOne()
    {
        Fight();
        // At x 5 the camera shows the target indicator and no arrow; at x 18 it shows the
        // direction arrow and hides, but keeps, the indicator.
        Make<CameraController>("Camera");
        Host.Step();
        var indicator = GameObject.Find("Target-Indicator(Clone)");
        Assert.Null(GameObject.Find("Target-Direction-Indicator(Clone)"));
        enemy.transform.position = new Vector3(18, 0, 0);
        Host.Step();
        Assert.NotNull(GameObject.Find("Target-Direction-Indicator(Clone)"));
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void HoldingEnergyFillsItAndTakesTheEquippedTransformation()
    {
        // Equipped before Fight so the fighter is built with this transformation available.
        DataManager.Equip(DataManager.transformationLevel1, "Rice - Super");
        Fight();
        long basePower = stats.basePowerLevel;
        Press("Energy");
        // After one second of holding Energy the energy is above 35 but no transformation has
        // happened; five seconds more bring level 1, which triples the base power and hides the
        // base form.
        Host.Run(1f);
        Assert.True(actions.poweringUp);
        Assert.True(stats.curEnergy > 35);
        Assert.Equal(0, actions.transformationLevel);
        Host.Run(5f);
        Assert.Equal(1, actions.transformationLevel);
        Assert.Equal("Rice - Super", actions.transformationName);
        Assert.Equal(basePower * 3, stats.basePowerLevel);
        Assert.False(actions.forms[0].gameObject.activeSelf);
        // Letting go of Energy ends the power-up on the next step.
        Release("Energy");
        Host.Step();
        Assert.False(actions.poweringUp);
    }

    [Fact]
    public void WithoutAnEquippedTransformationFullEnergyKeepsTheBaseForm()
    {
        // Six seconds fill the energy to its maximum, yet with nothing equipped only the base form
        // exists and the level stays 0.
        Fight();
        Press("Energy");
        Host.Run(6f);
        Assert.Equal(stats.energy, stats.curEnergy);
        Assert.Equal(0, actions.transformationLevel);
        Assert.Single(actions.forms);
    }

    [Fact]
    public void MovingStaysInsideTheStageDashesAndChargesTheBigBlast()
    {
        // The big blast prefab is registered and equipped before Fight; the enemy at x -10 is
        // behind the player and out of the way.
        Blast("EnergyAttacks/Player/Big Bang");
        DataManager.Equip(DataManager.bigBlast, "Big Bang");
        Fight(-10f);
        CrossPlatformInput(1);
        Host.Run(0.5f);
        Assert.True(actions.moving);
        float walked = player.transform.position.x;
        // The player starts near x 0, so 0.5 seconds at about 5 units a second come to 2.5, within
        // 0.3.
        Assert.Equal(2.5f, walked, 0.3f);
        stats.curEnergy = 50;
        // Holding Energy while moving dashes instead of powering up: more than 3 units in 0.5
        // seconds, paid for with over 5 energy.
        Press("Energy");
        Host.Run(0.5f);
        Assert.True(actions.powerDashing);
        Assert.True(player.transform.position.x - walked > 3f);
        Assert.True(stats.curEnergy < 45);
        Host.Run(10f);
        // Ten more seconds of walking right end exactly at the stage's right border, which holds
        // the player there.
        Assert.Equal(StageController.borderRight, player.transform.position.x, 0.01f);
        stats.curEnergy = 100;
        // With Energy still held, a Blast press picks the equipped big blast, not the small one.
        Press("Blast");
        Host.Step();
        Assert.Same(actions.attacks.bigBlast, actions.currentBlast);
    }

    /// <summary>
    /// Movement here is driven through the standard-assets horizontal axis, not through the virtual
    /// keyboard.
    /// </summary>
    static void CrossPlatformInput(float x) => UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Horizontal", x);

    [Fact]
    public void BlockAndDoubleTapTeleportBehindTheTarget()
    {
        // A first Block press blocks and releasing ends it; a second press soon after counts as a
        // double tap, which teleports to x 3.25, a quarter unit beyond the enemy at 3, costs 10 of
        // the 50 energy and leaves the player facing the enemy.
        Fight(3f);
        stats.curEnergy = 50;
        Press("Block");
        Host.Step();
        Assert.True(actions.blocking);
        Release("Block");
        Host.Step();
        Assert.False(actions.blocking);
        Press("Block");
        Host.Step();
        Assert.True(actions.teleportTriggered);
        Assert.Equal(3.25f, player.transform.position.x, 0.05f);
        Assert.Equal(40, stats.curEnergy, 1);
        Assert.True(actions.FacingTarget());
    }

    [Fact]
    public void RushAttackClosesInWhenTheTargetIsAtRushDistance()
    {
        var rush = Attack("PhysicalAttacks/Player/Rush - Dash Strike");
        // The rush is only picked when the target is at least 3 units away; the 1.2 seconds run
        // below outlast its 1 second cooldown.
        rush.rushDistanceReq = 3; rush.cooldown = 1;
        DataManager.Equip(DataManager.rushAttack, "Rush - Dash Strike");
        Fight(4f);
        Host.Run(1.2f);
        Press("Attack");
        Host.Step();
        // The enemy at x 4 is beyond the rush distance, so Attack picks the rush, which within 0.5
        // seconds brings the player to 1.05 units or closer.
        Assert.Equal("Rush - Dash Strike", actions.currentAttack.attackName);
        Host.Run(0.5f);
        Assert.True(actions.TargetDistance() <= 1.05f);
    }
}
