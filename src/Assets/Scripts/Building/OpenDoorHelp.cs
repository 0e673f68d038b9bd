/*
 * Acts as a trigger zone on one side of a door, named OpenDoorIn or OpenDoorOut. A non-trigger
 * collider entering opens a closed door toward its side. Leaving closes the door only through the
 * same zone that opened it.
 */
using UnityEngine;

namespace Survival.Building {
public class OpenDoorHelp : MonoBehaviour {
	public OpenDoorScript ODS;
	void OnTriggerEnter(Collider c)
	{
		if(!c.isTrigger && !ODS.DoorOpen)
		{
			if(name.CompareTo("OpenDoorIn") == 0)
			{
				ODS.InWhatWay = "In";
			}
			else
			{
				ODS.InWhatWay="Out";
			}
			ODS.OpenDoor();
		}
	}
	void OnTriggerExit(Collider c)
	{
		if(!c.isTrigger && ODS.DoorOpen)
		{
			if(ODS.InWhatWay.CompareTo("In") == 0 && name.CompareTo("OpenDoorIn") == 0)
			{
				ODS.CloseDoor();
			}
			if(ODS.InWhatWay.CompareTo("Out") == 0 && name.CompareTo("OpenDoorOut") == 0)
			{
				ODS.CloseDoor();
			}
		}
	}
}
}
