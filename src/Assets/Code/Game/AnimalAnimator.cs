/*
 * Turns an animal's state into the Animator's bool parameters and times its attack. Every setter
 * ends in UpdateAnimator, which writes all five bools from animState and isFly. SetAttack starts a
 * coroutine that calls the first enabled AnimalController on the same object: OnAttackStart at
 * once, OnAttack half an attack later, and after the second half it returns to the state held
 * before the attack. SetIdle and SetDie stop that coroutine.
 */
using System.Collections;
using UnityEngine;

// Анимация животного: состояние в параметры Animator, а события клипа атаки (OnAttackStart, OnAttack) - контроллеру
public class AnimalAnimator : MonoBehaviour
{
	public enum AnimState
	{
		IDLE,
		WALK,
		RUN,
		FLY,
		ATTACK,
		DIE
	}

	[HideInInspector] public bool inDanger;
	[HideInInspector] public bool prevInDanger;
	[HideInInspector] public AnimState animState = AnimState.IDLE;
	private bool isFly;
	private AnimState beforeAttack;
	private Animator anim;
	private Coroutine attack;

	private Animator Anim
	{
		get
		{
			if (anim == null)
			{
				// Looked up on first use, including inactive children; if there is no Animator it
				// stays null and each caller skips its work.
				anim = GetComponentInChildren<Animator>(true);
			}
			return anim;
		}
	}

	public void AnimPlaySpeed(float speed)
	{
		if (Anim != null)
		{
			Anim.speed = speed;
		}
	}

	public void SetWalk()
	{
		if (animState == AnimState.DIE)
		{
			return;
		}
		// Flying outranks danger, so a flying animal with inDanger set still shows FLY.
		animState = isFly ? AnimState.FLY : inDanger ? AnimState.RUN : AnimState.WALK;
		UpdateAnimator();
	}

	public void SetIdle()
	{
		StopAttack();
		animState = isFly ? AnimState.FLY : AnimState.IDLE;
		UpdateAnimator();
	}

	public void SetFly(bool value)
	{
		isFly = value;
		// An attack or a death keeps its state, and only the Fly bool changes.
		if (animState != AnimState.DIE && animState != AnimState.ATTACK)
		{
			animState = isFly ? AnimState.FLY : AnimState.IDLE;
		}
		UpdateAnimator();
	}

	public void SetAttack()
	{
		if (animState == AnimState.DIE)
		{
			return;
		}
		StopAttack();
		// On a chain of attacks the state from before the first one is kept, so the animal returns
		// to WALK rather than to ATTACK.
		if (animState != AnimState.ATTACK)
		{
			beforeAttack = animState;
		}
		animState = AnimState.ATTACK;
		UpdateAnimator();
		// On an inactive object no coroutine starts, so the state stays ATTACK until another
		// setter changes it.
		if (gameObject.activeInHierarchy)
		{
			attack = StartCoroutine(AttackEvents());
		}
	}

	public void SetDie()
	{
		StopAttack();
		isFly = false;
		animState = AnimState.DIE;
		UpdateAnimator();
	}

	public void UpdateAnimator()
	{
		Animator a = Anim;
		if (a == null)
		{
			return;
		}
		// Walk is also true while running, so Run is layered on top of Walk.
		a.SetBool("Walk", animState == AnimState.WALK || animState == AnimState.RUN);
		a.SetBool("Run", animState == AnimState.RUN);
		a.SetBool("Fly", isFly);
		a.SetBool("Attack", animState == AnimState.ATTACK);
		a.SetBool("Die", animState == AnimState.DIE);
	}

	// События клипа атаки: начало удара, попадание в середине клипа, конец
	private IEnumerator AttackEvents()
	{
		AnimalController controller = null;
		foreach (AnimalController c in GetComponents<AnimalController>())
		{
			if (c.enabled)
			{
				controller = c;
				break;
			}
		}
		if (controller != null)
		{
			controller.OnAttackStart();
		}
		// With ATTACK_SPEED 1.5, the hit lands at 0.75 s and the previous state returns at 1.5 s.
		yield return new WaitForSeconds(AnimalController.ATTACK_SPEED * 0.5f);
		if (controller != null && !controller.isDie)
		{
			controller.OnAttack();
		}
		yield return new WaitForSeconds(AnimalController.ATTACK_SPEED * 0.5f);
		attack = null;
		// If something such as SetWalk changed the state during the attack, that newer state is
		// kept.
		if (animState == AnimState.ATTACK)
		{
			animState = beforeAttack;
			UpdateAnimator();
		}
	}

	private void StopAttack()
	{
		if (attack != null)
		{
			StopCoroutine(attack);
			attack = null;
		}
	}
}
