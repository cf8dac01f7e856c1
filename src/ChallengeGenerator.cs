using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds generated challenges (such as endurance) from the main challenges the player has reached,
/// up to DataManager.challengeMaxNumber.
/// </summary>
public static class ChallengeGenerator {

	public static int numberOfWaves = 5;

	public static GameObject CreateChallengeGameobject () {
		GameObject challenge = new GameObject("Generated Challenge");
		challenge.AddComponent<Challenge>();
		return challenge;
	}

	/// <summary>
	/// Fills the challenge with random waves of the reached challenges, as inactive copies that
	/// StageController switches on one by one.
	/// </summary>
	public static void GenerateChallenge (Challenge challenge) {
		List<GameObject> reachedWaves = new List<GameObject>();
		foreach (Challenge reached in ReachedChallenges()) {
			reachedWaves.AddRange(reached.waves);
		}
		challenge.waves = new GameObject[numberOfWaves];
		for (int i = 0; i < numberOfWaves; i++) {
			GameObject wave = reachedWaves[Random.Range(0, reachedWaves.Count)];
			// The prefab is switched off while copied, so the copy's enemies wake only when their
			// wave starts.
			wave.SetActive(false);
			challenge.waves[i] = Object.Instantiate(wave);
			wave.SetActive(true);
		}
	}

	public static void SelectRandomStage () {
		List<Challenge> reached = ReachedChallenges();
		DataManager.SetCurrentChallengeScene(reached[Random.Range(0, reached.Count)].sceneName);
	}

	static List<Challenge> ReachedChallenges () {
		List<Challenge> reached = new List<Challenge>();
		for (int i = 1; i <= DataManager.GetChallengeProgress() && i <= DataManager.challengeMaxNumber; i++) {
			GameObject challenge = Resources.Load("Challenges/Challenge-" + i) as GameObject;
			if (challenge != null) {
				reached.Add(challenge.GetComponent<Challenge>());
			}
		}
		return reached;
	}
}
