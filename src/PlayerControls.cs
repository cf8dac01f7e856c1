/// <summary>
/// Player controls.
/// </summary>
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Start's GetComponent relies on this component being present.
/// </summary>
[RequireComponent (typeof (CharacterActions))]
public class PlayerControls : MonoBehaviour {

	CharacterActions characterActions;
	/// <summary>
	/// Stays null in testingMode, which skips all the button-icon work.
	/// </summary>
	StageController stageController;

	/// <summary>
	/// Counts Block presses; two presses within the tapTimer window trigger a teleport.
	/// </summary>
	public int teleportTapTrigger;
	public float tapTimer;

	/// <summary>
	/// Seconds since the last rush attack, counted up in UpdatePlayerInputButtonsIcons until it
	/// reaches rushAttack.cooldown.
	/// </summary>
	public float rushAttackCooldownTimer;
	/// <summary>
	/// Set only in UpdatePlayerInputButtonsIcons, so without a stage UI instance it keeps whatever
	/// value it holds, and IsRushAttack depends on that value.
	/// </summary>
	public bool isRushAttackReady;

    // Use this for initialization
    void Start() {
		characterActions = GetComponent<CharacterActions> ();
		/* Assuming character hasn't been loaded in testing mode, grab the stage info for reference */
		if (!characterActions.testingMode) {
			// Needs an object tagged GameController that has a StageController.
			stageController = GameObject.FindWithTag ("GameController").GetComponent<StageController> ();
		}
	}

    /// <summary>
    /// Updates the in LateUpdate so that other scripts can do updates before the player char in the queue
    /// </summary>
	void LateUpdate() {
		// During game over or a triggered event, input is ignored and every action flag is cleared
		// each frame, so the character stays idle.
		if (!StageController.gameOver && !StageController.triggerEvent) {
			ControlInputs ();
			ActionInputs ();
			UpdatePlayerInputButtonsIcons ();
		} else {
			characterActions.hit = false;
			characterActions.teleportTriggered = false;
			characterActions.powerDashing = false;
			characterActions.poweringUp = false;
			characterActions.attacking = false;
			characterActions.blasting = false;
			characterActions.moving = false;
			characterActions.blocking = false;
			characterActions.inputX = 0;
			characterActions.inputY = 0;
		}

		// Death sets the shared gameOver flag, so from the next frame the idle branch runs.
		if (characterActions.dead) {
			characterActions.characterStats.TriggerUIHub (false);
			StageController.gameOver = true;
		}
	}

	void ControlInputs() {
		if (!(characterActions.attacking || characterActions.blasting || characterActions.blocking)) {
			// Touch and raw keyboard axes are added together, so both at 1 give 2.
			characterActions.inputX = 	CrossPlatformInputManager.GetAxis ("Horizontal") + Input.GetAxisRaw ("Horizontal");
			characterActions.inputY = 	CrossPlatformInputManager.GetAxis ("Vertical") + Input.GetAxisRaw ("Vertical");
		} else {
			characterActions.inputX = 0;
			characterActions.inputY = 0;
		}
	}

    /// <summary>
    /// This controls most of the character's action like attacks, blasts, teleports and power action
    /// </summary>
	void ActionInputs() {

		// The rush attack is used only when one is assigned and IsRushAttack passes; otherwise the
		// combo is used.
		if (CrossPlatformInputManager.GetButtonDown ("Attack") || Input.GetButtonDown ("Attack")) {
			if (characterActions.attacks.rushAttack != null) {
				if (IsRushAttack ())
				{
					characterActions.TriggerAttack (characterActions.attacks.rushAttack);
					// Restarts the rush cooldown, which the UI method counts back up.
					rushAttackCooldownTimer = 0;
				} else {
					characterActions.TriggerAttack (characterActions.attacks.combo);
				}
			} else {
				characterActions.TriggerAttack (characterActions.attacks.combo);
			}
			Debug.Log (characterActions.currentAttack);
		}

		/* Charge blasts depending on moving status */
		if (!characterActions.moving) {
			// Standing still fires the small blast; moving fires the big blast.
			if (CrossPlatformInputManager.GetButtonDown ("Blast") || Input.GetButtonDown ("Blast")) {
				characterActions.TriggerBlast (characterActions.attacks.smallBlast);
				Debug.Log (characterActions.currentBlast);
			}
		} else {
			if (CrossPlatformInputManager.GetButtonDown ("Blast") || Input.GetButtonDown ("Blast")) {
				characterActions.TriggerBlast (characterActions.attacks.bigBlast);
				Debug.Log (characterActions.currentBlast);
			}
		}

		/* Trigger teleport by tapping block/teleport button twice */
		tapTimer -= Time.deltaTime;

		// When the tap window runs out, the press count resets.
		if (tapTimer <= 0) {
			teleportTapTrigger = 0;
		}

		if (CrossPlatformInputManager.GetButtonDown ("Block") || Input.GetButtonDown ("Block")) {
			teleportTapTrigger++;
			// Each press reopens a 0.5 s window; presses 0.3 s apart reach 2 and teleport, while
			// presses 0.6 s apart reset to 0 in between and only reach 1.
			tapTimer = 0.5f;

			if (teleportTapTrigger >= 2) {
				characterActions.TriggerTeleport ();
			}

			// A press during an attack or blast still counts toward a teleport but does not start
			// blocking.
			if(!(characterActions.attacking || characterActions.blasting)) {
				characterActions.blocking = true;
			}
		}

		if (CrossPlatformInputManager.GetButtonUp ("Block") || Input.GetButtonUp ("Block")) {
			characterActions.blocking = false;

			if (tapTimer <= 0) {
				teleportTapTrigger = 0;
			}
		}

        /* Trigger power ups and power dashes */
        if (CrossPlatformInputManager.GetButtonDown ("Energy") || Input.GetButtonDown ("Energy")) {
			// The same Energy press is also read further down; standing still powers up, and
			// moving starts a power dash there instead.
			if (!(characterActions.attacking || characterActions.blasting)) {
				if (characterActions.moving) {
					characterActions.poweringUp = false;
				} else {
					characterActions.poweringUp = true;
				}
			}
		}

		if (CrossPlatformInputManager.GetButtonUp ("Energy") || Input.GetButtonUp ("Energy")) {
			characterActions.poweringUp = false;
		}

		if (CrossPlatformInputManager.GetButtonDown ("Energy") || Input.GetButtonDown ("Energy")) {
			if (characterActions.moving) {
				characterActions.TriggerPowerDash ();
			}
		}

		// Releasing Energy ends both the power up and the dash.
		if (CrossPlatformInputManager.GetButtonUp ("Energy") || Input.GetButtonUp ("Energy")) {
			characterActions.powerDashing = false;
		}
	}

    /// <summary>
    /// Update the UI mobile touch screen buttons which are exported from the Challenge prefab
    /// </summary>
    void UpdatePlayerInputButtonsIcons() {
		// Skipped in testingMode or when no player input UI exists.
		if (stageController != null) {
			if (stageController.UI_PlayerInputInstance != null) {
				UIPlayerControls UIControls = stageController.UI_PlayerInputInstance.GetComponent<UIPlayerControls> ();

				if (characterActions.teleportTriggered) {
					UIControls.UpdateButtonNormalColor (UIControls.buttonBlock, UIControls.alternateColor);
				} else {
					UIControls.UpdateButtonNormalColor (UIControls.buttonBlock, UIControls.defaultColor);
				}

				if (characterActions.attacks.avoidAttack != null) {
					// For example, 1.5 / 3 fills the icon to 0.5.
					float teleportFillAmount = characterActions.teleportAttackCooldown / characterActions.attacks.avoidAttack.cooldown;
					UIControls.teleportCooldownIcon.fillAmount = teleportFillAmount;
				} else {
					UIControls.teleportCooldownIcon.fillAmount = 0;
				}

				if (characterActions.attacks.rushAttack != null) {
					if (IsRushAttack ()) {
						UIControls.iconAttack.sprite = UIControls.rushAttackIcon;
						UIControls.UpdateButtonNormalColor (UIControls.buttonAttack, UIControls.alternateColor);
					} else {
						UIControls.iconAttack.sprite = UIControls.comboAttackIcon;
						UIControls.UpdateButtonNormalColor (UIControls.buttonAttack, UIControls.defaultColor);
					}

					// The timer rises by deltaTime per frame until it reaches the cooldown; the
					// ready flag turns true on the frame after that. For example, 1 s into a 4 s
					// cooldown fills the icon to 0.25.
					if (rushAttackCooldownTimer < characterActions.attacks.rushAttack.cooldown) {
						isRushAttackReady = false;
						rushAttackCooldownTimer += Time.deltaTime;
					} else {
						isRushAttackReady = true;
					}

					float rushFillAmount = rushAttackCooldownTimer / characterActions.attacks.rushAttack.cooldown;
					UIControls.rushCooldownIcon.fillAmount = rushFillAmount;
				} else {
					UIControls.iconAttack.sprite = UIControls.comboAttackIcon;
					UIControls.UpdateButtonNormalColor (UIControls.buttonAttack, UIControls.defaultColor);
					UIControls.rushCooldownIcon.fillAmount = 0;
				}
				
				// The icons follow the same moving test that ActionInputs uses to pick the blast
				// and energy action.
				if (!characterActions.moving) {
					if (characterActions.attacks.smallBlast != null) {
						UIControls.iconBlast.sprite = UIControls.smallBlastIcon;
					} else {
						UIControls.iconBlast.sprite = UIControls.lockedAbilityIcon;
					}
					UIControls.UpdateButtonNormalColor (UIControls.buttonBlast, UIControls.defaultColor);

					UIControls.iconEnergy.sprite = UIControls.powerUpIcon;
					UIControls.UpdateButtonNormalColor (UIControls.buttonEnergy, UIControls.defaultColor);
				} else {					
					if (characterActions.attacks.bigBlast != null) {
						UIControls.iconBlast.sprite = UIControls.bigBlastIcon;
					} else {
						UIControls.iconBlast.sprite = UIControls.lockedAbilityIcon;
					}
					UIControls.UpdateButtonNormalColor (UIControls.buttonBlast, UIControls.alternateColor);

					UIControls.iconEnergy.sprite = UIControls.powerDashIcon;
					UIControls.UpdateButtonNormalColor (UIControls.buttonEnergy, UIControls.alternateColor);
				}
			}
		}
	}

	/// <summary>
	/// For example, rushDistanceReq 6 accepts distances from 6 to 10, and a target at y 0 with
	/// scale y 2 needs the player's y strictly between -1 and 1, with the cooldown ready.
	/// </summary>
	bool IsRushAttack() {
		// If the target is within the distance to trigger a rush attack
		if (characterActions.TargetDistance () >= characterActions.attacks.rushAttack.rushDistanceReq &&
			characterActions.TargetDistance () <= characterActions.attacks.rushAttack.rushDistanceReq + 4f) 
		{
			// If the player is within half the target's height of the target
			if (transform.position.y < characterActions.TargetPosition ().y + characterActions.target.localScale.y * 0.5f &&
				transform.position.y > characterActions.TargetPosition ().y - characterActions.target.localScale.y * 0.5f &&
				isRushAttackReady) {
				return true;
			}
		}
		return false;
	}
}
