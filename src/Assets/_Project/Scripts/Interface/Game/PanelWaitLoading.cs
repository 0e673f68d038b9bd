/*
 * Shows a wait panel when EventStartLoading fires and hides it when the application loses focus;
 * Init must be called to subscribe, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class PanelWaitLoading : MonoBehaviour
{
    public void Init()
    {
        Events.instance.AddListener<EventStartLoading>(StartLoadingListener);
    }

    public void OnDestroy()
    {
        Events.instance.RemoveListener<EventStartLoading>(StartLoadingListener);
    }

    private void StartLoadingListener(EventStartLoading arg)
    {
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            Hide();
        }
    }
}
