/*
 * Shared movement and combat for wild animals and pets, built on a NavMeshAgent and passing
 * animation to AnimalAnimator. SetTemplate, called directly or from Start through the AnimalObject
 * type, loads speeds and distances. After that, callers choose the actions. Wandering and fleeing
 * go through MoveTo, and chasing goes through WalkToTarget, or WalkToTargetInWater, which turns
 * the agent off and moves the transform directly. A strike goes from AttackTarget to SetAttack,
 * then to the animator's coroutine, which calls back into OnAttackStart and OnAttack. actionTime
 * is the cooldown shared by attacks and idle pauses.
 */
using UnityEngine;
using UnityEngine.AI;

// Общее поведение животного (дикого и питомца): покой, прогулка к случайной точке, движение к цели и от неё,
// атака в радиусе, смерть. Ходит через NavMeshAgent.
[RequireComponent(typeof(NavMeshAgent))]
public class AnimalController : MonoBehaviour
{
	/// <summary>
	/// Fallback strike and stopping distance, used when the template gives no stopping_distance
	/// above zero.
	/// </summary>
	public const float STOPPING_DISTANCE = 4f;
	// секунд на один удар
	public const float ATTACK_SPEED = 1.5f;
	public const float SPEED_RUN = 6f;
	/// <summary>
	/// SetIdle draws its pause, in seconds, from this range.
	/// </summary>
	const float IDLE_TIME_MIN = 2f;
	const float IDLE_TIME_MAX = 6f;

	public enum AnimalState
	{
		IDLE,
		WALK,
		WALKING,
		EAT,
		SLEEP,
		DIE,
		FIND_TARGET,
		ATTACK_TARGET
	}

	[HideInInspector] public AnimalState state = AnimalState.IDLE;
	[HideInInspector] public bool isDie;
	/// <summary>
	/// Set to ATTACK_SPEED on attack and to a random 2 to 6 s on idle; while it is above zero
	/// SetAttack refuses. Nothing in this class lowers it.
	/// </summary>
	[HideInInspector] public float actionTime;
	[HideInInspector] public NavMeshAgent navAget;
	[HideInInspector] public NPCTemplate template;
	[HideInInspector] public AnimalComponentManager componentManager;
	[HideInInspector] public AnimalAnimator animator;
	[HideInInspector] public Transform TargetObject;
	[HideInInspector] public float dist;
	/// <summary>
	/// Square of stopDist, kept in step by SetTemplate and UpdateTargetRadius so distance checks
	/// can avoid a square root.
	/// </summary>
	[HideInInspector] public float stoppingDistanceSqr;
	[HideInInspector] public float stopDist = STOPPING_DISTANCE;
	[HideInInspector] public Transform thisTrans;
	[HideInInspector] public bool IsGround = true;

	protected void InitComponents()
	{
		// thisTrans doubles as the "already initialised" flag, because OnEnable and SetTemplate
		// both call this method and either may run first.
		if (thisTrans != null)
		{
			return;
		}
		thisTrans = transform;
		navAget = GetComponent<NavMeshAgent>();
		componentManager = GetComponent<AnimalComponentManager>();
		animator = GetComponent<AnimalAnimator>();
		// An AnimalAnimator is added if missing, so animator is never null after this method runs.
		if (animator == null)
		{
			animator = gameObject.AddComponent<AnimalAnimator>();
		}
	}

	// животное, расставленное на карте: шаблон по типу его AnimalObject
	void Start()
	{
		// A template already given through SetTemplate is kept; only an animal with none looks one
		// up by its AnimalObject typeId.
		if (template != null)
		{
			return;
		}
		AnimalObject animalObject = GetComponent<AnimalObject>();
		NPCTemplate byType = animalObject != null ? ParseObjects.instance.npcs.GetTemplateById(animalObject.typeId) : null;
		if (byType != null)
		{
			SetTemplate(byType);
		}
	}

	public virtual void SetTemplate(NPCTemplate template)
	{
		InitComponents();
		this.template = template;
		isDie = false;
		TargetObject = null;
		// For example, stopping_distance 0 gives stopDist 4 and stoppingDistanceSqr 16.
		stopDist = template.properties.stopping_distance > 0 ? template.properties.stopping_distance : STOPPING_DISTANCE;
		stoppingDistanceSqr = stopDist * stopDist;
		navAget.enabled = true;
		navAget.speed = template.stats.walk_speed;
		navAget.stoppingDistance = stopDist;
		if (componentManager != null && componentManager.autoTarget != null)
		{
			componentManager.autoTarget.SetRadius(template.properties.danger_distance);
		}
		// Stop runs first and actionTime is then zeroed, so the animal stands idle but can attack
		// at once.
		Stop();
		actionTime = 0f;
	}

	public virtual void OnEnable()
	{
		InitComponents();
		// Re-enabling a configured, living animal restores its agent and sets it idle; a dead
		// animal keeps its agent off.
		if (template != null && !isDie)
		{
			navAget.enabled = true;
			Stop();
		}
	}

	public virtual void OnDisable()
	{
		CancelInvoke();
		if (navAget != null && navAget.enabled)
		{
			navAget.ResetPath();
		}
	}

	// Начать удар: не чаще ATTACK_SPEED; сам удар приходит из AnimalAnimator (OnAttackStart, OnAttack)
	public virtual bool SetAttack()
	{
		// Returns false while dead or during cooldown, which lets AttackTarget fall back to
		// waiting.
		if (isDie || actionTime > 0f)
		{
			return false;
		}
		// The cooldown is set before the animation starts, so a second call within 1.5 s fails.
		actionTime = ATTACK_SPEED;
		state = AnimalState.ATTACK_TARGET;
		if (componentManager != null && componentManager.snd != null)
		{
			componentManager.snd.Attack();
		}
		animator.SetAttack();
		return true;
	}

	// удар без цели (верхом) - по ближайшему из радара
	public virtual void OnAttackStart()
	{
		// The cooldown is set again when the swing actually starts, so it counts from the swing.
		actionTime = ATTACK_SPEED;
		// When there is no valid target, for example while ridden, the radar's nearest object is
		// taken; LookAtTarget ignores a null result.
		if (!CheckCanAttack() && componentManager != null && componentManager.autoTarget != null)
		{
			TargetObject = componentManager.autoTarget.GetTaret();
		}
		LookAtTarget();
	}

	public virtual void OnAttack()
	{
		LookAtTarget();
	}

	public virtual void SetDie()
	{
		isDie = true;
		state = AnimalState.DIE;
		TargetObject = null;
		CancelInvoke();
		if (navAget.enabled)
		{
			navAget.ResetPath();
		}
		// With the agent off and isDie set, the body stays where it fell and OnEnable will not
		// turn the agent back on.
		navAget.enabled = false;
		animator.SetDie();
		if (componentManager != null && componentManager.snd != null)
		{
			componentManager.snd.SetMove(false);
			componentManager.snd.Death();
		}
	}

	// Бежать к случайной точке вокруг SpawnPoint
	public virtual void WalkFromTarget(Vector3 SpawnPoint, int uniqueId)
	{
		navAget.speed = template.stats.run_speed;
		MoveToRandomPoint(SpawnPoint, uniqueId);
	}

	// Бежать прочь от точки
	public void WalkFromTarget(Vector3 from)
	{
		// While it is already fleeing and still farther than stopDist from its destination it does
		// not re-plan, so calling this every frame leaves the path steady.
		if (isDie || (state == AnimalState.WALKING && navAget.remainingDistance > stopDist))
		{
			return;
		}
		Vector3 away = thisTrans.position - from;
		away.y = 0f;
		// An animal standing right on the point flees backwards.
		if (away.sqrMagnitude < 0.01f)
		{
			away = -thisTrans.forward;
		}
		// Flee length, for example: danger 10, spawn 5 and stopDist 4 give 10 m.
		float run = Mathf.Max(template.properties.danger_distance, template.properties.spawn_radius, stopDist * 2f);
		navAget.speed = template.stats.run_speed;
		// This flag makes AnimalAnimator.SetWalk show RUN rather than WALK.
		animator.inDanger = true;
		MoveTo(thisTrans.position + away.normalized * run);
	}

	public void SetIdle()
	{
		Stop();
		actionTime = Random.Range(IDLE_TIME_MIN, IDLE_TIME_MAX);
	}

	public void MoveToRandomPoint(Vector3 center, int uniqueId)
	{
		// The radius is at least twice stopDist; for example, spawn_radius 3 and stopDist 4 give 8
		// m. If SamplePosition finds no point within that radius, the raw point is used, and an
		// unreachable one sends MoveTo into SetIdle.
		float radius = Mathf.Max(template.properties.spawn_radius, stopDist * 2f);
		Vector2 rnd = Random.insideUnitCircle * radius;
		Vector3 point = center + new Vector3(rnd.x, 0f, rnd.y);
		NavMeshHit hit;
		if (NavMesh.SamplePosition(point, out hit, radius, NavMesh.AllAreas))
		{
			point = hit.position;
		}
		MoveTo(point);
	}

	// Идти к цели, остановиться на дистанции удара (mul - множитель дистанции)
	public void WalkToTarget(float mul)
	{
		if (TargetObject == null || isDie)
		{
			SetIdle();
			return;
		}
		// For example, stopDist 4 and mul 1.5 stop the animal within 6 m, compared as 36 against
		// the squared distance.
		float stop = stopDist * mul;
		if ((TargetObject.position - thisTrans.position).sqrMagnitude <= stop * stop)
		{
			// Already in range: it stops once and is not re-stopped on later calls while it is
			// idle.
			if (state != AnimalState.IDLE)
			{
				Stop();
			}
			return;
		}
		if (!navAget.enabled)
		{
			// назад из воды на навигацию
			navAget.enabled = true;
			navAget.Warp(thisTrans.position);
		}
		navAget.speed = template.stats.run_speed;
		navAget.stoppingDistance = stop;
		animator.AnimPlaySpeed(1f);
		if (navAget.SetDestination(TargetObject.position))
		{
			// State, animation and move sound change only on entering FIND_TARGET, so calling this
			// every frame does not restart them.
			if (state != AnimalState.FIND_TARGET)
			{
				state = AnimalState.FIND_TARGET;
				animator.SetWalk();
				if (componentManager != null && componentManager.snd != null)
				{
					componentManager.snd.SetMove(true);
				}
			}
		}
	}

	// Плыть к цели прямо (под водой навигации нет)
	public void WalkToTargetInWater()
	{
		if (TargetObject == null || isDie)
		{
			return;
		}
		// The agent is turned off so it does not fight the direct transform moves below.
		if (navAget.enabled)
		{
			navAget.ResetPath();
			navAget.enabled = false;
		}
		Vector3 target = TargetObject.position;
		// Moves run_speed × deltaTime per frame; for example, 6 m/s over 0.02 s is 0.12 m.
		thisTrans.position = Vector3.MoveTowards(thisTrans.position, target, template.stats.run_speed * Time.deltaTime);
		LookAtTarget();
		if (state != AnimalState.FIND_TARGET)
		{
			state = AnimalState.FIND_TARGET;
			animator.SetWalk();
		}
	}

	public void AttackTarget()
	{
		// The path is cleared even when no attack can start, so the animal halts in place.
		if (navAget.enabled)
		{
			navAget.ResetPath();
		}
		if (!CheckCanAttack())
		{
			return;
		}
		LookAtTarget();
		// During cooldown the animal waits idle in ATTACK_TARGET; the check makes it enter that
		// state only once.
		if (!SetAttack() && state != AnimalState.ATTACK_TARGET)
		{
			state = AnimalState.ATTACK_TARGET;
			animator.SetIdle();
		}
	}

	// Дистанция удара с учётом размера цели
	public void UpdateTargetRadius()
	{
		// The distance starts again from the template and not from the current stopDist, so
		// repeated calls do not add up. For example, 4 plus a capsule radius of 0.5 gives 4.5, and
		// its square is 20.25.
		float stop = template != null && template.properties.stopping_distance > 0 ? template.properties.stopping_distance : STOPPING_DISTANCE;
		if (TargetObject != null)
		{
			CharacterController cc = TargetObject.GetComponent<CharacterController>();
			CapsuleCollider capsule = TargetObject.GetComponentInChildren<CapsuleCollider>();
			// A CharacterController on the target is used before any capsule in its children.
			if (cc != null)
			{
				stop += cc.radius;
			}
			else if (capsule != null)
			{
				stop += capsule.radius;
			}
		}
		stopDist = stop;
		stoppingDistanceSqr = stop * stop;
	}

	public bool CheckCanAttack()
	{
		if (isDie || TargetObject == null || TargetObject == thisTrans || !TargetObject.gameObject.activeInHierarchy)
		{
			return false;
		}
		// питомец не бьёт игрока, никто не бьёт мёртвого игрока
		if (TargetObject.CompareTag("Player") && (CompareTag("PlayerPet") || MyPlayer.instance.stats.GetStatValue(StatEnum.HP) <= 0f))
		{
			return false;
		}
		AnimalController target = TargetObject.GetComponent<AnimalController>();
		// A target that is not an animal counts as alive.
		return target == null || !target.isDie;
	}

	void MoveTo(Vector3 point)
	{
		if (!navAget.enabled && !isDie)
		{
			// назад из воды на навигацию
			navAget.enabled = true;
			navAget.Warp(thisTrans.position);
		}
		navAget.stoppingDistance = stopDist;
		// A destination that cannot be set sends the animal idle with a random pause instead of
		// walking.
		if (!navAget.SetDestination(point))
		{
			SetIdle();
			return;
		}
		state = AnimalState.WALKING;
		animator.SetWalk();
		if (componentManager != null && componentManager.snd != null)
		{
			componentManager.snd.SetMove(true);
		}
	}

	void Stop()
	{
		if (navAget.enabled)
		{
			navAget.ResetPath();
		}
		// Stop always sets IDLE, which callers compare against to skip repeated stops.
		state = AnimalState.IDLE;
		animator.SetIdle();
		if (componentManager != null && componentManager.snd != null)
		{
			componentManager.snd.SetMove(false);
		}
	}

	void LookAtTarget()
	{
		if (TargetObject == null)
		{
			return;
		}
		Vector3 dir = TargetObject.position - thisTrans.position;
		dir.y = 0f;
		// Tiny offsets are skipped, because LookRotation needs a direction that is not zero.
		if (dir.sqrMagnitude > 0.0001f)
		{
			thisTrans.rotation = Quaternion.LookRotation(dir);
		}
	}
}
