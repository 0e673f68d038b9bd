/*
 * Ties an animal to the unique-object respawn cycle. A despawn event carrying its id kills the
 * animal, the death plays for DIE_TIME seconds, and then the animal hides. Spawning or showing it
 * again makes it active and revives a dead controller at its spawn point. The event listener is
 * registered only while the object is enabled.
 */
using System.Collections;
using UnityEngine;

// Животное на карте как объект с уникальным id: гибель и исчезновение, возрождение на месте появления
public class AnimalObject : UniqueObject
{
	const float DIE_TIME = 3f;

	void OnEnable()
	{
		Events.instance.AddListener<EventAnimalDespawn>(AnimalDespawnListener);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<EventAnimalDespawn>(AnimalDespawnListener);
	}

	void AnimalDespawnListener(EventAnimalDespawn arg)
	{
		if (arg.objectUniqueId == uniqueId)
		{
			DespawnObject();
		}
	}

	public override void SpawnObject()
	{
		base.SpawnObject();
		thisState = ResourceState.ACTIVE;
		SetCollider(true);
		Revive();
	}

	public override void Show()
	{
		base.Show();
		thisState = ResourceState.ACTIVE;
		Revive();
	}

	// снова живое, на месте появления
	void Revive()
	{
		NPCAnimalController npc = GetComponent<NPCAnimalController>();
		if (npc != null && npc.template != null && npc.isDie)
		{
			// Saved before SetTemplate and written back after the warp, so the animal keeps the
			// same spawn point across the reset.
			Vector3 spawnPoint = npc.SpawnPoint;
			npc.SetTemplate(npc.template);
			npc.navAget.Warp(spawnPoint);
			npc.SpawnPoint = spawnPoint;
		}
	}

	// Гибель: анимация смерти, затем животное исчезает до возрождения
	public override void DespawnObject()
	{
		// An animal that is already respawning or inactive is left alone, so a repeated event does
		// not restart its timer.
		if (thisState == ResourceState.RESPAWN || !gameObject.activeInHierarchy)
		{
			return;
		}
		base.DespawnObject();
		SetCollider(false);
		AnimalController controller = GetComponent<AnimalController>();
		if (controller != null && !controller.isDie)
		{
			controller.SetDie();
		}
		// Earlier coroutines are stopped so that only one hide timer runs.
		StopAllCoroutines();
		StartCoroutine(HideAfter(DIE_TIME));
	}

	public override void DespawnObjectAfter(float time)
	{
		// An inactive object cannot start a coroutine, so only its state is set.
		if (!gameObject.activeInHierarchy)
		{
			thisState = ResourceState.RESPAWN;
			return;
		}
		StopAllCoroutines();
		StartCoroutine(HideAfter(time));
	}

	IEnumerator HideAfter(float time)
	{
		yield return new WaitForSeconds(time);
		Hide();
	}
}
