/*
 * Switches the game controls in and out of build mode, with isBuild as the one flag BuildClick
 * checks to pick a direction. Entering build mode hides every hideOnBuild control and shows the
 * BuildScript object, and leaving it reverses both. Each setter returns early if already in its
 * state, so repeated calls never advance the tutorial twice.
 */
using UnityEngine;

// Режим строительства на панели управления: показывает BuildScript и прячет кнопки действий
public class JoystickController : MonoBehaviour
{
	public BuildScript buildScript;
	public GameObject[] hideOnBuild = new GameObject[0];
	public bool isBuild;

	public void BuildClick()
	{
		if (isBuild)
		{
			SetBuildOff();
		}
		else
		{
			SetBuildOn();
		}
	}

	// строить можно только в регионе со строительством и не в воде и не верхом
	public void SetBuildOn()
	{
		if (isBuild)
		{
			return;
		}
		ThirdPersonCharacter character = UserControlPerson.instance.m_Character;
		// Build mode is refused outside building regions, in or on water, or while riding; a
		// localized message is shown and isBuild stays false.
		if (!SceneIsland.instance.CurrentScene.canBuild || character.inWater || character.onWater || MyPlayer.instance.pet.isRiding)
		{
			WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
			return;
		}
		isBuild = true;
		foreach (GameObject go in hideOnBuild)
		{
			go.SetActive(false);
		}
		buildScript.gameObject.SetActive(true);
		// The tutorial advances only when its current step is BuilderMode.
		if (MyPlayer.instance.tutorial.TutorialStep == Survival.Interface.Game.Tutorial.TutorialSteps.BuilderMode)
			WorldEvents.TutorialNextStep();
	}

	public void SetBuildOff()
	{
		if (!isBuild)
		{
			return;
		}
		isBuild = false;
		buildScript.gameObject.SetActive(false);
		foreach (GameObject go in hideOnBuild)
		{
			go.SetActive(true);
		}
		if (MyPlayer.instance.tutorial.TutorialStep == Survival.Interface.Game.Tutorial.TutorialSteps.ExitBuilderMode)
			WorldEvents.TutorialNextStep();
	}
}
