/*
 * Drives the character stats screen. Every frame it reads raw stats from DataManager, derives
 * health, power-up rate, dash, critical chance and drop chance, and writes them into the status
 * texts. On load it collects every tagged StatUpgrade in Awake and sums their contributions back
 * into DataManager in Start, so Awake must run before Start. A short timer gates repeated
 * upgrades. It also handles panel switching, button highlighting, power point spending and a full
 * stats reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UICharacterCustomization : MonoBehaviour {

    // Calculated stats:
    public int powerPoints;
    /// <summary>
    /// These public fields are overwritten by UIUpdate every frame, so values set in the inspector
    /// do not last.
    /// </summary>
    public int level;
    public long currentExp;
    public long expToLevelUp;

    public long basePowerLevel;
    public long fullPowerLevel;
    public long health;

    public int luck;
    public float criticalChance;
    public float rewardDropChance;

    public int powerUp;
    public float powerDash;
    public float speed;

    public Text textLevelStatus;
    public Text textExpStatus;
    public Text textPowerPointsStatus;

    public Text textBasePowerLevelStatus;
    public Text textFullPowerLevelStatus;
    public Text textLuckStatus;

    public Text textSpeedStatus;
    public Text textCriticalChanceStatus;
    public Text textRewardDropChanceStatus;

    public Text textPowerUpStatus;
    public Text textPowerDashStatus;

    public Text textHealthStatus;

    // Power List to collect upgrades and
    // calculate how much to upgrade.
    public List<StatUpgrade> statUpgrades;

    // Upgrade Value
    public int basePowerLevelUpgradeValue;
    /// <summary>
    /// Sums rebuilt from scratch by CalculateStatUpgrades and then stored as DataManager stats.
    /// </summary>
    public int fullPowerLevelUpgradeValue;
    public float luckUpgradeValue;
    public float speedUpgradeValue;

    // Toggle Button Color Active/Unactive
    public Color32 buttonActiveColor, buttonUnactiveColor;

    // Menu Panel Manager
    public GameObject[] panels;
    /// <summary>
    /// Element 0 of each array is shown or highlighted on load, so both arrays need at least one
    /// entry.
    /// </summary>
    public Button[] panelButtons;

    // Yield Time Manager
    private float timeToUpgrade;
    /// <summary>
    /// canUpgrade stays false while timeToUpgrade is above zero.
    /// </summary>
    private bool canUpgrade;

    // Use this for initialization
    void Awake () {
        // Initialize First Panel to be Opened on Start
        InitStatUpgrades();
        // Awake fills statUpgrades before Start calls CalculateStatUpgrades, which iterates that
        // list.
        ActivateButton(panelButtons[0]);
    }
	
    private void Start()
    {
        CalculateStatUpgrades();
        OpenPanel(panels[0]);
    }

    // Update is called once per frame
    void Update () {
        UIUpdate();
        UpgradeYieldHandler();
    }

    private void UIUpdate()
    {
        level = (int)DataManager.GetStat(DataManager.level);
        currentExp = (long)DataManager.GetStat(DataManager.currentExp);
        expToLevelUp = (long)DataManager.GetStat(DataManager.expToLevelUp);
        powerPoints = (int)DataManager.GetStat(DataManager.powerPoints);

        basePowerLevel = (long)DataManager.StatCalculate(DataManager.basePowerLevel, DataManager.basePowerLevelUpgrade, DataManager.basePowerLevelUpgradeMultiplier);
        fullPowerLevel = (long)DataManager.StatCalculate(DataManager.fullPowerLevel, DataManager.fullPowerLevelUpgrade, DataManager.fullPowerLevelUpgradeMultiplier);
        // The sum is halved with long integer division before the multiplier is applied: base 100
        // and full 301 give 401 / 2 = 200, then 200 * healthMultiplier.
        health = (long)((basePowerLevel + fullPowerLevel) / 2 * DataManager.healthMultiplier);

        if (health < DataManager.minimumAlowedHealth)
        {
            health = DataManager.minimumAlowedHealth;
        }

        luck = (int)DataManager.GetStat(DataManager.luckUpgrade);
        speed = (int)DataManager.GetStat(DataManager.speedUpgrade);

        // Scales the default power-up speed by the base-to-full ratio: base 50 and full 200 give
        // 0.25 times the default. This uses the base value from before the clamp further down.
        powerUp = (int)(DataManager.defaultPowerUpSpeed * ((float)basePowerLevel / (float)fullPowerLevel));        
        powerDash = DataManager.speed + speed * DataManager.speedPowerDashUpgradeMultiplier;

        criticalChance = luck * DataManager.luckCriticalChanceMultiplier;

        if (DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus))
        {
            // With the bonus unlocked, the bonus value multiplies the whole chance, including the
            // base chance, not just the luck part.
            rewardDropChance = (luck * DataManager.luckPowerPointDropChanceMultiplier + DataManager.basePowerPointDropChance) * DataManager.rewardPowerPointDropBonusValue;
        } else
        {
            rewardDropChance = luck * DataManager.luckPowerPointDropChanceMultiplier + DataManager.basePowerPointDropChance;
        }

        textLevelStatus.text = "" + (int)DataManager.GetStat(DataManager.level);
 
        // Fraction of the level already earned: 250 of 1000 gives 0.25, shown as 25%.
        float currentLevelUpBar = (float)currentExp / (float)(expToLevelUp);

        textExpStatus.text = "" + DataManager.ParseLongInteger(currentExp) + " / " + DataManager.ParseLongInteger(expToLevelUp) + " (" + ((int)(100f * currentLevelUpBar)) + "%)";
        if (DataManager.GetStat(DataManager.level) >= DataManager.levelCap)
        {
            textExpStatus.text = "100%";
        }

        textPowerPointsStatus.text = "" + powerPoints + "/" + DataManager.GetStat(DataManager.powerPointsPool);

        // Only the displayed base value is clamped to the full value and turned red; health and
        // powerUp above were already computed from the unclamped value.
        if (basePowerLevel > fullPowerLevel)
        {
            basePowerLevel = fullPowerLevel;
            textBasePowerLevelStatus.color = Color.red;
        } else
        {
            textBasePowerLevelStatus.color = Color.white;
        }

        textBasePowerLevelStatus.text = "" + DataManager.ParseLongInteger(basePowerLevel);
        textFullPowerLevelStatus.text = "" + DataManager.ParseLongInteger(fullPowerLevel);
        textHealthStatus.text = "" + DataManager.ParseLongInteger(health);

        textPowerUpStatus.text = "" + DataManager.ParseToDecimal(DataManager.RoundToDecimal(powerUp, 10)) + " en/sec";
        textSpeedStatus.text = "" + (int)speed;
        textPowerDashStatus.text = "x" + DataManager.ParseToDecimal(DataManager.RoundToDecimal(powerDash, 100));

        textLuckStatus.text = "" + (int)luck;
        textCriticalChanceStatus.text = "" + DataManager.ParseToDecimal(DataManager.RoundToDecimal(criticalChance,10)) + "%";
        // Once the power point pool reaches its cap, a message replaces the drop chance
        // percentage.
        if (DataManager.GetStat(DataManager.powerPointsPool) >= DataManager.powerPointsCap)
        {
            textRewardDropChanceStatus.text = "You have collected all PP";
        }
        else
        {
            textRewardDropChanceStatus.text = "" + DataManager.ParseToDecimal(DataManager.RoundToDecimal(rewardDropChance, 10)) + "%";
        }
        // This runs after the earlier cap check, so at the level cap this text is the one left on
        // screen.
        if (DataManager.GetStat(DataManager.level) >= DataManager.levelCap)
        {
            textExpStatus.text = "MAXIMUM POTENTIAL REACHED";
        }
    }

    private void InitStatUpgrades()
    {
        statUpgrades = new List<StatUpgrade>();
        // FindGameObjectsWithTag returns only active objects, which is why the error asks for the
        // upgrades panel to be enabled.
        GameObject[] upgrades = GameObject.FindGameObjectsWithTag("StatUpgrade");
        if (upgrades.Length > 0)
        {
            foreach (GameObject upgrade in upgrades)
            {
                statUpgrades.Add(upgrade.GetComponent<StatUpgrade>());
            }
        } else
        {
            Debug.LogError("There were no upgrades found!\nPanel-StatUpgrades may be disabled. Panel-StatUpgrades must be enabled in the scene.");
        }   
    }

    /// <summary>
    /// Resets all four sums to zero and then adds each upgrade by exact statName match. Names that
    /// match none of the four are skipped. Because the sums are rebuilt rather than added to,
    /// calling this again after an upgrade gives the same totals, not doubled ones.
    /// </summary>
    public void CalculateStatUpgrades()
    {
        basePowerLevelUpgradeValue = 0;
        fullPowerLevelUpgradeValue = 0;
        luckUpgradeValue = 0;
        speedUpgradeValue = 0;
        foreach (StatUpgrade statUpgrade in statUpgrades)
        {
            // Contribution is value times level; for example 2 * 3 gives 6.
            int upgradeValue = statUpgrade.statValue * statUpgrade.statLevel;

            if (statUpgrade.statName == "Base Power Level")
            {
                basePowerLevelUpgradeValue += upgradeValue;
            }
            else if (statUpgrade.statName == "Full Power Level")
            {
                fullPowerLevelUpgradeValue += upgradeValue;
            }
            else if (statUpgrade.statName == "Luck")
            {
                luckUpgradeValue += upgradeValue;
            }
            else if (statUpgrade.statName == "Speed")
            {
                speedUpgradeValue += upgradeValue;
            }
        }

        DataManager.SetStat(DataManager.basePowerLevelUpgrade, basePowerLevelUpgradeValue);
        DataManager.SetStat(DataManager.fullPowerLevelUpgrade, fullPowerLevelUpgradeValue);
        DataManager.SetStat(DataManager.luckUpgrade, luckUpgradeValue);
        DataManager.SetStat(DataManager.speedUpgrade, speedUpgradeValue);
    }

    /// <summary>
    /// Hides every listed panel, then shows the requested one; a panel missing from the array is
    /// still shown.
    /// </summary>
    public void OpenPanel(GameObject panelToOpen)
    {
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }
        panelToOpen.SetActive(true);
    }

    /// <summary>
    /// Sets every button to the inactive colour first, so exactly the given button ends up with the
    /// active colour.
    /// </summary>
    public void ActivateButton(Button thisButton)
    {
        foreach (Button button in panelButtons)
        {
            ColorBlock cb = button.colors;
            cb.normalColor = buttonUnactiveColor;
            button.colors = cb;
            Debug.Log("Unactivated Panel: " + button.name);
        }
        
        ColorBlock cb1 = thisButton.colors;
        cb1.normalColor = buttonActiveColor;
        thisButton.colors = cb1;
    }

    /// <summary>
    /// Removes the amount from the stored power points; ReturnPowerPoints adds it back, so one call
    /// undoes the other.
    /// </summary>
    public void RemovePowerPoints(int value)
    {
        DataManager.SetStat(DataManager.powerPoints, DataManager.GetStat(DataManager.powerPoints) - value);
    }

    public void ReturnPowerPoints(int value)
    {
        DataManager.SetStat(DataManager.powerPoints, DataManager.GetStat(DataManager.powerPoints) + value);
    }

    /// <summary>
    /// Counts the lock down by frame time; once it reaches zero or less, upgrades are allowed
    /// again.
    /// </summary>
    private void UpgradeYieldHandler()
    {
        if (timeToUpgrade > 0)
        {
            timeToUpgrade -= Time.deltaTime;
            canUpgrade = false;
        }
        else
        {
            canUpgrade = true;
        }
    }

    public void UpgradeEnd()
    {
        // Starts a lock of a quarter second: CanUpgrade returns false until about 0.25 s of frames
        // have passed.
        timeToUpgrade = 0.25f;
    }

    public bool CanUpgrade()
    {
        return canUpgrade;
    }

    /// <summary>
    /// Resets DataManager stats and each StatUpgrade, sets the five equipped ability values to
    /// zero, and then reloads the scene so Awake and Start rebuild everything from the cleared
    /// data.
    /// </summary>
    public void ResetStats()
    {
        DataManager.ResetStats();
        foreach (StatUpgrade statUpgrade in statUpgrades)
        {
            statUpgrade.ResetStat();
        }
        DataManager.SetStat("Current EquipedCombo AttackAbility Value", 0f);
        DataManager.SetStat("Current EquipedRush AttackAbility Value", 0f);
        DataManager.SetStat("Current EquipedTeleport AttackAbility Value", 0f);
        DataManager.SetStat("Current EquipedSmall BlastAbility Value", 0f);
        DataManager.SetStat("Current EquipedBig BlastAbility Value", 0f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
