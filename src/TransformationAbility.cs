using UnityEngine;

/// <summary>
/// Skin manager.
/// Controls the skin transformation related stats. 
/// The skin manager also triggers the skin GFX like aura colors and transformation effect
/// </summary>
public class TransformationAbility : MonoBehaviour {

	/* Set the alternate form name here */
	public string transformationName;

	public CharacterActions action;

	public Transform blastPivot;

	/* Used to match all aura colours from the skin GFX */
	Color32 auraColor;

	/* Normal aura particle */
	public ParticleSystem auraNormal;

	/* Power up aura particle */
	public ParticleSystem auraPowerUp;

	/* Power dash aura particle */
	public ParticleSystem auraPowerDash;

	public GameObject transformationEffect;

	public float formSpeedMultiplier;
	public float formPowerLevelMultiplier;
	public float formCost;

	public bool keepFullPowerLevel;

	public bool retainEnergy;

	/// <summary>
	/// Overwritten by InitSkin on every enable, which reads the parent's CharacterActions.
	/// </summary>
	public void InitCharacterActions(CharacterActions component) {
		action = component;
	}

	void OnEnable() {
		InitSkin();
	}

	void Update() {
		PowerAuraLogic();
	}

	void InitSkin() {
		/* Minimum multiplier is 1 to ensure the character will not have negative values */
		if (formPowerLevelMultiplier < 1) {
			formPowerLevelMultiplier = 1;
		}

		if (formSpeedMultiplier < 1) {
			formSpeedMultiplier = 1;
		}

		// The skin must be a direct child of the object carrying CharacterActions.
		action = transform.parent.GetComponent<CharacterActions> ();

		/* Overrides the animations if applicable */
		action.animController = GetComponent<Animator> ();

		/* Set the blast pivot point */
		action.blastPivot = blastPivot;

		action.formMultiplier = formPowerLevelMultiplier;
		action.formCost = formCost;
		action.formSpeedMultiplier = formSpeedMultiplier;

		/* Send transformation name data to the character actions as master */
		action.transformationName = transformationName;

		/* Set up each aura color as it was set in the editor, then change the alpha of that color */
		if (auraNormal != null) {
			// Alpha 125 out of 255 keeps the editor colour but about half opaque.
			byte colorAlpha = 125;
			auraColor = new Color (auraNormal.startColor.r, auraNormal.startColor.g, auraNormal.startColor.b, colorAlpha / 255f);
			auraNormal.startColor = auraColor;
		} else {
			Debug.Log ("Normal Aura Not Set On Skin Controller");
		}

		if (auraPowerUp != null) {
			// Power up and dash auras reuse the normal aura's colour, and keep their own if
			// auraNormal is missing.
			if (auraNormal != null) {
				auraPowerUp.startColor = auraColor;
			}
		} else {
			Debug.Log ("Power Up Aura Not Set On Skin Controller");
		}

		if (auraPowerDash != null) {
			if (auraNormal != null) {
				auraPowerDash.startColor = auraColor;

				if (auraPowerDash.transform.childCount > 0) {
					ParticleSystem aura = auraPowerDash.transform.GetChild (0).GetComponent<ParticleSystem> ();
					aura.startColor = auraColor;
				}
			}
		} else {
			Debug.Log ("Power Dash Aura Not Set On Skin Controller");
		}
	}

	void PowerAuraLogic() {
		if (auraNormal != null) {
			bool characterPowerStatus = true;
			// The normal aura hides while powering up, dashing or dead, when the other auras take
			// over.
			if (action.powerDashing || action.poweringUp || action.dead) {
				characterPowerStatus = false;
			}

			/* Set the alpha level to the character power level */
			auraNormal.startColor = new Color32 (auraColor.r,
												 auraColor.g,
												 auraColor.b,
												((byte) (100f * action.characterStats.energyLevel)));

			if (auraNormal.transform.childCount > 0) {
				foreach (Transform child in auraNormal.transform) {
					ParticleSystem aura = child.GetComponent<ParticleSystem> ();
					aura.startColor = new Color32 (auraColor.r,
												   auraColor.g,
												   auraColor.b,
												   ((byte) (100f * action.characterStats.energyLevel)));
				}
			}

			ParentParticleEmissionTrigger (auraNormal, characterPowerStatus);
			/* If not children, assume index 0 */
			ChildParticleEmissionTrigger (auraNormal, 0, characterPowerStatus);
		}

		if (auraPowerUp != null) {
			ParentParticleEmissionTrigger (auraPowerUp, action.poweringUp);
			ChildParticleEmissionTrigger (auraPowerUp, 0, action.poweringUp);
		}

		if (auraPowerDash != null) {
			ParentParticleEmissionTrigger (auraPowerDash, action.powerDashing);
			ChildParticleEmissionTrigger (auraPowerDash, 0, action.powerDashing);
		}
	}

	void ParentParticleEmissionTrigger(ParticleSystem particle, bool trigger) {
		ParticleSystem.EmissionModule emission = particle.emission;
		emission.enabled = trigger;
	}

	/// <summary>
	/// childIndex is ignored; every particle system under the parent is toggled, including the
	/// parent itself.
	/// </summary>
	void ChildParticleEmissionTrigger(ParticleSystem parent, int childIndex, bool trigger) {
		if (parent.transform.childCount > 0) {
			ParticleSystem[] childrenParticles = parent.transform.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem child in childrenParticles) {
				ParticleSystem.EmissionModule emission = child.emission;
				emission.enabled = trigger;
			}
		}
	}

	public void TriggerTransformationEffect() {
		GameObject effect = Instantiate (transformationEffect);
		effect.transform.position = transform.position + transform.up * 0.75f;
		// Lives for one run of its particle system, placed 0.75 units up from the skin.
		Destroy (effect, effect.GetComponent <ParticleSystem> ().duration);

		Sfx.PlaySoundEffect(Resources.Load("Audio/Sfx-transformation") as GameObject);
	}

    /// <summary>
    /// Animation Event called by the skin's animation
    /// </summary>
	public void TriggerGfxEffect(GameObject gfx) {
		Gfx.TriggerGfx(gfx, transform.position, transform.rotation);
	}

	public void TeleportEvent(float distance) {
		action.Teleport(distance, 0f);
	}

	void SetStepInSpeed(float stepInSpeedValue) {
		action.SetStepInSpeed(stepInSpeedValue);
	}

	void TriggerStepIn(float stepInTimerValue) {
		action.TriggerStepIn(stepInTimerValue);
	}

	void SetFallSpeed(float fallSpeed) {
		action.SetFallSpeed(fallSpeed);
	}

	void TriggerFall(float fallTimer) {
		action.TriggerFall(fallTimer);
	}

	void AttackHit(float attackHitDamageMultiplier) {
		action.AttackHit (attackHitDamageMultiplier);
	}

	/// <summary>
	/// As with blasts, only stun 4 is kept; any other value becomes a random 1 to 3.
	/// </summary>
	void TriggerStun(int stunState) {

		if (stunState == 4) {
			action.TriggerStun (4);
		} else {
			int stun = Random.Range (1, 4);
			action.TriggerStun (stun);
		}
	}

	void InitBlastType() {
		action.InitBlastType ();
	}

	public void ReleaseBlast() {
		action.ReleaseBlast ();
	}

	public void OrientTarget() {
		action.OrientTarget ();
	}

	public void TriggerSfx(GameObject sfx) {
		Sfx.PlaySoundEffect (sfx);
	}

	public void BlastGfx(GameObject gfx) {
		Gfx.TriggerGfx (gfx, blastPivot.transform.position, blastPivot.transform.rotation);
	}
        
	public void ResetTransformationEvent() {
		// Only an enemy's transformation ends the stage event that freezes player input.
		if (transform.parent.tag == "Enemy" && StageController.triggerEvent) {
			StageController.triggerEvent = false;
		}
	}
}
