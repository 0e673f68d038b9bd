using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the news list. SetNews binds a News item and its slot id, LoadImage and UpdateName
/// fill in its icon and localized title, and Select marks it read, reports the slot to PanelNews
/// and highlights the row. The select and unselect animations tween the background only while the
/// panel is shown, otherwise they jump straight to the end position.
/// </summary>
public class PanelNewsTemplate : MonoBehaviour
{
	public Image ImgIcon;

	public Text NewsName;

	public News News;

	public PanelNews PanelNews;

	public Transform Indicator;

	public Transform BackTransform;

	public Sprite NormalSprite;

	public Sprite SelectedSprite;

	private int _id;

	public void SetNews(int id, News news)
	{
		_id = id;
		News = news;
		Indicator.gameObject.SetActive(News.IsNew);
	}

	public void LoadImage()
	{
		ImgIcon.sprite = News.GetIcon();
	}

	public void UpdateName()
	{
		NewsName.text = NewsLocalization.GetText(News.Name);
	}

	public void Select()
	{
		// Clicks are ignored while PanelNews is still animating its info view.
		if (PanelNews.InfoAnimationComplete)
		{
			News.IsNew = false;
			Indicator.gameObject.SetActive(News.IsNew);
			PanelNews.SelectSlot(_id);
			SelectAnimation();
		}
	}

	public void SelectAnimation()
	{
		if (PanelNews._isShown)
		{
			// Independent update lets the one-second 20-unit slide run even when Time.timeScale is
			// 0.
			BackTransform.GetComponent<RectTransform>().DOAnchorPosX(-20f, 1f).SetUpdate(isIndependentUpdate: true)
				.SetEase(Ease.OutExpo)
				.Play();
		}
		else
		{
			// While the panel is hidden, the offset is set directly so the row is already in place
			// when the panel appears.
			BackTransform.GetComponent<RectTransform>().anchoredPosition = new Vector3(-20f, 0f, 0f);
		}
		BackTransform.GetComponent<Image>().sprite = SelectedSprite;
	}

	public void UnselectAnimation()
	{
		if (PanelNews._isShown)
		{
			BackTransform.GetComponent<RectTransform>().DOAnchorPosX(0f, 1f).SetUpdate(isIndependentUpdate: true)
				.SetEase(Ease.OutExpo)
				.Play();
		}
		else
		{
			BackTransform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
		}
		BackTransform.GetComponent<Image>().sprite = NormalSprite;
	}
}
