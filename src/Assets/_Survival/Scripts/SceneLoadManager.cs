/*
 * Chains additive scene loads from the menu: each time any scene finishes loading, the next is
 * requested, first the entries of SceneList and then the UI scenes in list order. Once
 * UI_RewardedChest has loaded, it loads the save, raises the UI-loaded world event and sets the
 * cave effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadManager : MonoBehaviour
{
	public List<string> SceneList;

	private bool _uiisLoaded;
	List<string> UiSceneList = new List<string>() { "UI_Menu", "UI_Controller",	"UI_Offer", "UI_Tutorial","UI_Option", "UI_Other", "UI_Roulette", "UI_RewardedChest"};

	private string _lastLoadedUi;

	private void Start()
	{
		
		if (MyPlayer.instance.inMenu)
		{
			// Subscribing before the first request ensures that the request's completion starts
			// the next load.
			SceneManager.sceneLoaded += sceneLoaded;
			LoadSceneList();

		}
	}
	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= sceneLoaded;
	}
	private void sceneLoaded(Scene scene, LoadSceneMode mode)
	{
		LoadSceneList(scene.name);
	}
	void LoadSceneList(string name = "Island_1")
	{
		if (SceneList.Count > 0)
		{
			SceneManager.LoadSceneAsync(SceneList[0], LoadSceneMode.Additive);
			SceneList.RemoveAt(0);
		}
		else if(!_uiisLoaded)
		{
			// _lastLoadedUi starts null, so IndexOf returns -1 and the first UI scene requested is
			// index 0, UI_Menu.
			var lastNameIndex = UiSceneList.IndexOf(_lastLoadedUi);
			
			if (name == "UI_RewardedChest")
			{
				Debug.Log("UiLoaded");
				// Setting the flag ends the chain, so later scene loads do nothing here.
				_uiisLoaded = true;
				SceneIsland.instance.saveManager.LoadGame(false);
				WorldEvents.UIIsLoaded();

				if (SceneIsland.instance.CurrentScene.useWeather)
				{
					SceneController.instance.caveEffect.SetActive(false);
				}
				else
				{
					SceneController.instance.caveEffect.SetActive(true);
				}
			}
			else if(lastNameIndex +1 < 0 || lastNameIndex + 1 < UiSceneList.Count)
			{
				_lastLoadedUi = UiSceneList[lastNameIndex + 1];
				SceneManager.LoadSceneAsync(UiSceneList[lastNameIndex + 1], LoadSceneMode.Additive);
			}
		}
	}
}
