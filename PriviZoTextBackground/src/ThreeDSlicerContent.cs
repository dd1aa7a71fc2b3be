/*
 * Provides nine-slice resizing for a 3D background split into a 3-by-3 grid of ThreeDSlicerUnit
 * parts. Horizontal changes widen the middle column and push the left and right columns apart.
 * Vertical changes stretch the middle row and push the top and bottom rows apart. Corners are only
 * moved, never stretched. ThreeDSlicerControl passes each change in its scale with the sign of
 * that change as dir, and unassigned slots are skipped.
 */
using UnityEngine;

namespace PriviZo.TextBackground
{
    public class ThreeDSlicerContent : MonoBehaviour
    {
        public ThreeDSlicerUnit TopLeftObj;
        public ThreeDSlicerUnit TopMiddleObj;
        public ThreeDSlicerUnit TopRightObj;
        public ThreeDSlicerUnit MiddleLeftObj;
        public ThreeDSlicerUnit MiddleObj;
        public ThreeDSlicerUnit MiddleRightObj;
        public ThreeDSlicerUnit BottomLeftObj;
        public ThreeDSlicerUnit BottomMiddleObj;
        public ThreeDSlicerUnit BottomRightObj;

        /// <summary>
        /// Used for growth, with deltaDis above 0 and dir 1. The middle column's x scale grows by
        /// deltaDis, the right column moves by deltaDis / 2, and the left column moves the opposite
        /// way. For example, deltaDis 2 widens the middle by 2 and moves each side out by 1.
        /// </summary>
        public void ScaleByHoriRightDir(float deltaDis, float dir = 1f)
        {
            if (MiddleObj != null)
            {
                MiddleObj.ScaleByHori(deltaDis, dir);
            }
            if (BottomMiddleObj != null)
            {
                BottomMiddleObj.ScaleByHori(deltaDis, dir);
            }
            if (TopMiddleObj != null)
            {
                TopMiddleObj.ScaleByHori(deltaDis, dir);
            }

            if (TopRightObj != null)
            {
                TopRightObj.MoveByHori(deltaDis, dir);
            }
            if (BottomRightObj != null)
            {
                BottomRightObj.MoveByHori(deltaDis, dir);
            }
            if (MiddleRightObj != null)
            {
                MiddleRightObj.MoveByHori(deltaDis, dir);
            }
            if (MiddleLeftObj != null)
            {
                MiddleLeftObj.MoveByHori(deltaDis, -dir);
            }
            if (TopLeftObj != null)
            {
                TopLeftObj.MoveByHori(deltaDis, -dir);
            }
            if (BottomLeftObj != null)
            {
                BottomLeftObj.MoveByHori(deltaDis, -dir);
            }
        }

        /// <summary>
        /// Used for shrinking, with deltaDis below 0 and dir -1. The flipped signs produce the same
        /// formula: the right column moves by deltaDis / 2 and the left by -deltaDis / 2. For
        /// example, deltaDis -2 moves the right side by -1 and the left side by +1.
        /// </summary>
        public void ScaleByHoriLeftDir(float deltaDis, float dir = 1f)
        {
            if (MiddleObj != null)
            {
                MiddleObj.ScaleByHori(deltaDis, dir);
            }
            if (BottomMiddleObj != null)
            {
                BottomMiddleObj.ScaleByHori(deltaDis, dir);
            }
            if (TopMiddleObj != null)
            {
                TopMiddleObj.ScaleByHori(deltaDis, dir);
            }

            if (TopRightObj != null)
            {
                TopRightObj.MoveByHori(deltaDis, -dir);
            }
            if (BottomRightObj != null)
            {
                BottomRightObj.MoveByHori(deltaDis, -dir);
            }
            if (MiddleRightObj != null)
            {
                MiddleRightObj.MoveByHori(deltaDis, -dir);
            }
            if (MiddleLeftObj != null)
            {
                MiddleLeftObj.MoveByHori(deltaDis, dir);
            }
            if (TopLeftObj != null)
            {
                TopLeftObj.MoveByHori(deltaDis, dir);
            }
            if (BottomLeftObj != null)
            {
                BottomLeftObj.MoveByHori(deltaDis, dir);
            }
        }

        /// <summary>
        /// Used for growth with dir 1. MiddleObj's y scale grows by deltaDis, and the middle-left
        /// and middle-right parts grow by half of that. The top row moves by +deltaDis / 2 and the
        /// bottom row by -deltaDis / 2. The top-middle and bottom-middle parts are not stretched
        /// vertically.
        /// </summary>
        public void ScaleByVerUpDir(float deltaDis,float dir=1)
        {
            if(MiddleObj!=null)
            {
                MiddleObj.ScaleBoxByVer(deltaDis,dir);
            }


            if (MiddleLeftObj != null)
            {
                MiddleLeftObj.ScaleCylinderByVer(deltaDis, dir);
            }
            if (MiddleRightObj != null)
            {
                MiddleRightObj.ScaleCylinderByVer(deltaDis, dir);
            }

            if (TopRightObj != null)
            {
                TopRightObj.MoveByVer(deltaDis,dir);
            }
            if (TopLeftObj != null)
            {
                TopLeftObj.MoveByVer(deltaDis, dir);
            }
            if (TopMiddleObj != null)
            {
                TopMiddleObj.MoveByVer(deltaDis, dir);
            }

            if (BottomRightObj != null)
            {
                BottomRightObj.MoveByVer(deltaDis, -dir);
            }
            if (BottomLeftObj != null)
            {
                BottomLeftObj.MoveByVer(deltaDis, -dir);
            }
            if (BottomMiddleObj != null)
            {
                BottomMiddleObj.MoveByVer(deltaDis, -dir);
            }
        }
        /// <summary>
        /// Used for shrinking with dir -1, where the flipped signs give the same moves; for
        /// example, deltaDis -4 moves the top row by -2 and the bottom row by +2.
        /// </summary>
        public void ScaleByVerDownDir(float deltaDis, float dir = 1)
        {
            if (MiddleObj != null)
            {
                MiddleObj.ScaleBoxByVer(deltaDis, dir);
            }


            if (MiddleLeftObj != null)
            {
                MiddleLeftObj.ScaleCylinderByVer(deltaDis, dir);
            }
            if (MiddleRightObj != null)
            {
                MiddleRightObj.ScaleCylinderByVer(deltaDis, dir);
            }

            if (TopRightObj != null)
            {
                TopRightObj.MoveByVer(deltaDis, -dir);
            }
            if (TopLeftObj != null)
            {
                TopLeftObj.MoveByVer(deltaDis, -dir);
            }
            if (TopMiddleObj != null)
            {
                TopMiddleObj.MoveByVer(deltaDis, -dir);
            }

            if (BottomRightObj != null)
            {
                BottomRightObj.MoveByVer(deltaDis, dir);
            }
            if (BottomLeftObj != null)
            {
                BottomLeftObj.MoveByVer(deltaDis, dir);
            }
            if (BottomMiddleObj != null)
            {
                BottomMiddleObj.MoveByVer(deltaDis, dir);
            }
        }
    }
}
