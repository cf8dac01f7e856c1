/*
 * Drives one node of a tree of transformation upgrades. Each node's slot id is "Transformation
 * Level" plus its level, and a child node is enabled only while its parent node is equipped. A
 * node saves which transformation fills its slot, along with a branch pool: its own cost plus the
 * pools of its equipped children, which unequipping refunds. Start links children to their parent,
 * and LateUpdate recomputes enabled, unlocked and equipped state, the pool and the buttons every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TransformationUpgrade : MonoBehaviour {

	private UICharacterCustomization characterCustomization;

	public string transformationSlotID;
	public string currentlyEquipedTransformation;
	public string currentTransformationPPPoolValue;
	public TransformationAbility transformation;
	public string transformationName;
	public int transformationLevel;
	public int transformationCost;
	public int poolValue;
	public int requiredLevelToUnlock;
	public bool unlocked;

	public Color32 _lockedColor;

	public bool equiped;

	public Text textTransformationName;
	public Text textTransformationCost;

	public bool isEnabled = true;

	public GameObject panelUpgrade;
	public GameObject panelLocked;
	public GameObject panelUnlocked;

	public GameObject buttonEquip;
	public GameObject buttonUnequip;
	public GameObject buttonEquiped;
	public GameObject buttonNotEnoughPP;

	/// <summary>
	/// Filled in by the parent's Start from its children list; a node without a parent is always
	/// enabled.
	/// </summary>
	public TransformationUpgrade parent;
	public List<TransformationUpgrade> children;
	
	public bool resetEquip = true;
	/// <summary>
	/// LateUpdate sets this false on seeing the node equipped, and ResetEquip and Unequip set it
	/// back after clearing the slot. That way a slot is cleared once per equip.
	/// </summary>
	private bool triggerUnequip = true;

	void Awake(){
		transformationName = transformation.name;
		panelLocked.GetComponent<Image> ().color = _lockedColor;
	}

	void Start () {
		characterCustomization = GameObject.Find ("CustomizationController").GetComponent<UICharacterCustomization> ();


		// For transformationLevel 2 this gives "Transformation Level 2", the prefix of every saved
		// key this node uses.
		transformationSlotID = "Transformation Level " + transformationLevel;

		// Name

		textTransformationName.text = GetTransformationName (transformationName);

		// Cost
		textTransformationCost.text = transformationCost + " PP";
		
		// Set Parent
		if( children.Count > 0 ){
			foreach(TransformationUpgrade child in children){
				child.parent = this;
			}
		}

	}

	void Update(){
		currentlyEquipedTransformation = DataManager.GetEquip (transformationSlotID);
		// These two fields are only written here; nothing in this class reads them.
		currentTransformationPPPoolValue = "" + GetTransformationPowerPointPoolValue ();

	}

	void LateUpdate(){
		// Set Enabled or Disabled
		if (parent != null) {
			if( parent.equiped ){
				isEnabled = true;
			}else{
				isEnabled = false;
				// A child whose parent is not equipped drops its own equip, so no equip survives
				// below an unequipped node.
				ResetEquip();
			}
		} else {
			isEnabled = true;
		}

		// Check if Unlocked
		if (DataManager.GetStat (DataManager.level) >= requiredLevelToUnlock || DataManager.IsItemUnlocked(transformationName)) {
			unlocked = true;
		} else {
			unlocked = false;
		}

		// Check if Equiped
		if (DataManager.GetEquip (transformationSlotID) != transformationName) {
			equiped = false;
		} else {
			equiped = true;
			triggerUnequip = false;

			// Cost 3 plus one equipped child with a pool of 2 gives 5. The pool is saved again
			// every frame while equipped.
			poolValue = transformationCost;
			if( children.Count > 0 ){
				foreach(TransformationUpgrade child in children){
					if( child.equiped ){
						poolValue += child.poolValue;
					}
				}
			}

			AdjustTransformationPowerPointPool(poolValue);
		}

		panelUpgrade.SetActive (isEnabled);
		panelUnlocked.SetActive (unlocked);
		
		// Lock or Unlock
		if (unlocked) {		
			panelLocked.SetActive (false);
		} else {
			panelLocked.SetActive (true);
		}

		if (!equiped) {
			// Free points plus this slot's saved pool must reach transformationCost, or only the
			// not-enough button shows.
			if(characterCustomization.powerPoints + GetTransformationPowerPointPoolValue() < transformationCost){
				buttonEquip.SetActive (false);
				buttonUnequip.SetActive (false);
				buttonEquiped.SetActive (false);
				buttonNotEnoughPP.SetActive(true);
			}else{
				buttonEquip.SetActive (true);
				buttonUnequip.SetActive (false);
				buttonEquiped.SetActive (false);
				buttonNotEnoughPP.SetActive(false);
			}
			
		}else{
			buttonEquip.SetActive (false);
			buttonUnequip.SetActive (true);
			buttonEquiped.SetActive (true);
			buttonNotEnoughPP.SetActive(false);
		}
	}
	
	public void Equip(){
		if (characterCustomization.CanUpgrade ()) {
			// Walks the transform siblings, not the parent field, and every sibling needs a
			// TransformationUpgrade. Each equipped sibling has its whole pool refunded and its
			// slot cleared before the new cost is charged.
			foreach( Transform childTransform in transform.parent){
				TransformationUpgrade _transformationUpgrade = childTransform.GetComponent<TransformationUpgrade>();
				
				if( _transformationUpgrade.equiped ){
					_transformationUpgrade.characterCustomization.ReturnPowerPoints( _transformationUpgrade.poolValue );
					_transformationUpgrade.poolValue = 0;

					_transformationUpgrade.ResetEquip();
				}
			}
			DataManager.Equip (transformationSlotID, transformationName);
			characterCustomization.RemovePowerPoints (transformationCost);
			
			AdjustTransformationPowerPointPool(transformationCost);
			
			if( parent != null ){
				// Re-saves the parent's pool as it stands; the parent's LateUpdate adds this
				// child's pool once it sees the child equipped.
				parent.AdjustTransformationPowerPointPool( parent.poolValue );
			}

			characterCustomization.UpgradeEnd ();
		}
	}
	
	public void Unequip(){
		if (characterCustomization.CanUpgrade ()) {
			// Acts only if this node recorded its own equip, and refunds the whole pool, including
			// equipped children.
			if( !triggerUnequip ){
				DataManager.Equip (transformationSlotID, string.Empty);
				characterCustomization.ReturnPowerPoints( poolValue );
				
				poolValue = 0;
				AdjustTransformationPowerPointPool(poolValue);
				triggerUnequip = true;
			}
			characterCustomization.UpgradeEnd ();
		}
	}

	public void ResetEquip(){
		// Refunds nothing. Equip refunds before calling this, while LateUpdate calls it for
		// children of an unequipped parent.
		if (!triggerUnequip) {
			DataManager.Equip (transformationSlotID, string.Empty);
			
			poolValue = 0;
			AdjustTransformationPowerPointPool(poolValue);
			triggerUnequip = true;
		}
	}
	
	void SetCurrentlyEquipedTransformationValue( string slotID, int value ){
		DataManager.SetStat (slotID + "Current Value" , value);
	}
	
	int GetCurrentlyEquipedTransformationValue(string transformationSlot){
		return (int) DataManager.GetStat (transformationSlot + "Current Value");
	}

	public void AdjustTransformationPowerPointPool( int value ){
		DataManager.SetStat (transformationSlotID + "Branch Pool" , value);
		Debug.Log(transformationSlotID + " Pool: " + GetTransformationPowerPointPoolValue());
	}
	
	public int GetTransformationPowerPointPoolValue(){
		return (int)DataManager.GetStat (transformationSlotID + "Branch Pool");
	}

	// Hint
	public void UpenHint(GameObject window){
		GameObject _panelHint = Instantiate (window);
		UIPopUpWindow _UIHint = _panelHint.GetComponent<UIPopUpWindow> ();
		_UIHint.title = "How to unlock";
		_UIHint.requiredLevelToUnlock = true;
		_UIHint.requiredLevel = requiredLevelToUnlock;
	}

	// Extract name
	string GetTransformationName(string tName){
		char splitChar = '-';
		string[] tNameSplit;
		tNameSplit = tName.Split(splitChar);

		tName = tNameSplit[1].Substring(1);
		return tName;
	}
}
