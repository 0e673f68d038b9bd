/*
 * Hides its own game object on Amazon builds; on other builds it subscribes GPGSLoginListener to
 * EventGPGSLogin in Awake, and OnDestroy removes that subscription again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGSBtn : MonoBehaviour
{
    void Awake()
    {
        if (BuildSettings.Market == TargetMarket.AMAZON)
        {
            SetActive(false);
        }
        else
        {
            Events.instance.AddListener<EventGPGSLogin>(GPGSLoginListener);
        }
    }
    /// <summary>
    /// Runs on Amazon builds as well, even though Awake added no listener there.
    /// </summary>
    void OnDestroy()
    {
        Events.instance.RemoveListener<EventGPGSLogin>(GPGSLoginListener);
    }

    void GPGSLoginListener(EventGPGSLogin arg)
    {
    }

    /// <summary>
    /// Leaves the object unchanged when it has no Button component.
    /// </summary>
    void SetInteractable(bool value)
    {
        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.interactable = value;
        }
    }

    void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
