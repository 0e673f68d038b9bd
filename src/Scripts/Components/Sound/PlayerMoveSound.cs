/*
 * Plays player movement sounds: jump and land on grounded changes, plus three repeating loops for
 * steps, surface swimming and underwater swimming, each started and stopped on a state change
 * through a stored coroutine handle. Each loop plays only while the character reports the matching
 * state (grounded, on water, in water). Separately, LateUpdate watches both leg transforms while
 * moving and spawns a pooled dust effect when a leg settles after a vertical move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMoveSound : MonoBehaviour
{
	private static PlayerMoveSound _instance;
	public static PlayerMoveSound instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayerMoveSound>();
			}
			return _instance;
		}
	}

	public ThirdPersonCharacter character;

	public Transform legLeft;
	public Transform legRight;

	public MySound sndJump;
	public MySound sndLand;
	public MySound sndInWater;
	public MySound sndOnWater;

	public bool isMove;
	public MySound sndStep;

	private bool isWalk = true;
	public float step_walk = 1f;
	public float step_run = 0.5f;

	public void PlayIsGrounded(bool value)
	{
		// True means the character became grounded and plays the landing sound; false plays the
		// jump sound; neither restarts while already playing.
		if (value)
		{
			if (!sndLand.isPlaying)
			{
				sndLand.play();
			}
		}
		else
		{
			if (!sndJump.isPlaying)
			{
				sndJump.play();
			}
		}
	}

	public void PlayInWater()
	{
		if (!sndInWater.isPlaying)
		{
			sndInWater.playRandom();
		}
	}

	public void PlayOnWater()
	{
		if (!sndOnWater.isPlaying)
		{
			sndOnWater.playRandom();
		}
	}

	public  void SetIsMove(bool value)
	{
		if (isMove == value)
		{
			return;
		}

		isMove = value;

		if (sndStep == null)
		{
			return;
		}

		if (isMove)
		{
			// The handle is kept so this loop can be stopped alone, without ending the swimming
			// loops.
			_stepCoroutine = StartCoroutine(MoveWait());
		}
		else if (_stepCoroutine != null)
		{
			StopCoroutine(_stepCoroutine);
		}
	}


	// ------------------------------------------------------------
	// Water

	private float _onWaterDelay = 0.5f;
	/// <summary>
	/// Underwater swim sounds repeat every 1.35 seconds, surface ones every 0.5.
	/// </summary>
	private float _inWaterDelay = 1.35f;

	public void SetOnWaterSwim(bool isSwim)
	{
		if (_isSwim == isSwim)
		{
			return;
		}

		_isSwim = isSwim;
		if (_isSwim)
		{
			_onWaterSwimming = StartCoroutine(OnWaterSwimWait());
		}
		else
		{
			if (_onWaterSwimming != null)
			{
				StopCoroutine(_onWaterSwimming);
			}
			_isSwim = false;
		}
	}

	public void SetInWaterSwim(bool isSwim)
	{
		if (_isUnderwater == isSwim)
		{
			return;
		}

		_isUnderwater = isSwim;
		if (_isUnderwater)
		{
			_inWaterSwimming = StartCoroutine(UnderwaterSwimWait());
		}
		else
		{
			if (_inWaterSwimming != null)
			{
				StopCoroutine(_inWaterSwimming);
			}
			_isUnderwater = false;
		}
	}

	public void SetIsWalk(bool value)
	{
		isWalk = value;
	}

    IEnumerator MoveWait()
    {
        while (true)
        {
            if (character.isGrounded)
            {
                sndStep.playRandom();
            }
            // isWalk starts true, so steps use the walk interval until SetIsWalk(false) selects
            // the run interval.
            yield return new WaitForSeconds(isWalk ? step_walk : step_run);
        }
    }

	IEnumerator OnWaterSwimWait()
	{
		while (true)
		{
			if (character.onWater)
			{
				sndOnWater.playRandom();
			}
			yield return new WaitForSeconds(_onWaterDelay);
		}
	}

	IEnumerator UnderwaterSwimWait()
	{
		while (true)
		{
			if (character.inWater)
			{
				sndInWater.playRandom();
			}
			yield return new WaitForSeconds(_inWaterDelay);
		}
	}

	// ------------------------------------------------------------
	// Steps

	float oldLeftY;
	bool leftChange;
	float oldRightY;
	bool rightChange;

	private Coroutine _onWaterSwimming, _inWaterSwimming, _stepCoroutine;

	private bool _isSwim, _isUnderwater;

    void Start()
	{
		// Starting heights give the first LateUpdate a reference for each leg.
		oldLeftY = legLeft.transform.position.y;
		oldRightY = legRight.transform.position.y;
	}

	void LateUpdate()
	{
		if (isMove)
		{
			if (legLeft != null)
			{
				// Vertical movement of the leg since the last frame. A move above 0.1 marks the
				// leg as lifted, and the first later frame with 0.1 or less counts as a footfall:
				// heights 0.0, 0.15, 0.17 flag the lift at 0.15 and spawn dust at 0.17.
				var curLeftY = System.Math.Abs(oldLeftY - legLeft.transform.position.y);
				if (curLeftY > 0.1f)
				{
					leftChange = true;
				}
				else
				{
					if (leftChange)
					{
						var particles = PullObjects.Get("StepDust");
						if (particles == null)
						{
							// An empty pool ends the whole update, so the right leg is not checked
							// in that frame.
							return;
						}
						particles.transform.position = legLeft.position;
						particles.SetActive(true);
						particles.GetComponent<ParticleSystem>().Play();
					}
					leftChange = false;
				}
				oldLeftY = legLeft.transform.position.y;
			}

			if (legRight != null)
			{
				var curRightY = System.Math.Abs(oldRightY - legRight.transform.position.y);
				if (curRightY > 0.1f)
				{
					rightChange = true;
				}
				else
				{
					if (rightChange)
					{
						var particles = PullObjects.Get("StepDust");
						if (particles == null)
						{
							return;
						}
						particles.transform.position = legRight.position;
						particles.SetActive(true);
						particles.GetComponent<ParticleSystem>().Play();
					}
					rightChange = false;
				}
				oldRightY = legRight.transform.position.y;
			}
		}
	}
}
