/*
 * TIME is the heal interval in seconds and restore is the amount added each tick, both read by
 * ChristmasTreeTrigger.
 */
using UnityEngine;

public class ChristmasTree : MonoBehaviour
{
	public float TIME = 2f;
	public float restore = 5f;
}
