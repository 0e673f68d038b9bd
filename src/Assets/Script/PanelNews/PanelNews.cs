/*
 * Initialize clones the template once per news item and keeps the clones in _slots in news order.
 * Show opens the panel and selects the previous slot, or the first one. SelectSlot marks that news
 * as read, updates the read indicators and fills the info panel. SelectSlot plays the info panel's
 * scale tween only when _isShown is true. Show keeps that flag false during its own selection, so
 * opening the panel does not play it. Hide closes the panel, refreshes the indicators and switches
 * off the root canvas.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// Панель новостей: список новостей из data/news (PanelNewsTemplate) и выбранная новость;
// выбранная новость считается прочитанной, индикатор показывает, есть ли непрочитанные
public class PanelNews : MonoBehaviour
{
	/// <summary>
	/// Seconds for the info panel to open.
	/// </summary>
	private const float INFO_ANIMATION_TIME = 0.3f;

	public PanelNewsTemplate Template;

	public Transform Content;

	public RectTransform InfoPanel;

	public Text InfoName;

	public Text InfoText;

	public Image InfoImage;

	// Индикаторы непрочитанных новостей (кнопка новостей в меню)
	public GameObject[] NotLoockedIndicators = new GameObject[0];

	/// <summary>
	/// False while the info panel tween runs.
	/// </summary>
	public bool InfoAnimationComplete = true;

	public bool _isShown;

	private readonly List<PanelNewsTemplate> _slots = new List<PanelNewsTemplate>();

	/// <summary>
	/// -1 until the first selection.
	/// </summary>
	private int _selected = -1;

	public void Initialize()
	{
		// Makes Initialize run once; while there is no news the list stays empty and the loop just
		// runs again with nothing.
		if (_slots.Count > 0)
		{
			return;
		}

		List<News> news = ParseObjects.instance.News.Items;
		for (int i = 0; i < news.Count; i++)
		{
			PanelNewsTemplate slot = Instantiate(Template, Content);
			slot.PanelNews = this;
			// The slot's id is i, which is also its index in _slots, so SelectSlot(id) finds it.
			slot.SetNews(i, news[i]);
			slot.UpdateName();
			slot.LoadImage();
			slot.gameObject.SetActive(true);
			_slots.Add(slot);
		}
		// The template stays hidden; each clone was made active on its own.
		Template.gameObject.SetActive(false);
	}

	public void UpdateNotLoockedIndicator()
	{
		// True when any news item is still unread.
		bool hasNew = ParseObjects.instance.News.Items.Exists(x => x.IsNew);
		foreach (GameObject indicator in NotLoockedIndicators)
		{
			indicator.SetActive(hasNew);
		}
	}

	public void Show()
	{
		MApplication.fullMenu = true;
		_isShown = false;
		gameObject.SetActive(true);

		if (_slots.Count > 0)
		{
			// Reopening restores the last selection; the first opening picks slot 0.
			SelectSlot(_selected >= 0 ? _selected : 0);
			_slots[_selected].SelectAnimation();
		}
		_isShown = true;
	}

	public void Hide()
	{
		_isShown = false;
		MApplication.fullMenu = false;
		gameObject.SetActive(false);
		UpdateNotLoockedIndicator();

		CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
	}

	public void SelectSlot(int id)
	{
		// The previous slot is unselected only when a different one is chosen.
		if (_selected >= 0 && _selected != id)
		{
			_slots[_selected].UnselectAnimation();
		}
		_selected = id;

		News news = _slots[id].News;
		// Viewing a news item marks it read and hides its own indicator at once.
		news.IsNew = false;
		_slots[id].Indicator.gameObject.SetActive(false);
		UpdateNotLoockedIndicator();

		InfoName.text = NewsLocalization.GetText(news.Name);
		InfoText.text = NewsLocalization.GetText(news.Text);
		InfoImage.sprite = news.GetIcon();

		if (_isShown)
		{
			InfoAnimationComplete = false;
			// Height grows from 0 to 1 with OutExpo; SetUpdate(true) runs it in unscaled time.
			InfoPanel.localScale = new Vector3(1f, 0f, 1f);
			InfoPanel.DOScale(Vector3.one, INFO_ANIMATION_TIME).SetUpdate(true).SetEase(Ease.OutExpo)
				.OnComplete(() => InfoAnimationComplete = true);
		}
	}
}
