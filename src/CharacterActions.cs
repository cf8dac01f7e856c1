using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combat core of every fighter. PlayerControls and EnemyAI only set its flags and call its methods;
/// this class moves the fighter, powers up and transforms, runs attacks, blasts and teleports, lets
/// hits, stuns and falls run out, and marks the fighter dead at zero health.
/// </summary>
public class CharacterActions : MonoBehaviour {

	#region References
	[HideInInspector]
	public CharacterStats characterStats;
	[HideInInspector]
	public CharacterAttacks attacks;
	/* Skins under this object; forms[0] is the base form */
	[HideInInspector]
	public List<TransformationAbility> forms;
	public int transformationLevel;
	public Transform target;
	public bool testingMode;

	private CharacterTargeting targeting;
	private EnemyAI enemyAI;
	#endregion

	#region Skin (written by TransformationAbility.InitSkin)
	[HideInInspector]
	public Animator animController;
	[HideInInspector]
	public Transform blastPivot;
	[HideInInspector]
	public float formMultiplier = 1;
	[HideInInspector]
	public float formCost;
	[HideInInspector]
	public float formSpeedMultiplier = 1;
	[HideInInspector]
	public string transformationName;
	#endregion

	#region Input and movement
	public float inputX;
	public float inputY;
	public float lastInputX = 1;
	public float lastInputY;
	public bool curInputX;
	public bool curInputY;
	public bool moving;
	public bool grounded;
	public float positionYStabilizer = 0.5f;
	#endregion

	#region States
	public bool poweringUp;
	public bool powerDashing;
	public bool attacking;
	public bool blasting;
	public bool blocking;
	public bool hit;
	public bool stunned;
	public int stunState;
	public bool falling;
	public float fallTimer;
	public float fallSpeed;
	public bool facedTo;
	public bool teleportTriggered;
	public bool isImmortal;
	public bool dead;
	public int combo;
	public float teleportAttackCooldown;
	public PhysicalAttack currentAttack;
	public EnergyAttack currentBlast;
	#endregion

	// One strike of an attack lasts this long; a combo chains further strikes.
	private float attackDuration = 0.5f;
	private float attackTimer;
	private Dictionary<PhysicalAttack, float> attackUsedTime = new Dictionary<PhysicalAttack, float>();
	private EnergyAttack blastInstance;
	private float recoverTimer;
	private float recoverTime = 0.5f;
	private float fallVelocity;
	private float stepInSpeed;
	private float stepInTimer;
	private float teleportTimer;
	private float powerDashCost = 20f;

	void Awake () {
		characterStats = GetComponent<CharacterStats>();
		attacks = GetComponent<CharacterAttacks>();
		targeting = GetComponent<CharacterTargeting>();
		enemyAI = GetComponent<EnemyAI>();
		InitForms();
	}

	/// <summary>
	/// The first skin is the base form. An enemy goes through its other skins in order; the player
	/// goes through the skins equipped in the transformation slots, up to the first empty slot.
	/// </summary>
	void InitForms () {
		List<TransformationAbility> skins = new List<TransformationAbility>();
		foreach (Transform child in transform) {
			if (child.GetComponent<TransformationAbility>() != null) {
				skins.Add(child.GetComponent<TransformationAbility>());
			}
		}
		forms = new List<TransformationAbility>();
		if (skins.Count == 0) {
			Debug.LogError("A fighter needs at least one skin");
			return;
		}
		forms.Add(skins[0]);
		if (tag == "Player") {
			string[] slots = { DataManager.transformationLevel1, DataManager.transformationLevel2, DataManager.transformationLevel3, DataManager.transformationLevel4 };
			foreach (string slot in slots) {
				TransformationAbility form = skins.Find(skin => skin.name == DataManager.GetEquip(slot));
				if (form == null) {
					break;
				}
				forms.Add(form);
			}
		} else {
			forms.AddRange(skins.GetRange(1, skins.Count - 1));
		}
		foreach (TransformationAbility skin in skins) {
			skin.gameObject.SetActive(skin == forms[transformationLevel]);
		}
	}

	void Update () {
		UpdateTarget();
		if (dead) {
			return;
		}
		if (characterStats.health > 0 && characterStats.curHealth <= 0) {
			Die();
			return;
		}
		RecoverLogic();
		TimersLogic();
		if (attacking) {
			AttackLogic();
		} else if (!(blasting || blocking || stunned || falling || poweringUp)) {
			MovementLogic();
		} else {
			moving = false;
		}
		if (stepInTimer > 0) {
			transform.position += FacingDirection() * stepInSpeed * Time.deltaTime;
			stepInTimer -= Time.deltaTime;
		}
		PowerLogic();
		BordersLogic();
	}

	void UpdateTarget () {
		if (targeting != null && targeting.targets != null && targeting.targets.Count > 0 && targeting.targets[0] != null) {
			target = targeting.targets[0];
		} else {
			target = null;
		}
	}

	void Die () {
		dead = true;
		attacking = false;
		blasting = false;
		poweringUp = false;
		powerDashing = false;
		blocking = false;
		moving = false;
		inputX = 0;
		inputY = 0;
	}

	#region Movement
	void MovementLogic () {
		curInputX = inputX != 0;
		curInputY = inputY != 0;
		moving = curInputX || curInputY;
		Vector3 direction = new Vector3(inputX, inputY, 0);
		if (direction.magnitude > 1) {
			direction = direction.normalized;
		}
		float speed = DataManager.baseSpeed * formSpeedMultiplier;
		if (powerDashing) {
			speed *= characterStats.powerDash;
		}
		transform.position += direction * speed * Time.deltaTime;
		if (curInputX) {
			Face(inputX);
		}
		if (curInputY) {
			lastInputY = inputY;
		}
	}

	/// <summary>
	/// Keeps the fighter inside the stage borders once a stage has set them, and on the floor.
	/// </summary>
	void BordersLogic () {
		if (StageController.borderRight > StageController.borderLeft) {
			Vector3 position = transform.position;
			position.x = Mathf.Clamp(position.x, StageController.borderLeft, StageController.borderRight);
			position.y = Mathf.Clamp(position.y, StageController.borderFloor, StageController.borderSky);
			transform.position = position;
			grounded = position.y <= StageController.borderFloor;
		}
	}

	void Face (float directionX) {
		lastInputX = directionX;
		transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Sign(directionX), 0, 0));
	}

	Vector3 FacingDirection () {
		Vector3 facing = new Vector3(lastInputX, lastInputY, 0).normalized;
		if (facing == Vector3.zero) {
			facing = Vector3.right;
		}
		return facing;
	}
	#endregion

	#region Target
	public float TargetDistance () {
		if (target == null) {
			return Mathf.Infinity;
		}
		return Vector3.Distance(transform.position, target.position);
	}

	/// <summary>
	/// Unit vector to the target; without one, the facing direction, so it is never zero.
	/// </summary>
	public Vector3 TargetDirection () {
		if (target == null || TargetDistance() == 0) {
			return FacingDirection();
		}
		return (target.position - transform.position).normalized;
	}

	public Vector3 TargetPosition () {
		if (target == null) {
			return transform.position;
		}
		return target.position;
	}

	public bool FacingTarget () {
		if (target == null) {
			return false;
		}
		return (target.position.x - transform.position.x) * lastInputX >= 0;
	}

	public void OrientTarget () {
		if (target != null && target.position.x != transform.position.x) {
			Face(target.position.x - transform.position.x);
		}
		facedTo = true;
	}

	CharacterActions TargetActions () {
		if (target == null) {
			return null;
		}
		return target.GetComponent<CharacterActions>();
	}

	/// <summary>
	/// A target that can be struck: alive, within range of the current attack, not blocking,
	/// shielded or teleporting away.
	/// </summary>
	CharacterActions StrikableTarget () {
		CharacterActions targetActions = TargetActions();
		if (targetActions == null || targetActions.dead || currentAttack == null || TargetDistance() > currentAttack.attackRange) {
			return null;
		}
		if (targetActions.isImmortal) {
			BattleText.TriggerDamageText("Immortality Shield", target.position, false);
			return null;
		}
		if (targetActions.blocking || targetActions.teleportTriggered) {
			return null;
		}
		return targetActions;
	}
	#endregion

	#region Hits, stuns and falls
	/// <summary>
	/// Hits and stuns wear off after recoverTime; a fall lasts its fallTimer, under gravity.
	/// </summary>
	void RecoverLogic () {
		if (falling || stunned) {
			// A knocked fighter drops what it was doing.
			ComboCancel();
			blasting = false;
			poweringUp = false;
		}
		if (falling) {
			fallVelocity -= DataManager.characterGravity * Time.deltaTime;
			transform.position += (Vector3.right * -Mathf.Sign(lastInputX) * fallSpeed + Vector3.up * fallVelocity) * Time.deltaTime;
			fallTimer -= Time.deltaTime;
			if (fallTimer <= 0) {
				falling = false;
				stunned = false;
				hit = false;
				fallVelocity = 0;
			}
		} else if (hit || stunned) {
			recoverTimer += Time.deltaTime;
			if (recoverTimer >= recoverTime) {
				hit = false;
				stunned = false;
				recoverTimer = 0;
			}
		} else {
			recoverTimer = 0;
		}
	}

	void TimersLogic () {
		if (attacks.avoidAttack != null && teleportAttackCooldown < attacks.avoidAttack.cooldown) {
			teleportAttackCooldown += Time.deltaTime;
		}
		if (teleportTriggered) {
			teleportTimer -= Time.deltaTime;
			if (teleportTimer <= 0) {
				teleportTriggered = false;
			}
		}
	}

	/// <summary>
	/// Animation event: stuns the target that the current attack reaches.
	/// </summary>
	public void TriggerStun (int stunState) {
		CharacterActions targetActions = StrikableTarget();
		if (targetActions != null) {
			targetActions.hit = true;
			targetActions.stunned = true;
			targetActions.stunState = stunState;
		}
	}

	public void SetFallSpeed (float fallSpeed) {
		this.fallSpeed = fallSpeed;
	}

	/// <summary>
	/// Animation event: knocks the target that the current attack reaches down, at the speed set
	/// by SetFallSpeed.
	/// </summary>
	public void TriggerFall (float fallTimer) {
		CharacterActions targetActions = StrikableTarget();
		if (targetActions != null) {
			targetActions.hit = true;
			targetActions.stunned = true;
			targetActions.facedTo = false;
			targetActions.fallSpeed = fallSpeed;
			targetActions.fallTimer = fallTimer;
			targetActions.falling = true;
			targetActions.OrientTarget();
		}
	}

	public void SetStepInSpeed (float stepInSpeed) {
		this.stepInSpeed = stepInSpeed;
	}

	public void TriggerStepIn (float stepInTimer) {
		this.stepInTimer = stepInTimer;
	}
	#endregion

	#region Power
	/// <summary>
	/// Powering up fills energy at powerUp per second and, at full energy, takes the next form;
	/// an enemy only transforms during EnemyAI's transformation state. Power dashing spends energy.
	/// </summary>
	void PowerLogic () {
		if (poweringUp) {
			characterStats.curEnergy += characterStats.powerUp * Time.deltaTime;
			if (characterStats.curEnergy >= characterStats.energy) {
				characterStats.curEnergy = characterStats.energy;
				if (transformationLevel + 1 < forms.Count && (enemyAI == null || enemyAI.transformationState)) {
					Transformation();
				}
			}
		}
		if (powerDashing) {
			characterStats.curEnergy -= powerDashCost * Time.deltaTime;
			if (characterStats.curEnergy <= 0) {
				characterStats.curEnergy = 0;
				powerDashing = false;
			}
		}
	}

	/// <summary>
	/// Switches to the next skin; the new form costs its formCost in energy unless it retains
	/// energy.
	/// </summary>
	void Transformation () {
		forms[transformationLevel].gameObject.SetActive(false);
		transformationLevel++;
		forms[transformationLevel].gameObject.SetActive(true);
		forms[transformationLevel].TriggerTransformationEffect();
		characterStats.UpdateBaseStats();
		characterStats.UpdateHealth();
		if (!forms[transformationLevel].retainEnergy) {
			characterStats.curEnergy -= formCost;
		}
		if (enemyAI != null) {
			enemyAI.transformationState = false;
			enemyAI.numberOfTransformationStages--;
		}
	}

	public void TriggerPowerDash () {
		if (!dead && characterStats.curEnergy > 0) {
			powerDashing = true;
		}
	}
	#endregion

	#region Attacks
	/// <summary>
	/// Starts an attack when energy and its cooldown allow it; a press during the same attack
	/// chains one more strike.
	/// </summary>
	public void TriggerAttack (PhysicalAttack attack) {
		if (attack == null || dead || blasting || stunned || falling) {
			return;
		}
		if (attacking && attack == currentAttack) {
			combo++;
			return;
		}
		if (characterStats.curEnergy < attack.energyCost) {
			return;
		}
		if (attackUsedTime.ContainsKey(attack) && Time.time - attackUsedTime[attack] < attack.cooldown) {
			return;
		}
		attackUsedTime[attack] = Time.time;
		currentAttack = attack;
		attacking = true;
		poweringUp = false;
		blocking = false;
		moving = false;
		attackTimer = attackDuration;
		OrientTarget();
		Animate(attack.attackName);
	}

	/// <summary>
	/// Closes in on the target up to the attack's startAttackDistance; each strike lasts
	/// attackDuration and the combo goes on while the target stays within reach.
	/// </summary>
	void AttackLogic () {
		if (currentAttack == null) {
			attacking = false;
			return;
		}
		float distance = TargetDistance() - currentAttack.startAttackDistance;
		if (target != null && distance > 0) {
			float step = DataManager.baseSpeed * formSpeedMultiplier * characterStats.powerDash * Time.deltaTime;
			transform.position += TargetDirection() * Mathf.Min(step, distance);
		}
		attackTimer -= Time.deltaTime;
		if (attackTimer <= 0) {
			if (combo > 0 && TargetDistance() <= currentAttack.startAttackDistance) {
				combo--;
				attackTimer = attackDuration;
				Animate(currentAttack.attackName);
			} else {
				ComboCancel();
			}
		}
	}

	/// <summary>
	/// Plays a clip of the active skin, if it has an Animator.
	/// </summary>
	void Animate (string trigger) {
		if (animController != null) {
			animController.SetTrigger(trigger);
		}
	}

	public void ComboCancel () {
		combo = 0;
		attacking = false;
	}

	/// <summary>
	/// Animation event: strikes the target for attackPower times the factor, 100% to 125% on a
	/// crit and 70% to 100% otherwise, less the target's damageResist, at least 2.
	/// </summary>
	public void AttackHit (float attackHitDamageMultiplier) {
		CharacterActions targetActions = StrikableTarget();
		if (targetActions == null) {
			return;
		}
		CharacterStats targetStats = targetActions.characterStats;
		bool crit = characterStats.CriticalDamageTrigger();
		float damage;
		if (crit) {
			damage = characterStats.attackPower * attackHitDamageMultiplier * Random.Range(1f, 1.25f) - targetStats.damageResist;
		} else {
			damage = characterStats.attackPower * attackHitDamageMultiplier * Random.Range(0.7f, 1f) - targetStats.damageResist;
		}
		if (damage <= 2) {
			damage = 2;
		}
		targetStats.curHealth -= (long)damage;
		targetActions.hit = true;
		BattleText.TriggerDamageText(DataManager.ParseLongInteger((long)damage), target.position, crit);
	}
	#endregion

	#region Blasts
	public void TriggerBlast (EnergyAttack blast) {
		if (blast == null || dead || blasting || attacking || stunned || falling || characterStats.curEnergy < blast.blastCost) {
			return;
		}
		currentBlast = blast;
		blasting = true;
		poweringUp = false;
		blocking = false;
		OrientTarget();
		Animate(blast.blastAnimation);
	}

	/// <summary>
	/// Animation event: spawns the current blast at the blast pivot, charging there until released.
	/// </summary>
	public void InitBlastType () {
		if (currentBlast == null) {
			return;
		}
		Transform pivot = blastPivot != null ? blastPivot : transform;
		blastInstance = Instantiate(currentBlast.gameObject).GetComponent<EnergyAttack>();
		blastInstance.transform.position = pivot.position;
		blastInstance.blastPivot = pivot;
		blastInstance.targetTag = tag == "Player" ? "Enemy" : "Player";
		blastInstance.target = target;
		blastInstance.power = characterStats.energyPower;
		blastInstance.critChance = characterStats.CriticalDamageTrigger();
		blastInstance.playerDirection = TargetDirection();
	}

	/// <summary>
	/// Animation event: lets the charged blast fly and pays its cost.
	/// </summary>
	public void ReleaseBlast () {
		if (blastInstance != null) {
			blastInstance.detached = true;
			characterStats.curEnergy -= blastInstance.blastCost;
			blastInstance = null;
		}
		blasting = false;
	}
	#endregion

	#region Teleport
	/// <summary>
	/// Appears distance behind the target, facing it, and pays the energy.
	/// </summary>
	public void Teleport (float distance, float energyCost) {
		if (dead) {
			return;
		}
		if (target != null) {
			transform.position = target.position + TargetDirection() * distance;
			OrientTarget();
		}
		characterStats.curEnergy -= energyCost;
		hit = false;
		stunned = false;
		falling = false;
		teleportTriggered = true;
		teleportTimer = 0.25f;
	}

	/// <summary>
	/// Double tap: the equipped teleport attack once its cooldown has filled, else a plain teleport
	/// for 10 energy.
	/// </summary>
	public void TriggerTeleport () {
		PhysicalAttack avoidAttack = attacks.avoidAttack;
		if (avoidAttack != null && teleportAttackCooldown >= avoidAttack.cooldown && characterStats.curEnergy >= avoidAttack.energyCost) {
			ComboCancel();
			blocking = false;
			TriggerAttack(avoidAttack);
			Teleport(avoidAttack.attackTeleportDistance, avoidAttack.energyCost);
			Animate("Teleport Attack Trigger");
			teleportAttackCooldown = 0;
		} else if (characterStats.curEnergy >= 10) {
			ComboCancel();
			blocking = false;
			Teleport(0.25f, 10);
		}
	}
	#endregion
}
