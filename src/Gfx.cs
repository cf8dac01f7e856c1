/*
 * Spawns a particle effect prefab at a given pose; any instance carrying this component destroys
 * itself after its particle system's duration.
 */
using UnityEngine;

public class Gfx : MonoBehaviour 
{
	public ParticleSystem particle;

	void Start () {
		Destroy ( gameObject, particle.duration );
	}

	// instantiate Graphic Effects
	public static void TriggerGfx ( GameObject gfx, Vector3 position, Quaternion rotation ) {
		GameObject gfxInstance = Instantiate ( gfx );
		gfxInstance.transform.position = position;
		gfxInstance.transform.rotation = rotation;
	}
}
