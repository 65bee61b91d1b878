/*
 * Moves the stove to a given horizontal center and sizes its body for a target five times the
 * screen area, using the sprite's size in world units (texture pixels divided by pixels per unit).
 */
using Assets.Scripts.Common;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class Stove : MonoBehaviour
    {
        public SpriteRenderer Body;
        public GasFire GasFire;

        public void SetCenterX(float centerX)
        {
            transform.position = new Vector3(centerX, transform.position.y, transform.position.z);

            Body.transform.localScale = Helper.GetScaleForSize(GlobalConstants.ScreenAreaInUnits.size * 5f,
                Body.sprite.textureRect.size / Body.sprite.pixelsPerUnit);
        }
    }
}
