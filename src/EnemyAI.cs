/*
 * Drives an enemy character as a frame-by-frame state machine that writes movement inputs and
 * action flags into the sibling CharacterActions component. Update picks one state per frame by
 * priority: transformation, then reposition, then blocking, then retreat, and otherwise idle,
 * aware or battle by distance to the target. After that, the blocking and transformation listeners
 * may switch state for the following frames. Most states share the actionTime countdown: each
 * re-rolls a decision when it reaches zero and then draws a new random delay. When the character
 * dies, a one-time reward and bookkeeping pass runs and the object is destroyed two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CharacterActions is fetched in Awake and used without checks by every state, so Unity adds one
/// whenever this component is attached.
/// </summary>
[RequireComponent(typeof(CharacterActions))]
public class EnemyAI : MonoBehaviour
{
    #region StateMachine
    //GamePlay
    private CharacterActions characterActions; //Self Instance
    /// <summary>
    /// Loaded from Resources in Start, replacing any value set in the Inspector, and cloned at the
    /// enemy's position when the death roll grants a power point.
    /// </summary>
    public PowerPointDrop rewardDrop;
    /// <summary>
    /// These chance values are passed to DataManager.BoolChance, and several are scaled by energy
    /// level or power-level ratio first, so the value actually rolled can differ from the one set
    /// here.
    /// </summary>
    public int blockChance = 50; //Chance to Block
    public int powerUpChance = 50; //Chance to Power Up
    public int powerDashChance = 50; //Chance to Power Dash
    public int teleportChance = 50; //Chance to Teleport
    public int teleportAttackChance = 50; //Chance to Teleport Attack
    public int smallBlastChance = 50; //Chance to Small Blast
    public int bigBlastChance = 50; //Chance to Big Blast
    /// <summary>
    /// Filled from the stats only at death and added to the enemy level to count the experience
    /// growth steps.
    /// </summary>
    private int eliteValue = 0; //Target Elite Value
    //Enemy AI
    public bool transformationEvent; //Transform Event
    public int trasformationLevel; //Transform Level
    //Attacks
    public bool canAttack;
    public bool canBlock;
    public bool canPowerUp;
    public bool canPowerDash;
    public bool canRushAttack;
    public bool canTeleport;
    public bool canTeleportAttack;
    public bool canSmallBlast;
    public bool canBigBlast;
    //Distances
    private float awareDistance = 5, battleDistance = 3;
    //Attack Clamps    
    public List<Transform> incomingProjectiles;
    //Movement
    public float inputX; //Horizontal Movement of Caracter
    /// <summary>
    /// Target inputs that IdleStateLogic eases the real CharacterActions inputs toward; the other
    /// states write CharacterActions.inputX and inputY directly.
    /// </summary>
    public float inputY;
    //Actions
    public float actionTime;
    /// <summary>
    /// Guards the one-time death work in EnemyDieLogic so counters and drops happen once while the
    /// body lingers.
    /// </summary>
    private bool triggerDeath;
    /// <summary>
    /// Seconds between death and Destroy.
    /// </summary>
    private float removeTimer = 2;
    //StageController
    private StageController stageController;
    //Enemy Groups
    public EnemyGroupPowerLevelDevide enemyGroup;
    //Idle State
    public bool idleStateStart;
    /// <summary>
    /// The idle, aware and battle booleans record which distance state Update chose this frame. The
    /// matching Start flags mark that the state's entry work has run, and the other states clear
    /// them so the entry repeats on return.
    /// </summary>
    public bool idleState;
    //Aware State
    public bool awareStateStart;
    public bool awareState;
    //Battle State
    public bool battleStateStart;
    public bool battleState;
    //Blocking State
    bool blockingStateStart;
    /// <summary>
    /// Set by BlockingStateListner and cleared by ResetBlockAction; while true, Update routes to
    /// BlockingStateLogic instead of the distance states.
    /// </summary>
    bool blockingState;
    /// <summary>
    /// Length of one blocking episode in seconds; ResetBlockAction restores it to 0.5.
    /// </summary>
    float blockTimer = 0.5f;
    /// <summary>
    /// Makes the block and teleport rolls happen once per blocking episode rather than every frame.
    /// </summary>
    bool triggerBlockAction;
    bool triggerBlock;
    bool triggerTeleport;
    //Transormation State
    public int numberOfTransformationStages;
    /// <summary>
    /// While true, Update runs only TransformationStateLogic, so actionTime stops counting down and
    /// no other state runs.
    /// </summary>
    public bool transformationState;
    public bool transformationStateStart;
    //Retreat State
    public bool retreatStateStart;
    public bool retreatState;
    /// <summary>
    /// Seconds remaining in the current retreat; reset to 3 when the retreat ends and zeroed by
    /// AvoidObstacles to cut a retreat short.
    /// </summary>
    public float retreatTime = 3;
    /// <summary>
    /// Base retreat chance, scaled by the power-level ratio in the aware and battle states.
    /// </summary>
    public int chanceToRetreat = 25;
    //Reposition State
    public bool repositionState;
    /// <summary>
    /// Set by BattleStateLogic when the enemy overlaps the target but sits too far above or below
    /// it; RepositionStateLogic clears it when its timed move ends.
    /// </summary>
    public bool repositionStateStart;
    //Avoid Obstacle
    public bool obstacle;
    #endregion

    /// <summary>
    /// Registers with the stage's enemy count here, before Start, and EnemyDieLogic decrements it
    /// once on death; the object tagged GameController must carry a StageController.
    /// </summary>
    private void Awake()
    {
        stageController = GameObject.FindWithTag("GameController").GetComponent<StageController>();
        stageController.enemyCount++;
        characterActions = GetComponent<CharacterActions>();
    }

    // Use this for initialization
    void Start ()
    {
        //Init Power Point Drop 
        GameObject powerPoint = Resources.Load("Items/PowerPoint") as GameObject;
        // Keeps the prefab's component as a template; EnemyDieLogic instantiates its GameObject.
        rewardDrop = powerPoint.GetComponent<PowerPointDrop>();
        //Teleport Attack Assignment Check
        if (canTeleport == false)
        {
            // A teleport attack needs the teleport ability, so it is switched off whenever
            // teleport is, and also when no avoidAttack is assigned.
            canTeleportAttack = false;
        } else if (canTeleportAttack == true && characterActions.attacks.avoidAttack == null)
        {
            canTeleportAttack = false;
            Debug.LogError("Teleport Attack Not Assigned");
        }
        //Rush Attack Assignment Check
        if (canAttack == false)
        {
            // A rush attack likewise needs the basic attack ability and an assigned rushAttack.
            canRushAttack = false;
        } else if (canRushAttack == true && characterActions.attacks.rushAttack == null)
        {
            canRushAttack = false;
            Debug.LogError("Rush Attack Not Assigned");
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A dead character only runs the death routine; the state machine and listeners stop.
        if (characterActions.dead == false)
        {
            // States run while the target is alive, or while the enemy is both falling and stunned
            // even without a target; otherwise ResetState clears inputs and flags every frame.
            if ((characterActions.target != null && characterActions.target.GetComponent<CharacterActions>().dead == false) || (characterActions.falling == true && characterActions.stunned == true))
            {
                // The branches are nested by priority, so a higher-priority state flag hides all
                // lower ones until it is cleared.
                if (transformationState == false)
                {
                    actionTime -= Time.deltaTime; //Timer for State Logic
                    if (repositionState == false)
                    {
                        if (blockingState == false)
                        {
                            if (retreatState == false)
                            {
                                // Distance bands: at awareDistance (5) or beyond the enemy idles,
                                // between battleDistance (3) and 5 it is aware, and at 3 or closer
                                // it fights; a target at 4 units gives the aware state.
                                if (characterActions.TargetDistance() < awareDistance)
                                {
                                    if (characterActions.TargetDistance() > battleDistance)
                                    {
                                        idleState = false;
                                        awareState = true;
                                        battleState = false;
                                        AwareStateLogic();
                                    }
                                    else
                                    {
                                        idleState = false;
                                        awareState = false;
                                        battleState = true;
                                        BattleStateLogic();
                                    }
                                } else
                                {
                                    idleState = true;
                                    awareState = false;
                                    battleState = false;
                                    IdleStateLogic();
                                }
                            }
                            else
                            {
                                RetreatStateLogic();
                            }
                        }
                        else
                        {
                            BlockingStateLogic();
                        }
                    } else
                    {
                        RepositionStateLogic();
                    }
                } else
                {
                    TransformationStateLogic();
                }
            } else
            {
                ResetState();
            }
            // Listeners run after the state logic, so a block or transformation they start is
            // handled from the next frame; they run even when the target check above failed.
            BlockingStateListner(); //State Switching
            TransformationStateListner();
        }
        else
        {
            EnemyDieLogic();
        }
    }

    /// <summary>
    /// Runs every frame after death: the first call does rewards and counters, and later calls only
    /// count down removeTimer until the object is destroyed.
    /// </summary>
    void EnemyDieLogic()
    {
        if (triggerDeath == false)
        {
            //Remove UI
            characterActions.characterStats.DestroyUIHub();
            //Enemy Groups & Power Level Devide
            if (enemyGroup != null)
            {
                // Hands this enemy to its group so survivors can gain power or the leader's shield
                // can weaken.
                enemyGroup.InitPowerLevelShare(transform);
            }
            //Exp Gain
            if (DataManager.GetStat(DataManager.level) < DataManager.levelCap)
            {
                eliteValue = characterActions.characterStats.eliteLevel;
                int enemyLevel = characterActions.characterStats.level;
                int playerLevel = characterActions.target.GetComponent<CharacterStats>().level;
                float levelDifference = enemyLevel - playerLevel;
                float expBonus = 10;
                // Growth multiplies 10 by 1.05 once per step from 1 up to level plus elite value
                // minus one; a level 3 non-elite enemy gives 10 × 1.05² = 11.025.
                for (int i = 1; i < enemyLevel + eliteValue; i++)
                {
                    expBonus *= 1.05f;
                }
                // Each level the player is above the enemy multiplies by 0.85, and each level
                // below multiplies by 1.1. Continuing the example against a level 5 player, 11.025
                // × 0.85² ≈ 7.97 goes to AddExp, and the truncated 7 is logged and added to the
                // stage total.
                if (levelDifference != 0)
                {
                    if (levelDifference < 0)
                    {
                        for (int i = 0; i < Mathf.Abs(levelDifference); i++)
                        {
                            expBonus *= 0.85f;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Mathf.Abs(levelDifference); i++)
                        {
                            expBonus *= 1.1f;
                        }
                    }
                }
                Debug.Log("Exp: " + (long)expBonus);
                if (expBonus < 0)
                {
                    expBonus = 0;
                }
                characterActions.target.GetComponent<CharacterStats>().AddExp(expBonus);
                stageController.expBonusValue += (long)expBonus;
            }
            // The power point roll is delegated to the target's stats and only happens while the
            // stored pool is below its cap.
            if (DataManager.GetStat(DataManager.powerPointsPool) < DataManager.powerPointsCap)
            {
                bool drop = characterActions.target.GetComponent<CharacterStats>().PowerPointDropTrigger();
                if (drop)
                {
                    GameObject rewardObj = Instantiate(rewardDrop.gameObject);
                    rewardObj.transform.position = transform.position;
                }
            }
            //Drop Tier Key
            if (GetComponent<DropTierKey>() != null)
            {
                GetComponent<DropTierKey>().DropKey();
            }
            // Stage counters and the target's targeting list are updated in the same one-time
            // pass, paired with the increment in Awake.
            stageController.enemiesDefeated++;
            stageController.enemyCount--;
            characterActions.target.GetComponent<CharacterTargeting>().RemoveTarget(transform);
            triggerDeath = true;
        }
        removeTimer -= Time.deltaTime;
        if (removeTimer <= 0)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Random.Range with float bounds returns a float between min and max; equal bounds give a
    /// fixed delay.
    /// </summary>
    void ResetActionTime(float min, float max)
    {
        actionTime = Random.Range(min, max);
    }

    /// <summary>
    /// Wanders near its spot. Every 2 to 4 seconds it either drifts horizontally and may start
    /// powering up, or picks a random 2D direction and may power dash, and the actual inputs are
    /// eased toward the chosen ones.
    /// </summary>
    void IdleStateLogic()
    {
        awareStateStart = false;
        battleStateStart = false;
        retreatStateStart = false;
        // Entry work waits until the enemy is neither falling nor stunned, because ResetState
        // would clear those flags.
        if (idleStateStart == false && characterActions.falling == false && characterActions.stunned == false)
        {
            actionTime = 0;
            ResetState();
            idleStateStart = true;
        }
        if (obstacle == false)
        {
            // A Lerp factor of 5 × deltaTime closes about 8% of the remaining gap per frame at 60
            // fps instead of snapping.
            characterActions.inputX = Mathf.Lerp(characterActions.inputX, inputX, 5 * Time.deltaTime);
            characterActions.inputY = Mathf.Lerp(characterActions.inputY, inputY, 5 * Time.deltaTime);
        }
        if (actionTime <= 0)
        {
            // A true roll (30) takes the free-roaming branch below; a false roll takes the
            // horizontal drift with a possible power-up.
            bool idle = DataManager.BoolChance(30);
            if (idle == false)
            {
                inputX = Random.Range(-1f, 1f);
                inputY = 0;
                if (canPowerUp == true)
                {
                    // Power-up chance shrinks as the target gets relatively stronger: a target at
                    // half this enemy's power level gives 50 × (1 − 0.5) = 25, and it reaches 0
                    // when both are equal.
                    characterActions.poweringUp = DataManager.BoolChance((int)(powerUpChance * (1 - PowerLevelRatio())));
                    if (characterActions.poweringUp == true)
                    {
                        characterActions.lastInputY = 0;
                    }
                }
            }
            else
            {
                inputX = Random.Range(-1f, 1f);
                inputY = Random.Range(-1f, 1f);
                if (canPowerDash == true)
                {
                    // Dash chance adds 15 to the base and scales by energy level; with the default
                    // 50 and an energy level of 0.5 that rolls (int)32.5 = 32.
                    bool triggerPowerDash = DataManager.BoolChance((int)((powerDashChance + 15) * characterActions.characterStats.energyLevel));
                    if (triggerPowerDash == true)
                    {
                        characterActions.TriggerPowerDash();
                    }
                }
                characterActions.poweringUp = false;
                characterActions.moving = true;
            }
            ResetActionTime(2, 4);
        }
        // Grounded enemies drop any remembered vertical input.
        if (characterActions.grounded == true && characterActions.lastInputY != 0)
        {
            characterActions.lastInputY = 0;
        }
        AvoidObstacles();
    }

    /// <summary>
    /// At mid range it faces the target and zeroes its inputs every 1.5 to 2 seconds, then tries in
    /// order: power up, retreat, approach, and a big or small blast. Only one of these happens per
    /// decision, and the whole chain is skipped when canPowerUp is false.
    /// </summary>
    void AwareStateLogic()
    {
        idleStateStart = false;
        battleStateStart = false;
        retreatStateStart = false;
        if (awareStateStart == false && characterActions.falling == false && characterActions.stunned == false)
        {
            actionTime = 0;
            ResetState();
            awareStateStart = true;
        }
        if (actionTime <= 0)
        {
            characterActions.lastInputX = characterActions.TargetDirection().x;
            characterActions.inputX = 0;
            characterActions.inputY = 0;
            if (canPowerUp == true)
            {
                bool triggerPowerUp;
                // Power-up odds double when the target is powering up, and rise by half when the
                // target's current power level is at least this enemy's; otherwise the
                // PowerLevelRatio scaling applies.
                if (TargetActions().poweringUp == true)
                {
                    triggerPowerUp = DataManager.BoolChance(powerUpChance * 2);
                }
                else if (TargetActions().characterStats.currentPowerLevel >= characterActions.characterStats.currentPowerLevel)
                {
                    triggerPowerUp = DataManager.BoolChance((int)(powerUpChance * 1.5f));
                }
                else
                {
                    triggerPowerUp = DataManager.BoolChance((int)(powerUpChance * (1 - PowerLevelRatio())));
                }
                if (triggerPowerUp == true)
                {
                    characterActions.poweringUp = true;
                }
                else
                {
                    // Retreat uses the same (1 − ratio) scaling, so a much weaker target makes
                    // retreating most likely: at ratio 0.2 the default 25 becomes 20.
                    bool retreat = DataManager.BoolChance((int)(chanceToRetreat * (1 - PowerLevelRatio())));
                    if (retreat == true)
                    {
                        retreatState = true;
                    }
                    else
                    {
                        bool approach = DataManager.BoolChance(30);
                        if (approach == true)
                        {
                            characterActions.inputX = characterActions.TargetDirection().x;
                            characterActions.inputY = characterActions.TargetDirection().y;
                        }
                        else
                        {
                            bool triggerSmallBlast;
                            // A blast is only rolled when the attack is assigned, enough energy is
                            // held for its blastCost, and the ability is enabled; the big blast
                            // wins when both rolls succeed.
                            if (characterActions.attacks.smallBlast != null && characterActions.characterStats.curEnergy >= characterActions.attacks.smallBlast.blastCost && canSmallBlast == true)
                            {
                                triggerSmallBlast = DataManager.BoolChance((int)(smallBlastChance * characterActions.characterStats.energyLevel));
                            } else
                            {
                                triggerSmallBlast = false;
                            }
                            bool triggerBigBlast;
                            if (characterActions.attacks.bigBlast != null && characterActions.characterStats.curEnergy >= characterActions.attacks.bigBlast.blastCost && canBigBlast == true)
                            {
                                triggerBigBlast = DataManager.BoolChance((int)(bigBlastChance * characterActions.characterStats.energyLevel));
                            } else
                            {
                                triggerBigBlast = false;
                            }
                            if (triggerBigBlast == true)
                            {
                                characterActions.TriggerBlast(characterActions.attacks.bigBlast);
                            }
                            else if (triggerSmallBlast == true)
                            {
                                characterActions.TriggerBlast(characterActions.attacks.smallBlast);
                                // Only the small blast sets combo to 10 here, as the melee
                                // triggers in BattleStateLogic do.
                                characterActions.combo = 10;
                            }
                            else
                            {
                                retreatStateStart = DataManager.BoolChance(chanceToRetreat);
                            }
                        } 
                    }
                }
            }
            ResetActionTime(1.5f, 2);
        }
    }

    /// <summary>
    /// At close range it steers straight at the target when not attacking, prefers a rush attack
    /// inside its distance window, and otherwise starts the melee combo when aligned vertically.
    /// Every 3 seconds it also rolls for a retreat and for blasts.
    /// </summary>
    void BattleStateLogic()
    {
        idleStateStart = false;
        awareStateStart = false;
        retreatStateStart = false;
        if (battleStateStart == false && characterActions.falling == false && characterActions.stunned == false)
        {
            actionTime = 0;
            ResetState();
            battleStateStart = true;
        }
        if (characterActions.attacking == false)
        {
            characterActions.inputX = characterActions.TargetDirection().x;
            characterActions.inputY = characterActions.TargetDirection().y;
            // Overlapping the target (within 0.1) while vertically outside the stabilizer band
            // starts a reposition on the next frame.
            if (characterActions.TargetDistance() <= 0.1f)
            {
                if (transform.position.y < characterActions.TargetPosition().y - characterActions.positionYStabilizer || transform.position.y > characterActions.TargetPosition().y + characterActions.positionYStabilizer)
                {
                    repositionState = true;
                }
            }
        }
        else
        {
            characterActions.inputX = 0;
            characterActions.inputY = 0;
        }
        bool rushing = false;
        // Rush window runs from rushDistanceReq to rushDistanceReq + 2 units, within half the
        // target's height above or below it; with a requirement of 1.5, distances 1.5 to 3.5
        // qualify. rushing is set even while an attack is already running, which keeps the melee
        // check below from firing.
        if (characterActions.attacks.rushAttack != null && characterActions.TargetDistance() >= characterActions.attacks.rushAttack.rushDistanceReq && characterActions.TargetDistance() <= characterActions.attacks.rushAttack.rushDistanceReq + 2)
        {
            if (transform.position.y < characterActions.TargetPosition().y + characterActions.target.localScale.y * 0.5f)
            {
                if (transform.position.y > characterActions.TargetPosition().y - characterActions.target.localScale.y * 0.5f)
                {
                    if (canRushAttack == true)
                    {
                        if (characterActions.attacking == false)
                        {
                            characterActions.TriggerAttack(characterActions.attacks.rushAttack);
                            characterActions.combo = 10;
                        }
                        rushing = true;
                    } 
                } 
            }
        }
        // Melee needs the enemy inside the combo's startAttackDistance and within
        // positionYStabilizer vertically of the target.
        if (rushing == false && canAttack == true && characterActions.TargetDistance() <= characterActions.attacks.combo.startAttackDistance)
        {
            if (transform.position.y < characterActions.TargetPosition().y + characterActions.positionYStabilizer)
            {
                if (transform.position.y > characterActions.TargetPosition().y - characterActions.positionYStabilizer)
                {
                    if (characterActions.attacking == false)
                    {
                        characterActions.TriggerAttack(characterActions.attacks.combo);
                        characterActions.combo = 10;
                    }          
                }
            }
        }
        if (actionTime <= 0 && characterActions.attacking == false)
        {
            // Retreat chance here scales by the target-to-self power ratio capped at 1, so a
            // weaker target lowers it: target 80 against self 100 gives 25 × 0.8 = 20.
            float currentPowerLevelRatio = TargetActions().characterStats.currentPowerLevel / characterActions.characterStats.currentPowerLevel;
            if (currentPowerLevelRatio >= 1)
            {
                currentPowerLevelRatio = 1;
            }
            retreatState = DataManager.BoolChance((int)(chanceToRetreat * currentPowerLevelRatio));
            bool triggerSmallBlast;
            if (characterActions.attacks.smallBlast != null && characterActions.characterStats.curEnergy >= characterActions.attacks.smallBlast.blastCost && canSmallBlast == true)
            {
                triggerSmallBlast = DataManager.BoolChance((int)(smallBlastChance * characterActions.characterStats.energyLevel));
            }
            else
            {
                triggerSmallBlast = false;
            }
            bool triggerBigBlast;
            if (characterActions.attacks.bigBlast != null && characterActions.characterStats.curEnergy >= characterActions.attacks.bigBlast.blastCost && canBigBlast == true)
            {
                triggerBigBlast = DataManager.BoolChance((int)(bigBlastChance * characterActions.characterStats.energyLevel));
            }
            else
            {
                triggerBigBlast = false;
            }
            if (triggerBigBlast == true)
            {
                characterActions.TriggerBlast(characterActions.attacks.bigBlast);
            }
            else if (triggerSmallBlast == true)
            {
                characterActions.TriggerBlast(characterActions.attacks.smallBlast);
                characterActions.combo = 10;
            }
            else
            {
                // When no blast fires, the enemy keeps closing on the target.
                characterActions.inputX = characterActions.TargetDirection().x;
                characterActions.inputY = characterActions.TargetDirection().y;
            }
            ResetActionTime(3, 3);
        }
        AvoidObstacles();
    }

    private void BlockingStateListner()
    {
        // Block when an attacking target within battleDistance faces this enemy, or any projectile
        // is incoming.
        if ((characterActions.TargetDistance() <= battleDistance && characterActions.target.GetComponent<CharacterActions>().attacking == true && characterActions.target.GetComponent<CharacterActions>().FacingTarget() == true) || incomingProjectiles.Count > 0)
        {
            // Only the first detection in an episode switches state; later frames leave the
            // running block alone until ResetBlockAction clears blockingStateStart.
            if (blockingStateStart == false)
            {
                battleState = false;
                awareState = false;
                idleState = false;
                triggerBlockAction = false;
                blockingState = true;
                blockingStateStart = true;          
            }
        }
    }

    /// <summary>
    /// Each episode rolls once whether to block and whether to teleport. Blocking cancels the combo
    /// and holds a guard, while a teleport is only taken at the moment the enemy is hit. The
    /// episode ends after blockTimer (0.5 s) or right after a teleport.
    /// </summary>
    void BlockingStateLogic()
    {
        if (blockingState == true)
        {
            characterActions.lastInputX = characterActions.TargetDirection().x;
            if (triggerBlockAction == false)
            {
                triggerBlock = DataManager.BoolChance(blockChance);
                // Teleport odds scale with energy level.
                triggerTeleport = DataManager.BoolChance((int)(teleportChance * characterActions.characterStats.energyLevel));
                triggerBlockAction = true;
            }
            if (canBlock == true && triggerBlock == true && characterActions.falling == false && characterActions.attacking == false && characterActions.blasting == false)
            {
                characterActions.ComboCancel();
                characterActions.blocking = true;
            }
            if (canTeleport == true && triggerTeleport == true && characterActions.hit == true)
            {
                // The teleport attack costs the avoid attack's energyCost. Without enough energy
                // or without the ability, a plain short teleport costing 10 energy is used if at
                // least 10 energy is held.
                if (canTeleportAttack == true && characterActions.characterStats.curEnergy >= characterActions.attacks.avoidAttack.energyCost)
                {
                    characterActions.ComboCancel();
                    characterActions.blocking = false;
                    characterActions.TriggerAttack(characterActions.attacks.avoidAttack);
                    characterActions.Teleport(characterActions.attacks.avoidAttack.attackTeleportDistance, characterActions.attacks.avoidAttack.energyCost);
                    characterActions.animController.SetTrigger("Teleport Attack Trigger");
                    ResetBlockAction();
                } else if (characterActions.characterStats.curEnergy >= 10)
                {
                    characterActions.ComboCancel();
                    characterActions.blocking = false;
                    characterActions.Teleport(0.25f, 10);
                    ResetBlockAction();
                }
            }
            blockTimer -= Time.deltaTime;
            if (blockTimer <= 0)
            {
                ResetBlockAction();
            }
        } else
        {
            characterActions.blocking = false;
        }
    }

    /// <summary>
    /// Public so other components can end a block; it returns every blocking field to its idle
    /// value, letting BlockingStateListner start a new episode.
    /// </summary>
    public void ResetBlockAction()
    {
        triggerBlock = false;
        triggerTeleport = false;
        characterActions.blocking = false;
        triggerBlockAction = false;
        blockingState = false;
        blockingStateStart = false;
        blockTimer = 0.5f;
    }

    /// <summary>
    /// Starts a pending transformation once the enemy is neither falling nor stunned. It raises the
    /// stage-wide event flag, points the camera at this enemy, clears actions and begins powering
    /// up, then clears transformationStateStart so this entry runs once.
    /// </summary>
    public void TransformationStateLogic()
    {
        if (transformationStateStart == true && characterActions.falling == false && characterActions.stunned == false)
        {
            transformationState = true;
            StageController.triggerEvent = true;
            CameraController.eventTarget = transform;
            ResetState();
            characterActions.poweringUp = true;
            transformationStateStart = false;
        }
    }

    /// <summary>
    /// Checks each frame whether health has fallen to 33% or less of max; with 300 max health the
    /// threshold is 99. Setting transformationState here moves Update into TransformationStateLogic
    /// on the next frame.
    /// </summary>
    public void TransformationStateListner()
    {
        if (transformationEvent == true)
        {
            if (numberOfTransformationStages > 0)
            {
                if (characterActions.characterStats.curHealth <= characterActions.characterStats.health * 0.33f)
                {
                    transformationStateStart = true;
                    transformationState = true;
                }
            }
        }
        // While a stage event is active, every enemy that is not itself transforming has its
        // actions and inputs cleared each frame.
        if (StageController.triggerEvent == true)
        {
            if (transformationState == false)
            {
                ResetState();
            }
        }
    }

    /// <summary>
    /// Backs away from the target, re-aiming and possibly power dashing every 2 to 4 seconds. It
    /// ends after retreatTime seconds or once the target is at awareDistance or farther.
    /// </summary>
    void RetreatStateLogic()
    {
        idleStateStart = false;
        awareStateStart = false;
        battleStateStart = false;
        // Unlike the distance states, this entry does not wait for falling or stunned to clear.
        if (retreatStateStart == false)
        {
            actionTime = 0;
            ResetState();
            idleState = false;
            awareState = false;
            battleState = false;
            retreatStateStart = true;
        }
        if (actionTime <= 0)
        {
            bool evade = DataManager.BoolChance((int)((powerDashChance + 15) * characterActions.characterStats.energyLevel));
            if (evade == true)
            {
                characterActions.TriggerPowerDash();
            }
            characterActions.poweringUp = false;
            characterActions.attacking = false;
            characterActions.blasting = false;
            // Movement is the negated target direction, so the enemy moves directly away.
            characterActions.inputX = -characterActions.TargetDirection().x;
            characterActions.inputY = -characterActions.TargetDirection().y;
            ResetActionTime(2, 4);
        }
        retreatTime -= Time.deltaTime;
        if (retreatTime <= 0 || characterActions.TargetDistance() >= awareDistance)
        {
            retreatState = false;
            retreatStateStart = false;
            // actionTime is refilled on exit so the next state does not decide immediately.
            ResetActionTime(2, 4);
            retreatTime = 3;
        }
        AvoidObstacles();
    }

    /// <summary>
    /// Moves in a random unit direction in the XY plane for 1 to 1.5 seconds, timed by actionTime,
    /// which Update keeps decreasing, then hands control back to the other states.
    /// </summary>
    void RepositionStateLogic()
    {
        if (repositionStateStart == false)
        {
            Vector3 randomPosition = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0).normalized;
            characterActions.inputX = randomPosition.x;
            characterActions.inputY = randomPosition.y;
            ResetActionTime(1, 1.5f);
            battleState = false;
            battleStateStart = false;
            repositionStateStart = true;
        }
        if (actionTime <= 0)
        {
            repositionStateStart = false;
            repositionState = false;
        }
    }

    /// <summary>
    /// Clears action flags, including falling, hit and stunned, and zeroes movement input on
    /// CharacterActions. It is called on state entry, when the target is lost, and during stage
    /// events.
    /// </summary>
    void ResetState()
    {
        
        characterActions.attacking = false;
        characterActions.blasting = false;
        characterActions.poweringUp = false;
        characterActions.falling = false;
        characterActions.hit = false;
        characterActions.stunned = false;
        characterActions.inputX = 0;
        characterActions.inputY = 0;
        characterActions.moving = false;
        characterActions.curInputX = false;
        characterActions.curInputY = false;
    }

    /// <summary>
    /// Casts a ray from the enemy along its forward axis bent by the current input. Scenery hit
    /// within 0.25 units, after subtracting a third of the enemy's width, while moving reverses
    /// horizontal movement away from the hit point. Another enemy in the way makes it steer
    /// vertically.
    /// </summary>
    void AvoidObstacles()
    {
        RaycastHit hit;
        Vector3 dirRay = (transform.forward + new Vector3(characterActions.inputX, characterActions.inputY)).normalized;
        Vector3 originalJumpDir = (transform.forward * 10).normalized;
        if (Physics.Raycast(transform.position, dirRay, out hit))
        {
            if (hit.collider != null)
            {
                if (hit.collider.tag != "Enemy" && hit.collider.tag != "Player")
                {
                    originalJumpDir = (new Vector3(hit.point.x, hit.point.y, 0) - transform.position).normalized;
                    float distance = Vector3.Distance(transform.position, hit.point) - transform.localScale.x / 3;
                    if (characterActions.moving == true && distance <= 0.25f)
                    {
                        //Run The Jump Function Once
                        obstacle = true;
                    }
                }
            }
            if (hit.collider != null)
            {
                if (hit.collider.tag == "Enemy")
                {
                    if (hit.collider.transform.position.y >= transform.position.y)
                    {
                        // Steers up when the other enemy is level or higher, and down when it is
                        // lower.
                        characterActions.inputY = 1;
                    } else
                    {
                        characterActions.inputY = -1;
                    }
                }
            }
        }
        Debug.DrawRay(transform.position, dirRay, Color.blue);
        // Reversing also flips the stored idle input and zeroes the retreat timer, so a retreat
        // ends next frame. It zeroes actionTime too, so the current state decides again on its
        // next call.
        if (obstacle == true)
        {
            //Jump
            characterActions.inputX = -originalJumpDir.x;
            inputX = -inputX;
            inputY = 0;
            obstacle = false;
            retreatTime = 0;
            actionTime = 0;
        }
    }

    /// <summary>
    /// Target power level divided by this enemy's, capped at 2; callers use 1 − ratio, which runs
    /// from 1 against a powerless target down to −1 at the cap.
    /// </summary>
    float PowerLevelRatio()
    {
        float ratio = TargetActions().characterStats.currentPowerLevel / characterActions.characterStats.currentPowerLevel;
        if (ratio >= 2)
        {
            ratio = 2;
        }
        return ratio;
    }

    /// <summary>
    /// Returns null when there is no target.
    /// </summary>
    CharacterActions TargetActions()
    {
        if (characterActions.target != null)
        {
            return characterActions.target.GetComponent<CharacterActions>();
        }
        return null;
    }
}
