/*
 * Shows a text message for three seconds of real time, either on EventSystemMsg or through a
 * direct Show call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelSystemMsg : MonoBehaviour
{
    private const float TIME_SHOW = 3f;
    public Text textMsg;

    private void Start()
    {
        // The listener is registered before hiding and stays registered while the object is
        // inactive, so later events still reopen the panel.
        Events.instance.AddListener<EventSystemMsg>(SystemMsgListener);
        Hide();
    }
    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventSystemMsg>(SystemMsgListener);
    }

    private void SystemMsgListener(EventSystemMsg arg)
    {
        Show(arg.msg);
    }

    public void Show(string msg)
    {

        textMsg.text = msg;
        // The object must be active before StartCoroutine, which cannot start a coroutine on an
        // inactive object.
        gameObject.SetActive(true);

        // Stopping any running timer means each new message gets a full three seconds.
        CancelInvoke();
        StopAllCoroutines();
        StartCoroutine(WaitAndHide());
    }

    public IEnumerator WaitAndHide()
    {
        // Real time is used, so the message still hides while the game is paused through
        // timeScale.
        yield return new WaitForSecondsRealtime(TIME_SHOW);
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
