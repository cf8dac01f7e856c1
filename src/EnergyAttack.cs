/*
 * Handles a blast projectile that follows the caster's blastPivot while attached. Once detached is
 * set, it flies forward in the x-y plane and may home on its target. Start scales power, turns on
 * the child emitters, faces playerDirection, decides whether to home, and registers the blast in
 * an Enemy target's incomingProjectiles. Hitting a character tagged targetTag applies fall, stun,
 * damage and energy; hitting a Blast or Untagged object, or running out of dieTimer, explodes it.
 * Both ways the blast is removed here clear its entry from the enemy's list.
 */
using UnityEngine;

public class EnergyAttack : MonoBehaviour {

	public string blastName;
	public string blastAnimation;
	public Transform blastPivot;

	/**
	 * 1 = lower body stun
	 * 2 = upper body stun
	 * 3 = whole body stun
	 * 4 = dizzy
	 **/
	public int stunState = 1;

	[HideInInspector]
	public string targetTag;

	[HideInInspector]
	public bool detached = false;
	/// <summary>
	/// Seconds of life, counted down every frame whether attached or not.
	/// </summary>
	public float dieTimer;

	[HideInInspector]
	public float power;

	[HideInInspector]
	public bool critChance;

	public float powerMultiplier;
	public float fallSpeed = 1f;
	public float targetEnergyReturn;
	public float blastCost;

	public float speed;

	public float fallTimer;

	public Vector3 playerDirection;

	public ParticleSystem.EmissionModule trailEmission;

	public Transform target;

	public ParticleSystem[] childParticles;

	public bool enableHomingAttack = false;
	private bool isHomingAttack = false;
	public float homingSpeed = 2f;
	/// <summary>
	/// Seconds after detachment before steering begins; it counts down only while homing is active.
	/// </summary>
	public float homingTimer = 0.5f;

	public GameObject explosion;
	public GameObject explosionSfx;

	void Start() {
		power *= powerMultiplier;

		foreach (ParticleSystem particle in childParticles)
		{
			ParticleSystem.EmissionModule emission = particle.emission;
			emission.enabled = true;
		}

		transform.rotation = Quaternion.LookRotation(playerDirection);

		// Without a target the vector is zero, so the blast never homes.
		Vector3 targetVector = target != null ? (target.position - transform.position).normalized : Vector3.zero;

		if (enableHomingAttack) {
			// Homing applies only when the target lies on the same horizontal side as the
			// direction of travel; for example, +x travel toward a target on the left gives no
			// homing, and zero x on either side never homes.
			if ((playerDirection.x > 0 && targetVector.x > 0) || (playerDirection.x < 0 && targetVector.x < 0)) {
				isHomingAttack = true;
			} else {
				isHomingAttack = false;
			}
		}

        if ((target != null) && (target.tag == "Enemy"))
        {
            EnemyAI targetInfo = target.GetComponent<EnemyAI>();
            targetInfo.incomingProjectiles.Add(transform);
        }
	}

	void LateUpdate() {

		if (!detached)
		{
			if (blastPivot != null)
			{
				transform.position = blastPivot.transform.position;
				// The collider stays off while the blast is attached, so it cannot hit anything
				// while charging.
				GetComponent<Collider>().enabled = false;
			} else {
				// Losing the pivot while still attached means the caster is gone, so the blast is
				// removed without exploding, leaving the enemy's list clear.
				ClearEnemyProjectileList();
				Destroy(gameObject);
			}
		} else {
			/* Adds a homing effect when the attack is moving towards, not away, from target */
			if (isHomingAttack) {
				homingTimer -= Time.deltaTime;
				if (homingTimer <= 0) {
					// Each frame the blast turns a fraction homingSpeed*deltaTime toward the
					// target; for example, 2 at 60 fps gives about 3.3% per frame.
					playerDirection = (target.position - transform.position).normalized;
					Quaternion targetRotation = Quaternion.LookRotation(playerDirection);
					transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, (homingSpeed * Time.deltaTime));
				}
			}
			transform.Translate(Vector3.forward * (speed) * Time.deltaTime);
			GetComponent<Collider>().enabled = true;
		}

		/* Lock the blast position at 0 z */
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);

		dieTimer -= Time.deltaTime;

		if (dieTimer <= 0)
		{
			Explode(transform.position);
		}
	}

	void OnTriggerEnter(Collider other) {

		Debug.Log(other.tag);

		if (other.tag == targetTag)
		{
			CharacterActions characterActions = other.GetComponent<CharacterActions>();

			if (!characterActions.dead)
			{

				characterActions.hit = true;
				characterActions.facedTo = false;

				characterActions.fallSpeed = fallSpeed;
				characterActions.falling = true;
				characterActions.fallTimer = fallTimer;

				CharacterStats targetStats = other.GetComponent<CharacterStats>();

				if (!characterActions.isImmortal)
				{
					if (!characterActions.blocking)
					{
						if (!characterActions.teleportTriggered)
						{
							characterActions.stunned = true;

							// States 1 to 3 are replaced by a random 1, 2 or 3, because the
							// integer Random.Range excludes its upper bound; 4 stays 4.
							if (stunState < 4) {
								stunState = Random.Range(1,4);
							} else {
								stunState = 4;
							}

							characterActions.stunState = stunState;

							float damage;
							if (critChance)
							{
								// For example, power 60, resist 10 and a roll of 1.2 give 62; any
								// result of 2 or less becomes 2.
								damage = (power * Random.Range(1f, 1.25f) - targetStats.damageResist);
								if (damage <= 2) {
									damage = 2;
								}
								BattleText.TriggerDamageText(DataManager.ParseLongInteger((long)damage), other.transform.position, true);
							} else {
								damage = (power * Random.Range(0.7f, 1f) - targetStats.damageResist);
								if (damage <= 2) {
									damage = 2;
								}
								BattleText.TriggerDamageText(DataManager.ParseLongInteger((long)damage), other.transform.position, false);
							}

							// The fraction is dropped when the damage is cast to long.
							targetStats.curHealth -= (long)damage;

							// The return is added only while the target is below its cap; a target
							// at or above the cap is set to exactly energy.
							if (targetStats.curEnergy < targetStats.energy) {
								targetStats.curEnergy += targetEnergyReturn;
							} else {
								targetStats.curEnergy = targetStats.energy;
							}
						}
					} else {
						// A blocking target takes no damage and gets half the energy return, cut
						// to an int.
						if (targetStats.curEnergy < targetStats.energy) {
							targetStats.curEnergy += (int)(targetEnergyReturn * 0.5f);
						} else {
							targetStats.curEnergy = targetStats.energy;
						}
					}
				} else {
					// Fire blast text as immortal
					BattleText.TriggerDamageText("Immortality Shield", other.transform.position, false);
				}
				// The target is turned and the blast explodes at the target even when no damage
				// was dealt.
				characterActions.OrientTarget();
				Explode(other.transform.position);
			}
			Debug.Log(other.tag);
		} else if (other.tag == "Blast" || other.tag == "Untagged") {
			Explode(transform.position);
			Debug.Log(other.tag);
		}
	}

	private void Explode(Vector3 position) {
		ClearEnemyProjectileList();
		Sfx.PlaySoundEffect(explosionSfx);
		GameObject explosionInstance = Instantiate(explosion);
		explosionInstance.transform.position = position;
		// The explosion lives for its particle system's duration.
		Destroy(explosionInstance, explosionInstance.GetComponent<ParticleSystem>().duration);
		Destroy(gameObject);
	}

    void ClearEnemyProjectileList()
    {
        // The EnemyAI null check lets a target tagged Enemy without that component pass through
        // safely.
        if ((target != null) && (target.tag == "Enemy") && (target.GetComponent<EnemyAI>() != null))
        {
            EnemyAI targetInfo = target.GetComponent<EnemyAI>();
            if (targetInfo.incomingProjectiles.Contains(transform))
            {
                targetInfo.incomingProjectiles.Remove(transform);
            }
        }
    }
}
