/*
 * Sets up one button in the challenge list and opens its info panel. A main challenge has no
 * parent, and it unlocks once the saved challenge progress reaches its index. A sub challenge
 * waits until its parent has loaded, unlocks only if the parent is completed, and takes its main
 * number from the parent. Setup runs once inside Update, guarded by hasLoaded. OpenInfoWindow
 * loads the matching Challenge prefab from Resources, records the selection in DataManager and
 * fills a new info panel from the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeSelect : MonoBehaviour {

    /// <summary>
    /// Becomes true once the one-time setup in Update has run; children read it to know when this
    /// object's isCompleted and indexes are ready.
    /// </summary>
    public bool hasLoaded = false;

    public GameObject parent;
    public int challengeIndex;
	public int mainParentIndex;

	/// <summary>
	/// Cached in Awake, and read only when parent is set.
	/// </summary>
	ChallengeSelect parentChallengeSelect;

	/// <summary>
	/// Picks the Resources path in OpenInfoWindow; it is checked separately from whether parent is
	/// set.
	/// </summary>
	public bool isMainChallenge = true;
	public bool isCompleted;
	public bool isUnlocked;

	public Color completedChallengeColor;
	public Color uncompletedChallengeColor;

	public GameObject iconLocked;
	public GameObject challangeInfoPanel;
	public Text text_challengeNumber;
	public Button button;

	void Awake() {
		// Completion is looked up by GameObject name, so the name must match the key DataManager
		// uses.
		isCompleted = DataManager.IsChallengeComplete (gameObject.name);

		if (parent != null) {
			parentChallengeSelect = parent.GetComponent<ChallengeSelect> ();
		}
	}
	
	void Update () {
		/* Main Challenges Setup Section */
		if (parent == null) {
			// A main challenge unlocks when GetChallengeProgress() is at least challengeIndex; for
			// example, progress 3 unlocks indexes 1 to 3 and locks 4.
			if (!hasLoaded) {
				/* If the challenge hasn't been unlocked */
                if (DataManager.GetChallengeProgress() < challengeIndex) {
                    isUnlocked = false;
                    text_challengeNumber.gameObject.SetActive(false);
                    iconLocked.SetActive(true);
                } else {
                    isUnlocked = true;
                    text_challengeNumber.gameObject.SetActive(true);
                    iconLocked.SetActive(false);

                    if (isCompleted) {
                        button.GetComponent<Outline>().effectColor = completedChallengeColor;
						text_challengeNumber.color = completedChallengeColor;
					} else {
                        button.GetComponent<Outline>().effectColor = uncompletedChallengeColor;
						text_challengeNumber.color = uncompletedChallengeColor;
                    }
                }

                text_challengeNumber.text = "" + challengeIndex;
				hasLoaded = true;
			}
			/* Sub Challenges Setup Section */
		} else if (parentChallengeSelect.hasLoaded) {
			// The child retries every frame until its parent has loaded, so the order in which
			// Update runs across objects does not matter.
			if (!hasLoaded) {
				/* If the parent has completed this challenge */
				if (parentChallengeSelect.isCompleted) {
					isUnlocked = true;

					if (isCompleted) {
						button.GetComponent<Outline>().effectColor = completedChallengeColor;
						text_challengeNumber.color = completedChallengeColor;
					}
				} else {
					isUnlocked = false;
				}

				// A sub challenge never shows the lock icon; while locked, its whole button is
				// hidden instead.
				iconLocked.SetActive (false);
				text_challengeNumber.gameObject.SetActive (isUnlocked);
				button.gameObject.SetActive (isUnlocked);

				// If the parent is a sub challenge, the parent's main number is copied; for
				// example, main 2 with child index 1 gives the label "2 - 1".
				if (parentChallengeSelect.parent != null) {
					mainParentIndex = parentChallengeSelect.mainParentIndex;
					text_challengeNumber.text = parentChallengeSelect.mainParentIndex + " - " + challengeIndex;
				} else {
					mainParentIndex = parentChallengeSelect.challengeIndex;
					text_challengeNumber.text = mainParentIndex + " - " + challengeIndex;
				}

				hasLoaded = true;
			}
		}
	}

	public void OpenInfoWindow() {
		// A locked challenge ignores the click.
		if (isUnlocked) {
			Challenge challengeInfo;
			if (isMainChallenge) {
				// A prefab with a Challenge component must exist at this path; for example, index
				// 3 loads "Challenges/Challenge-3".
				GameObject currentChallenge = Resources.Load ("Challenges/Challenge-" + challengeIndex) as GameObject;
				challengeInfo = currentChallenge.GetComponent<Challenge> ();
				DataManager.SetChallengeIndex (challengeIndex);
			} else {
				GameObject currentChallenge = Resources.Load ("Challenges/Challenge-" + mainParentIndex + "-" + challengeIndex) as GameObject;
				challengeInfo = currentChallenge.GetComponent<Challenge> ();
				// A sub challenge stores both the main index and its own side index.
				DataManager.SetChallengeIndex (mainParentIndex);
				DataManager.SetSideChallengeIndex (challengeIndex);
			}

			if (parent == null) {
				Debug.Log ("Challenge-" + DataManager.GetChallengeIndex ());
			} else {
				Debug.Log ("Challenge-" + DataManager.GetChallengeIndex () + "-" + DataManager.GetSideChallengeIndex ());
			}

			GameObject infoWindow = Instantiate (challangeInfoPanel);
			UIChallengeInfoPanel infoWindowPanel = infoWindow.GetComponent<UIChallengeInfoPanel> ();

			/* Add Challenge Information Here */
			infoWindowPanel.AddChallenge (challengeInfo);
			infoWindowPanel.SetCost (1);
			infoWindowPanel.status_location.text = "" + challengeInfo.sceneName;
			if (challengeInfo.waves.Length > 0) {
				infoWindowPanel.status_waves.text = "" + challengeInfo.waves.Length;
			} else {
				Debug.LogError("Challenge cannot have 0 waves");
			}
			if (challengeInfo.unlockable != null) {
				// The reward name is shown until DataManager reports that item as unlocked.
				if (!DataManager.IsItemUnlocked(challengeInfo.unlockable.name)) {
					infoWindowPanel.status_reward.text = "" + challengeInfo.unlockable.name;
				} else {
					infoWindowPanel.status_reward.text = "Reward claimed!";
				}
			} else {
				infoWindowPanel.status_reward.text = "- No reward";
			}

			DataManager.SetChallengeType (isMainChallenge);
			DataManager.SetCurrentChallengeLevel (gameObject.name);
		}
	}
}
