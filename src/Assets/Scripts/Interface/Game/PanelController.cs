using UnityEngine;

// Экран игры (джойстик, кнопки действий): скрыт в главном меню, показывается с началом игры
public class PanelController : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
