using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class ResizablePot : Pot
    {
        public BoxCollider2D TopBodySection;
        public BoxCollider2D MidBodySection;
        public BoxCollider2D BottomBodySection;

        public void SetHeight(float height)
        {
            // Example: target height 3, bounds height 2 at scale 1 gives 1 extra unit to add to
            // the mid section.
            var extraHeight = height - Bounds.size.y * this.transform.localScale.y; // Height to add to the mid section, or to take off it when negative
            var scaledMidBodyHeight = MidBodySection.size.y * this.transform.lossyScale.y; // For scaling calculations, we need the scaled mid bodies height. 
            // Clamped at 0.2 so a small target can't shrink the mid section to zero or a negative
            // height.
            var midBodyRequiredHeight = Mathf.Max(scaledMidBodyHeight + extraHeight, 0.2f);
            MidBodySection.transform.localScale = new Vector3(1, (midBodyRequiredHeight / scaledMidBodyHeight), 1); // Enlarge mid body.
            
            float offset = 0.03f; // Offset to eliminate gaps between edges.
            // Readjust positions of the mid body and lower body:
            MidBodySection.transform.localPosition = new Vector3(MidBodySection.transform.localPosition.x, TopBodySection.transform.localPosition.y - (TopBodySection.size.y / 2) - (MidBodySection.size.y * MidBodySection.transform.localScale.y) * 0.5f + offset, 0);
            // Bottom section follows the mid section's new lower edge, so this must run after the
            // mid section is moved.
            BottomBodySection.transform.localPosition = new Vector3(BottomBodySection.transform.localPosition.x, MidBodySection.transform.localPosition.y - (BottomBodySection.size.y / 2) - (MidBodySection.size.y / 2) * MidBodySection.transform.localScale.y + offset, 0);

            //Calculate bounds that will contain all pot collider
            Bounds resultingBody = Helper.BoundsUnion(TopBodySection.bounds, MidBodySection.bounds);
            resultingBody = Helper.BoundsUnion(resultingBody, BottomBodySection.bounds);
            foreach (PotCover cover in PotCovers)
            {
                resultingBody = Helper.BoundsUnion(resultingBody, cover.PolyCollider.bounds);
            }

            // Overall collider bounds is heavily inlfuenced by pot covers, however, we don't want to resize them. Changing bounds only affects height. 
            Bounds.size = new Vector2(Bounds.size.x, resultingBody.size.y / transform.localScale.y);
            // Offset is relative to the pot's position and divided by scale, matching the local
            // space of the collider.
            Bounds.offset = new Vector2(0, (resultingBody.center.y - transform.position.y) / transform.localScale.y); // Just normalize to current potion of the pot
        }

    }
}
