/*
 * A flying variant that copies its fly speed from the template and adds flying to the random idle
 * and walk choice.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCFlyAnimalController : NPCAnimalController
{
	public float FlySpeed;

	public override void SetTemplate( NPCTemplate template )
	{
		base.SetTemplate( template );

		FlySpeed = template.stats.fly_speed;
	}

	private void SetFly()
	{
		GetComponent <AnimalFlying>().enabled = true;
	}

	public override void SelectRandomAction()
	{
		// rnd is 1 to 4: 1 idles, 3 enables AnimalFlying, and 2 or 4 walk, so walking comes up
		// half the time.
		int rnd = Random.Range( 1, 5 );

		switch( rnd ) {
			case 1:
				// idle
				SetIdle();
				break;

			case 3:
				SetFly();
				break;

			case 2:
			default:
				// walk
				if( componentManager != null ) {
					componentManager.snd.SetRun( false );
				}

				navAget.speed = template.stats.walk_speed;
				MoveToRandomPoint( SpawnPoint, animalObject.uniqueId );
				break;
		}
	}
}
