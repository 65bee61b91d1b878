/*
 * Moves a UI element down by an offset that grows with screen density, picked from three dpi bands
 * and scaled by dpi / 160.
 */
using UnityEngine;

namespace Assets.Scripts
{
    internal class Test : MonoBehaviour
    {
        private RectTransform _rectTransform;

        public void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();

            int positionByDpi = 50;
            if (Screen.dpi > 0)
            {
                if (Screen.dpi < 400)
                {
                    positionByDpi = 32;
                }
                else if (Screen.dpi >= 400 && Screen.dpi <= 720)
                {
                    positionByDpi = 50;
                }
                else if (Screen.dpi > 720)
                {
                    positionByDpi = 90;
                }
            }

            // For example, 320 dpi gives 32 * 2 = 64 units and 480 dpi gives 50 * 3 = 150; when
            // dpi is unknown (0), the offset is 0.
            float pos = positionByDpi * (Screen.dpi / 160);
            _rectTransform.anchoredPosition -= new Vector2(0, pos);
        }
    }
}
