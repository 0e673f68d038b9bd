/*
 * Slides to a given anchored position and records a tutorial stage. NextStep then advances that
 * stage's track through the scene's tutorial controller. Unlike the message panel, NextStep leaves
 * the panel visible. Hide kills the transform's tweens and deactivates it.
 */
using DG.Tweening;
using Survival.Interface.Game.Tutorial;
using UniRx;
using UnityEngine;

public class TutorialNextStepPanel : MonoBehaviour
{
    private CompositeDisposable _disposables = new CompositeDisposable();
    private TutorialStage _stage;
    public RectTransform RectTransform;

    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Subscriptions added to the disposables are released whenever the panel is disabled.
        _disposables.Clear();
    }

    public void Show(Vector2 position, TutorialStage stage)
    {
        _stage = stage;
        gameObject.SetActive(true);
        // The move runs on unscaled time, so it also plays while the game is paused.
        RectTransform.DOAnchorPos(position, 0.4f).SetEase(Ease.InOutExpo).SetUpdate(true).Play();
    }

    public void Hide()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }
    
    public void NextStep()
    {
        // Uses the same stage-to-method mapping as the message panel's button. A stage with no
        // case does nothing.
        switch (_stage)
        {
            case TutorialStage.Main:
                SceneTutorial.instance.tutorialController.NextStep();
                break;
            case TutorialStage.Apple:
                SceneTutorial.instance.tutorialController.NextStepQuest();
                break;
            case TutorialStage.Energy:
                SceneTutorial.instance.tutorialController.NextStepEnergy();
                break;
            case TutorialStage.Rope:
                SceneTutorial.instance.tutorialController.NextStepRope();
                break;
            case TutorialStage.Bonfire:
                SceneTutorial.instance.tutorialController.NextStepBonFire();
                break;
            case TutorialStage.Hunt:
                SceneTutorial.instance.tutorialController.NextStepHunt();
                break;
            case TutorialStage.Dino:
                SceneTutorial.instance.tutorialController.NextStepDino();
                break;
        }
    }
}
