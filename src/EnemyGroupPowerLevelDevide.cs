/*
 * Links a group of enemies so the death of one can strengthen the rest. EnemyAI calls
 * InitPowerLevelShare with the dying enemy, which removes it from the list and then applies
 * whichever of the three effects are enabled. The first list entry acts as the leader: it can
 * receive the dead member's power through a spawned orb. With immortality enabled, the leader
 * stays immortal behind a shield particle until every other member has died. Group-wide sharing
 * splits the dead enemy's power level evenly across the survivors.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyGroupPowerLevelDevide : MonoBehaviour
{
    //Gameplay
    public bool hasMasterEnemy;
    public bool groupDevide;
    public bool immortality;
    public bool affectHealth;
    /// <summary>
    /// Index 0 is treated as the leader; members are removed as they die, so the entries shift.
    /// </summary>
    public List<Transform> enemyGroup;
    public GameObject powerUpParticle;
    ParticleSystem immortalityParticle;
    public GameObject sfx;
    //Immortality
    int immortalityLevel;

    /// <summary>
    /// The shield count starts at one less than the group size, one per non-leader member, and the
    /// shared particle is moved onto the leader.
    /// </summary>
    public void Start()
    {
        if (immortality == true)
        {
            if (enemyGroup.Count > 0)
            {
                immortalityLevel = enemyGroup.Count - 1;
                enemyGroup[0].GetComponent<CharacterActions>().isImmortal = true;
                powerUpParticle.transform.parent = enemyGroup[0].transform;
                powerUpParticle.transform.localPosition = Vector3.zero;
                immortalityParticle = powerUpParticle.GetComponent<ParticleSystem>();
            }
        }
    }
    
    public void InitPowerLevelShare(Transform thisEnemy)
    {
        // Removing the enemy first means the splits and leader lookups below only see surviving
        // members.
        if (enemyGroup.Contains(thisEnemy))
        {
            enemyGroup.Remove(thisEnemy);
        }
        if (groupDevide == true)
        {
            AddToAll(thisEnemy);
        }
        if (hasMasterEnemy == true)
        {
            AddToMaster(thisEnemy);
        }
        if (immortality == true)
        {
            ImmortalEnemyLogic();
        }
    }

    void ImmortalEnemyLogic()
    {
        // The leader loses immortality once all other members have died; its own death after that
        // changes nothing.
        immortalityLevel--;
        // Each death before the last fades the shield and plays event effects at the leader; the
        // final one removes immortality and stops emission.
        if (immortalityLevel > 0)
        {
            float alpha = immortalityParticle.startColor.a;
            // The shield fades by a tenth per remaining layer: with 2 layers left, alpha 1 becomes 0.2.
            alpha *= immortalityLevel / 10f;
            Color newColor = new Color(immortalityParticle.startColor.r, immortalityParticle.startColor.g, immortalityParticle.startColor.b, alpha);
            immortalityParticle.startColor = newColor;
            StageController.triggerEvent = true;
            BattleText.TriggerExpText("Shield Weakened!", enemyGroup[0].transform.position + (Vector3.up * enemyGroup[0].localScale.y * 0.75f));
            CameraController.eventTarget = enemyGroup[0].transform;
            GameObject effect = Instantiate(Resources.Load("Effects/Explosion-Force")) as GameObject;
            effect.transform.position = enemyGroup[0].transform.position;
            Destroy(effect, effect.GetComponent<ParticleSystem>().duration);
            StageController.disableTriggerEvent = true;
            if (sfx != null)
            {
                Sfx.PlaySoundEffect(sfx);
            }
        } else if (immortalityLevel == 0)
        {
            enemyGroup[0].GetComponent<CharacterActions>().isImmortal = false;
            BattleText.TriggerNextWaveScreenText("Enemy Immortality Disabled");
            ParticleSystem.EmissionModule emission = immortalityParticle.emission;
            emission.enabled = false;
        }
    }

    void AddToMaster(Transform thisEnemy)
    {
        // Spawns an orb carrying the dead enemy's enemyFullPowerLevel toward the current first
        // entry, which is another member if the leader itself just died.
        if (enemyGroup.Count > 0 && enemyGroup[0] != null)
        {
            CharacterStats thisEnemyStats = thisEnemy.GetComponent<CharacterStats>();
            GameObject addPowerOrb = Instantiate(Resources.Load("Items/EnemyPowerDrop")) as GameObject;
            addPowerOrb.transform.position = thisEnemyStats.transform.position;
            addPowerOrb.GetComponent<AddPowerLevelOrb>().powerToAdd = thisEnemyStats.enemyFullPowerLevel;
            addPowerOrb.GetComponent<AddPowerLevelOrb>().affectHealth = affectHealth;
            addPowerOrb.GetComponent<AddPowerLevelOrb>().target = enemyGroup[0];
        }
    }

    void AddToAll(Transform thisEnemy)
    {
        if (enemyGroup.Count > 0)
        {
            CharacterStats thisEnemyStats = thisEnemy.GetComponent<CharacterStats>();
            float powerLevel = thisEnemyStats.fullPowerLevel;
            // The power is split by survivor count and truncated: 1000 over 3 survivors gives 333
            // each, added to both the base and full enemy power levels.
            powerLevel = (int)(powerLevel / enemyGroup.Count);
            foreach (Transform enemy in enemyGroup)
            {
                CharacterStats stats = enemy.GetComponent<CharacterStats>();
                stats.enemyBasePowerLevel += (long)powerLevel;
                stats.enemyFullPowerLevel += (long)powerLevel;
                stats.UpdateBaseStats();
                if (affectHealth == true)
                {
                    stats.UpdateHealth();
                }
                if (powerUpParticle != null)
                {
                    GameObject newPowerUpParticle = Instantiate(powerUpParticle);
                    newPowerUpParticle.transform.position = enemy.transform.position;
                    Destroy(newPowerUpParticle, powerUpParticle.GetComponent<ParticleSystem>().duration);
                }
            }
            BattleText.TriggerNextWaveScreenText("Enemies Power Level Increased by: " + DataManager.ParseLongInteger((long)powerLevel));
            if (sfx != null)
            {
                Sfx.PlaySoundEffect(sfx);
            }
        }
    }
}
