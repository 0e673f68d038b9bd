// Stand-in for frame8's ScrollRectItemsAdapter names as the game's files write them: they name
// "ScrollRectItemsAdapter.BaseParams" (and .BaseItemViewsHolder, .ScrollRectItemsAdapter8) from namespaces
// that cannot reach the frame8 namespace of that name, so this global class gives the same types those names.
using Adapter = frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

public static class ScrollRectItemsAdapter
{
    [System.Serializable]
    public class BaseParams : Adapter.BaseParams
    {
    }

    public class BaseItemViewsHolder : Adapter.BaseItemViewsHolder
    {
    }

    public abstract class ScrollRectItemsAdapter8<TParams, TItemViewsHolder> : Adapter.ScrollRectItemsAdapter8<TParams, TItemViewsHolder>
        where TParams : Adapter.BaseParams
        where TItemViewsHolder : Adapter.BaseItemViewsHolder, new()
    {
    }
}
