/*
 * While a Player-tagged collider is inside, a loop waits tree.TIME seconds, fires the Heal skill
 * event and adds tree.restore to the player's HP and food. It also adds it to the pet's HP when
 * the pet id is non-zero. With the defaults, that is 5 every 2 seconds until exit stops all of
 * this component's coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChristmasTreeTrigger : MonoBehaviour {
    
    public ChristmasTree tree;

    private void OnTriggerEnter(Collider col)
    {
        if (!col.CompareTag("Player"))
            return;
        // Each qualifying enter starts another loop.
        StartCoroutine(Restore());
    }
    private void OnTriggerExit(Collider col)
    {
        if (!col.CompareTag("Player"))
            return;
        StopAllCoroutines();
    }

    IEnumerator Restore()
    {
        while (true)
        {

            yield return new WaitForSeconds(tree.TIME);

            WorldEvents.UseSkill(SkillsEnum.Heal);
            MyPlayer.instance.AddHP("cristmas_tree", tree.restore);
            MyPlayer.instance.AddFood(tree.restore);
            if (MyPlayer.instance.pet.id != 0)
            {
                MyPlayer.instance.pet.AddHP(tree.restore);
            }
        }

    }

}
