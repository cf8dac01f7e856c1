/*
 * Positions the camera each frame: Update chooses endPos, and LateUpdate eases toward it and adds
 * shake. With a player target within followDistance, the camera frames both; otherwise it follows
 * the player at z -6. A static eventTarget, such as the flying power orb, takes over while the
 * stage event flag is on and the game is not over. The class also owns a target indicator and a
 * direction arrow parented to the player.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	
	public Transform player;
	CharacterActions playerActions;
	CharacterStats playerStats;
	Transform target;
	CharacterActions targetActions;
	CharacterStats targetStats;

	public float transitionSpeed = 1;
	public float followDistance = 15;

	Vector3 defaultPos;
	Vector3 followPos;
	Vector3 endPos;
	
	GameObject targetIndicator;
	Vector3 targetIndicatorPosition;
	
	GameObject pointToTarget;
	Vector3 pointToTargetPosition;
	Quaternion pointToTargetDirection;
	
	/// <summary>
	/// Shared scene-wide; this class clears it once the stage event is off or the game is over.
	/// </summary>
	public static Transform eventTarget;
	/// <summary>
	/// Once set, defaultPos stops following the player; nothing in this class clears the flag.
	/// </summary>
	bool canvasFloorLimitReached;
	
	// Setup
	void Start () {
		player = GameObject.FindWithTag ("Player").transform;
		playerActions = player.GetComponent<CharacterActions> ();
		playerStats = player.GetComponent<CharacterStats>();

		targetIndicator = Instantiate (Resources.Load ("UI/Target-Indicator")) as GameObject;
		pointToTarget = Instantiate (Resources.Load ("UI/Target-Direction-Indicator")) as GameObject;
		pointToTarget.transform.localScale = player.transform.localScale;
								
		// Parented at the player's origin so the arrow moves with the player; LateUpdate only sets
		// its rotation.
		pointToTarget.transform.parent = player;
		pointToTarget.transform.localPosition = Vector3.zero;
	}
	
	// Calculations
	void Update () {
		
		if( !canvasFloorLimitReached ){
			defaultPos = new Vector3( player.position.x, player.position.y, -6);
		}
		
		if (eventTarget == null) {
			// Target
			if( playerActions.target != null ){
				target = playerActions.target;
				targetActions = target.GetComponent<CharacterActions>();
				// The follow position below is the midpoint of player and target, pulled back
				// along -z by the target distance plus the product of their y scales plus 1. For a
				// distance of 4 and both scales 1, it sits 6 units behind the midpoint.
				targetStats = target.GetComponent<CharacterStats>();
				
				// Canvas
				followPos = ((target.position + player.position) * 0.5f) - (Vector3.forward * ((playerActions.TargetDistance () + target.localScale.y * player.localScale.y) + 1f));
				
				if (!StageController.gameOver) {
					if (playerActions.TargetDistance () < followDistance) {
						endPos = followPos;

						targetStats.TriggerUIHub(true);
						
						pointToTarget.SetActive (false);
						targetIndicator.SetActive (true);
					} else {
						endPos = defaultPos;
						
						targetStats.TriggerUIHub(false);

						pointToTarget.SetActive (true);
						targetIndicator.SetActive (false);
					}
				} else {

					targetStats.TriggerUIHub(false);

					pointToTarget.SetActive (false);
					endPos = defaultPos;
					
					CameraCanvasLimitationsHandler ();
				}
				
				
				// Indicators: the target indicator shows whenever the direction arrow does not.
				targetIndicator.SetActive (!pointToTarget.activeSelf);
				Debug.DrawLine (transform.position, (target.position + player.position) * 0.5f);
			// Default
			} else {
				target = null;
				targetActions = null;
				targetStats = null;
				targetIndicator.SetActive (false);
				pointToTarget.SetActive (false);
				endPos = defaultPos;
			}
		// Event Target
		}else if( StageController.triggerEvent && !StageController.gameOver ){
			endPos = new Vector3 (eventTarget.position.x, eventTarget.position.y, -6);
			transform.localPosition += UnityEngine.Random.insideUnitSphere * 5f * Time.deltaTime;
		}else{
			// The next frame falls back to player framing; endPos keeps its old value for this
			// one.
			eventTarget = null;
		}
		
	}
	
	// Set Position
	void LateUpdate(){
		// Covers the fraction transitionSpeed * deltaTime of the remaining gap each frame, so the
		// camera slows as it nears endPos.
		transform.position = Vector3.Lerp (transform.position, endPos, transitionSpeed * Time.deltaTime);
		
		pointToTargetDirection = Quaternion.LookRotation (playerActions.TargetDirection ());
		pointToTarget.transform.rotation = pointToTargetDirection;
		
		// Canvas
		if (target != null) {
			targetIndicator.transform.position = Vector3.Lerp (targetIndicator.transform.position,  target.position + (Vector3.up * (target.localScale.y * 0.6f)), 50 * Time.deltaTime);
		}
		
		// Power up
		if (target != null) {
			// When the target is stronger, only its powering up shakes the camera, and the
			// player's powering up is ignored. Otherwise the player's does. The shake scales with
			// 5 times the energy level.
			if( targetStats.currentPowerLevel > playerStats.currentPowerLevel ){
				if (targetActions.poweringUp) {
					transform.localPosition += UnityEngine.Random.insideUnitSphere * (5f * targetStats.energyLevel) * Time.deltaTime;
				}	
			}else if (playerActions.poweringUp) {
				transform.localPosition += UnityEngine.Random.insideUnitSphere * (5f * playerStats.energyLevel) * Time.deltaTime;
			}
		}else if(playerActions.poweringUp) {
			transform.localPosition += UnityEngine.Random.insideUnitSphere * (5f * playerStats.energyLevel ) * Time.deltaTime;
		}
	}

	void CameraCanvasLimitationsHandler(){
		float posYOffset = 2f;
		// The limit is reached once the camera's y drops below borderFloor + 2, for example below
		// 0 for a border of -2.
		float subtract = transform.position.y - posYOffset;
		
		if( subtract < StageController.borderFloor ){
			canvasFloorLimitReached = true;
		}
	}

}
