/*
 * Sizes a grid-layout content panel and clones a template item until there are itemCountAll items.
 * itemCountLoad counts the clones made so far, so repeated calls reuse them. FillItems sizes the
 * content, ActivateChild shows the first itemCountAll children and hides the surplus, and
 * AddNewPanelTemplate clones only the shortfall.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface
{
	public class FillScrollBox : MonoBehaviour
	{
		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;

		private GridLayoutGroup _GridGroup;

		public int itemCountFill = 10;
		public int itemCountLoad;
		public int itemCountAll = 6;

		public List<GameObject> childObject;

		public void FillItems(int otherElement = 0)
		{
			if (_GridGroup == null)
			{
				_GridGroup = panelContentRectTransform.GetComponent<GridLayoutGroup>();
			}

			int ConstraintCount = _GridGroup.constraintCount;
			// Integer division, plus one more row in ySize. For example, with 6 items and 3
			// columns, rowCount is 2 and the height is 3 cells plus 3 spacings. The width is 3
			// cells plus 4 spacings.
			int rowCount = (itemCountAll + otherElement) / ConstraintCount;

			float xSize = _GridGroup.cellSize.x * ConstraintCount + _GridGroup.spacing.x * (ConstraintCount + 1);
			float ySize = _GridGroup.cellSize.y * (rowCount + 1) + _GridGroup.spacing.y * (rowCount + 1);

			panelContentRectTransform.sizeDelta = new Vector2(xSize, ySize);
			ActivateChild();
			AddNewPanelTemplate();
		}
		
		private void ActivateChild()
		{
			// The last valid index; any index beyond the existing children is skipped, not
			// accessed.
			int range = childObject.Count - 1;

			for (int i = 0; i < itemCountAll; i++)
			{
				if (range >= i)
				{
					if (childObject[i] != null)
					{
						childObject[i].SetActive(true);
					}
				}
			}

			for (int i = itemCountAll; i < itemCountLoad; i++)
			{
				if (range >= i)
				{
					if (childObject[i] != null)
					{
						childObject[i].SetActive(false);
					}
				}
			}
		}

		private void AddNewPanelTemplate()
		{
			if (itemCountLoad < itemCountAll)
			{
				for (int i = itemCountLoad; i < itemCountAll; i++)
				{
					// x is the row and y the column, so i = 4 in 3 columns gives the name
					// "Item_1_1".
					int x = i / _GridGroup.constraintCount;
					int y = i % _GridGroup.constraintCount;
					GameObject cloneItem = Instantiate(panelTemplateRectTransform.gameObject);
					RectTransform itemPanel = cloneItem.GetComponent<RectTransform>();
					cloneItem.SetActive(true);
					cloneItem.name = "Item_" + x + "_" + y;
					itemPanel.SetParent(panelContentRectTransform);
					cloneItem.transform.localScale = Vector3.one;
					childObject.Add(cloneItem);
				}

				// Clones are never destroyed; when itemCountAll shrinks, ActivateChild only
				// deactivates the extra ones.
				itemCountLoad = itemCountAll;
			}
		}
	}
}
