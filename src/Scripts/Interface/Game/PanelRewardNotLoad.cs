/*
 * Shows a notice panel whenever EventVideoNotLoad is raised, once Init has registered the
 * listener, and hides it on request; OnDestroy unregisters it.
 */
using UnityEngine;

public class PanelRewardNotLoad : MonoBehaviour
{

    #region Листенеры
    public void Init()
    {
        Events.instance.AddListener<EventVideoNotLoad>(VideoNotLoadListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventVideoNotLoad>(VideoNotLoadListener);
    }


    private void VideoNotLoadListener(EventVideoNotLoad arg)
    {
        Show();
    }
    #endregion


    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
