using UnityEngine;

/// <summary>
/// Power point dropped where an enemy died; the player picks it up within 1 unit, as a TierKey.
/// </summary>
public class PowerPointDrop : MonoBehaviour {

	public int powerPointValue = 1;

	Transform player;

	void Start () {
		player = GameObject.FindWithTag("Player").transform;
	}

	void Update () {
		float distance = Vector3.Distance(transform.position, player.position);
		if (distance <= 1)
		{
			PickUpPowerPoint();
		}
	}

	/// <summary>
	/// Adds the points to the save and to the stage's count, which the bonus drop is built from.
	/// </summary>
	void PickUpPowerPoint() {
		DataManager.AddPowerPoints(powerPointValue);
		GameObject.FindWithTag("GameController").GetComponent<StageController>().ppCollected += powerPointValue;
		Destroy(gameObject);
	}
}
