/*
 * Shows a large system message that stays on screen until Hide is called. It listens for
 * EventBigSystemMsg from Init until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

// Крупное системное сообщение (например, ошибка записи сохранения): висит, пока игрок его не закроет
public class PanelBigSystemMsg : MonoBehaviour
{
    public Text textMsg;

    /// <summary>
    /// Subscribes here rather than in OnEnable, so the message arrives even while the panel is
    /// inactive; Show then activates it.
    /// </summary>
    public void Init()
    {
        Events.instance.AddListener<EventBigSystemMsg>(BigSystemMsgListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventBigSystemMsg>(BigSystemMsgListener);
    }

    private void BigSystemMsgListener(EventBigSystemMsg arg)
    {
        Show(arg.msg);
    }

    public void Show(string msg)
    {
        textMsg.text = msg;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
