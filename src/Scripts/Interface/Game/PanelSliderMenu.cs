/*
 * Slide-out menu toggled by one button, which plays the Open or Close animation and swaps the
 * button sprite. It also offers shortcuts that open PanelOption on a given tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSliderMenu : MonoBehaviour
{
    //Идентификатор картинки
    public Image imgBtn;
    //Картинка закрыто состояния
    public Sprite spriteOpen;
    //Картинка открытого состояния
    public Sprite spriteClose;

    Animator anim;

    /// <summary>
    /// Starts true, so the first button click plays Close.
    /// </summary>
    private bool isShow = true;

    #region CODE
    void Start()
    {
        // anim is set only here, so Show and Hide depend on Start having run.
        anim = GetComponent<Animator>();
    }

    //Отображение меню
    public void Show()
    {
        isShow = true;

        anim.Play("Open");
        // Show always sets spriteOpen and Hide spriteClose.
        imgBtn.sprite = spriteOpen;
    }

    public void Hide()
    {
        isShow = false;

        anim.Play("Close");
        imgBtn.sprite = spriteClose;
    }

    //Клик по кнопке
    public void BtnClick()
    {
        if (isShow)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }


    #endregion

    #region TO MENU
    public void OpenMap()
    {
    }

    public void OpenShop()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        // Logs the shop view with source OTHER_TAB, unlike the MENU source used inside
        // PanelOption.
        MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "OTHER_TAB", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
    }

    public void OpenPet()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Pet);
    }

    public void OpenCraft()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Craft);
    }

    public void OpenInventory()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Bag);
    }

    public void OpenSettings()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Settings);
    }
    #endregion
}
