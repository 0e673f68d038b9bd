/*
 * Handles the saddle and unsaddle buttons for the tamed pet, keeping exactly one of them visible.
 * After saddling, the buttons follow the real riding flag that SetRide leaves, not an assumed
 * result.
 */
using UnityEngine;

// Кнопки питомца: оседлать и слезть; при гибели питомца игрок спешивается и питомец убирается
public class PanelInteractionTame : MonoBehaviour
{
	public GameObject btnSaddle;
	public GameObject btnUnSaddle;

	public void BtnSaddleClick()
	{
		GameObject pet = SceneIsland.instance.tameManager.Pet;
		if (pet == null || !MyPlayer.instance.pet.IsInit)
		{
			return;
		}
		UserControlPerson.instance.SetRide(pet);
		SetRideButtons(MyPlayer.instance.pet.isRiding);

		// первая поездка в седле - просьба оценить игру
		if (MyPlayer.instance.pet.isRiding && !PanelRateUs.RateUsDinoSaddle)
		{
			PanelRateUs.RateUsDinoSaddle = true;
			WorldEvents.ShowRateUs();
		}
	}

	public void BtnUnSaddleClick()
	{
		UserControlPerson.instance.SetUnRide(SceneIsland.instance.tameManager.Pet);
		SetRideButtons(false);
	}

	public void PetDie()
	{
		// Dismounts only when riding and the player controller still exists, then TameManager
		// handles the dead pet.
		if (MyPlayer.instance.pet.isRiding && UserControlPerson.instance != null)
		{
			UserControlPerson.instance.SetUnRide(null);
		}
		SceneIsland.instance.tameManager.PetDie();
		SetRideButtons(false);
	}

	private void SetRideButtons(bool isRiding)
	{
		btnSaddle.SetActive(!isRiding);
		btnUnSaddle.SetActive(isRiding);
	}
}
