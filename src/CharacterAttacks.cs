/*
 * Fills the attack slots from prefabs under Resources for player-tagged objects, using the names
 * DataManager returns for each equipped slot. Other objects keep whatever the fields hold at
 * Start. The two loaders differ only in folder and component type, and each yields null when its
 * prefab is missing.
 */
using UnityEngine;

public class CharacterAttacks : MonoBehaviour
{
	public PhysicalAttack combo;
	public PhysicalAttack rushAttack;
	public PhysicalAttack avoidAttack;
	
	public EnergyAttack smallBlast;
	public EnergyAttack bigBlast;
	
	// Use this for initialization
	void Start ()
	{
		// Only the player loads from saved equipment, so enemies depend on references assigned on
		// the component.
		if(gameObject.tag == "Player") {
			// PHYSICAL ATTACKS
			combo = GetPhysicalAttack(DataManager.GetEquip(DataManager.comboAttack));
			rushAttack = GetPhysicalAttack(DataManager.GetEquip(DataManager.rushAttack));
			avoidAttack = GetPhysicalAttack(DataManager.GetEquip(DataManager.teleportAttack));
			
			// ENERGY ATTACKS
			smallBlast = GetEnergyAttack(DataManager.GetEquip(DataManager.smallBlast));
			bigBlast = GetEnergyAttack(DataManager.GetEquip(DataManager.bigBlast));
			
			Debug.Log(DataManager.GetEquip(DataManager.comboAttack));
			Debug.Log(DataManager.GetEquip(DataManager.rushAttack));
			Debug.Log(DataManager.GetEquip(DataManager.teleportAttack));
			
			Debug.Log(DataManager.GetEquip(DataManager.smallBlast));
			Debug.Log(DataManager.GetEquip(DataManager.bigBlast));
		}
		
		
		
		// This check runs for every tag, so it catches an enemy without a combo and a player whose
		// combo prefab did not load.
		if (combo == null)
		{
			Debug.LogError ("Combo attack is required");
		}
	}
	
	PhysicalAttack GetPhysicalAttack(string physicalAttackName)
	{
		GameObject attackObject;
		// For example, the name "A" loads "PhysicalAttacks/Player/A"; the as cast leaves null when
		// nothing loads.
		attackObject = Resources.Load("PhysicalAttacks/Player/" + physicalAttackName) as GameObject;
		if(attackObject != null) {
			// Unity returns null here when the prefab lacks the component.
			return attackObject.GetComponent<PhysicalAttack>();
		} else {
			return null;
		}
	}
	
	EnergyAttack GetEnergyAttack(string energyAttackName)
	{
		GameObject attackObject;
		attackObject = Resources.Load("EnergyAttacks/Player/" + energyAttackName) as GameObject;
		if(attackObject != null) {
			return attackObject.GetComponent<EnergyAttack>();
		} else {
			return null;
		}
	}
}
