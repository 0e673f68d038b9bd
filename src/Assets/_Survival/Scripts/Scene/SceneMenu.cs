/*
 * Menu scene singleton: Awake initialises the main menu panel and subscribes to the UI-loaded
 * event, which then runs the Zenject scene context. The listener is removed when the object is
 * destroyed.
 */
using UnityEngine;
using Survival.Interface.Menu;
using Zenject;

public class SceneMenu : MonoBehaviour
{
	public static SceneMenu instance;

	public PanelMenu panelMenu;
	public SceneContext Context;


	private void Awake()
	{

		instance = this;
		panelMenu.Init();

		Events.instance.AddListener<EventUILoaded>(UILoadedListener);

	}
	void UILoadedListener(EventUILoaded arg)
	{
		Context.Run();

	}
	private void OnDestroy()
	{
		Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
	}
}
