/*
 * Event carrying the list of items the player dropped.
 */
using System.Collections.Generic;

public class EventPlayerDropItem : WorldEvents
{
    public List<SavePlayerItems> items;

    public EventPlayerDropItem(List<SavePlayerItems> items)
    {
        this.items = items;
    }
}
