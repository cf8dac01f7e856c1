/*
 * Collectible key: once the Player-tagged object comes within 1 unit, it calls
 * DataManager.AddGeneratedChallengeKeys and destroys itself.
 */
using UnityEngine;

public class TierKey : MonoBehaviour {

	Transform player;

	void Start () {
		player = GameObject.FindWithTag("Player").transform;
	}

	void Update () {
		float distance = Vector3.Distance(transform.position, player.position);
		if (distance <= 1)
		{
			PickUpKey();
		}
	}

	void PickUpKey() {
		DataManager.AddGeneratedChallengeKeys();
		Destroy(gameObject);
	}
}
