/*
 * Glow animation for a chest. CompleteGlow starts three staggered star animations and a looping
 * pulse on the glow image. Each star fades in and out, grows and spins, then starts the star at
 * the next index, so the cycle keeps going until Stop kills the tweens. Every tween uses
 * SetUpdate(true), so it runs independent of time scale. _isGlow keeps CompleteGlow from starting
 * a second set.
 */
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Quest
{
	public class ChestGlow : MonoBehaviour
	{
		public List<Image> Stars;
		int _currentStar;
		public Image GlowEffect;
		bool _isGlow;
		[SerializeField] float _duration = 0.4f;
		private CompositeDisposable _disposables = new CompositeDisposable();

		private void StarsAnimation(float delay)
		{
			// A zero-length fade makes the star fully transparent before it is shown.
			Stars[_currentStar].DOFade(0, 0).SetUpdate(true).Play().SetDelay(delay);

			Stars[_currentStar].gameObject.SetActive(true);

			// The direction alternates by index: even stars turn to +360 degrees on z and odd
			// stars to -360 (360 - 720), each over 10 seconds.
			var rotateTween = Stars[_currentStar].transform
				.DORotate(
					new Vector3(0, 0,
						360 - 720 * (_currentStar % 2)),
					10, RotateMode.FastBeyond360)
				.SetEase(Ease.Linear)
				.SetUpdate(true).Play();

			Stars[_currentStar].transform.DOScale(Vector3.one * 2, _duration * 2).SetEase(Ease.Linear)
				.SetUpdate(true).Play()
				.SetDelay(delay);

			// Two yoyo loops fade in over _duration and back out over _duration, 0.8 seconds in
			// total at the default, the same length as the scale tween.
			Stars[_currentStar].DOFade(1, _duration).SetLoops(2, LoopType.Yoyo)
				.SetUpdate(true).Play()
				.SetDelay(delay).OnComplete(() =>
				{
					rotateTween.Kill();
					// _currentStar is shared by every running star chain, so each completion
					// advances the same counter and restarts the star at the new index.
					_currentStar = (_currentStar + 1) % Stars.Count;
					Stars[_currentStar].gameObject.SetActive(false);
					StarsAnimation(0);
					Stars[_currentStar].transform.localScale = Vector3.one;
					Stars[_currentStar].transform.rotation = Quaternion.identity;
				});
		}

		public void CompleteGlow()
		{
			if (_isGlow)
				return;

			_isGlow = true;
			StarsAnimation(0);
			// Trace with three stars starting at index 0: stars 0, 1 and 2 start with delays 0,
			// 0.2 and 0.4 seconds at the default duration, and _currentStar ends at 2. With fewer
			// than three stars, the same star is started more than once.
			_currentStar = (_currentStar + 1) % Stars.Count;
			StarsAnimation(_duration / 2f);
			_currentStar = (_currentStar + 1) % Stars.Count;
			StarsAnimation(_duration);

			if (GlowEffect != null)
			{
				GlowEffect.transform.DOScale(Vector3.one * 1.12f, 1).SetEase(Ease.InOutSine)
					.SetLoops(-1, LoopType.Yoyo)
					.SetUpdate(true).Play();
			}
		}

		void Awake()
		{
			foreach (var star in Stars)
			{
				star.gameObject.SetActive(false);
				// Stars start hidden and fully transparent, so the first fade begins from alpha 0.
				star.color = new Color(1, 1, 1, 0);
			}
		}

		public void Stop()
		{
			_isGlow = false;
			
			foreach (var star in Stars)
			{
				// Killing the image and transform tweens stops fades, scaling and rotation. Only
				// scale is reset; rotation, alpha and _currentStar keep their last values.
				star.DOKill();
				star.transform.DOKill();
				star.gameObject.SetActive(false);
				star.transform.localScale = Vector3.one;
			}

			if (GlowEffect != null)
				GlowEffect.transform.DOKill();

			_disposables.Clear();
		}

		void Start()
		{
		}

		void Update()
		{
		}
	}
}
