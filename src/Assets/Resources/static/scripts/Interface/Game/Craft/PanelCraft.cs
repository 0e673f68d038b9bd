/*
 * Builds the crafting list by walking every recipe in ParseObjects and keeping those whose product
 * template exists, whose place equals craftPlace and whose product falls in selectType per InType.
 * OnEnable, SetCraftPlace and SelectType all rebuild the list through ShowRecipes. ShowRecipes
 * then fills the scroll box slots and selects the current recipe again, or clears the selection if
 * it is gone. The selected recipe is shown in PanelCraftIngredients, and BtnCraftClick crafts one
 * of it and refreshes that view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
	// Вкладка крафта: рецепты места крафта (пусто - крафт в руках) выбранной категории; крафт выбранного рецепта
	public class PanelCraft : FillScrollBox
	{
		public PanelCraftIngredients craftIngredients;
		// переключатели категорий, по номеру ItemInventoryType
		public Toggle[] typeToggles;

		/// <summary>
		/// All makes InType accept every product, so the category filter passes everything.
		/// </summary>
		ItemInventoryType selectType = ItemInventoryType.All;
		/// <summary>
		/// Compared with recipe.place, with null read as empty, so it must never be null itself.
		/// </summary>
		string craftPlace = string.Empty;
		/// <summary>
		/// Kept in slot order: index i here is slot i in childObject and the index SelectRecipe
		/// receives.
		/// </summary>
		List<RecipeTemplate> recipes = new List<RecipeTemplate>();
		RecipeTemplate selectRecipe;

		public Button CraftButton
		{
			get { return craftIngredients.btnCraft; }
		}

		void OnEnable()
		{
			ShowRecipes();
		}

		/// <summary>
		/// Only resets the fields; nothing is redrawn until the next ShowRecipes, for example from
		/// OnEnable.
		/// </summary>
		public void ResetSelectType()
		{
			selectType = ItemInventoryType.All;
			craftPlace = string.Empty;
			selectRecipe = null;
		}

		public void SetCraftPlace(string type)
		{
			// Null is stored as empty so the equality test in ShowRecipes matches recipes with no
			// place.
			craftPlace = type ?? string.Empty;
			selectRecipe = null;
			SceneOption.instance.panelOption.PlaceHeader.Show(craftPlace);
			ShowRecipes();
		}

		public Transform GetWeaponToggleImage()
		{
			// The toggle array is indexed by the enum's numeric value, so it must have an element
			// at Weapon's number.
			return typeToggles[(int)ItemInventoryType.Weapon].transform;
		}

		// Переключатель категории (номер ItemInventoryType)
		public void SelectType(int type)
		{
			selectType = (ItemInventoryType)type;
			selectRecipe = null;
			ShowRecipes();
			// Runs after the list is rebuilt, so the tutorial's next step sees the weapon recipes
			// already shown.
			if (selectType == ItemInventoryType.Weapon && MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.SwitchToWeaponCategiry)
				SceneTutorial.instance.tutorialController.NextStep();
		}

		// Рецепт выбран игроком (номер ячейки)
		public void SelectRecipe(int index)
		{
			// Any index outside the list gives no selection; with 3 recipes, index 3 or -1 clears
			// it and the ingredients panel is hidden.
			selectRecipe = index >= 0 && index < recipes.Count ? recipes[index] : null;
			craftIngredients.Show(selectRecipe);
		}

		public void BtnCraftClick()
		{
			// Ingredients are checked again at click time instead of relying on the button's
			// interactable state.
			if (selectRecipe == null || !MyPlayer.instance.items.CheckCraft(selectRecipe, 1)) {
				return;
			}
			MyPlayer.instance.CraftItem(selectRecipe, 1);
			// Redraws the ingredient counts after the craft has spent them.
			craftIngredients.Show(selectRecipe);
		}

		void ShowRecipes()
		{
			recipes = new List<RecipeTemplate>();
			foreach (RecipeTemplate recipe in ParseObjects.instance.recipes.Recipes) {
				ItemTemplate product = ParseObjects.instance.items.GetTemplate(recipe.recipe_name);
				// Recipes whose product has no item template are dropped, so the GetTemplate call
				// for slot icons below finds a template.
				if (product != null && (recipe.place ?? string.Empty) == craftPlace && InType(product, selectType)) {
					recipes.Add(recipe);
				}
			}
			// Unlike the inventory, which uses the bag size as the total, the total here equals
			// the number of matching recipes.
			itemCountFill = recipes.Count;
			itemCountAll = itemCountFill;
			FillItems(0);
			// childObject can hold more slots than recipes; the extras get their icon hidden.
			for (int i = 0; i < childObject.Count; i++) {
				SlotTemplate slot = childObject[i] != null ? childObject[i].GetComponent<SlotTemplate>() : null;
				if (slot == null) {
					continue;
				}
				if (i < itemCountFill) {
					slot.SetSprite(ParseObjects.instance.items.GetTemplate(recipes[i].recipe_name).GetIcon());
					slot.SetCount(recipes[i].product_item_count);
					// The icon is enabled only when at least one craft is possible right now.
					slot.SetIconEnable(MyPlayer.instance.items.CheckCraft(recipes[i], 1));
				} else {
					slot.HideIcon();
				}
			}
			// A recipe still in the new list stays selected; otherwise IndexOf gives -1, or -1 for
			// a null selection, and SelectRecipe clears it.
			SelectRecipe(recipes.IndexOf(selectRecipe));
		}

		// Категория вещи по её типу
		public static bool InType(ItemTemplate item, ItemInventoryType type)
		{
			ItemGlobalProperties properties = ParseObjects.instance.items.Properties;
			switch (type) {
				case ItemInventoryType.All:
					return true;
				case ItemInventoryType.Weapon:
					// Ammunition counts as a weapon even when absent from the global weapon list.
					return item.type == WeaponType.Ammunition || properties.ContainsInList(ItemGlobalPropertiesListType.weapon, item.type);
				case ItemInventoryType.Armor:
					return properties.ContainsInList(ItemGlobalPropertiesListType.armor, item.type);
				case ItemInventoryType.Food:
					return item.type == WeaponType.Food || item.type == WeaponType.Egg;
				case ItemInventoryType.Building:
					// An item can be in several categories, for example a Food item with
					// is_for_build is both Food and Building.
					return item.type == WeaponType.Building || item.properties.is_for_build;
				default:
					// The remaining category is everything matching none of the four named ones;
					// the recursive calls pass only named values, so they never reach this branch
					// again.
					return !InType(item, ItemInventoryType.Weapon) && !InType(item, ItemInventoryType.Armor) &&
						!InType(item, ItemInventoryType.Food) && !InType(item, ItemInventoryType.Building);
			}
		}
	}
}
