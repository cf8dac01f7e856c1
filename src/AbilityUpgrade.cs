/*
 * Drives one ability card on the character customization screen. It shows the ability's name and
 * power-point cost, works out whether the card is locked, equipped or affordable, and equips or
 * unequips the ability into its slot. Update reads saved state into flags, and LateUpdate turns
 * those flags into panel and button visibility in the same frame. The cost held by each slot is
 * saved as a stat keyed by abilityType, so every card of one type shares it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AbilityUpgrade : MonoBehaviour {

	private UICharacterCustomization customizationController;

	/// <summary>
	/// Names the equip slot and is part of the saved stat key; the value "Combo Attack" also hides
	/// buttons[2] in LateUpdate.
	/// </summary>
	public string abilityType = "Combo Attack";

	public Color _lockedColor;

	public bool isEnergyAttack;

	public Text textAbilityName;
	public GameObject ability;
	private string abilityID;

	public int abilityCost = 1;
	public Text textAbilityCost;

	public bool unlocked;
	public int requiredLevelToUnlock;
	
	public bool equiped = false;

	public bool hintLevel;

	public bool hintChallenge;
	public string challenge;

	public bool hintBoss;
	public string bossName;

	public GameObject[] buttons;
	public GameObject[] panels;

	void Start(){
		// Needs a scene object named CustomizationController with a UICharacterCustomization;
		// Equip, Unequip and LateUpdate all go through it for power points.
		customizationController = GameObject.Find ("CustomizationController").GetComponent<UICharacterCustomization> ();

		// The ability object's name serves both as the unlock id and as the value stored in the
		// equip slot.
		abilityID = ability.name;

		// Name
		if (isEnergyAttack) {
			textAbilityName.text = ability.GetComponent<EnergyAttack>().blastName;
		} else {
			textAbilityName.text = ability.GetComponent<PhysicalAttack>().attackName;
		}

		// Cost
		textAbilityCost.text = abilityCost + " PP";

		panels[0].GetComponent<Image> ().color = _lockedColor;
	}

	/// <summary>
	/// A card counts as unlocked at the required player level or when its id was unlocked
	/// separately. Because the flags are reread every frame, a change made by another card of the
	/// same slot type shows here too.
	/// </summary>
	void Update(){
		// Check if Unlocked
		if (DataManager.GetStat (DataManager.level) >= requiredLevelToUnlock || DataManager.IsItemUnlocked (abilityID)) {
			unlocked = true;
		} else {
			unlocked = false;
		}

		// Check if Equiped
		if (DataManager.GetEquip (abilityType) != ability.name) {
			equiped = false;
		} else {
			equiped = true;
		}
	}

	void LateUpdate(){

		// Lock or Unlock
		if (!unlocked) {

			panels [0].SetActive (true);
			panels [1].SetActive (false);

		} else {
			panels [0].SetActive (false);
			panels [1].SetActive (true);
				
			// Buttons
			if (!equiped) {
				// Not enough power points
				if( customizationController.powerPoints + CurrentlyEquipedAbilityValue() < abilityCost ){
					// The refund of whatever this slot holds counts toward the cost. With 2 free
					// points, 3 held and a cost of 4, 2 + 3 = 5 covers it and buttons[0] shows;
					// with a cost of 6 only buttons[3] shows.
					buttons[0].SetActive (false);
					buttons[1].SetActive (false);
					buttons[2].SetActive (false);
					buttons[3].SetActive (true);
				// Enough points to equip
				}else{					
					buttons[0].SetActive (true);
					buttons[1].SetActive (false);
					buttons[2].SetActive (false);
					buttons[3].SetActive (false);
				}

			}else{
				buttons[0].SetActive (false);
				buttons[1].SetActive (true);
				buttons[2].SetActive (true);
				buttons[3].SetActive (false);			
			}
		}


		// Runs after the switch above, so it wins even while the ability is equipped.
		if( abilityType == "Combo Attack" ){
			buttons [2].SetActive (false);
		}
	}

	/// <summary>
	/// Refunds the slot's current value before charging, so the net charge is the difference:
	/// swapping a 3-point ability for a 4-point one costs 1. Nothing happens unless CanUpgrade
	/// allows it.
	/// </summary>
	public void Equip(){
		if (customizationController.CanUpgrade ()) {
			// Return what was equiped
			customizationController.ReturnPowerPoints (CurrentlyEquipedAbilityValue ());
			DataManager.Equip (abilityType, ability.name);
			SetCurrentAbilityValue (abilityCost);

			customizationController.RemovePowerPoints (abilityCost);

			Debug.Log (abilityType + " " + (int)DataManager.GetStat ("Current Equiped" + abilityType + "Ability Value"));

			customizationController.UpgradeEnd ();
		}
	}

	public void Unequip(){
		if (customizationController.CanUpgrade ()) {
			DataManager.Equip (abilityType, string.Empty);
			customizationController.ReturnPowerPoints (abilityCost);

			SetCurrentAbilityValue (0);
			Debug.Log (abilityType + " " + (int)DataManager.GetStat ("Current Equiped" + abilityType + "Ability Value"));
			
			customizationController.UpgradeEnd ();
		}
	}

	/// <summary>
	/// The parts join without spaces, for example "Current EquipedCombo AttackAbility Value", so
	/// all cards of one type read and write one value.
	/// </summary>
	void SetCurrentAbilityValue(int value){
		DataManager.SetStat ("Current Equiped" + abilityType + "Ability Value" , value);
	}
	
	int CurrentlyEquipedAbilityValue(){
		return (int) DataManager.GetStat ("Current Equiped" + abilityType + "Ability Value");
	}

	// Hint
	public void UpenHint(GameObject window){
		GameObject _panelHint = Instantiate (window);
		UIPopUpWindow _UIHint = _panelHint.GetComponent<UIPopUpWindow> ();
		_UIHint.title = "How to unlock";
		_UIHint.requiredLevelToUnlock = true;
		_UIHint.requiredLevel = requiredLevelToUnlock;
	}
}
