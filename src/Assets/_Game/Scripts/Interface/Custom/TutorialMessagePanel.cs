/*
 * Shows a tutorial message. When its button is clicked, it advances the tutorial track the message
 * was shown for, then shrinks and hides itself. ShowMessage stores the stage so that OnButtonClick
 * knows which NextStep method on the scene's tutorial controller to call.
 */
using DG.Tweening;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMessagePanel : MonoBehaviour
{
    public Text Message;

    private TutorialStage _stage;

    private void Show()
    {
        // The panel grows from zero to its current scale. SetUpdate(true) runs the tween on
        // unscaled time, so it still plays while the game's time scale is zero.
        transform.DOScale(Vector3.zero, 0.8f).From().SetEase(Ease.OutExpo).SetUpdate(true).Play();
    }

    private void Hide()
    {
        transform.DOScale(Vector3.zero, 0.2f).SetUpdate(true).Play().OnComplete(() =>
        {
            // The scale is reset to one after the shrink, because the next Show animates from zero
            // to the current scale and would otherwise stay at zero.
            transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        });
    }
    
    public void ShowMessage(string message, TutorialStage stage = TutorialStage.Main)
    {
        _stage = stage;
        Show();
        gameObject.SetActive(true);

        Message.text = message;
    }

    public void OnButtonClick()
    {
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
        
        Hide();
    }
}
