/*
 * Animates twinkling star images and glow effects on an offer panel, and forwards the selected
 * offer's rewards to an info panel. On first enable it collects the child Images as stars,
 * dropping the first one. Every enable then starts three staggered star cycles. When a cycle ends
 * it starts the next star, so the chain keeps itself going until OnDisable kills the tweens.
 * _currentStar is a ring index shared by all running cycles and is not reset between enables.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Survival.Interface.Game.Roulette;
using Survival.Interface.Game.Offer;

public class PigInPokeOffer : MonoBehaviour
{
    public PanelRouletteEggInfo RewardInfo;
    public Image GlowEffect;
    public Image CaveShineEffect;
    private int _currentStar;

    private float duration = 0.4f;
    private List<Image> _stars = new List<Image>();
    private bool _isInit;

    /// <summary>
    /// GetComponentsInChildren returns this object's own Image first, if it has one, which is the
    /// entry removed here. The hierarchy needs at least two Images: RemoveAt(0) throws on an empty
    /// list, and the modulo in OnEnable needs a nonzero count.
    /// </summary>
    private void Initialize()
    {
        _stars = GetComponentsInChildren<Image>().ToList();
        //Remove Back item
        _stars.RemoveAt(0);

        _currentStar = 0;
        foreach (var star in _stars)
        {
            star.gameObject.SetActive(false);
            star.color = new Color(1, 1, 1, 0);
        }
    }

    private void OnEnable()
    {
        if (!_isInit)
        {
            Initialize();
            _isInit = true;
        }

        // This starts three stars with delays of 0, 0.2 and 0.4 s. For example, with 5 stars and
        // _currentStar at 0, stars 0, 1 and 2 start and the index is left at 2.
        StarsAnimation(0f);
        _currentStar = (_currentStar + 1) % _stars.Count;
        StarsAnimation(duration / 2f);
        _currentStar = (_currentStar + 1) % _stars.Count;
        StarsAnimation(duration);
        if (CaveShineEffect != null)
        {
            CaveShineEffect.color = new Color(1, 1, 1, 0);
            CaveShineEffect.DOFade(1f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
        }
        if (GlowEffect != null)
        {
            GlowEffect.transform.DOScale(Vector3.one * 1.12f, 1f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo).SetUpdate(true).Play();
        }
    }

    private void OnDisable()
    {
        foreach (var star in _stars)
        {
            star.DOKill(false);
            star.transform.DOKill(false);
            star.gameObject.SetActive(false);
            star.transform.localScale = Vector3.one;
        }

        CaveShineEffect.DOKill(false);
        if (GlowEffect != null)
        {
            GlowEffect.transform.DOKill(false);
            GlowEffect.color = Color.white;
            GlowEffect.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// One cycle resets the star's alpha to 0 and shows it. It rotates the star for 10 s, with the
    /// direction set by index parity: 360 − 720 × (3 % 2) = −360 for star 3, +360 for even stars.
    /// It scales the star to 2 over 0.8 s and fades it to 1 and back over 0.4 s each way.
    /// </summary>
    private void StarsAnimation(float delay)
    {
        _stars[_currentStar].DOFade(0, 0).SetUpdate(true).Play().SetDelay(delay);
        _stars[_currentStar].gameObject.SetActive(true);
        var rotateTween = _stars[_currentStar].transform.DORotate(new Vector3(0, 0, 360 - 720 * (_currentStar % 2)), 10.0f, RotateMode.FastBeyond360).SetUpdate(true).SetEase(Ease.Linear).Play();
        _stars[_currentStar].transform.DOScale(Vector3.one * 2.0f, duration * 2.0f).SetUpdate(true).SetEase(Ease.Linear).Play().SetDelay(delay);
        // The completion handler advances the shared index by one, not relative to the star that
        // just finished. It hides that next star and restarts it. DOTween reads start values when
        // a tween first updates, so the scale and rotation reset right after the restart still
        // take effect.
        _stars[_currentStar].DOFade(1, duration).SetLoops(2, LoopType.Yoyo).SetUpdate(true).Play().SetDelay(delay).OnComplete(() =>
        {
            rotateTween.Kill(false);
            _currentStar = (_currentStar + 1) % _stars.Count;
            _stars[_currentStar].gameObject.SetActive(false);
            StarsAnimation(0f);
            _stars[_currentStar].transform.localScale = Vector3.one;
            _stars[_currentStar].transform.rotation = Quaternion.identity;
        });
    }

    /// <summary>
    /// Reads the currently selected offer's money and item rewards at the moment of the call.
    /// </summary>
    public void ShowRewardInfo()
    {
        RewardInfo.Show(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Money, OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items);
    }
}
