/*
 * Connects item drops to the scene. A player-drop event passes its items to the player's
 * DropBoxManager at a point one forward and one up from the player. A drop event instantiates the
 * Box prefab at the stored position and gives it the box id. Both listeners exist only while this
 * component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropItems : MonoBehaviour
{

    public GameObject Box;

    private void OnEnable()
    {
        Events.instance.AddListener<EventPlayerDropItem>(OverloadEventListener);
        Events.instance.AddListener<EventDropItem>(DropItemEventListener);
    }
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventPlayerDropItem>(OverloadEventListener);
        Events.instance.RemoveListener<EventDropItem>(DropItemEventListener);
    }


    private void OverloadEventListener(EventPlayerDropItem args)
    {
        DropOverload(args.items);
    }
    private void DropItemEventListener(EventDropItem args)
    {
        SetBox(args.box);
    }

    private void DropOverload(List<SavePlayerItems> items)
    {
        // A null list is ignored.
        if (items == null)
            return;
        //получаем позицию для выпадения вещей
        Vector3 pos = SceneIsland.instance.player.position + SceneIsland.instance.player.forward + SceneIsland.instance.player.up;
        MyPlayer.instance.dropBox.PlayerDropItem(items, pos);
    }

    private void SetBox(DropBox box)
    {
        GameObject instBox = Instantiate(Box, box.position, Box.transform.rotation);

        instBox.GetComponent<DropboxController>().Set(box.id);
        // Terrain snapping is skipped while the character is in or on water, leaving the box at
        // its stored position.
        if (!UserControlPerson.instance.m_Character.inWater && !UserControlPerson.instance.m_Character.onWater)
        {
            WelneTo.Helper.SetOnTerrain.Set(instBox.transform, 10f, true);
        }
    }

}
