using UnityEngine;
using UnityEngine.EventSystems;

// Область экрана под кнопками: нажатие по миру (EventTrigger PointerDown) выбирает объект для действия
public class PanelOnPointerEvent : MonoBehaviour
{
	public void OnPointerDown(BaseEventData eventData)
	{
		PointerEventData pointer = eventData as PointerEventData;
		// Events that are not pointer events are ignored.
		if (pointer != null)
		{
			SceneController.instance.panelInteraction.OnPointerDown(pointer);
		}
	}
}
