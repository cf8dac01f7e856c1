/*
 * Central static store for player progress, balancing constants and storage keys. Stats, flags and
 * strings go through encrypted preferences, while the selected character stays in plain
 * PlayerPrefs. SetStat and GetStat keep floats under the string fields, UnlockItem and
 * IsItemUnlocked keep "True"/"False" flags under the key plus "Unlocked", and Equip and GetEquip
 * store arbitrary strings such as saga, challenge type and scene. The reset, wipe and unlock
 * routines rewrite groups of these keys and each re-equips the default combo attack. Pickup
 * methods also play a sound and spawn particles at the object tagged Player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZKWCryptoPlayerPrefs;

public class DataManager : MonoBehaviour {

	#region character / stats

    // stages
    public static string stageID = "Stage ID";

    /// <summary>
    /// These strings are the persisted keys themselves, so changing one's text loses whatever was
    /// saved under the old text.
    /// </summary>
    public static string level = "Level";
    public static string powerPoints = "Power Points";
    public static string powerPointsPool = "Power Point Pool";
    public static string currentExp = "Current Exp";
    public static string expToLevelUp = "Exp To Level Up";

    /// <summary>
    /// Each attribute is grouped as a base value, an upgrade-count key and a multiplier, the same
    /// three inputs StatCalculate takes.
    /// </summary>
    public static int basePowerLevel = 10;
    public static string basePowerLevelUpgrade = "Min Power Level Upgrade";
    public static float basePowerLevelUpgradeMultiplier = 0.3f;

    public static int fullPowerLevel = 30;
    public static string fullPowerLevelUpgrade = "Max Power Level Upgrade";
    public static float fullPowerLevelUpgradeMultiplier = 0.15f;

    public static float luck = 1;
    public static string luckUpgrade = "Luck Upgrade";
    public static float luckCriticalChanceMultiplier = 0.125f;
    public static float luckPowerPointDropChanceMultiplier = 0.175f;
    public static float basePowerPointDropChance = 5.0f;

    public static float baseSpeed = 5.0f;
    public static float speed = 1.25f;
    public static string speedUpgrade = "Speed Upgrade";
    public static float speedPowerDashUpgradeMultiplier = 0.015f;

    public static string comboAttack = "Combo Attack";
    public static string rushAttack = "Rush Attack";

    public static string canTeleport = "Can Teleport";
    public static string teleportAttack = "Teleport Attack";

    public static string smallBlast = "Small Blast";
    public static string bigBlast = "Big Blast";

    public static string transformationLevel1 = "Transformation Level 1";
    public static string transformationLevel2 = "Transformation Level 2";
    public static string transformationLevel3 = "Transformation Level 3";
    public static string transformationLevel4 = "Transformation Level 4";

    public static float expToLevelUpMultiplier = 1.1f;
    public static int powerPointLevelUpGain = 2;
    public static float healthMultiplier = 0.115f;
    public static long minimumAlowedHealth = 5;
    public static float attackPowerMultiplier = 0.015f;
    public static float energyPowerMultiplier = 0.0175f;
    public static float defenseMultiplier = 0.006f;

    /// <summary>
    /// New and wiped saves start with this as their experience threshold.
    /// </summary>
    public static float defaultExpToLevelUp = 25;
    public static float defaultPowerUpSpeed = 50;

    /// <summary>
    /// UnlockAll grants both caps, and AddPowerPoints clamps the pool to powerPointsCap.
    /// </summary>
    public static int levelCap = 350;
    public static int powerPointsCap = 1747;

    public static int challengeMaxNumber = 50;
    public static float characterGravity = 25f;

    public static void SetCharacter ( string characterName )
    {
        // The character name goes to plain PlayerPrefs, so none of the CryptoPlayerPrefs deletions
        // below touch it.
        PlayerPrefs.SetString ( "Character", characterName );
    }

    public static string GetCharacter ()
    {
        return PlayerPrefs.GetString ( "Character" );
    }

    public static void SetStat ( string stat, float value )
    {
        CryptoPlayerPrefs.SetFloat ( stat, value );
    }

    public static float GetStat ( string stat )
    {
        return CryptoPlayerPrefs.GetFloat ( stat );
    }

    public static void ResetStats ()
    {
        // Spent points are refunded by making the spendable balance equal to the lifetime pool
        // before the upgrades bought with them are erased.
        SetStat ( powerPoints, GetStat ( powerPointsPool ) );

        // reset attribute upgrade
        CryptoPlayerPrefs.DeleteKey ( basePowerLevelUpgrade );
        CryptoPlayerPrefs.DeleteKey ( fullPowerLevelUpgrade );
        CryptoPlayerPrefs.DeleteKey ( speedUpgrade );
        CryptoPlayerPrefs.DeleteKey ( luckUpgrade );

        // reset all attacks upgrade
        CryptoPlayerPrefs.DeleteKey ( comboAttack );
        CryptoPlayerPrefs.DeleteKey ( rushAttack );
        CryptoPlayerPrefs.DeleteKey ( teleportAttack );
        CryptoPlayerPrefs.DeleteKey ( smallBlast );
        CryptoPlayerPrefs.DeleteKey ( bigBlast );

        // reset transformation upgrade
        CryptoPlayerPrefs.DeleteKey ( transformationLevel1 );
        CryptoPlayerPrefs.DeleteKey ( transformationLevel2 );
        CryptoPlayerPrefs.DeleteKey ( transformationLevel3 );
        CryptoPlayerPrefs.DeleteKey ( transformationLevel4 );

        // After the combo key is wiped, the double strike is re-equipped and its ability value
        // zeroed, so a combo stays equipped.
        Equip ( comboAttack, "Combo - Double Strike" );
        SetStat ( "Current Equiped" + comboAttack + "Ability Value", 0 );
    }

    public static void DeleteSavedData () {

        // Progress and upgrades are deleted but powerPointsPool is not, so earned points survive
        // and are handed back as spendable points further down.
        CryptoPlayerPrefs.DeleteKey ( level );
        CryptoPlayerPrefs.DeleteKey ( currentExp );
        CryptoPlayerPrefs.DeleteKey ( expToLevelUp );
        CryptoPlayerPrefs.DeleteKey ( powerPoints );

        CryptoPlayerPrefs.DeleteKey ( basePowerLevelUpgrade );
        CryptoPlayerPrefs.DeleteKey ( fullPowerLevelUpgrade );
        CryptoPlayerPrefs.DeleteKey ( speedUpgrade );
        CryptoPlayerPrefs.DeleteKey ( luckUpgrade );

        CryptoPlayerPrefs.DeleteKey ( comboAttack );
        CryptoPlayerPrefs.DeleteKey ( rushAttack );
        CryptoPlayerPrefs.DeleteKey ( teleportAttack );
        CryptoPlayerPrefs.DeleteKey ( smallBlast );
        CryptoPlayerPrefs.DeleteKey ( bigBlast );

        CryptoPlayerPrefs.DeleteKey ( transformationLevel1 );
        CryptoPlayerPrefs.DeleteKey ( transformationLevel2 );
        CryptoPlayerPrefs.DeleteKey ( transformationLevel3 );
        CryptoPlayerPrefs.DeleteKey ( transformationLevel4 );

        SetCharacter ( "Rice" );
        SetStat ( level, 1 );
        SetStat ( currentExp, 0 );
        SetStat ( expToLevelUp, defaultExpToLevelUp );
        SetStat ( powerPoints, GetStat ( powerPointsPool ) );

        Equip ( comboAttack, "Combo - Double Strike" );
        SetStat ( "Current Equiped" + comboAttack + "Ability Value", 0 );
	}

    /// <summary> 
    /// do not use this in a build version
    /// !! TESTING ONLY !!
    /// </summary>
    public static void UnlockAll ()
    {
        SetChallengeProgress ( 100 );
        SetGameEnergy ( maxGameEnergy );

        SetCharacter ( "Rice" );
        SetStat ( level, levelCap );
        SetStat ( currentExp, 0 );
        SetStat ( expToLevelUp, defaultExpToLevelUp );

        // Filling both the balance and the pool to 1747 leaves AddPowerPoints nothing more to add.
        SetStat ( powerPoints, DataManager.powerPointsCap );
        SetStat ( powerPointsPool, DataManager.powerPointsCap );

        Equip ( comboAttack, "Combo - Double Strike");
        SetStat ( "Current Equiped" + comboAttack + "Ability Value", 0 );
    }

    public static void InitPlayerCharacterStats ()
    {
        // The "Player Init" flag makes this first-launch setup run once, and DeleteSavedData does
        // not clear that flag.
        if ( !IsItemUnlocked ( "Player Init" ) ) {
            SetChallengeProgress ( 1 );
            SetCharacter ( "Rice" );
            SetStat ( level, 1 );
            SetStat ( currentExp, 0 );
            SetStat ( expToLevelUp, defaultExpToLevelUp );
            SetStat ( powerPoints, 0 );

            Equip ( comboAttack, "Combo - Double Strike" );
            SetStat ( "Current Equiped" + comboAttack + "Ability Value", 0 );

            UnlockItem ( "Player Init" );
        }
    }

    public static void InitMovesList ()
    {
        // On the first call this pauses the stage through the object tagged GameController and
        // opens the moves list canvas, and later calls do nothing; the tagged object must exist.
        if ( !IsItemUnlocked ( "Init Moves List" ) ) {

            StageController stageController = GameObject.FindWithTag ( "GameController" ).GetComponent <StageController> ();
            UIController uiController = new UIController ();
            GameObject UI_MovesList = Resources.Load ("UI/UI-MovesList") as GameObject;

            stageController.PauseGame();
        
            uiController.OpenCanvas(UI_MovesList);
            UnlockItem ( "Init Moves List" );
        }
    }

    // stats calculation for battle scenes
    public static float StatCalculate ( float baseStat, string upgrade, float multiplier )
    {
        // The result scales linearly with level and with upgrade count: level 10, base 10 and 5
        // upgrades at 0.3 give (10 × 10) × (1 + 1.5) = 250.
        return ( DataManager.GetStat(DataManager.level) * baseStat ) * ( 1 + ( DataManager.GetStat(upgrade) * multiplier ));
    }

    #endregion

    #region numbers and formating

    public static string ParseLongInteger ( long value )
    {
        // The n0 format inserts the current culture's group separator, so under a comma culture
        // 1234567 becomes "1,234,567" and then "1.234.567".
        return string.Format ("{0:n0}", value).Replace (",",".");
    }

    public static string ParseToDecimal (float value)
    {
        // Decimals are handled the other way round: 2.5 formats as "2.5" under a dot culture and
        // becomes "2,5".
        return string.Format ("{0}", value).Replace (".",",");
    }

	public static float RoundToDecimal (float value, int numberOfDecimals)
    {
        value *= numberOfDecimals;
        value = (int) value;
        value /= numberOfDecimals;

        return value;
    	}

    // parameter is a value between 0 and 100
    public static bool BoolChance ( int chance )
    {
		// Integer Range excludes its upper bound and yields 0 to 99, so chance 25 succeeds for 25
		// of 100 values, 0 never succeeds and 100 or more always does.
		int num = UnityEngine.Random.Range (0, 100);
        if ( num < chance )
        {
            return true;
        }
        return false;
    }
    #endregion

    #region generated challenge methods
    public static int collectedKeysCap = 10;

    public static string GetPickupGeneratedChallengeKeyID ()
    {
        // The current key ID is a plain string in the Equip store, while each key's count is a
        // float stat stored under the key ID itself.
        return GetEquip ( "Current Generated Challenge Key" );
    }

    public static void SetPickupGeneratedChallengeKeyID ( string keyID )
    {
        Equip ( "Current Generated Challenge Key", keyID );
    }

    public static void AddGeneratedChallengeKeys ()
    {
        string keyID = GetPickupGeneratedChallengeKeyID ();

        // Counts stop at collectedKeysCap, so at 10 the pickup still plays its effects but only
        // shows the full message.
        if ( GetGeneratedChallengeKeys ( keyID ) < collectedKeysCap ) {
            SetStat ( keyID, GetGeneratedChallengeKeys ( keyID ) + 1 );
            // The count is read again after the increment, so the banner shows the new total, for
            // example "4/10" after the fourth key.
            BattleText.TriggerNextWaveScreenText ( keyID + " key collected " + GetGeneratedChallengeKeys ( keyID ) + "/" + collectedKeysCap );
        } else {
            BattleText.TriggerNextWaveScreenText ( "Can't carry anymore " + keyID + " keys!" + GetGeneratedChallengeKeys ( keyID ) + "/" + collectedKeysCap );
        }

        // Both branches end here, which requires an object tagged Player; the particle object is
        // destroyed after its system's duration.
        Transform playerTransform = GameObject.FindWithTag ("Player").transform;

        GameObject pickUpSFX = Resources.Load("Audio/Sfx-pickUp") as GameObject;
        Sfx.PlaySoundEffect(pickUpSFX);

        GameObject keyPickUpFX = Instantiate(Resources.Load("Effects/PowerPointPickUp")) as GameObject;
        keyPickUpFX.transform.position = playerTransform.position;
        Destroy(keyPickUpFX, keyPickUpFX.GetComponent<ParticleSystem>().duration);
    }

    public static void RemoveGeneratedChallengeKeys ( string keyID )
    {
        // There is no floor, so calling this at zero stores -1.
        SetStat ( keyID, GetGeneratedChallengeKeys ( keyID ) - 1 );
    }

    public static int GetGeneratedChallengeKeys ( string keyID )
    {
        return (int) GetStat ( keyID );
    }

    public static void SetSaga ( string sagaName )
    {
        Equip ( "Saga Name", sagaName );
    }

    public static string GetSaga ()
    {
        return GetEquip ( "Saga Name" );
    }

    public static void SetChallengeType ( bool isMainChallenge )
    {
        // Only "Main" and "Side" are written, and IsMainChallenge treats anything but "Main", an
        // unset key included, as a side challenge.
        if ( isMainChallenge ) {
            Equip ( "Challenge Type", "Main" );
            return;
        }
        Equip ( "Challenge Type", "Side" );
    }

    public static bool IsMainChallenge ()
    {
        if ( GetEquip ( "Challenge Type" ) == "Main" ) {
            return true;
        }
        return false;
    }

    public static void SetChallengeIndex ( int value )
    {
        SetStat ( "Challenge Level", value );
    }

    public static int GetChallengeIndex () {
        return (int) DataManager.GetStat ( "Challenge Level" );
    }

    public static void SetSideChallengeIndex ( int value )
    {
        SetStat ( "Challenge Side", value );
    }

    public static int GetSideChallengeIndex () {
        return (int) DataManager.GetStat ( "Challenge Side" );
    }

    public static void SetCurrentChallengeLevel ( string currentLevel )
    {
        Equip ( "Current Level", currentLevel );
    }

    public static string GetCurrentChallengeLevel ()
    {
        return GetEquip ( "Current Level" );
    }

    public static void SetCurrentChallengeScene ( string sceneName )
    {
        Equip ( "Current Scene Name", sceneName );
    }

    public static string GetCurrentChallengeScene ()
    {
        return GetEquip ( "Current Scene Name" );
    }
    #endregion

    #region level and challenge progression

    public static void TriggerLevelComplete ( string levelName )
    {
        // Level completion uses the same flag as item unlocks, keyed by level name, so a level and
        // an item with the same name share one flag.
        UnlockItem ( levelName );
    }

    public static bool IsChallengeComplete ( string levelName )
    {
        return IsItemUnlocked ( levelName );
    }

    public static void SetChallengeProgress ( int value )
    {
        SetStat ( "Challenge progress", value );
    }

    public static int GetChallengeProgress () {
        return (int) DataManager.GetStat ("Challenge progress");
    }
    #endregion

    #region powerpoints and upgrade

    public static void AddPowerPoints ( int ppValue )
    {
        // The gain is clamped so the pool stops at powerPointsCap: a pool of 1740 plus 10 gives an
        // excess of 3, so only 7 is added. At the cap the gain becomes 0 and "+0" still pops up.
        if ( DataManager.GetStat ( DataManager.powerPointsPool ) + ppValue > DataManager.powerPointsCap ) {

            int excessPowerPointsValue = (int) DataManager.GetStat ( DataManager.powerPointsPool ) + ppValue - DataManager.powerPointsCap;
            ppValue -= excessPowerPointsValue;
        }

        // The balance and the lifetime pool grow by the same clamped amount, and ResetStats relies
        // on the pool to refund.
        DataManager.SetStat( DataManager.powerPoints, DataManager.GetStat(DataManager.powerPoints) + ppValue );
        DataManager.SetStat( DataManager.powerPointsPool, DataManager.GetStat(DataManager.powerPointsPool) + ppValue );

        Transform playerTransform = GameObject.FindWithTag ("Player").transform;

        GameObject pickUpSFX = Resources.Load("Audio/Sfx-pickUp") as GameObject;
        Sfx.PlaySoundEffect(pickUpSFX);

        GameObject powerPointPickUpFX = Instantiate(Resources.Load("Effects/PowerPointPickUp")) as GameObject;
        powerPointPickUpFX.transform.position = playerTransform.position;
        Destroy(powerPointPickUpFX, powerPointPickUpFX.GetComponent<ParticleSystem>().duration);

        BattleText.TriggerDamageText("+" + ppValue + "\nPower Point", playerTransform.position, false);
    }


    #endregion

    #region item
    public static bool IsItemUnlocked ( string itemName )
    {
        // Only the exact string "True" unlocks, so both LockItem's "False" and a missing key read
        // as locked.
        if ( CryptoPlayerPrefs.GetString ( itemName + "Unlocked" ) != "True" ) {
            return false;
        }
        return true;
    }

    public static void UnlockItem ( string itemName )
    {
        CryptoPlayerPrefs.SetString ( itemName + "Unlocked", "True" );
    }

    public static void LockItem ( string itemName )
    {
        CryptoPlayerPrefs.SetString ( itemName + "Unlocked", "False" );
    }

    public static void Equip ( string key, string value )
    {
        CryptoPlayerPrefs.SetString ( key, value );
    }

    public static string GetEquip ( string key )
    {
        return CryptoPlayerPrefs.GetString ( key );
    }
    #endregion

    #region rewards
    public static string rewardEnergy = "Energy Bonus";

    public static string rewardExpBonus = "Exp Bonus";
    public static float rewardExpBonusValue = 2.0f;

    public static string rewardPowerPointDropBonus = "Power Point Drop Bonus";
    public static float rewardPowerPointDropBonusValue = 1.5f;

    public static string rewardRetry = "Reward Retry";
    public static string rewardNextChallenge = "Reward Next Challenge";


    #endregion

    #region energy consuming

    /// <summary>
    /// While true, the next DeactivateRewardsLogic call removes active bonuses and then clears the
    /// flag.
    /// </summary>
    public static bool rewardDeactivate;

    public static int GetGameEnergy ()
    {
        return (int) DataManager.GetStat ( "Game Energy" );
    }

    public static void SetGameEnergy ( int value )
    {
        DataManager.SetStat ( "Game Energy", value );
    }

    public static void AddEnergy ( int value )
    {
        // The sum is stored without clamping to maxGameEnergy.
        int energy = GetGameEnergy ();
        energy += value;
        SetGameEnergy ( energy );
    }

    public static int maxGameEnergy = 7;

    public static void ConsumeGameEnergy ()
    {
        // Energy stops at zero, so consuming with none left keeps it at 0.
        if ( GetGameEnergy() > 0 ) {
            int energy = GetGameEnergy ();
            energy -= 1;
            SetGameEnergy ( energy );
        }
    }

    #endregion

    #region highscore
    public static void SetHighscore ( long value )
    {
        // format to remove the dot that separates millions
        string scoreString = ParseLongInteger ( value );
        // Stripping the separators stores digits only, so 1234567 goes to "1.234.567" and then to
        // "1234567", which GetHighscore can parse back.
        scoreString = scoreString.Replace (".", string.Empty);

        CryptoPlayerPrefs.SetString ( "Highscore", scoreString );
    }

    public static long GetHighscore ()
    {
        string scoreString = CryptoPlayerPrefs.GetString ( "Highscore" );
        Debug.Log ("Highscore: " + scoreString);
        // An unset highscore returns 0 instead of reaching Convert.ToInt64.
        if ( scoreString == string.Empty || scoreString == null) {
            return 0;
        }
        return Convert.ToInt64 ( scoreString );
    }
    #endregion

    public static void DeactivateRewardsLogic ()
    {
		if ( rewardDeactivate ) {
            // The label depends on which bonuses are active: the exp bonus alone gives "Exp Bonus
            // Deactivated" and both give "All Bonuses Deactivated". With neither active no popup
            // appears, but the flag is still cleared.
            if ( IsItemUnlocked ( rewardExpBonus ) || IsItemUnlocked ( rewardPowerPointDropBonus ) ) {
                string concatString = string.Empty;
                if ( IsItemUnlocked ( rewardExpBonus ) && !IsItemUnlocked ( rewardPowerPointDropBonus ) ) {
                    concatString = "Exp Bonus ";
                } else if ( !IsItemUnlocked ( rewardExpBonus ) && IsItemUnlocked ( rewardPowerPointDropBonus ) ) {
                    concatString = "Power Point Drop Bonus ";
                } else if ( IsItemUnlocked ( rewardExpBonus ) && IsItemUnlocked ( rewardPowerPointDropBonus ) ) {
                    concatString = "All Bonuses ";
                }
                BattleText.TriggerBonusPopUp ( concatString + "Deactivated" );
                LockItem ( rewardExpBonus );
                LockItem ( rewardPowerPointDropBonus );
            }
            rewardDeactivate = false;
		}
	}
}
