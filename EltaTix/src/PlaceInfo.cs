/*
 * Local placement values: a placement type defaulting to forward, plus zero position and rotation
 * and unit scale.
 */
using UnityEngine;

namespace EltaTix {
    class PlaceInfo {
        public PlaceType type = PlaceType.forward;
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localRotation = Vector3.zero;
        public Vector3 localScale = Vector3.one;
    }
}
