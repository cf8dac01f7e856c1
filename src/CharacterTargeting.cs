/*
 * Keeps, for each character, a list of opposing transforms ordered nearest first. At Start, each
 * enemy adds the player to its own list and appends itself to the player's list, so the player's
 * list grows as enemies start. Each frame drops a destroyed entry if one exists, and otherwise
 * re-sorts unless the character is dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterTargeting : MonoBehaviour {
	
	private Transform thisTransform;
	public List<Transform> targets;
	private bool isPlayer;
	
	// Use this for initialization
	void Start ()
	{
		if(gameObject.tag == "Player") {
			isPlayer = true;	
		} else {
			isPlayer = false;	
		}
		
		thisTransform = transform;
		// Keeps the enemies that registered before this Start ran.
		if(targets == null) {
			targets = new List<Transform>();
		}
		
		if (!isPlayer) {
			// This assumes a Player-tagged object exists when an enemy starts.
			Transform playerTransform = GameObject.FindWithTag("Player").transform;
				
			targets.Add(playerTransform);
			
			playerTransform.GetComponent<CharacterTargeting>().AddTarget(transform);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Remove drops one null-equal entry per frame, and sorting waits until none remain,
		// because the comparer reads each entry's position.
		if(targets.Contains(null)) {
			targets.Remove(null);
		} else if(!GetComponent<CharacterActions>().dead) {
			SortTargetsByDistance();
		}
	}
	
	void AddAllEnemies ()
	{
		GameObject[] go;
		
		if(isPlayer) {
			go = GameObject.FindGameObjectsWithTag("Enemy");
		} else {
			go = GameObject.FindGameObjectsWithTag("Player");
		}
		
		if (go != null) {
			// Entries are appended without a duplicate check.
			foreach(GameObject enemy in go) {
				AddTarget (enemy.transform);
			}
		}
	}
	
	public void AddTarget (Transform _target)
	{
		targets.Add(_target);
	}
	
	public void RemoveTarget (Transform _target)
	{
		targets.Remove (_target);
	}
	
	public void  SortTargetsByDistance ()
	{
		// Sorts ascending by distance: targets 5 and 2 units away end up with the 2-unit one at
		// index 0.
		targets.Sort (delegate(Transform t1, Transform t2) {
			return Vector3.Distance (t1.position, thisTransform.position).CompareTo (Vector3.Distance (t2.position, thisTransform.position));			
		});
	}
}
