/*
 * Fills one admin row from an Incendent. It finds the quest's state by checking the current save
 * slot's started, completed and failed lists in that order, comparing with IncendentNameComparer.
 */
using System.Linq;
using Survival.Incendent;
using UnityEngine;
using UnityEngine.UI;

// Строка админ-списка квестов: иконка, имя и состояние квеста в текущем слоте
public class PanelAdminQuestPrefab : MonoBehaviour
{
    public Image QuestImage;
    public Text NameText;
    public Text StateText;

    public void Show(Incendent incendent)
    {
        NameText.text = incendent.Name;
        // A quest without properties keeps whatever sprite the row already had.
        if (incendent.Quest != null && incendent.Quest.Properties != null)
        {
            QuestImage.sprite = MyLoad.sprite("icon/" + incendent.Quest.Properties.Icon);
        }
        StateText.text = GetState(incendent);
    }

    static string GetState(Incendent incendent)
    {
        var current = ParseObjects.instance.CurrentUserIncendents;
        int slot = SaveController.CurrentSlot;
        var comparer = new IncendentNameComparer();
        // Started is checked first, so a quest found in several lists reports the first match.
        if (current.Started[slot].Contains(incendent, comparer))
        {
            return "Started";
        }
        if (current.Completed[slot].Contains(incendent, comparer))
        {
            // Claimed is read from the entry stored in the completed list, found by name, not from
            // the Incendent passed in.
            var completed = current.Completed[slot].First(q => q.Name == incendent.Name);
            return completed.Quest != null && completed.Quest.Claimed ? "Claimed" : "Completed";
        }
        if (current.Failed[slot].Contains(incendent, comparer))
        {
            return "Failed";
        }
        return "Not started";
    }
}
