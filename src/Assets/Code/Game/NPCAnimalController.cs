/*
 * Drives a wild animal on each physics step. It asks the radar for the nearest target, then either
 * picks calm random actions, or attacks, chases or flees around the spawn point depending on AI
 * type, water abilities and whether it has been hit. Being attacked sets inBattle through an
 * event, which makes INDIFFERENT animals react, and a player death clears all danger flags.
 * lastInDanger holds the previous step's danger state, so fleeing starts at once on the first
 * danger step and later only re-routes when the current run is nearly done.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCAnimalController : AnimalController
{
	public Vector3 SpawnPoint;
	[HideInInspector]
	public AnimalObject animalObject;
	bool inDanger;
	bool inBattle;
	bool lastInDanger;
	AttackAnimal _attackAnimal;

	public override void SetTemplate(NPCTemplate template)
	{
		base.SetTemplate(template);

		inBattle = false;
		lastInDanger = false;
		// Needs animalObject to be set already, as OnEnable does.
		_attackAnimal = MyPlayer.instance.animals.GetAnimal(animalObject.uniqueId, animalObject.typeId);
		
		UpdateSpawnPoint();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		inBattle = false;
		lastInDanger = false;
		
		animalObject = GetComponent<AnimalObject>();
		// With no template yet this does nothing; SetTemplate calls it again.
		UpdateSpawnPoint();
		
		Events.instance.AddListener<EventPlayerDie>(ActionPlayerDie);
		Events.instance.AddListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		Events.instance.RemoveListener<EventPlayerDie>(ActionPlayerDie);
		Events.instance.RemoveListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
	}

	void AttackUniqueObjectListener(EventAttackUniqueObject arg)
	{
		if (arg.u_obj.uniqueId == animalObject.uniqueId)
		{
			// Range(0, 5) yields 0 to 4, so after the first hit the damage sound plays on about
			// one hit in five.
			if (!inBattle || Random.Range(0, 5) == 0)
			{
				componentManager.snd.GetDamage();
			}

			inBattle = true;
			// We change behaviour
			if (state == AnimalState.EAT ||
			    state == AnimalState.IDLE ||
			    state == AnimalState.SLEEP ||
			    state == AnimalState.WALK ||
			    state == AnimalState.WALKING)
			{
				// Calm states are dropped and actionTime is zeroed, so the next FixedUpdate
				// decides again straight away with inBattle set.
				SetIdle();
				actionTime = 0.0f;
			}
		}
	}

	void ActionPlayerDie(EventPlayerDie res)
	{
		inBattle = false;
		lastInDanger = false;
		inDanger = false;
	}

	private void FixedUpdate()
	{
		if (isDie)
		{
			return;
		}

		// With the NavMesh agent off, only underwater-capable animals keep running this logic.
		if (!navAget.enabled && !template.tame.canUnderwater)
		{
			return;
		}

		// update action time
		actionTime -= Time.deltaTime;

		UpdateInDanger();

		animator.inDanger = inDanger;
		if (!inDanger)
		{
			// The animal can select a random action
			RandomAction();
		}
		else
		{
			// Is it the target in stopping distance?
			dist = (TargetObject.transform.position - transform.position).sqrMagnitude;

			// Compares a squared distance with a squared stopping distance; SHY and RUNAWAY
			// animals never attack, even in range.
			if (dist <= stoppingDistanceSqr
			    && template.ai.type != NPCAIEnum.SHY
			    && template.ai.type != NPCAIEnum.RUNAWAY)
			{
				// attack
				AttackTarget();
			}
			else if (state == AnimalState.WALKING && navAget.hasPath == false)
			{
                SetIdle();
			}
			else if (template.ai.type == NPCAIEnum.AGGRESSIVE
			         || template.ai.type == NPCAIEnum.GUARD
			         || (template.ai.type == NPCAIEnum.INDIFFERENT && inBattle))
			{
				// Against the player, the animal chases or retreats depending on whether the
				// player is in or on water and what this animal can reach.
				if (TargetObject.CompareTag("Player"))
				{
					if (template.tame.canUnderwater)
					{
						if (UserControlPerson.instance.m_Character.inWater ||
						    UserControlPerson.instance.m_Character.onWater)
						{
							WalkToTargetInWater();
						}
						else
						{
							WalkFromTarget(SpawnPoint, animalObject.uniqueId);
						}
					}
					else if (template.tame.canSwim)
					{
						if (UserControlPerson.instance.m_Character.inWater ||
						    UserControlPerson.instance.m_Character.onWater)
						{
							WalkToTarget(1f);
						}
						else
						{
							WalkFromTarget(SpawnPoint, animalObject.uniqueId);
						}
					}
					else if (template.tame.canBottom)
					{
						WalkToTarget(1f);
					}
					else
					{
						if (UserControlPerson.instance.m_Character.inWater ||
						    UserControlPerson.instance.m_Character.onWater)
						{
							WalkFromTarget(SpawnPoint, animalObject.uniqueId);
						}
						else
						{
							WalkToTarget(1f);
						}
					}
				}
				else
				{
					WalkToTarget(1f);
				}
			}
			else
			{
				// run away
				WalkFromTarget(SpawnPoint, animalObject.uniqueId);
			}
		}

		// Saved after acting, so WalkFromTarget can tell the first danger step from later ones.
		lastInDanger = inDanger;
	}



	public override void WalkFromTarget(Vector3 SpawnPoint, int uniqueId)
	{
		// On the first danger step, run to a random point at once.
		if (!lastInDanger)
		{
			componentManager.snd.SetRun(true);
			navAget.speed = template.stats.run_speed;
			MoveToRandomPoint(SpawnPoint, uniqueId);
		}
		else
		{
			if (actionTime > 0)
			{
				return;
			}

			// On later steps, keep the current escape route until actionTime runs out and the
			// agent is within 1 unit of the end.
			if (state == AnimalState.WALK ||
			    (state == AnimalState.WALKING && navAget.remainingDistance > 1.0f))
			{
				return;
			}

			componentManager.snd.SetRun(true);
			navAget.speed = template.stats.run_speed;

			MoveToRandomPoint(SpawnPoint, uniqueId);
		}
	}
	
	public void RandomAction()
	{
		// Waits while a walk is pending, while the agent is still more than 0.1 beyond its stop
		// distance, or until actionTime runs out.
		if (state == AnimalState.WALK
			|| (state == AnimalState.WALKING && navAget.remainingDistance - stopDist > 0.1f)
			|| actionTime > 0)
		{
			return;
		}
		if (template.ai.type == NPCAIEnum.GUARD
			&& !template.tame.can_fly)
		{
			SetIdle();
		}
		else
		{
			SelectRandomAction();
		}
	}
	
	public virtual void SelectRandomAction()
	{
		// The upper bound is exclusive, so rnd is 1 or 2, and idle and walk are equally likely.
		int rnd = Random.Range(1, 3);

		switch (rnd)
		{
			case 1:
				// idle
				SetIdle();
				break;
			case 2:
			default:
				// walk
				if (componentManager != null)
				{
					componentManager.snd.SetRun(false);
				}

				navAget.speed = template.stats.walk_speed;
				// Animation speed follows move speed: walk_speed 2 with a coefficient of 4 plays
				// at 0.5.
				animator.AnimPlaySpeed(template.stats.walk_speed / template.stats.walk_speed_anim_coef);
				
				MoveToRandomPoint(SpawnPoint, animalObject.uniqueId);
				break;
		}
	}

	public override bool SetAttack()
	{
		if (!base.SetAttack())
		{
			return false;
		}

		return true;
	}

	public override void OnAttack()
	{
		base.OnAttack();

		if (TargetObject == null)
		{
			return;
		}

		// Damage goes to the player or the pet, chosen by tag.
		if (TargetObject.CompareTag("Player"))
		{
			MyPlayer.instance.PlayerAttacked(animalObject, template.stats.attack);
		}
		else if (TargetObject.CompareTag("PlayerPet"))
		{
			MyPlayer.instance.pet.Attacked(animalObject, template.stats.attack);
		}
	}

	public override void SetDie()
	{
		base.SetDie();
	}




	void UpdateInDanger()
	{
		// An INDIFFERENT animal ignores targets until it has been attacked.
		if (template != null
			&& template.ai.type == NPCAIEnum.INDIFFERENT
			&& !inBattle)
		{
			inDanger = false;
			return;
		}

		if (componentManager.autoTarget != null)
		{
			TargetObject = componentManager.autoTarget.GetTaret();
		}
		inDanger = TargetObject != null;
		
		UpdateTargetRadius();
	}

	public void SetActiveByDistance(Vector3 playerPosition, float maxDistance)
	{
		float dist = Vector3.Distance(playerPosition, transform.position);
		if (dist > maxDistance)
		{
			// Deactivating calls OnDisable, which drops the event listeners; reactivating re-adds
			// them and clears inBattle.
			gameObject.SetActive(false);
		}
		else
		{
			// Lo activamos sólo si no está muerto
			if( state != AnimalState.DIE ) {
				gameObject.SetActive(true);
			}
		}
	}


	void UpdateSpawnPoint()
	{
		if (template == null)
		{
			return;
		}
		
		NavMeshHit hit;
		// Snaps the spawn point to the nearest NavMesh spot within spawn_radius; if none is found,
		// SpawnPoint keeps its old value.
		if (NavMesh.SamplePosition(
			thisTrans.position, 
			out hit, 
			template.properties.spawn_radius, 
			NavMesh.AllAreas))
		{
			SpawnPoint = hit.position;
		}
	}
}
