using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Challenge list save position.
/// Saves the in-game scrolling position
/// </summary>
public class ChallengeListSavePosition : MonoBehaviour {

	public string sagaName;
	public ScrollRect thisScrollRect;

	void Start () {

		// Falling back to the object name keeps saved positions keyed, but two lists with the same
		// name share one entry.
		if (sagaName == string.Empty) {
			sagaName = gameObject.name;
			Debug.LogError ("Saga Name field is empty. This is not recommended.");
		}

		GetPosition ();
	}

	public void SavePosition () {
		/* X */
		PlayerPrefs.SetFloat (sagaName + " position x", thisScrollRect.horizontalNormalizedPosition);
		/* Y */
		PlayerPrefs.SetFloat (sagaName + " position y", thisScrollRect.verticalNormalizedPosition);
	}

	void GetPosition () {
		float x = PlayerPrefs.GetFloat (sagaName + " position x");
		float y = PlayerPrefs.GetFloat (sagaName + " position y");

		/* For the first time the game has ever been ran on the device, set the position to the tutorial challenges */
		if (PlayerPrefs.GetString("Init Challenge List Position") != "True")
		{
			x = 0;
			y = 0.5f;
			PlayerPrefs.SetString("Init Challenge List Position", "True");
		}

		thisScrollRect.normalizedPosition = new Vector2 (x, y);
	}
}
