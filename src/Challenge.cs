/*
 * Holds a challenge's scene name, wave prefabs and optional reward object.
 */
using UnityEngine;

public class Challenge : MonoBehaviour {

	public string sceneName;
	public GameObject[] waves;
	public GameObject unlockable;
}
