using UnityEngine;

/// <summary>
/// Панель запроса на регистрацию точки спавна
/// </summary>
public class PanelSavePosition : MonoBehaviour
{
    /// <summary>
    /// Стартовое положения кровати для регистрации измения
    /// </summary>
    public SerializableVector3 bedRegisterPosition;

    public void Show()
    {
        // Full-menu mode is kept in step with the panel's visibility. Hide clears it.
        MApplication.fullMenu = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        MApplication.fullMenu = false;
        gameObject.SetActive(false);
    }

    public void Init()
    {
        Events.instance.AddListener<EventSaveBedPosition>(ListenerSaveBedPosition);
    }

    public void OnDestroy()
    {
        Events.instance.RemoveListener<EventSaveBedPosition>(ListenerSaveBedPosition);
    }

    /// <summary>
    /// Событие запроса сохранения положения кровати
    /// </summary>
    /// <param name="arg"></param>
    private void ListenerSaveBedPosition(EventSaveBedPosition arg)
    {
        // The event's position is stored before showing the panel, so that SaveClick later uses
        // it.
        bedRegisterPosition = arg.bedRegisterPosition;
        Show();
    }

    /// <summary>
    /// Сохранение и закрытие
    /// </summary>
    public void SaveClick()
    {
        GPGSLogin.UpdateAchivmentSetSavePoint();
        // The bed position is set before the game is saved, so the save includes it.
        MyPlayer.instance.SetBedPosition(UserControlPerson.instance.position, bedRegisterPosition);
        SceneIsland.instance.saveManager.SaveGame(null);
        Hide();
    }

    public void CloseClick()
    {
        Hide();
    }


}
