/*
 * Drives one stat upgrade row: a bar of up to five stars bought one level at a time with power
 * points. The level is saved under the stat name joined with the rank. Awake reads it, and
 * AddLevel, RemoveLevel and ResetStat save it again. LateUpdate redraws the lock state and buttons
 * every frame from saved data and the controller's free points.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatUpgrade : MonoBehaviour {

	private UICharacterCustomization customizationController;

	public GameObject locked;
	public GameObject unlocked;
	public Color32 _colorLocked;
	public Color32 _colorUnlocked;

	public string statName;
	public int statRank;
	public int statLevel;
	private string statID;
	public int statValue;
	public int statCost;
	private int maxLevel = 5;
	public int requredLevelToUnlock;

	public Text textStatCost;
	public Text textRank;
	public Text textRequiredToUnlock;
	public Image icon;
	public Image[] levelIcons;
	public Color activeStar;
	public Color unactiveStar;

	public Button ButtonAdd;
	public Button ButtonRemove;

	public GameObject notEnoughPP;

	void Awake(){
		customizationController = GameObject.Find ("CustomizationController").GetComponent<UICharacterCustomization> ();

		// For example, statName "Speed" with rank 2 gives "Speed2", used as both the saved level
		// key and the unlock key.
		statID = statName + statRank.ToString();

		statLevel = (int)DataManager.GetStat (statID);
		Debug.Log ("Stat Level: " + DataManager.GetStat(statID));

		UpdateIcons ();

		textRank.text = "" + statRank;
		textStatCost.text = statCost + " PP";
		textRequiredToUnlock.text = "" + requredLevelToUnlock;
	}

	void OnEnable(){
		// Awake has already set statID. Reaching the level saves an unlock that LateUpdate keeps
		// honouring afterwards.
		if (DataManager.GetStat (DataManager.level) >= requredLevelToUnlock) {
			DataManager.UnlockItem(statID);
		}
	}

	void LateUpdate(){
		if (DataManager.IsItemUnlocked (statID)) {
			GetComponent<Image> ().color = _colorUnlocked;
			locked.SetActive (false);
			unlocked.SetActive (true);
		} else {
			GetComponent<Image>().color = _colorLocked;
			locked.SetActive (true);
			unlocked.SetActive (false);
		}
		UpdateButtons ();
	}

	public void AddLevel(){
		if (customizationController.CanUpgrade ()) {
			if (statLevel < maxLevel) {

				// The level rises only with at least statCost free points; the save and
				// recalculation below run either way.
				if( customizationController.powerPoints >= statCost ){
					statLevel++;
					customizationController.RemovePowerPoints (statCost);
				}

				DataManager.SetStat (statID, statLevel);
				customizationController.CalculateStatUpgrades ();
			}
			UpdateIcons ();
			Debug.Log ("Current Stat Level: " + statLevel);

			customizationController.UpgradeEnd ();
		}
	}

	public void RemoveLevel(){
		if (customizationController.CanUpgrade ()) {
			if (statLevel > 0) {
				statLevel --;

				// Refunds statCost, the same amount AddLevel charges for one level.
				customizationController.ReturnPowerPoints( statCost );

				DataManager.SetStat (statID, statLevel);
				customizationController.CalculateStatUpgrades ();
			}
			UpdateIcons ();
			Debug.Log ("Current Stat Level: " + statLevel);

			customizationController.UpgradeEnd ();
		}
	}

	public void ResetStat(){
		// Only the level and stars change; power points and CalculateStatUpgrades are left alone.
		statLevel = 0;
		DataManager.SetStat (statID, statLevel);
		UpdateIcons ();
	}

	public void UpdateIcons(){
		for ( int i = 0; i < maxLevel; i ++) {
			// Colours the first statLevel stars, so at level 3 stars 0 to 2 are active and 3 and 4
			// inactive; levelIcons needs at least maxLevel entries.
			if( i <= statLevel - 1 ) {
				levelIcons[i].color = activeStar;
			}else{
				levelIcons[i].color = unactiveStar;
			}
		}
	}

	private void UpdateButtons(){ 
		textStatCost.text = statCost + " PP";
		textStatCost.color = Color.white;

		
		// Level 0
		if (statLevel <= 0) {
			if( customizationController.powerPoints >= statCost ){
				ButtonAdd.gameObject.SetActive (true);
				ButtonRemove.gameObject.SetActive (false);
				notEnoughPP.SetActive(false);
			}else{
				notEnoughPP.SetActive(true);
				ButtonAdd.gameObject.SetActive (false);
				ButtonRemove.gameObject.SetActive (false);
			}
			// Level 5
		}else if (statLevel >= maxLevel) {
			
			ButtonAdd.gameObject.SetActive (false);
			ButtonRemove.gameObject.SetActive (true);
			notEnoughPP.SetActive(false);
		}else if( customizationController.powerPoints >= statCost ){
			ButtonAdd.gameObject.SetActive (true);
			ButtonRemove.gameObject.SetActive (true);
			notEnoughPP.SetActive(false);
		}else {
			notEnoughPP.SetActive(true);
			ButtonAdd.gameObject.SetActive (false);
			ButtonRemove.gameObject.SetActive (true);
		}
	}


}
