/*
 * When the player touches the trigger, the gate removes the pet, saves the current scene and loads
 * NextScene in GATE spawn mode, in that order. A gate with an empty NextScene does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleFiresSystem;

public class Gate : MonoBehaviour
{
    public string NextScene = string.Empty;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (NextScene == string.Empty) return;

            MyPlayer.instance.pet.PetRemove();
            SceneIsland.instance.saveManager.SaveSceneData();
            SceneLoading.instance.LoadScene(NextScene, SceneLoading.spawnMode.GATE);
        }
    }
}
