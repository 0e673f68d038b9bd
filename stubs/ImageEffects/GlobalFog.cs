// Stand-in for Unity Standard Assets' GlobalFog image effect: a camera post-effect of the renderer, kept as a
// plain holder of its settings (the game only switches it off).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
        public bool distanceFog = true;
        public bool excludeFarPixels = true;
        public bool useRadialDistance;
        public bool heightFog = true;
        public float height = 1f;
        public float heightDensity = 2f;
        public float startDistance;
    }
}
