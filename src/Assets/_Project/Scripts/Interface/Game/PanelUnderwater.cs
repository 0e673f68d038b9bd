/*
 * Controls the underwater overlay. Show fades a dark panel in to UnderwaterDarkAlpha, DoPulseBack
 * starts an endless pulse on the low-oxygen panel, and Hide fades both out and then deactivates
 * the object after a one-second timer. An oxygen fill bar follows EventUpdateOxygen while the
 * object is enabled. Every fade uses SetUpdate(true), so it runs independently of Time.timeScale.
 */
using System;
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PanelUnderwater : MonoBehaviour
{
    public Image DarkPanel;
    public Image UnderwaterEffect;
    public Image OxygenHungryPanel;
    public float UnderwaterDarkAlpha;
    public Image OxygenSlider;
    /// <summary>
    /// These flags make repeated Show, Hide and DoPulseBack calls no-ops.
    /// </summary>
    private bool _isShown;
    private bool _isPulse;
    /// <summary>
    /// Holds the delayed deactivation timer created by Hide, so Show can cancel it.
    /// </summary>
    private CompositeDisposable _disposable = new CompositeDisposable();

    private void OnEnable()
    {
        Events.instance.AddListener<EventUpdateOxygen>(UpdateOxygenSlider);
        // Synchronises the bar as soon as the object is enabled, without waiting for the next
        // event.
        UpdateOxygenSlider(new EventUpdateOxygen());
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUpdateOxygen>(UpdateOxygenSlider);
    }

    void Update()
    {
    }

    public void Show()
    {
        if (_isShown)
        {
            return;
        }

        // Clearing the disposables cancels a pending deactivate timer from an earlier Hide, and
        // DOKill stops fades still running. Without this, a quick Hide followed by Show would
        // still switch the panel off.
        _disposable.Clear();
        DarkPanel.DOKill();
        OxygenHungryPanel.DOKill();
        _isShown = true;
        DarkPanel.color = new Color(1f, 1f, 1f, 0f);
        gameObject.SetActive(true);
        DarkPanel.DOFade(UnderwaterDarkAlpha, 0.5f).SetEase(Ease.Linear).SetUpdate(true).Play();
    }

    public void SetUnderwaterEffect(bool value)
    {
        UnderwaterEffect.gameObject.SetActive(value);
    }

    public void Hide()
    {
        if (_isShown == false)
        {
            return;
        }

        _isShown = false;
        _isPulse = false;
        DarkPanel.DOKill();
        OxygenHungryPanel.DOKill();
        OxygenHungryPanel.DOFade(0f, 0.5f).SetEase(Ease.Linear).SetUpdate(true).Play()
            .OnComplete(() => { OxygenHungryPanel.gameObject.SetActive(false); });
        DarkPanel.DOFade(0f, 0.5f).SetEase(Ease.Linear).SetUpdate(true).Play().OnComplete(() =>
        {
            Observable.Timer(TimeSpan.FromSeconds(1f)).Subscribe(x => { gameObject.SetActive(false); })
                .AddTo(_disposable);
        });
    }

    public void DoPulseBack()
    {
        if (_isPulse)
        {
            return;
        }

        _isPulse = true;
        OxygenHungryPanel.gameObject.SetActive(true);
        // Starting at 0.3 alpha, the yoyo loop swings between 0.3 and 0.7 every 0.7 s until Hide
        // kills it.
        OxygenHungryPanel.color = new Color(1f, 1f, 1f, 0.3f);
        OxygenHungryPanel.DOFade(0.7f, 0.7f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetUpdate(true)
            .Play();
    }

    private IEnumerator WaitAndDisable()
    {
        yield return new WaitForSecondsRealtime(1f);
        gameObject.SetActive(false);
    }

    private void UpdateOxygenSlider(EventUpdateOxygen arg)
    {
        // The fill is current oxygen over maximum oxygen, so 45 of 60 gives 0.75. Any running fill
        // tween is killed first so the newest value wins.
        float newOxygen = MyPlayer.instance.stats.GetStatValue(StatEnum.OXYGEN) /
                          MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN);
        OxygenSlider.DOKill();
        OxygenSlider.DOFillAmount(newOxygen, 0.5f).SetEase(Ease.OutExpo).Play();
    }
}
