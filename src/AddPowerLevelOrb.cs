/*
 * Flies a power orb toward a target with growing speed, and on arrival adds powerToAdd to the
 * target's power levels and plays the pickup effect and sound. While flying, it keeps the static
 * camera event target on itself and the stage event flag on. At pickup it hands the camera to the
 * target and sets the stage's disable timer and flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AddPowerLevelOrb : MonoBehaviour {

	public Transform target;

	public long powerToAdd;
	public bool affectHealth = false;

	float speed;

	void Start(){
		StageController.triggerEvent = true;

		// Start Trail
		foreach(Transform child in transform){
			ParticleSystem.EmissionModule emission = child.GetComponent<ParticleSystem>().emission;
			emission.enabled = true;
		}
	}

	void Update(){
		CameraController.eventTarget = transform;

		// Speed grows by 5 units per second every second, so after 2 seconds the orb moves 10
		// units per second.
		speed += 5f * Time.deltaTime;

		// Direction
		Vector3 direction = target.position - transform.position;
		transform.Translate (direction.normalized * speed * Time.deltaTime);
		Debug.DrawRay (transform.position, direction.normalized, Color.red);

		float _distance = Vector3.Distance(target.position, transform.position);
		
		// PickUp destroys the orb, so pickup within 1 unit happens once.
		if( _distance <= 1f){
			PickUp();
		}
	}

	void PickUp(){

		CharacterStats _charStats = target.GetComponent<CharacterStats>();
		
		_charStats.enemyBasePowerLevel += powerToAdd;
		_charStats.enemyFullPowerLevel += powerToAdd;
		
		_charStats.UpdateBaseStats();
		if( affectHealth ){
			_charStats.UpdateHealth();
		}
		
		// Pick Up Effect
		GameObject _pickUpEffect = Instantiate( Resources.Load ("Effects/PowerPointPickUp") ) as GameObject;
		_pickUpEffect.transform.position = target.position;
		Destroy(_pickUpEffect, _pickUpEffect.GetComponent<ParticleSystem>().duration);
		
		// Sound
		GameObject _sound = Resources.Load ("Audio/Sfx-pickUp") as GameObject;
		Sfx.PlaySoundEffect (_sound);
		
		// Camera Event
		CameraController.eventTarget = target;
		
		// Requires an object tagged GameController carrying a StageController.
		StageController _cont = GameObject.FindWithTag("GameController").GetComponent<StageController>();
		_cont.triggerEventDisableTimer = 1.5f;
		StageController.disableTriggerEvent = true;
		
		BattleText.TriggerExpText("+" + DataManager.ParseLongInteger(powerToAdd) + " Power Level", target.position);

		Destroy(this.gameObject);
	}
}
