/*
 * Places the tutorial hand and can loop a gesture with a DOTween sequence. Every SetTweener call
 * kills the previous sequence before moving the hand, and OnDisable kills it as well, so one
 * sequence at most drives the hand.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Tutorial
{
    // Рука-подсказка туториала: ставится в точку и показывает жест - ход на offset и обратно, по кругу
    public class HandTween : MonoBehaviour
    {
        public RectTransform Hand;
        public Image HandImage;
        public Sprite HandSprite;
        // Рука с нажатием (changeSprite): нажата, пока идёт ход
        public Sprite PressSprite;

        private const float MoveDuration = 0.6f;

        private Sequence _sequence;

        public void SetRotation(Vector3 rotation)
        {
            Hand.localRotation = Quaternion.Euler(rotation);
        }

        public void SetTweener(Vector2 position, Vector2 offset, bool startTween, bool changeSprite, float delay)
        {
            // Without killing the old sequence it would keep moving the hand away from the new
            // position.
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }
            Hand.anchoredPosition = position;
            HandImage.sprite = HandSprite;
            if (!startTween)
            {
                return;
            }
            _sequence = DOTween.Sequence();
            if (changeSprite)
            {
                _sequence.InsertCallback(0f, () => HandImage.sprite = PressSprite);
                _sequence.InsertCallback(MoveDuration, () => HandImage.sprite = HandSprite);
            }
            // Timeline per loop: 0 to 0.6 s out to position plus offset, then Append adds 0.6 to
            // 1.2 s back; with changeSprite the press sprite shows for the outward half only.
            _sequence.Insert(0f, Hand.DOAnchorPos(position + offset, MoveDuration).SetEase(Ease.InOutSine));
            _sequence.Append(Hand.DOAnchorPos(position, MoveDuration).SetEase(Ease.InOutSine));
            // Loops without end after delay; SetUpdate(true) uses unscaled time, so the gesture
            // keeps moving while Time.timeScale is 0.
            _sequence.SetDelay(delay).SetLoops(-1).SetUpdate(true);
        }

        private void OnDisable()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }
        }
    }
}
