using UnityEngine;

/// <summary>
/// A generated challenge's menu entry; the tier keys picked up in its stages count under keyID.
/// </summary>
public class ChallengeGeneratorSelectChallange : MonoBehaviour {

	public string keyID;
	public GameObject infoWindow;

	public void SelectChallenge () {
		DataManager.SetPickupGeneratedChallengeKeyID(keyID);
		Instantiate(infoWindow);
	}
}
