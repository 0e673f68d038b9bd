/*
 * Displays one item slot: icon, stack count or durability bar, and an equipped marker. Count and
 * durability exclude each other, since setting either hides the other, and HideIcon resets the
 * slot to empty. Every element is skipped when unassigned, and the button and toggle are fetched
 * from this object on first use if not set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface
{
    public class SlotTemplate : MonoBehaviour
    {
        public Image imgIcon;
        public Image imgCount;
        public Text textCount;
        public Slider sliderDurability;
        public Image sliderDurabilityFill;
        public GameObject IsEqiped;

        public Button _thisBtn;
        public Toggle _thisToogle;

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetBtnInteractable(bool value)
        {
            // The this != null test uses Unity's null check for a destroyed component, so no
            // lookup runs on a destroyed slot.
            if (_thisBtn == null && this != null)
            {
                _thisBtn = GetComponent<Button>();
            }
            if (_thisBtn != null)
            {
                _thisBtn.interactable = value;
            }
        }

        public void SetToogleInteractable(bool value)
        {
            if (_thisToogle == null && this != null)
            {
                _thisToogle = GetComponent<Toggle>();
            }
            if (_thisToogle != null)
            {
                _thisToogle.interactable = value;
            }
        }

        public void SetToogleIsOn(bool value)
        {
            if (_thisToogle == null && this != null)
            {
                _thisToogle = GetComponent<Toggle>();
            }
            if (_thisToogle != null)
            {
                _thisToogle.isOn = value;
            }
        }

        public void SetIconEnable(bool value)
        {
            if (imgIcon != null)
            {
                // Gray dims the icon when value is false; white shows its own colors.
                imgIcon.color = value ? Color.white : Color.gray;
            }
        }

        public void SetSprite(Sprite spriteLoad)
        {
            if (imgIcon != null)
            {
                imgIcon.sprite = spriteLoad;
                imgIcon.gameObject.SetActive(true);
            }
        }


        public void SetDurability(float curValue, float maxValue)
        {
            SetCount(false);
            // A maximum of zero or less hides the bar.
            SetDurability(maxValue > 0);

            float fillValue = curValue / maxValue;

            if (sliderDurability != null)
            {
                sliderDurability.value = fillValue;
            }

            if (sliderDurabilityFill != null)
            {
                // Color.Lerp clamps to 0..1: 30 of 60 gives 0.5, an even mix of red and green;
                // full durability is pure green and empty is pure red.
                sliderDurabilityFill.color = Color.Lerp(Color.red, Color.green, fillValue);
            }
        }

        public void SetDurability(bool value)
        {
            if (sliderDurability)
            {
                sliderDurability.gameObject.SetActive(value);
            }
        }

        public void SetCount(int count)
        {
            // Showing the count hides the durability bar, so only one indicator is visible.
            SetDurability(false);
            SetCount(true);

            if (textCount != null)
            {
                textCount.text = count.ToString();
            }
        }

        public void SetCount(bool value)
        {
            if (imgCount != null)
            {
                imgCount.gameObject.SetActive(value);
            }
        }

        public void SetIsEqiped(bool value)
        {
            if (IsEqiped != null)
            {
                IsEqiped.SetActive(value);
            }
        }

        public virtual void HideIcon()
        {
            if (imgIcon != null)
            {
                // Clearing the sprite as well as hiding the image leaves nothing from the previous
                // item.
                imgIcon.sprite = null;
                imgIcon.gameObject.SetActive(false);
            }

            SetCount(false);
            SetDurability(false);
            SetIsEqiped(false);
        }
    }
}
