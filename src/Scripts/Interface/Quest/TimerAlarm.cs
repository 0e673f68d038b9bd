/*
 * Drives an alarm icon from the State property. Each new state stops any running animation, then
 * shows the gray sprite or the red sprite, or cycles GlowSprites at a fixed interval.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Survival.Incendent
{ 
    public class TimerAlarm : MonoBehaviour
    {
        public ReactiveProperty<AlarmState> State;

        public Sprite[] GlowSprites;
        public Sprite GraySprite;
        public Sprite RedSprite;
        public Image AlarmImage;

        [SerializeField]
        float _delay;

        int _glowIndex;

        CompositeDisposable _disposables = new CompositeDisposable();

        public enum AlarmState
        {
            Normal = 0,
            Alarm,
            FFFUUUUUUUU
        }

        void AlarmProcess(AlarmState state)
        {
            // Clearing first stops a glow loop left over from an earlier FFFUUUUUUUU state before
            // a new one starts.
            _disposables.Clear();

            switch (state)
            {
                case AlarmState.Normal:
                    AlarmImage.sprite = GraySprite;
                    break;
                case AlarmState.Alarm:
                    AlarmImage.sprite = RedSprite;
                    break;
                case AlarmState.FFFUUUUUUUU:

                    AlarmImage.sprite = GlowSprites[0];

                    _glowIndex = 0;
                    Observable.Interval(TimeSpan.FromSeconds(_delay), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(x =>
                        {
                            // The index wraps around the array: with three sprites it goes 0, 1,
                            // 2, 0, advancing every _delay seconds of unscaled time.
                            _glowIndex++;

                            if (_glowIndex >= GlowSprites.Length)
                            {
                                _glowIndex = 0;
                            }

                            AlarmImage.sprite = GlowSprites[_glowIndex];
                        }).AddTo(_disposables);
                    
                    break;
            }
        }

        void Awake()
        {
            State = new ReactiveProperty<AlarmState>();
            // Subscribing runs AlarmProcess at once with the default Normal value, so the gray
            // sprite is set from Awake.
            State.Subscribe(AlarmProcess);
        }

        void OnDisable()
        {
            // Stops the glow loop, which starts again only when State next changes to FFFUUUUUUUU
            // from another value.
            _disposables.Clear();
        }
    }
}
