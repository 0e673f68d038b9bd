/*
 * Shows one recipe: the product icon and count, one slot per ingredient with have/need text, and a
 * craft button that is interactable only when CheckCraft passes for one craft. A coroutine pulses
 * the craft button, and StopCraftAnimation ends it. The two share the isAnimation flag, and the
 * caller must start the coroutine with StartCoroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
	// Выбранный рецепт: что получится, ингредиенты (есть/нужно) и кнопка крафта
	public class PanelCraftIngredients : MonoBehaviour
	{
		/// <summary>
		/// Length of one pulse in unscaled seconds; the peak scale 1 + PULSE_SCALE = 1.15 comes
		/// halfway, at 0.2 s.
		/// </summary>
		const float PULSE_TIME = 0.4f;
		const float PULSE_SCALE = 0.15f;
		const float PULSE_PAUSE = 0.6f;

		public Button btnCraft;
		public SlotTemplate productSlot;
		public SlotTemplate[] ingredientSlots;

		/// <summary>
		/// Checked every frame by the coroutine; clearing it makes the coroutine finish at its next
		/// step.
		/// </summary>
		bool isAnimation;

		public void Show(RecipeTemplate recipe)
		{
			// No recipe hides the product and every ingredient slot and disables the craft button.
			if (recipe == null) {
				productSlot.HideIcon();
				foreach (SlotTemplate slot in ingredientSlots) {
					slot.Hide();
				}
				btnCraft.interactable = false;
				return;
			}
			productSlot.SetSprite(ParseObjects.instance.items.GetTemplate(recipe.recipe_name).GetIcon());
			productSlot.SetCount(recipe.product_item_count);
			for (int i = 0; i < ingredientSlots.Length; i++) {
				SlotTemplate slot = ingredientSlots[i];
				// Slots past the recipe's ingredient count are hidden; ingredients past the slot
				// count are never shown.
				if (i >= recipe.ingredient.Length) {
					slot.Hide();
					continue;
				}
				Ingredients ing = recipe.ingredient[i];
				int have = MyPlayer.instance.items.GetItemsCountWithName(ing.item_name);
				slot.Show();
				slot.SetSprite(ParseObjects.instance.items.GetTemplate(ing.item_name).GetIcon());
				slot.SetCount(ing.item_count);
				// For example, having 3 of 5 needed shows "3/5" and the icon below stays disabled.
				slot.textCount.text = have + "/" + ing.item_count;
				slot.SetIconEnable(have >= ing.item_count);
			}
			btnCraft.interactable = MyPlayer.instance.items.CheckCraft(recipe, 1);
		}

		// Кнопка крафта «пульсирует» count раз; при loop - повторяет, пока не остановят
		public IEnumerator CraftAnimation(int count, bool loop)
		{
			isAnimation = true;
			do {
				for (int i = 0; i < count && isAnimation; i++) {
					// Unscaled time keeps the pulse running while Time.timeScale is 0.
					for (float t = 0f; t < PULSE_TIME && isAnimation; t += Time.unscaledDeltaTime) {
						// Sine over half a period: at t = 0 and t = 0.4 the scale is 1, at t = 0.2
						// it is sin(π/2) = 1, giving 1.15.
						btnCraft.transform.localScale = Vector3.one * (1f + PULSE_SCALE * Mathf.Sin(t / PULSE_TIME * Mathf.PI));
						yield return null;
					}
				}
				// Each round ends at normal size, so the pause between loops shows an unscaled
				// button.
				btnCraft.transform.localScale = Vector3.one;
				if (loop && isAnimation) {
					yield return new WaitForSecondsRealtime(PULSE_PAUSE);
				}
			} while (loop && isAnimation);
			// Also cleared when a non-looping run finishes by itself.
			isAnimation = false;
		}

		public void StopCraftAnimation()
		{
			isAnimation = false;
			// Scale is reset here at once because the coroutine only notices the flag on its next
			// frame.
			btnCraft.transform.localScale = Vector3.one;
		}
	}
}
