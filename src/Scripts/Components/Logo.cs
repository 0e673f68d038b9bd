/*
 * Splash screen: initializes MApplication, then loads NextScene after SHOW_DELAY seconds, or at
 * once on a left click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{
    private const float SHOW_DELAY = 3f;

    public string NextScene = "SceneLoader";
    public GameObject logoAndorid;
    
    void Start()
    {
        MApplication.instance.Init();
        Invoke("LoadScene", SHOW_DELAY);
    }     

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // Cancels the pending timed load so the scene is not loaded a second time.
            CancelInvoke();
            LoadScene();
        }
    }

    void LoadScene()
    {
        SceneManager.LoadScene(NextScene);
    }
}
