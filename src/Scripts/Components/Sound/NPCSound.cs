/*
 * Plays creature sounds, each skipped when its sound is not assigned, and while moving runs a step
 * loop that plays a random step every walk or run interval, muted while flying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCSound : MonoBehaviour
{
	public MySound attack,
		stand,
		death,
		wings,
		findTarget,
		getDamage,
		step;

	public float step_walk = 1f;
	public float step_run = 0.5f;

	private bool isMove,
				 isFly,
				 isRun;

	public void Attack()
	{
		if (attack != null)
		{
			attack.playRandom();
		}
	}

	public void GetDamage()
	{
		if (getDamage != null)
		{
			getDamage.playRandom();
		}
	}

	public void Stand()
	{
		if (stand != null)
		{
			stand.playRandom();
		}
	}

	public void Death()
	{
		if (death != null)
		{
			death.playRandom();
		}
	}

	public void Wings()
	{
		if (wings != null)
		{
			wings.playRandom();
		}
	}

	public void FindTarget()
	{
		if (findTarget != null)
		{
			findTarget.playRandom();
		}
	}

	public void SetFly(bool isFly)
	{
		this.isFly = isFly;
	}

	public void SetMove(bool isMove)
	{
		if (this.isMove == isMove)
		{
			return;
		}

		this.isMove = isMove;

		if (step == null)
		{
			return;
		}

		if (isMove)
		{
			StartCoroutine(MoveWait());
		}
		else
		{
			// This stops every coroutine on the component; the step loop is the only one it
			// starts.
			StopAllCoroutines();
		}
	}

	public void SetRun(bool isRun)
	{
		this.isRun = isRun;
		// Restarting applies the new interval at once and leaves only one loop running, which is
		// also why SetRunMove calls SetMove first.
		StopAllCoroutines();
		if (isMove && step != null)
		{
			StartCoroutine(MoveWait());
		}
	}

	public void SetRunMove(bool isMove, bool isRun)
	{
		SetMove(isMove);
		SetRun(isRun);
	}

	IEnumerator MoveWait()
	{
		while (true)
		{
			if (!isFly)
			{
				step.playRandom();
			}

			yield return new WaitForSeconds(isRun ? step_run : step_walk);
		}
	}
}
