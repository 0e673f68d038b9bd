/*
 * Drives a floating status badge above an animal. Each SetIndicatorState call maps a distance to
 * one of four detail bands, refreshes the mode and state icons, and scales and lifts the badge
 * with distance. In the closest band it also reads health from the player's animal list. Only a
 * change of band triggers ActivateIndicators, which toggles the mode, state and HP widgets and
 * tweens their sizes with DOTween. Initialize caches the layout and rect components from Awake and
 * OnEnable. An HP tween that targets a negative fraction latches _isDead, after which each call
 * only hides the badge.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelAnimalIndicators : MonoBehaviour
{
    public Image ModeImage;
    public Image StateImage;
    public Image HpImage;

    [Header("States Icons")] public Sprite IconStateRunAway;
    public Sprite IconStateAttack;
    public Sprite IconStateRoam;

    [Header("Modes Icons")] public Sprite IconModeAgressive;
    public Sprite IconModeGuard;
    public Sprite IconModeIndifferent;
    public Sprite IconModeShy;
    public Sprite IconModeRunAway;

    /// <summary>
    /// Starts at Default, which GetIndicatorState never returns, so the first SetIndicatorState
    /// call always runs ActivateIndicators.
    /// </summary>
    private AnimalIndicatorState _indicatorState = AnimalIndicatorState.Default;
    private LayoutElement _modeLayoutElement;
    private LayoutElement _stateLayoutElement;
    private LayoutElement _hpLayoutElement;
    private RectTransform _modeRectTransform;
    private RectTransform _stateRectTransform;
    private RectTransform _hpRectTransform;
    /// <summary>
    /// Distance thresholds: below 7 shows HP, below 20 the state icon, below 35 the mode icon,
    /// otherwise nothing. _modeDistance also sets the span used for scaling.
    /// </summary>
    private float _modeDistance = 35;
    private float _stateDistance = 20;
    private float _hpDistance = 7;
    private float _maxYPosition = 2f;
    private float _maxScale = 2f;
    private float _minScale = 0.5f;
    /// <summary>
    /// Blocks new HP fill tweens while one is running. Its completion callback clears it unless the
    /// target was negative.
    /// </summary>
    private bool _hpUpdateing = false;
    private bool _isDead = false;

    void Awake()
    {
        Initialize();
    }

    private void OnEnable()
    {
        Initialize();
    }

    /// <summary>
    /// The HP widgets come from HpImage's parent, so the container is resized and toggled rather
    /// than the fill image itself.
    /// </summary>
    private void Initialize()
    {
        _modeLayoutElement = ModeImage.GetComponent<LayoutElement>();
        _stateLayoutElement = StateImage.GetComponent<LayoutElement>();
        _hpLayoutElement = HpImage.transform.parent.GetComponent<LayoutElement>();
        _modeRectTransform = ModeImage.GetComponent<RectTransform>();
        _stateRectTransform = StateImage.GetComponent<RectTransform>();
        _hpRectTransform = HpImage.transform.parent.GetComponent<RectTransform>();
    }

    public void SetIndicatorState(float distance, AnimalController.AnimalState state, NPCAIEnum mode,
        AnimalObject animal, int maxHp)
    {
        // Once a negative HP fill has completed, every later call hides the badge and updates
        // nothing else.
        if (_isDead)
        {
            this.gameObject.SetActive(false);
            return;
        }

        AnimalIndicatorState newAnimalIndicatorState = GetIndicatorState(distance);
        SetModeIndicator(mode);
        SetStateIndicator(state, mode);
        // Scale and height grow with distance, and Lerp clamps t to 0..1. Example: distance 10
        // gives (10-3)/35 = 0.2, so scale is 0.5 + 1.5*0.2 = 0.8 and y is 0.4. A distance of 3 or
        // less gives the 0.5 minimum, and 38 or more gives the 2 maximum.
        float percentPosition = (distance - 3f) / _modeDistance;
        transform.localScale = Vector3.Lerp(Vector3.one * _minScale, Vector3.one * _maxScale, percentPosition);
        float newYposition = Mathf.Lerp(0, _maxYPosition, percentPosition);
        transform.localPosition = new Vector3(0, newYposition, 0);

        if (newAnimalIndicatorState == AnimalIndicatorState.Hp)
        {
            // Health comes from the player's record for this animal, looked up by unique id and
            // type id; with no record the bar tweens to 0. Example: hp 30 with maxHp 120 fills to
            // 0.25.
            AttackAnimal attackAnimal = MyPlayer.instance.animals.GetAnimal(animal.uniqueId, animal.typeId);
            if (attackAnimal != null)
            {
                UpdateHp(attackAnimal.hp / (float) maxHp);
            }
            else
            {
                UpdateHp(0f);
            }
        }

        // Icons, scale and HP refresh on every call, but visibility and size tweens change only
        // when the band changes, so tweens are not restarted on each call.
        if (_indicatorState == newAnimalIndicatorState)
        {
            return;
        }

        _indicatorState = newAnimalIndicatorState;
        ActivateIndicators();
    }

    /// <summary>
    /// Each band turns its widgets on and tweens their sizeDelta to the LayoutElement preferred
    /// sizes over 0.5 s, while shrinking widgets are tweened to zero. The mode and state images
    /// stay square because one preferred dimension is used for both axes.
    /// </summary>
    private void ActivateIndicators()
    {
        switch (_indicatorState)
        {
            case AnimalIndicatorState.Hp:
                HpImage.transform.parent.gameObject.SetActive(true);
                ModeImage.gameObject.SetActive(true);
                StateImage.gameObject.SetActive(true);
                _hpRectTransform.DOSizeDelta(new Vector2(_hpLayoutElement.preferredWidth, _hpLayoutElement.preferredHeight),
                    0.5f).Play();
                _modeRectTransform
                    .DOSizeDelta(new Vector2(_modeLayoutElement.preferredWidth, _modeLayoutElement.preferredWidth), 0.5f)
                    .Play();
                _stateRectTransform.DOSizeDelta(
                    new Vector2(_stateLayoutElement.preferredHeight, _stateLayoutElement.preferredHeight), 0.5f).Play();
                gameObject.SetActive(true);
                break;
            case AnimalIndicatorState.Mode:
                ModeImage.gameObject.SetActive(true);
                _stateRectTransform.DOSizeDelta(new Vector2(0, 0), 0.5f).Play();
                _hpRectTransform.DOSizeDelta(new Vector2(0, 0), 0.5f).Play();
                _hpRectTransform.gameObject.SetActive(false);
                _modeRectTransform.DOSizeDelta(
                    new Vector2(_modeLayoutElement.preferredHeight, _modeLayoutElement.preferredHeight), 0.5f).Play();
                gameObject.SetActive(true);
                break;
            case AnimalIndicatorState.State:
                HpImage.transform.parent.gameObject.SetActive(false);
                ModeImage.gameObject.SetActive(true);
                StateImage.gameObject.SetActive(true);

                _modeRectTransform.DOSizeDelta(
                    new Vector2(_modeLayoutElement.preferredHeight, _modeLayoutElement.preferredHeight), 0.5f).Play();
                _stateRectTransform
                    .DOSizeDelta(new Vector2(_stateLayoutElement.preferredWidth, _stateLayoutElement.preferredWidth),
                        0.5f)
                    .Play();
                gameObject.SetActive(true);
                break;
            // Disabling this object means OnEnable runs Initialize again when a later band
            // reactivates it.
            case AnimalIndicatorState.None:
                this.gameObject.SetActive(false);
                HpImage.transform.parent.gameObject.SetActive(false);
                ModeImage.gameObject.SetActive(false);
                StateImage.gameObject.SetActive(false);
                break;
        }
    }

    private AnimalIndicatorState GetIndicatorState(float distance)
    {
        if (distance < _hpDistance)
        {
            return AnimalIndicatorState.Hp;
        }

        if (distance < _stateDistance)
        {
            return AnimalIndicatorState.State;
        }

        if (distance < _modeDistance)
        {
            return AnimalIndicatorState.Mode;
        }

        return AnimalIndicatorState.None;
    }

    /// <summary>
    /// Skipped while a fill tween is running, so health values that arrive during that 0.2 s are
    /// dropped.
    /// </summary>
    private void UpdateHp(float hp)
    {
        if (_hpUpdateing == false)
        {
            _hpUpdateing = true;
            HpImage.DOFillAmount(hp, 0.2f).SetEase(Ease.OutExpo)
                .Play().OnComplete(() =>
                {
                    // A negative target latches _isDead and leaves _hpUpdateing set, so no further
                    // HP tweens start.
                    if (hp < 0)
                    {
                        _isDead = true;
                    }
                    else
                    {
                        _hpUpdateing = false;
                    }
                });
        }
    }

    /// <summary>
    /// Modes without a case keep the previously assigned sprite.
    /// </summary>
    private void SetModeIndicator(NPCAIEnum mode)
    {
        switch (mode)
        {
            case NPCAIEnum.AGGRESSIVE:
                ModeImage.sprite = IconModeAgressive;
                break;
            case NPCAIEnum.GUARD:
                ModeImage.sprite = IconModeGuard;
                break;
            case NPCAIEnum.INDIFFERENT:
                ModeImage.sprite = IconModeIndifferent;
                break;
            case NPCAIEnum.RUNAWAY:
                ModeImage.sprite = IconModeRunAway;
                break;
            case NPCAIEnum.SHY:
                ModeImage.sprite = IconModeShy;
                break;
        }
    }

    /// <summary>
    /// FIND_TARGET and ATTACK_TARGET share the attack icon, and WALK shows the run-away icon only
    /// in RUNAWAY mode. The other listed states fall back to the roam icon, and unlisted states
    /// keep the previous sprite.
    /// </summary>
    private void SetStateIndicator(AnimalController.AnimalState state, NPCAIEnum mode)
    {
        switch (state)
        {
            case AnimalController.AnimalState.FIND_TARGET:
            case AnimalController.AnimalState.ATTACK_TARGET:
                StateImage.sprite = IconStateAttack;
                break;
            case AnimalController.AnimalState.WALKING:
                StateImage.sprite = IconStateRoam;
                break;
            case AnimalController.AnimalState.WALK:
                if (mode == NPCAIEnum.RUNAWAY)
                {
                    StateImage.sprite = IconStateRunAway;
                }
                else
                {
                    StateImage.sprite = IconStateRoam;
                }

                break;
            case AnimalController.AnimalState.IDLE:
            case AnimalController.AnimalState.EAT:
            case AnimalController.AnimalState.SLEEP:
            case AnimalController.AnimalState.DIE:
                StateImage.sprite = IconStateRoam;
                break;
        }
    }
}
