/*
 * Holds the news panel and, while enabled, listens for the UI-loaded event, which initialises the
 * panel and calls UpdateNotLoockedIndicator. Awake only publishes the static instance.
 */
using UnityEngine;

public class SceneNews : MonoBehaviour
{
    public static SceneNews instance;

    public PanelNews NewsPanel;


    private void GetRef(EventUILoaded arg)
    {
        NewsPanel.Initialize();
        NewsPanel.UpdateNotLoockedIndicator();
    }

    private void Awake()
    {
        instance = this;
    }
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(GetRef);
    }
    private void OnEnable()
    {
        Events.instance.AddListener<EventUILoaded>(GetRef);
    }
}
