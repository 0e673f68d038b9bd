/*
 * Creates one active row for each quest on the given page, under this object's transform.
 */
using System;
using System.Collections.Generic;
using Survival.Incendent;
using UnityEngine;

// Страница списка квестов в админ-панели: до QuestsPerPage строк
public class AdminQuestContainer : MonoBehaviour
{
    public const int QuestsPerPage = 29;

    public void UpdateQuest(PanelAdminQuestPrefab prefab, List<Incendent> incendents, int page)
    {
        // Example: page 1 with 40 quests shows indices 29 to 39. Math.Min stops the last page at
        // the end of the list.
        int end = Math.Min((page + 1) * QuestsPerPage, incendents.Count);
        for (int i = page * QuestsPerPage; i < end; i++)
        {
            PanelAdminQuestPrefab row = Instantiate(prefab, transform, false);
            row.gameObject.SetActive(true);
            row.Show(incendents[i]);
        }
    }
}
