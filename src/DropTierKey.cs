/*
 * Rolls dropChance through DataManager.BoolChance and, on success, spawns the Items/TierKey prefab
 * at this position.
 */
using UnityEngine;

public class DropTierKey : MonoBehaviour
{
	public int dropChance;
	
	public void DropKey()
	{
		bool drop = DataManager.BoolChance(dropChance);
		
		if(drop) {
			GameObject key;
	
			key = Instantiate(Resources.Load("Items/TierKey")) as GameObject;
			
			key.transform.position = transform.position;
		}
	} 
}
