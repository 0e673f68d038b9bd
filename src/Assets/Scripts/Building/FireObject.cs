/*
 * Flickers a point light while the fire objects are active. When enabled, each physics step
 * advances a timer looping over 0–1 seconds, and the light intensity is the curve value at that
 * time multiplied by intensity. Start turns the fires off unless SetFireActive(true) was already
 * called.
 */
using UnityEngine;

namespace Survival.Building {
public class FireObject : MonoBehaviour
{
	public GameObject[] fires;
	public AnimationCurve ac;
	public Light point;
	public int intensity = 2;
	float timer;
	bool isEnable;
	private void Start()
	{
		if(!isEnable)
		{
			SetFireActive(false);
		}
	}
	public void SetFireActive(bool flag)
	{
		isEnable = flag;
		SetArrayActive(isEnable);
	}
	private void SetArrayActive(bool flag)
	{
		foreach(GameObject g in fires)
		{
			g.SetActive(flag);
		}
	}
	void FixedUpdate()
	{
		if(!isEnable)
		{
			return;
		}
		// Resetting to 0 at 1 makes the curve repeat once per second.
		timer += Time.deltaTime;
		if(timer >= 1)
			timer = 0;
		
		point.intensity = ac.Evaluate(timer) * intensity;	
	}
}

}
