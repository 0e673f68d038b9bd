/*
 * Drives the animated light rays drawn behind a reward. OnEnable resets the angles and alpha, then
 * starts endless tweens: two layers turn in opposite directions, and the back layer fades and
 * scales back and forth. OnDisable kills those tweens and restores the back layer's scale and
 * colour. SetRewardType only swaps the sprites of the four layers between a normal set and a bonus
 * set. SetUpdate(true) makes every tween ignore Time.timeScale, so the rays keep moving while the
 * game is paused.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RetroRaysReward : MonoBehaviour
{
    private void OnEnable()
    {
        // Angles are reset here because OnDisable kills the rotation tweens without restoring
        // them, so a re-enabled object would otherwise start mid-turn.
        RayMain.transform.rotation = Quaternion.identity;
        RayFront.transform.rotation = Quaternion.identity;

        RayMain.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
        RayBack.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.75f);

        // The main layer makes a full turn every 10 s and the front layer turns the other way
        // every 15 s. FastBeyond360 makes a 360° target count as a whole turn rather than no turn,
        // and SetLoops(-1) repeats without end.
        RayMain.DORotate(new Vector3(0, 0, 360), 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true).Play();
        RayFront.DORotate(new Vector3(0, 0, -360), 15f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true).Play();
        // Alpha swings between 0.75 and 0.5 over 2 s per leg, while scale swings from its start
        // value (0.8 after OnDisable) up to 1 and back.
        RayBack.GetComponent<Image>().DOFade(0.5f, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
        RayBack.DOScale(Vector3.one * 1f, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
    }
    /// <summary>
    /// The sprites are swapped on the existing Images and the running tweens are left alone, so
    /// this can be called while the rays are animating.
    /// </summary>
    public void SetRewardType(bool bonus)
    {
        if (bonus == true)
        {
            RayMain.GetComponent<Image>().sprite = BonusImageRayMain;
            RayBack.GetComponent<Image>().sprite = BonusImageRayBack;
            RayFront.GetComponent<Image>().sprite = BonusImageRayFront;
            RayAditional.GetComponent<Image>().sprite = BonusImageRayAditional;
        }
        else
        {
            RayMain.GetComponent<Image>().sprite = ImageRayMain;
            RayBack.GetComponent<Image>().sprite = ImageRayBack;
            RayFront.GetComponent<Image>().sprite = ImageRayFront;
            RayAditional.GetComponent<Image>().sprite = ImageRayAditional;
        }
    }
    private void OnDisable()
    {
        // DOKill(false) stops the tweens without snapping them to their end values. The back
        // layer's Image is killed on its own because its fade tween targets the Image, not the
        // Transform.
        RayMain.DOKill(false);
        RayBack.DOKill(false);
        RayBack.GetComponent<Image>().DOKill(false);
        RayFront.DOKill(false);
        RayAditional.DOKill(false);
        
        RayAditional.localScale = Vector3.one;
        // Restoring 0.8 gives the next OnEnable its 0.8→1 scale pulse and its 0.75 starting alpha.
        RayBack.localScale = Vector3.one * 0.8f;
        RayBack.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        RayBack.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.75f);
    }
    public Transform RayMain;
    public Transform RayBack;
    public Transform RayFront;
    public Transform RayAditional;

    public Sprite ImageRayMain;
    public Sprite ImageRayBack;
    public Sprite ImageRayFront;
    public Sprite ImageRayAditional;
    public Sprite BonusImageRayMain;
    public Sprite BonusImageRayBack;
    public Sprite BonusImageRayFront;
    public Sprite BonusImageRayAditional;
}
