/*
 * On Start, shows the loading overlay and replaces every open scene with the player's stored
 * region, or with Island when none is stored.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UniRx;

public class SceneLoader : MonoBehaviour
{

	public string NextScene = "Island";

	private CompositeDisposable _disposable = new CompositeDisposable();
	
	private void Start()
	{
		SceneLoading.instance.sceneLoading.SetActive(true);
		if (ParseObjects.instance.Temp.playerRegion != null)
		{
			NextScene = ParseObjects.instance.Temp.playerRegion;
		}
		SceneManager.LoadSceneAsync( NextScene, LoadSceneMode.Single);
	}


}
