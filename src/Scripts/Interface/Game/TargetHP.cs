/*
 * Shows a target's name and health bar for three seconds after each attack event, then hides if no
 * further event arrives; it listens from Start until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Survival.Interface.Game
{
    public class TargetHP : MonoBehaviour
    {
        private const float SHOW_TIME = 3f;

    
        public Slider sliderHP;
        public Text textName;

        private void Show()
        {
            // Cancels the pending Hide from the previous event, so each hit restarts the
            // three-second timer.
            CancelInvoke();
            gameObject.SetActive(true);
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        void Start()
        {
            Events.instance.AddListener<EventAttackObjectPanel>(ActionAttackObject);
            Hide();
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventAttackObjectPanel>(ActionAttackObject);
        }

        private void ActionAttackObject(EventAttackObjectPanel res)
        {
            Show();

            SetText(res.name);
            SetSlider(res.curValue, res.maxValue);

            Invoke("Hide", SHOW_TIME);
        }

        private void SetSlider(float curValue, float maxValue)
        {
            sliderHP.DOKill();
            // Tweens to the health fraction over 0.3 seconds, e.g. 25 of 100 gives 0.25; DOKill
            // stops a running tween so the newer hit takes over.
            sliderHP.DOValue(curValue / maxValue, 0.3f).SetEase(Ease.OutSine);
        }

        private void SetText(string text)
        {
            textName.text = text;
        }
    }
}
