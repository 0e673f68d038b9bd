/*
 * Plays door animator states by the direction in InWhatWay, where "In" means inward and anything
 * else means outward. DoorOpen turns true at once on open. After close it stays true until the
 * delayed reset runs, so the triggers ignore the door while it is closing.
 */
using UnityEngine;

namespace Survival.Building {

public class OpenDoorScript : MonoBehaviour
{
	Animator DoorAnimator;
	
	public AnimationClip OpenDoorIn;
	public AnimationClip OpenDoorOut;
	public AnimationClip CloseDoorIn;
	public AnimationClip CloseDoorOut;
	
	public bool DoorOpen = false;
	
	public string InWhatWay = string.Empty;
	
	public void Start()
	{
		
		DoorAnimator = GetComponent<Animator>();
	}
	
	public void OpenDoor()
	{
		// Play is skipped when this object has no Animator, but DoorOpen still changes.
		if(InWhatWay.CompareTo("In") == 0)
		{
			if(DoorAnimator !=null)
			{
				DoorAnimator.Play("OpenDoorIn");
			}
		}
		else
		{
			if(DoorAnimator !=null)
			{
				DoorAnimator.Play("OpenDoorOut");
			}
		}
		DoorOpen = true;
	}

	public void CloseDoor()
	{
		if(InWhatWay.CompareTo("In") == 0)
		{
			if(DoorAnimator !=null)
			{
				DoorAnimator.Play("CloseDoorIn");
			}
		}
		else
		{
			if(DoorAnimator !=null)
			{
				DoorAnimator.Play("CloseDoorOut");
			}
		}
		// The reset waits the length of the CloseDoorIn clip for both directions, then clears the
		// direction and DoorOpen.
		Invoke("TimeCloseDoor", CloseDoorIn.length);
	}
	private void TimeCloseDoor()
	{
		InWhatWay = string.Empty;
		DoorOpen = false;
	}
}

}
