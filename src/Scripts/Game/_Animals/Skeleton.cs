/*
 * When a dead skeleton is disabled, puts a bones object in its place for three seconds.
 */
using UnityEngine;

public class Skeleton : MonoBehaviour
{
    AnimalAnimator animalAnimator;
    public GameObject bones;

    void Start ()
    {
        animalAnimator = GetComponent<AnimalAnimator>();
    }

    private void OnDisable()
    {
        // Bones appear only if the animator is in the DIE state, so simply disabling a living
        // skeleton leaves nothing behind.
        if(animalAnimator != null && animalAnimator.animState == AnimalAnimator.AnimState.DIE)
        {
            var go = Instantiate(bones, transform.position, transform.rotation);
            go.SetActive(true);
            // For this named variant only the second sword stays visible on the bones.
            if(transform.name == "SkeletonTwo") // is frostskeleton
            {
                go.transform.Find("Sword2").gameObject.SetActive(true);
                go.transform.Find("Sword1").gameObject.SetActive(false);
                go.transform.Find("Shield").gameObject.SetActive(false);
            }
            Destroy(go, 3f);
        }
    }
}
