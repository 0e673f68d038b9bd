/*
 * Pages a list of ShopTemplates through a fixed row of reusable PanelShopSlotTemplate slots,
 * ItemsToPage at a time. SetItems stores the list and resets the page so the next ShowPage
 * redraws. ShowPage filters out items not eligible for the offer list, takes the page's slice, and
 * staggers each slot's switch or hide animation. A horizontal drag longer than 20 pixels turns at
 * most one page per drag, and page markers are created on demand, with the current page's marker
 * highlighted.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Interface.Game.Shop;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopPageScroller : MonoBehaviour, IBeginDragHandler, IDragHandler {

    public Transform PageMarkersHolder;
    public GameObject SlotTemplate;
    public GameObject MarkerTemplate;
    public int ItemsToPage = 3;

    public Sprite SelectedPageSprite;
    public Sprite NormalPageSprite;

    List<PanelShopSlotTemplate> _slots = new List<PanelShopSlotTemplate>();
    List<ShopTemplate> _slotItems = new List<ShopTemplate>(); 

    private List<GameObject> _pageMarker = new List<GameObject>();
    private int _currentPage;
    private bool _isLastPage;
    public ShopItemType _itemType;

    private CompositeDisposable _disposable = new CompositeDisposable();

    void Start()
    {
        InitializePage();
    }

    /// <summary>
    /// Creates slots only up to ItemsToPage, so repeated calls add nothing once the row is full.
    /// Each new slot starts inactive and fully transparent, then every slot records its rest
    /// position.
    /// </summary>
    public void InitializePage()
    {
        for (int i = _slots.Count; i < ItemsToPage; i++)
        {
            var placeholder = Instantiate(SlotTemplate);
            RectTransform rt = placeholder.GetComponent<RectTransform>();
            placeholder.SetActive(false);

            placeholder.name = "Item_" + i;

            rt.SetParent(transform);
            placeholder.transform.localScale = Vector3.one;
            var panelSlot = placeholder.GetComponent<PanelShopSlotTemplate>();
            panelSlot.FadeSlot(0,0, Ease.Linear);
            _slots.Add(panelSlot);
        }

        foreach (var newSlot in _slots)
        {
            newSlot.StartPosition();
        }
    }

    private int _maxPage;

    /// <summary>
    /// Compares by reference, so passing the same list object is ignored even if its contents
    /// changed. Setting _currentPage to -1 makes sure the next ShowPage call, including
    /// ShowPage(0), is not skipped.
    /// </summary>
    public void SetItems(List<ShopTemplate> list, ShopItemType type)
    {
        if (_slotItems == list)
        {
            return;
        }

        _itemType = type;
        _slotItems = list;

        if (_slots.Count == 0)
        {
            InitializePage();
        }
        _currentPage = -1;
    }

    private ScrollDirection _scrollDirection;

    public void ShowPage(int page = 0)
    {
        if (_currentPage == page) { return; }

        _disposable.Clear();

        _currentPage = page;
        // Paging uses only offer-eligible items, so page counts and markers reflect the filtered
        // length.
        List<ShopTemplate> offerItems = _slotItems.FindAll(x => x.CanAddInOfferList());
        int length = offerItems.Count;

        List<ShopTemplate> filteredSlots = new List<ShopTemplate>();
        // Page slice example: with ItemsToPage 3 and 7 items, page 2 starts at index 6 and holds
        // one item, so slots 1 and 2 play hide animations.
        for (int i = (_currentPage * ItemsToPage); i < length; i++)
        {
            filteredSlots.Add(offerItems[i]);

            if (filteredSlots.Count >= ItemsToPage)
            {
                break;
            }
        }

        int fillCount = filteredSlots.Count;

        // Left swipes animate slots first to last; right swipes animate last to first, 0.07 s
        // apart. On a right swipe with 3 slots, slot 2 starts at once, slot 1 at 0.07 s and slot 0
        // at 0.14 s.
        if (_scrollDirection == ScrollDirection.Left)
        {
            for (int i = 0; i < ItemsToPage; i++)
            {
                PanelShopSlotTemplate slot = _slots[i];
                if (i < fillCount)
                {
                    slot.gameObject.SetActive(true);
                    var tempTpl = filteredSlots[i];
                    // The timers go into _disposable, so a new ShowPage cancels switches still
                    // pending from a quick earlier swipe.
                    Observable.Timer(TimeSpan.FromSeconds(i * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe((x) =>
                    {
                        slot.SwitchWithAnimation(tempTpl, GetComponent<RectTransform>(), _scrollDirection);
                    })
                    .AddTo(_disposable);
                }
                else
                {
                    Observable.Timer(TimeSpan.FromSeconds(i * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe((x) =>
                    {
                        slot.HideAnimation(_scrollDirection);
                    })
                    .AddTo(_disposable);
                }
            }
           
        }
        else
        {
            for (int i = ItemsToPage - 1; i >= 0; i--)
            {
                PanelShopSlotTemplate slot = _slots[i];
                if (i < fillCount)
                {
                    slot.gameObject.SetActive(true);
                    var tempTpl = filteredSlots[i];
                    Observable.Timer(TimeSpan.FromSeconds((ItemsToPage - i - 1) * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe((x) =>
                    {
                        slot.SwitchWithAnimation(tempTpl, GetComponent<RectTransform>(), _scrollDirection);
                    })
                    .AddTo(_disposable);

                }
                else
                {
                    Observable.Timer(TimeSpan.FromSeconds((ItemsToPage - i-1) * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe((x) =>
                    {
                        slot.HideAnimation(_scrollDirection);
                    })
                    .AddTo(_disposable);
                }

            }
        }

        // 7 items at 3 per page gives ceil(2.33) = 3 pages, and page index 2 counts as last
        // because 3 <= 2 + 1. With no items, _maxPage is 0 and page 0 counts as last.
        _maxPage = Mathf.CeilToInt((float)length / (float)ItemsToPage);
        _isLastPage = _maxPage <= _currentPage + 1;

        MyAnalytics.ViewPage(_itemType.ToString(), page.ToString());

        UpdatePageMarkers();
    }

    public void UpdateShopSlotTemplate()
    {
        foreach (var slot in _slots)
        {
            slot.CheckActive();
        }
    }

    /// <summary>
    /// Grows the marker pool to _maxPage and hides markers beyond it; a single page hides every
    /// marker. The current page's marker gets the selected sprite at 1.4x scale.
    /// </summary>
    private void UpdatePageMarkers()
    {
        if(_maxPage > _pageMarker.Count) {
            for (int i = _pageMarker.Count; i < _maxPage; i++)
            {
                var marker = Instantiate(MarkerTemplate, PageMarkersHolder);
                marker.name = "PageMarker_" + i;
                _pageMarker.Add(marker);
            }
        } else {
            for (int i = _maxPage; i < _pageMarker.Count; i++) {
                _pageMarker[i].SetActive(false);
            }
        }
		
        if(_maxPage == 1){
            foreach (var go in _pageMarker)
            {
                go.SetActive(false);
            }
            return;
        }
		
        for (int i = 0; i < _maxPage; i++)
        {
            _pageMarker[i].SetActive(true);
            if (i == _currentPage){
                _pageMarker[i].GetComponent<Image>().sprite = SelectedPageSprite;
                _pageMarker[i].transform.localScale = Vector3.one*1.4f;
            }else{
                _pageMarker[i].GetComponent<Image>().sprite = NormalPageSprite;
                _pageMarker[i].transform.localScale = Vector3.one;
            }
        }
    }

    private void DisableEmptySlots(int filled)
    {
        for(int i = 0; i < ItemsToPage; i++)
        {
            if(i < filled) {
                _slots[i].transform.GetChild(0).gameObject.SetActive(true);
            } else {
                _slots[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Makes every slot transparent at once and hides the model backdrops. The slots stay active
	/// and keep their templates.
	/// </summary>
	public void HidePage(){
	    foreach (var slot in _slots)
	    {
	        slot.FadeSlot(0,0f, Ease.Linear);
	        slot.RawImageItem.transform.parent.gameObject.SetActive(false);
	    }
	}

    /// <summary>
    /// Does nothing on the last page.
    /// </summary>
    public void NextPage()
    {
        if (_isLastPage) return;
        ShowPage(_currentPage + 1);
    }

    public void PrevPage()
    {
        // Does nothing on the first page.
        if (_currentPage == 0) return;
        ShowPage(_currentPage - 1);
    }


    private Vector2 _startDragPosition = Vector2.zero;

    bool _swiped;
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Records where the drag started and re-arms the swipe for this drag.
        _startDragPosition = eventData.position;
        _swiped = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_swiped)
        {
            return;
        }
        // Once the pointer is more than 20 pixels from the start in any direction, only the
        // horizontal sign matters: moving left goes to the next page, anything else to the
        // previous one. _swiped blocks further turns until the next drag begins.
        if (Vector2.Distance(_startDragPosition, eventData.position) > 20)
        {
            if (_startDragPosition.x > eventData.position.x)
            {
                _swiped = true;
                _scrollDirection = ScrollDirection.Left;
                NextPage();
            }
            else
            {
                _swiped = true;
                _scrollDirection = ScrollDirection.Right;
                PrevPage();
            }
        }
    }
}
