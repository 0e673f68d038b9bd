// Stand-in for Unity Standard Assets' GlobalFog image effect: a camera post-effect of the renderer, kept as a
// plain component (the game only switches it off).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
    }
}
