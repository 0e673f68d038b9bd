/*
 * Persists across scene changes and switches gameplay regions behind a spinning loading overlay.
 * LoadScene and LoadSceneNewGame clean up the current region and unload it with its extra scenes.
 * They then load the target additively and wait on sceneLoaded with a one-shot handler, which
 * activates the scene, loads extra scenes for the quality level and restores save data. The new
 * scene reads SpawnMode when it places the player, so SpawnMode must be set before loading.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public class SceneLoading : MonoBehaviour
{

	public enum spawnMode { SPAWNPOINT, GATE }

	public GameObject sceneLoading;
	public Transform loader;
	public spawnMode SpawnMode;

	public float SPEED = 10f;

	private static SceneLoading _instance;

	private bool IsLoading;

	private CompositeDisposable _disposable = new CompositeDisposable();

	public static SceneLoading instance
	{
		get
		{
			// The lazy lookup lets callers reach the object before its Awake has assigned it.
			if (_instance == null)
			{
				_instance = FindObjectOfType<SceneLoading>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		DontDestroyOnLoad(transform);
		Events.instance.AddListener<EventUILoaded>(UILoadedListener);

		Observable.EveryUpdate().Subscribe(x =>
		{
			// Turns the spinner SPEED degrees every frame, so its speed depends on frame rate.
			loader.transform.Rotate(0, 0, SPEED);
		}).AddTo(_disposable);

		sceneLoading.SetActive(false);
		_instance = this;
	}
	void UILoadedListener(EventUILoaded arg)
	{
		sceneLoading.SetActive(false);
	}
	public void LoadScene(string SceneName, spawnMode _spawnMode)
	{
		if (!IsLoading)
		{
			// Blocks a second switch until SceneLoaded clears the flag.
			IsLoading = true;

			SpawnMode = _spawnMode;
			Purification();
			UnloadSceneWithAdditive();
			sceneLoading.SetActive(true);
			SceneManager.sceneLoaded += SceneLoaded;
			SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
		}
	}

	public void LoadAdditiveScene()
	{
		SceneTemplate template = SceneIsland.instance.CurrentScene;
		if (template.additional_scene != null)
		{
			// Reconciles extra scenes with the quality level: a listed scene is loaded if it
			// supports the current level and is not open, and unloaded if it does not support it
			// and is open.
			for (int i = 0; i < template.additional_scene.Length; i++)
			{
				if (template.additional_scene[i].ContainQualityLevel(MyGameManager.qualityLevel))
				{
					if (!SceneManager.GetSceneByName(template.additional_scene[i].name).IsValid())
					{
						SceneManager.LoadSceneAsync(template.additional_scene[i].name, LoadSceneMode.Additive);
					}
				}
				if (!template.additional_scene[i].ContainQualityLevel(MyGameManager.qualityLevel))
				{
					if (SceneManager.GetSceneByName(template.additional_scene[i].name).IsValid())
					{
						SceneManager.UnloadSceneAsync(template.additional_scene[i].name);
					}
				}

			}
		}
	}

	private void UnloadSceneWithAdditive()
	{
		// The region scene must have the same name as Region. This runs while SceneIsland.instance
		// still refers to the old scene.
		SceneManager.UnloadSceneAsync(SceneIsland.instance.Region);

		SceneTemplate template = SceneIsland.instance.CurrentScene;
		if (template.additional_scene == null) { return; }

		for (int i = 0; i < template.additional_scene.Length; i++)
		{
			if (SceneManager.GetSceneByName(template.additional_scene[i].name).IsValid())
			{
				SceneManager.UnloadSceneAsync(template.additional_scene[i].name);
			}
		}
	}

	private void Purification()
	{

		MyMusic.instance.Purification();
		MyPlayer.instance.pet.PetRemove();
	}
	private void SceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Unity raises sceneLoaded after Awake has run on the new scene's objects, so
		// SceneIsland.instance now refers to the loaded region's instance if it has one.
		// Unsubscribing here stops the handler from firing for the extra scenes loaded below.
		SceneManager.SetActiveScene(scene);
		SceneManager.sceneLoaded -= SceneLoaded;

		if (SceneIsland.instance.CurrentScene.useWeather)
		{
			SceneController.instance.caveEffect.SetActive(false);
		}
		else
		{
			SceneController.instance.caveEffect.SetActive(true);
		}
		LoadAdditiveScene();
		SceneIsland.instance.saveManager.LoadGame(true);
		sceneLoading.SetActive(false);
		IsLoading = false;
		if (SceneIsland.instance.CurrentScene.canBuild)
		{
			SceneController.instance.panelInteraction.BuildButtonOn();
		}
		else
		{
			SceneController.instance.panelInteraction.BuildButtonOff();
		}
	}
	public void LoadSceneNewGame()
	{
		Purification();
		UnloadSceneWithAdditive();
		// A fresh save is started before Island_1 loads. Once it is loaded, the player is moved to
		// the bed position rather than placed by SpawnMode.
		SceneIsland.instance.saveManager.NewGame();
		sceneLoading.SetActive(true);
		SceneManager.sceneLoaded += SceneLoadedNewGame;
		SceneManager.LoadSceneAsync("Island_1", LoadSceneMode.Additive);
		
	}
	private void SceneLoadedNewGame(Scene scene, LoadSceneMode mode)
	{
		MyPlayer.instance.inMenu = false;
		SceneManager.SetActiveScene(scene);
		SceneManager.sceneLoaded -= SceneLoadedNewGame;

		SceneController.instance.caveEffect.SetActive(false);
		LoadAdditiveScene();

		SceneIsland.instance.saveManager.SetPlayerOnBedPosition();
		SceneIsland.instance.saveManager.GetComponent<AutoSave>().Load();
		// The overlay is hidden right after this call, but the tutorial starts only when the
		// camera rotation reports completion.
		SceneIsland.instance.cameraController.settings.StartRotation(StartGameComplete);

		sceneLoading.SetActive(false);
	}
	void StartGameComplete()
	{
		SceneController.instance.panelController.Show();
		TutorialController.instance.StartTutorial();
		SceneTutorial.instance.tutorialController.gameObject.SetActive(true);
	}

}
