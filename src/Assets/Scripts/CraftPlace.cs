/*
 * Sends this place's type string to WorldEvents.OpenCraftPlace.
 */
using UnityEngine;

public class CraftPlace : MonoBehaviour
{
	public string type = string.Empty;
	public void Open()
	{
		WorldEvents.OpenCraftPlace(type);
	}
}
