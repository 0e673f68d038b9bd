/*
 * Keeps one chosen food for the quick-eat button, eats it on press and shows its icon and total
 * count. The choice is restored from the save by name through SetCurrentFoodByName and written
 * back through GetCurrentFoodName. While enabled, the panel refreshes on item count and delete
 * events. BtnEatClick switches to another food once the chosen one is used up.
 */
using UnityEngine;
using UnityEngine.UI;

// Быстрый слот еды на экране игры: какую еду съесть по кнопке (имя хранится в сохранении)
public class PanelFood : MonoBehaviour
{
    private static PanelFood _instance;

    public Image imgIcon;
    public Text textCount;

    public ItemTemplate CurrentFood;

    /// <summary>
    /// Returns the instance set in Awake, or finds one in the scene if it is accessed before Awake
    /// has run.
    /// </summary>
    public static PanelFood instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PanelFood>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Listeners live only while the panel is enabled, so the UpdateView call here catches count
    /// changes made while the panel was hidden.
    /// </summary>
    private void OnEnable()
    {
        Events.instance.AddListener<EventItemUpdateCount>(ItemUpdateCountListener);
        Events.instance.AddListener<EventItemDelete>(ItemDeleteListener);
        UpdateView();
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventItemUpdateCount>(ItemUpdateCountListener);
        Events.instance.RemoveListener<EventItemDelete>(ItemDeleteListener);
    }

    private void ItemUpdateCountListener(EventItemUpdateCount arg)
    {
        UpdateView();
    }

    private void ItemDeleteListener(EventItemDelete arg)
    {
        UpdateView();
    }

    public void SetCurrentFoodByName(string name)
    {
        // Null or empty clears the slot; otherwise the template is looked up by item name.
        CurrentFood = string.IsNullOrEmpty(name) ? null : ParseObjects.instance.items.GetTemplate(name);
        UpdateView();
    }

    public string GetCurrentFoodName()
    {
        return CurrentFood != null ? CurrentFood.itemName : string.Empty;
    }

    // Съесть выбранную еду; если она кончилась - выбрать другую из рюкзака
    public void BtnEatClick()
    {
        if (CurrentFood == null)
        {
            return;
        }
        // Only one stack with this name is used per press.
        PlayerItemsTemplate item = MyPlayer.instance.items.GetItemWithName(CurrentFood.itemName);
        if (item != null)
        {
            MyPlayer.instance.UseItem(item);
        }
        // Example: with one of the chosen food left, eating it leaves none. The first Food item
        // found is then chosen, or the slot is cleared if no food remains.
        if (MyPlayer.instance.items.GetItemWithName(CurrentFood.itemName) == null)
        {
            PlayerItemsTemplate other = MyPlayer.instance.items.GetItemType(WeaponType.Food);
            SetCurrentFoodByName(other != null ? other.itemInfo.itemName : null);
        }
        UpdateView();
    }

    private void UpdateView()
    {
        if (imgIcon != null)
        {
            imgIcon.gameObject.SetActive(CurrentFood != null);
            imgIcon.sprite = CurrentFood != null ? CurrentFood.GetIcon() : null;
        }
        if (textCount != null)
        {
            // Shows the total count over all stacks with this name, or blank when nothing is
            // chosen.
            textCount.text = CurrentFood != null ? MyPlayer.instance.items.GetItemsCountWithName(CurrentFood.itemName).ToString() : string.Empty;
        }
    }
}
