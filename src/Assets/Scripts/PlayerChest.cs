/*
 * Plays a chest's open and close animations and reports when it opens. Open starts the animation,
 * raises PlayerChestOpen with the block's unique id one second later, and listens for the
 * loot-close event. That event plays Close, which also removes the listener.
 */
using UnityEngine;
using Survival;

public class PlayerChest : MonoBehaviour
{
    
    private Animator _anim;

    /// <summary>
    /// Components are fetched on first use and then cached.
    /// </summary>
    private Animator anim
    {
        get 
        {
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }

    private Survival.Building.BuildBlock _buildBlock;

    private Survival.Building.BuildBlock buildBlock
    {
        get 
        {
            if (_buildBlock == null)
            {
                _buildBlock = GetComponent<Survival.Building.BuildBlock>();
            }
            return _buildBlock;
        }
    }

    public void Open()
    {
        Invoke("InvokeOpen", 1f);
        anim.Play("Open");

		Events.instance.AddListener<EventLootClose>(ListenerLootClose);
    }

    private void InvokeOpen()
    {
        WorldEvents.PlayerChestOpen(buildBlock.uniqueId);
    }

    public void Close()
    {
        anim.Play("Close");
		Events.instance.RemoveListener<EventLootClose>(ListenerLootClose);
    }

    private void ListenerLootClose(EventLootClose arg)
    {
        Close();
    }
    
}
