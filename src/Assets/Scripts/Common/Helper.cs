using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Common
{
    internal static class Helper
    {
        public static bool IsPointerOverUI()
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }

        public static bool IsTouchOverUI(Touch touch)
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch.fingerId);
        }

        /// <summary>
        /// Turns a distance from the screen's left edge in world units into screen pixels.
        /// </summary>
        public static float ConvertToPixelsX(float units, float screenWidthInUnits)
        {
            return units / screenWidthInUnits * Screen.width;
        }

        /// <summary>
        /// Turns a distance from the screen's bottom edge in world units into screen pixels.
        /// </summary>
        public static float ConvertToPixelsY(float units, float screenHeightInUnits)
        {
            return units / screenHeightInUnits * Screen.height;
        }

        /// <summary>
        /// The smallest bounds that hold both.
        /// </summary>
        public static Bounds BoundsUnion(Bounds a, Bounds b)
        {
            var min = new Vector3(Mathf.Min(a.min.x, b.min.x), Mathf.Min(a.min.y, b.min.y), Mathf.Min(a.min.z, b.min.z));
            var max = new Vector3(Mathf.Max(a.max.x, b.max.x), Mathf.Max(a.max.y, b.max.y), Mathf.Max(a.max.z, b.max.z));
            return new Bounds((min + max) / 2, max - min);
        }

        /// <summary>
        /// The scale that gives a sprite of spriteSize world units the given size.
        /// </summary>
        public static Vector3 GetScaleForSize(Vector2 size, Vector2 spriteSize)
        {
            return new Vector3(size.x / spriteSize.x, size.y / spriteSize.y, 1);
        }
    }
}
