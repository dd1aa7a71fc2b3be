/*
 * Turns a requested scale into slice moves. Each SetScale stores the new scale on its own
 * transform, passes the x and y change since the last call to the ThreeDSlicerContent in
 * _container, and then copies its position and rotation onto the container.
 */
using UnityEngine;

namespace PriviZo.TextBackground
{
	public class ThreeDSlicerControl : MonoBehaviour
	{
		public float XOffset=0f;
		public float lstXOffset=0f;

		public float YOffset=0f;
		public float lstYOffset=0f;

        Vector3 _lstScale;
        public ThreeDSlicerContent _container;
        // Use this for initialization
        void Start()
		{
            _lstScale = transform.localScale;
		}

        /// <summary>
        /// Measures from the current transform scale instead of _lstScale, so it can be used before
        /// Start has stored a value.
        /// </summary>
        public void InitScale(Vector3 curScale)
        {
            SetScale(curScale, transform.localScale);
        }


        public void SetScale(Vector3 curScale)
        {
            SetScale(curScale, _lstScale);
        }

        /// <summary>
        /// Growth and shrinkage go to different content methods, with dir set to the sign of the
        /// change; z is stored but never compared. For example, a last x of 3 and a new x of 1 give
        /// deltaX -2 and a call to ScaleByHoriLeftDir.
        /// </summary>
        public void SetScale(Vector3 curScale,Vector3 lstScale)
        {
            transform.localScale = curScale;
            if (curScale.x != lstScale.x)
            {
                var deltaX = curScale.x - lstScale.x;
                var dir = deltaX > 0 ? 1 : -1;
                if (deltaX > 0)
                {
                    _container.ScaleByHoriRightDir(deltaX, dir);
                }
                else
                {
                    _container.ScaleByHoriLeftDir(deltaX, dir);
                }
            }

            if (curScale.y != lstScale.y)
            {
                var deltaY = curScale.y - lstScale.y;
                var dir = deltaY > 0 ? 1 : -1;
                if (deltaY > 0)
                {
                    _container.ScaleByVerUpDir(deltaY, dir);
                }
                else
                {
                    _container.ScaleByVerDownDir(deltaY, dir);
                }
            }
            _container.transform.rotation = transform.rotation;
            _container.transform.position = transform.position;
            _lstScale = curScale;
        }
    }
}
