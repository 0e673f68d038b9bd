/*
 * Puts the scene's tutorial controller behind a static instance, set in Awake, for other scripts
 * to reach.
 */
using Survival.Interface.Game.Tutorial;
using UnityEngine;

public class SceneTutorial : MonoBehaviour
{
    public static SceneTutorial instance;

    public Survival.Interface.Game.Tutorial.TutorialController tutorialController;

    void Awake()
    {
        instance = this;
    }

  
}
