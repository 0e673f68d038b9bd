/*
 * Offers a yes or no choice for the dino tutorial. Both answers show a reward panel with 100
 * "DodoEgg" and close the dialog. Yes advances the dino tutorial, and No sets its step to End.
 */
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Tutorial;
using Survival.Incendent;
using UnityEngine;

public class YesNoDinoTutorial : MonoBehaviour
{
    public void YesTutorial()
    {
        SceneTutorial.instance.tutorialController.NextStepDino();
        Gift();
        gameObject.SetActive(false);
    }
    
    public void NoTutorial()
    {
        Gift();
        MyPlayer.instance.tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.End;
        gameObject.SetActive(false);
    }
    private void Gift()
    {
        var dodoEgg = new ShopTemplateActionsItems("DodoEgg", 100, false);
        var pack = new[] {dodoEgg};
        RewardPanel.Instance.Show(pack, null, null, Currency.GOLD, new ActionEntityWhereFromShop());
    }
}
