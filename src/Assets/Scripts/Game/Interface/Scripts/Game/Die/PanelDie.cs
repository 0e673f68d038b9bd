/*
 * Runs the death screen: when an EventPlayerDie is raised, the panel shows itself, flags the
 * player as in a menu and plays a chain of tweens. Init must run first, because it registers the
 * listener and records where the two side panels start. Reset puts every animated element back to
 * that starting state before each run. The grave's landing callback starts the dust frames, the
 * side-panel slide and a small shake, and the left panel's completion then reveals the texts. Hide
 * reverses the menu flag, deactivates the panel and unloads unused assets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Survival.BuildModular;
using Survival.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Die
{
    public class PanelDie : MonoBehaviour
    {
        public Button btnResurrect;
        public Button btnMoveToPoint;

        public Text LeftSideText;
        public Text LeftSideTextHardcore;
        public Text RightSideText;
        public Text RightSideTextHardcore;
        
        public RectTransform LeftSide;
        public RectTransform RightSide;

        public Image GraveImage;
        public Image BackGraveImage;
        public Image FrontGraveImage;
        public Image DustImage;

        /// <summary>
        /// Objects that are visible only on HARD difficulty; Show deactivates them on any other
        /// difficulty.
        /// </summary>
        public GameObject[] objHide;

        public Sprite[] DustSprites;

        /// <summary>
        /// Recorded in Init and restored in Reset, so that the slide-in starts from the same place
        /// on every death.
        /// </summary>
        private Vector2 _startPositionLeft;
        private Vector2 _startPositionRight;

        /// <summary>
        /// Must run before the first death event; until it does, no listener is registered and both
        /// stored positions are the zero vector.
        /// </summary>
        public void Init()
        {
            Events.instance.AddListener<EventPlayerDie>(ActionPlayerDie);
            _startPositionLeft = LeftSide.position;
            _startPositionRight = RightSide.position;
        }

        public void Hide()
        {
            MyPlayer.instance.inMenu = false;
            gameObject.SetActive(false);
            // Frees assets that nothing references any more, such as sprites that were only needed
            // while the screen was open.
            Resources.UnloadUnusedAssets();
        }

        public void Show()
        {
            bool isHardcore = MyPlayer.instance.difficult.difficult == Difficult.HARD ? true : false;

            for (int i = 0; i < objHide.Length; i++)
            {
                objHide[i].SetActive(isHardcore);
            }

            MyPlayer.instance.inMenu = true;
            gameObject.SetActive(true);
            // Runs after the object is active, because the landing callback starts a coroutine,
            // and Unity cannot start a coroutine on an inactive object.
            GraveAnimation();
        }

        private void OnDestroy()
        {
            // Removes the listener so that a later death event cannot call Show on a destroyed
            // panel.
            Events.instance.RemoveListener<EventPlayerDie>(ActionPlayerDie);
        }

        private void ActionPlayerDie(EventPlayerDie res)
        {
            Show();
        }

        public void BtnResurrectClick()
        {
            SceneIsland.instance.saveManager.BtnResurrectClick();
        }

        public void BtnMoveToPointClick()
        {
            SceneIsland.instance.saveManager.BtnMoveToBedClick();
        }

        #region Animation

        private void GraveAnimation()
        {
            // Reset clears the colours and positions before the tweens are built, so each death
            // replays the same sequence.
            Reset();
            
            // With From(), the panel's own image fades in from alpha 0 to its current alpha over
            // 0.2 s. SetUpdate(true) lets the tween run on unscaled time.
            GetComponent<Image>().DOFade(0, 0.2f)
                .From()
                .SetUpdate(true)
                .Play();

            // The back and front graves grow from scale 0 once the 0.2 s fade has ended, while
            // DOColor tints them from clear to white over the same second.
            BackGraveImage.transform.DOScale(0, 1f)
                .SetDelay(0.2f)
                .SetEase(Ease.OutExpo)
                .From()
                .SetUpdate(true);
            
            FrontGraveImage.transform.DOScale(0, 1f)
                .SetDelay(0.2f)
                .SetEase(Ease.OutExpo)
                .From()
                .SetUpdate(true);
            
            BackGraveImage.DOColor(Color.white, 1f)
                .SetDelay(0.2f)
                .SetEase(Ease.OutExpo)
                .Play()
                .SetUpdate(true);
            
            FrontGraveImage.DOColor(Color.white, 1f)
                .SetDelay(0.2f)
                .SetEase(Ease.OutExpo)
                .Play()
                .SetUpdate(true);

            // The grave's colour starts at 0.8 s, just after its drop has begun at 0.7 s, so it
            // becomes visible as it falls.
            GraveImage.DOColor(Color.white, 0.3f)
                .SetDelay(0.8f)
                .SetEase(Ease.OutExpo)
                .Play()
                .SetUpdate(true);

            // Starts at a Y of twice the screen height and falls to its placed position over 0.5 s
            // with an InCubic ease, landing at about 1.2 s.
            GraveImage.transform.
                DOMoveY(Screen.height*2, 0.5f)
                .SetDelay(0.7f)
                .SetEase(Ease.InCubic)
                .From()
                .Play()
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    StartCoroutine(DustAnimation());
                    ButtonSAnimation();
                    
                    GraveImage.transform.DOPunchRotation(Vector3.forward  * 1.2f, 0.2f, 8, 8f)
                        .Play().SetUpdate(true);
                });
        }

        /// <summary>
        /// Shows one dust sprite per fixed update and then hides the image, so the effect's length
        /// is DustSprites.Length physics steps.
        /// </summary>
        private IEnumerator DustAnimation()
        {
            DustImage.gameObject.SetActive(true);
            for (int i = 0; i < DustSprites.Length; i++)
            {
                DustImage.sprite = DustSprites[i];
                yield return new WaitForFixedUpdate();
            }
            DustImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Both sides move to an anchored X of 0 after a 0.5 s delay. Only the left side's
        /// completion starts TextAnimation.
        /// </summary>
        private void ButtonSAnimation()
        {
            LeftSide.DOAnchorPosX(0, 0.5f)
                .SetDelay(0.5f)
                .SetEase(Ease.OutElastic, 0.5f, 0.5f)
                .Play()
                .SetUpdate(true)
                .OnComplete(TextAnimation);
            
            RightSide.DOAnchorPosX(0, 0.5f)
                .SetDelay(0.5f)
                .SetEase(Ease.OutElastic, 0.5f, 0.5f)
                .Play()
                .SetUpdate(true);
        }

        /// <summary>
        /// The normal labels rise from 100 units below their place and the hardcore labels drop
        /// from 100 units above theirs. Each label fades from the alpha 0 set in Reset to 1.
        /// </summary>
        private void TextAnimation()
        {
            LeftSideText.transform.DOBlendableMoveBy(Vector3.down * 100, 0.5f)
                .From()
                .SetEase(Ease.OutElastic, 0.5f, 0.5f)
                .Play();
            
            LeftSideText.DOFade(1, 0.3f)
                .SetEase(Ease.OutExpo)
                .Play();
            
            RightSideText.transform.DOBlendableMoveBy(Vector3.down * 100, 0.5f)
                .From()
                .SetEase(Ease.OutElastic, 0.5f, 0.5f)
                .Play();
            
            RightSideText.DOFade(1, 0.3f)
                .SetEase(Ease.OutExpo)
                .Play();
            
            LeftSideTextHardcore.transform.DOBlendableMoveBy(Vector3.up * 100, 0.5f)
                .From()
                .SetEase(Ease.OutElastic, 0.5f, 0.5f)
                .Play();
            
            LeftSideTextHardcore.DOFade(1, 0.3f)
                .SetEase(Ease.OutExpo)
                .Play();
            
            RightSideTextHardcore.transform.DOBlendableMoveBy(Vector3.up * 100, 0.5f)
                .From()
                .SetEase(Ease.OutElastic, 0.5f, 0.5f)
                .Play();
            
            RightSideTextHardcore.DOFade(1, 0.3f)
                .SetEase(Ease.OutExpo)
                .Play();
        }

        /// <summary>
        /// Unity also calls a method with this name in the editor when the component is added or
        /// reset.
        /// </summary>
        private void Reset()
        {
            BackGraveImage.color = Color.clear;
            FrontGraveImage.color = Color.clear;
            GraveImage.color = Color.clear;
            
            LeftSide.position = _startPositionLeft;
            RightSide.position = _startPositionRight;

            LeftSideText.color = new Color(1, 1, 1, 0);
            LeftSideTextHardcore.color = new Color(1, 1, 1, 0);
            RightSideText.color = new Color(1, 1, 1, 0);
            RightSideTextHardcore.color = new Color(1, 1, 1, 0);
        }
        
        #endregion
    }
}
