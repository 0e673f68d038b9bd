/*
 * Every second, starting one second after Start, adds 1 to the player's time statistic and passes
 * the new total to the resource check.
 */
using UnityEngine;

public class UpdateGameTime : MonoBehaviour
{
	private const long TIME = 1;
	
	private void Start()
	{
		InvokeRepeating("UpdateTimeRepeating", 1f, 1f);
	}

	private void UpdateTimeRepeating()
	{
		MyPlayer.instance.statistic.AddTime(TIME);
		MyPlayer.instance.resources.CheckResources(MyPlayer.instance.statistic.time);
	}
}
