// Stand-in for UnityEngine.Canvas: the root of a UI, holding its sorting order. There is no renderer.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        // Layout and graphics are applied as soon as they are set here, so no canvas has pending work.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
