/*
 * Keeps background tiles covering the x-range it is given, placing each new tile flush against the
 * right edge of the last one. Tiles that lie wholly left of the range move to _spareBackgrounds
 * and are repositioned before any new prefab instance is created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    internal class BackgroundManager : MonoBehaviour
    {
        public BoxCollider2D BackgroundPrefab;
        private List<BoxCollider2D> _backgrounds = new List<BoxCollider2D>(5); 
        private List<BoxCollider2D> _spareBackgrounds = new List<BoxCollider2D>(5);

        public void SetVisibilityRange(float xMin, float xMax)
        {
            //First time, create the first one before the starting point
            if (_backgrounds.Count == 0)
            {
                // First call only: one tile is shifted by xMin plus a random amount of up to half
                // its width, added to its prefab position.
                var backGround = Instantiate(BackgroundPrefab);
                backGround.transform.SetParent(transform);
                backGround.transform.position = backGround.transform.position +
                                                new Vector3(xMin + Random.Range(0f, 0.5f)*backGround.bounds.size.x, 0, 0);
                _backgrounds.Add(backGround);
            }
            //Reuse or destroy backgrounds outside the range
            else
            {
                foreach (BoxCollider2D background in _backgrounds)
                {
                    // The last tile always stays, as the one that new tiles are placed after.
                    if (background.bounds.max.x < xMin && background != _backgrounds[_backgrounds.Count - 1])
                    {
                        _spareBackgrounds.Add(background);
                    }
                }
            }
            // Removal happens after the scan because a list cannot change while it is being
            // enumerated. Spares not reused below stay in _spareBackgrounds for later calls.
            foreach (BoxCollider2D background in _spareBackgrounds)
            {
                _backgrounds.Remove(background);
            }
            
            //Create until xMax is covered
            while (_backgrounds[_backgrounds.Count - 1].bounds.max.x < xMax)
            {
                BoxCollider2D backGround;
                if (_spareBackgrounds.Count > 0)
                {
                    backGround = _spareBackgrounds[0];
                    _spareBackgrounds.RemoveAt(0);
                }
                else
                {
                    backGround = Instantiate(BackgroundPrefab);
                }
                    
                backGround.transform.SetParent(transform);
                // With the collider centred on its transform, the new centre sits half a width
                // past the last tile's right edge. For example, max.x 10 and width 4 give centre
                // 12, spanning 10 to 14.
                backGround.transform.position = new Vector3(_backgrounds[_backgrounds.Count - 1].bounds.max.x +
                                                           backGround.bounds.size.x*0.5f, backGround.transform.position.y,
                    backGround.transform.position.z);
                _backgrounds.Add(backGround);
            }
        }
    }
}
