using UnityEngine;

/// <summary>
/// Very basic class that need to be extended for player attack or enemy attack
/// The script that extends this must use the [Serializable] tag 
/// </summary>
public class PhysicalAttack : MonoBehaviour {

    // Attack name identifier
    public string attackName;

    // Distance when the attack starts to hit
    [Header("Distance when the attack starts to hit")]
    public float attackRange;

    // In case of a player is selected, this range will not only move the player closer to the target
    // It will also play the attack automatically when this distance is reached
    [Header("How far from the target the AI starts to attack")]
    public float startAttackDistance;

    // In case of a player is selected, this range is used to detect if the attack is a rush attack when triggered
    [Header("Required distance to trigger a rush attack")]
    public float rushDistanceReq;

    // In case of a player is selected, this is the distance how far behind the enemy this attack will teleport the character
    [Header("Distance how far behind the enemy this attack will teleport the character")]
    public float attackTeleportDistance;

    /// <summary>
    /// Energy and cooldown are in the same units the attacker's own checks use; cooldown is also
    /// the divisor for the cooldown icon fill, so zero gives a bad fill amount.
    /// </summary>
    public float energyCost;
    public float cooldown;
}
