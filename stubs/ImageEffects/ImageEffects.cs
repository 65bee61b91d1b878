// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects): plain components
// with the settings that the game's scripts set; no renderer effect is rebuilt.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour
    {
    }

    public class Fisheye : MonoBehaviour
    {
        public float strengthX = 0.05f;
        public float strengthY = 0.05f;
    }
}
