/*
 * Flies an animal that has an NPCFlyAnimalController. Enabling the component takes off from the
 * current height. Update then moves the animal toward random points above the spawn area until the
 * flight time runs out, and afterwards brings it down to ground level. Land hands control back to
 * the nav agent. The component disables itself on landing, on death, or when it is enabled without
 * a usable controller.
 */
using UnityEngine;

// Полёт дикого животного: взлёт, круги над местом появления, посадка. Пока летит, навигация выключена.
public class AnimalFlying : MonoBehaviour
{
	public float height = 15f;
	public float flightTimeMin = 10f;
	public float flightTimeMax = 25f;
	private NPCFlyAnimalController controller;
	private float flightTime;
	private float groundY;
	private Vector3 point;
	private bool landing;

	void OnEnable()
	{
		controller = GetComponent<NPCFlyAnimalController>();
		if (controller == null || controller.template == null || controller.isDie)
		{
			enabled = false;
			return;
		}
		// The height at take-off is the ground level that landing and death return the animal to.
		groundY = transform.position.y;
		flightTime = Random.Range(flightTimeMin, flightTimeMax);
		landing = false;
		if (controller.navAget.enabled)
		{
			// ResetPath is called only while the agent is still enabled, and the agent is switched
			// off before the flight starts.
			controller.navAget.ResetPath();
		}
		controller.navAget.enabled = false;
		controller.state = AnimalController.AnimalState.WALKING;
		controller.animator.SetFly(true);
		if (controller.componentManager != null && controller.componentManager.snd != null)
		{
			controller.componentManager.snd.SetFly(true);
			controller.componentManager.snd.Wings();
		}
		NextPoint();
	}

	void Update()
	{
		if (controller.isDie)
		{
			transform.position = new Vector3(transform.position.x, groundY, transform.position.z);
			enabled = false;
			return;
		}
		flightTime -= Time.deltaTime;
		if (flightTime <= 0f && !landing)
		{
			landing = true;
			// Keeps the current target's x and z and drops it to ground height, so the next
			// arrival is the landing.
			point = new Vector3(point.x, groundY, point.z);
		}
		// A FlySpeed of zero or less falls back to the template's run speed.
		float speed = controller.FlySpeed > 0f ? controller.FlySpeed : controller.template.stats.run_speed;
		Vector3 pos = transform.position;
		Vector3 next = Vector3.MoveTowards(pos, point, speed * Time.deltaTime);
		Vector3 dir = new Vector3(next.x - pos.x, 0f, next.z - pos.z);
		// The animal turns only when the horizontal step is non-zero, because a zero vector gives
		// LookRotation no direction.
		if (dir.sqrMagnitude > 0.000001f)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
		transform.position = next;
		// Arrival means within 0.1 m of the point (a squared distance of 0.01).
		if ((next - point).sqrMagnitude < 0.01f)
		{
			if (landing)
			{
				Land();
			}
			else
			{
				NextPoint();
			}
		}
	}

	void NextPoint()
	{
		// The radius is at least 5 m: a spawn_radius of 2 gives 5, and a spawn_radius of 12 gives
		// 12.
		float radius = Mathf.Max(controller.template.properties.spawn_radius, 5f);
		Vector2 rnd = Random.insideUnitCircle * radius;
		point = new Vector3(controller.SpawnPoint.x + rnd.x, groundY + height, controller.SpawnPoint.z + rnd.y);
	}

	void Land()
	{
		controller.animator.SetFly(false);
		if (controller.componentManager != null && controller.componentManager.snd != null)
		{
			controller.componentManager.snd.SetFly(false);
		}
		controller.navAget.enabled = true;
		// Warp puts the re-enabled agent where the flight ended.
		controller.navAget.Warp(transform.position);
		controller.SetIdle();
		enabled = false;
	}
}
