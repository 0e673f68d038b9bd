/*
 * Shows a popup that describes one reward given by its name. Show resolves the name as an item
 * template first, then as an NPC template, then as a Currency enum member, and stops at the first
 * match. It then fills the texts and icon from the result and activates the panel. A name that
 * resolves to none of these logs an error and leaves the panel's active state unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItemInfo : MonoBehaviour
{
    public void Show(string itemName, int itemCount)
    {
        RewardItemInfoData info;

        // Short-circuit order decides the winner: a name that is both an item and a currency is
        // shown as the item. Every Is* method assigns a fresh data object even when it returns
        // false.
        if (!IsItem(itemName, out info) && !IsNPC(itemName, out info) && !IsCurrency(itemName, out info))
        {
			Debug.LogError(string.Format("{0} is not Item, NPC, Currency",itemName));
            return;
        }
        SetInfo(info, itemCount);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsItem(string itemName, out RewardItemInfoData info)
    {
        info = new RewardItemInfoData();

        // GetTemplate returning null is the only signal that the name is not an item.
        ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemName);
        if (template == null)
        {
            return false;
        }

        info.name = template.GetNameLocalization();
        info.description = template.GetInfoLocalization();
        info.icon = template.GetIcon();

        return true;
    }

    public bool IsNPC(string itemName, out RewardItemInfoData info)
    {
        info = new RewardItemInfoData();
        NPCTemplate template = ParseObjects.instance.npcs.GetTemplateByName(itemName);

        if (template == null)
        {
            return false;
        }

        info.name = template.GetNameLocalization();
        // NPCs have no description, so the empty string clears any text left over from a previous
        // reward.
        info.description = string.Empty;
        info.icon = template.GetIcon();

        return true;
    }

    public bool IsCurrency(string itemName, out RewardItemInfoData info)
    {
        info = new RewardItemInfoData();
        // Enum.IsDefined with a string matches member names only and is case-sensitive. Names such
        // as "3" or "gold" for a member Gold are therefore rejected, and Enum.Parse below cannot
        // throw.
        if (string.IsNullOrEmpty(itemName) || !System.Enum.IsDefined(typeof(Currency), itemName))
        {
            return false;
        }
        var curr = (Currency)System.Enum.Parse(typeof(Currency), itemName);

        if (!System.Enum.IsDefined(typeof(Currency), curr))
        {
            return false;
        }

        info.name = Balance.GetNameLocalization(curr);
        info.description = Balance.GetDescriptionLocalization(curr);
        info.icon = MyLoad.GetIcon(curr);

        return true;
    }

    private void SetInfo(RewardItemInfoData info, int count)
    {
        // Every UI reference is optional, and unassigned ones are skipped. Unity's bool conversion
        // also treats destroyed objects as missing.
        if (textItemCount)
        {
            textItemCount.text = count.ToString();
        }
        if (textItemName)
        {
            textItemName.text = info.name;
        }
        if (textItemDescr)
        {
            textItemDescr.text = info.description;
        }
        if (imgIcon)
        {
            imgIcon.sprite = info.icon;
        }
    }

    /// <summary>
    /// Plain holder filled by the Is* lookups and read only by SetInfo.
    /// </summary>
    public class RewardItemInfoData
    {
        public string name;
        public string description;
        public Sprite icon;
    }

    public Image imgIcon;
    public Text textItemName;
    public Text textItemDescr;
    public Text textItemCount;
}
