/*
 * Builds paged quest lists for the current save slot and lets the player step through them with
 * Prev and Next. Show fills QuestPagesList with new page containers and then forces PageIndex to
 * 0. The PageIndex subscription then activates one page and updates the page label. StartPage and
 * EndPage are derived from PageIndex and turn the Prev and Next buttons off at either end. Hide
 * destroys every page, so the next Show rebuilds them from current quest progress.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Incendent;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PanelQuestAdmin : MonoBehaviour
{
    [HideInInspector]
    public IntReactiveProperty PageIndex;
    
    public List<GameObject> QuestPagesList;
    public PanelAdminQuestPrefab QuestAdminPrefab;
    public GameObject QuestContainerPrefab;
    public Text PageNumText;
    public ReactiveProperty<bool> StartPage;
    public ReactiveProperty<bool> EndPage;
    public Button PrevButton;
    public Button NextButton;
    public Transform PagesContainer;

    void Awake()
    {
        PageIndex = new IntReactiveProperty();
        // A ReactiveProperty emits its current value on subscribe, so this runs at once with 0; if
        // no pages exist yet, the count check returns before indexing.
        PageIndex.Subscribe(x =>
        {
            if(QuestPagesList.Count < 1)
            {
                return;
            }
            foreach(GameObject qp in QuestPagesList)
            {
                qp.gameObject.SetActive(false);
            }
            QuestPagesList[x].gameObject.SetActive(true);
            // The label shows the zero-based index, so the first page reads 0.
            PageNumText.text = x.ToString();
        });

        StartPage = PageIndex.Select(x=> x <= 0).ToReactiveProperty<bool>();
        StartPage.Subscribe(x =>
        {
            PrevButton.interactable = !x;
        });

        // The page count is read at each emission, so the forced notify in Show recomputes this
        // against freshly built pages.
        EndPage = PageIndex.Select(x => x == QuestPagesList.Count - 1).ToReactiveProperty<bool>();
        EndPage.Subscribe(x =>
        {
            NextButton.interactable = !x;
        });

    }

    /// <summary>
    /// Neither click checks bounds; the index stays in range only because PrevButton is disabled at
    /// index 0 and NextButton on the last page.
    /// </summary>
    public void PrevBtnClick()
    {
        PageIndex.Value--;
    }

    public void NextBtnClick()
    {
        PageIndex.Value++;
    }

    private const int incendentsPerGo = AdminQuestContainer.QuestsPerPage;

    private void UpdateQuest()
    {
        // Started and Completed are indexed by slot, so only slots 0 to 2 are handled; any other
        // slot returns and leaves the current pages untouched.
        if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2)
        {
            return;
        }

        QuestPagesList.Clear();
        // Each incident list gets its own run of pages, all appended to the same QuestPagesList,
        // so PageIndex walks through every list in turn.
        foreach (var incendentList in ParseObjects.instance.incendent.Incindents)
        {
            var incendentsInProgress = incendentList.Incindents.AsEnumerable().Where(q =>
                    !ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().Contains(q,
                        new IncendentNameComparer())
                    && !ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().Contains(q,
                        new IncendentNameComparer())).ToList();

            var incendentsCompletedOrStarted = incendentList.Incindents.AsEnumerable().Where(q =>
                    ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().Contains(q,
                        new IncendentNameComparer())
                    || ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().Contains(q,
                        new IncendentNameComparer())).ToList();

            // Quests already started or completed come first, followed by those in neither list;
            // Union also drops repeated entries.
            var sortedByCompleteList =
                incendentsCompletedOrStarted.Union(incendentsInProgress).ToList();

            //Разделение квестов по группам
            int i = 0;
            // The do-while makes at least one page even for an empty list. With QuestsPerPage of 5
            // and 12 quests, i takes 0, 1 and 2 and stops at 3 because 15 is not below 12, giving
            // three pages. Each container gets the whole list plus its page number i.
            do
            {
                GameObject go = Instantiate(QuestContainerPrefab);
                go.transform.SetParent(PagesContainer, false);
                QuestPagesList.Add(go);
                go.GetComponent<AdminQuestContainer>().UpdateQuest(QuestAdminPrefab, sortedByCompleteList, i);
                i++;
            } while (i * incendentsPerGo < sortedByCompleteList.Count);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UpdateQuest();
        // This forces an emission even if the index is already 0, so the first page is activated
        // and EndPage is re-evaluated with the new count.
        PageIndex.SetValueAndForceNotify(0);
        // Forces PrevButton off while the first page is showing.
        StartPage.SetValueAndForceNotify(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        for(int i = QuestPagesList.Count - 1; i > -1; i--)
        {
            // The list is cleared after the loop, so no destroyed page is referenced by a later
            // Show.
            Destroy(QuestPagesList[i].gameObject);
        }
        QuestPagesList.Clear();
    }

    void Start()
    {

    }

    void Update()
    {

    }

   
}
