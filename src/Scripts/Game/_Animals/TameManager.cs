/*
 * Keeps the single pet object and its controller, takes a pooled pet for a newly tamed animal and
 * sends the attack button to it. Any older pet goes back to the pool first, so there is never more
 * than one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TameManager : MonoBehaviour
{
	//------------------------------------------------------------
	// VARIABLES
	//------------------------------------------------------------

	[HideInInspector]
	public GameObject	Pet;
	[HideInInspector]
	public PetController petController;
	//------------------------------------------------------------
	// EVENTS
	//------------------------------------------------------------

	void Awake()
	{
		Events.instance.AddListener<EventTameNewPet>(TameNewPetListener);
	}

	void OnDestroy()
	{
		Events.instance.RemoveListener<EventTameNewPet>(TameNewPetListener);
	}

	//------------------------------------------------------------

	void TameNewPetListener(EventTameNewPet arg)
	{
		if (Pet != null)
		{
			PullObjects.Return(Pet);
			Pet = null;
			petController = null;
		}
		// A pet id of zero means the player has no pet, so nothing new is spawned.
		if (MyPlayer.instance.pet.id == 0)
		{
			return;
		}
		Pet = PullObjects.Get(MyPlayer.instance.pet.template.name);
		Pet.transform.position = MyPlayer.instance.pet.position;
		Pet.transform.rotation = MyPlayer.instance.pet.rotation;
		Pet.transform.parent = transform;

		var componentManager = Pet.GetComponent<AnimalComponentManager>();

		// SetPet gives the controller; its player and state are set before the object is
		// activated.
		petController = componentManager.SetPet();
		petController.player = SceneIsland.instance.player;
		petController.UpdateColor();
		
		// Activating last means OnEnable runs on a pet that is already placed and set up.
		Pet.SetActive(true);
	}


    public void AttackButtonClick()
	{
        if(petController.componentManager.snd != null)
		    petController.componentManager.snd.Attack();
		// Marks the pet busy, so Movement stops while the attack animation plays.
		petController.isBusy = true;
        petController.animator.SetAttack();
		petController.animator.UpdateAnimator();
	}

	//------------------------------------------------------------

	public void PetDie()
	{
		if (Pet != null)
		{
			PullObjects.Return(Pet);
		}
		// The references are cleared even when no pet existed.
		Pet = null;
		petController = null;
	}

	//------------------------------------------------------------
}
