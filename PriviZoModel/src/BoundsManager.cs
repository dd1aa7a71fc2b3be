/*
 * Fits one BoxCollider on an object around the renderers of the object and its children. The
 * object is detached and reset to the identity pose, colliders on its children are removed, the
 * renderers' world bounds are merged, and the box is placed from them. The saved pose and the
 * parent are then restored, so the box ends up in the object's own local space.
 */
using ND3DPPTCommon;
using UnityEngine;

namespace PriviZo.Model
{
    class BoundsManager : MonoSingletonBase<BoundsManager>
    {
        public BoxCollider AddBoxCollider2GObjRecursive(GameObject gobj, Transform parent)
        {
            // Detaching first lets the identity pose line up world and local axes, so the
            // renderers' world-space bounds map directly onto collider coordinates.
            gobj.transform.SetParent(null);
            Vector3 vOldPosition = gobj.transform.position;
            Quaternion qOldQuternion = gobj.transform.rotation;
            // Read after detaching, so this local scale is relative to no parent.
            Vector3 vOldScale = gobj.transform.localScale;
            IdentityGObjTRS(gobj);
            RemoveGObjCollidersRecursive(gobj);
            Bounds gobjBounds = ReEncapsulateObjBoundsRecursive(gobj, string.Empty);
            BoxCollider gobjBoxCollider = AddBoxColliderByBounds(gobj, gobjBounds);


            gobj.transform.position = vOldPosition;
            gobj.transform.rotation = qOldQuternion;
            gobj.transform.localScale = vOldScale;
            gobj.transform.SetParent(parent);

            return gobjBoxCollider;
        }

        public  void IdentityGObjTRS(GameObject gobj)
        {
            if(gobj == null)
            {
                return;
            }
            gobj.transform.position = Vector3.zero;
            gobj.transform.rotation = Quaternion.identity;
            gobj.transform.localScale = Vector3.one;
        }

        void RemoveGObjCollidersRecursive(GameObject gobj)
        {
            if (gobj == null)
                return;
            Collider[] gobjColliders = gobj.GetComponentsInChildren<Collider>();
            for (int i = 0; i < gobjColliders.Length; i++)
            {
                // A collider on the object itself is kept, so AddBoxColliderByBounds reuses an
                // existing BoxCollider there. Destroy takes effect at the end of the frame.
                if (gobjColliders[i].gameObject != gobj)
                    Object.Destroy(gobjColliders[i]);
            }
        }

        Bounds ReEncapsulateObjBoundsRecursive(GameObject gobj, string filterTag)
        {
            Bounds gobjBounds = new Bounds();
            if (gobj == null)
                return gobjBounds;

            Vector3 center = Vector3.zero;
            int counted = 0;
            Renderer[] rendererList = gobj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rendererList.Length; i++)
            {
                // An empty filterTag counts every renderer; otherwise renderers on objects
                // carrying that tag are left out.
                if (string.IsNullOrEmpty(filterTag) || !rendererList[i].gameObject.CompareTag(filterTag))
                {
                    center += rendererList[i].bounds.center;
                    counted++;
                }
            }
            // Averages the centers of the counted renderers, so this seed point lies within their
            // combined extent; Encapsulate sets the real extent.
            if (counted > 0)
                center /= counted;

            // When no renderer is counted, the center stays at zero, which gives a zero-size box
            // at the origin.
            gobjBounds = new Bounds(center, Vector3.zero);
            for (int i = 0; i < rendererList.Length; i++)
            {
                if (string.IsNullOrEmpty(filterTag) || !rendererList[i].gameObject.CompareTag(filterTag))
                    gobjBounds.Encapsulate(rendererList[i].bounds);
            }
            return gobjBounds;
        }

        BoxCollider AddBoxColliderByBounds(GameObject gobj, Bounds bounds)
        {
            if (gobj == null)
                return new BoxCollider();
            BoxCollider boxCollider = gobj.GetComponent<BoxCollider>();
            if(boxCollider == null)
            {
                boxCollider = gobj.AddComponent<BoxCollider>();
            }
            // Converts the world center into an offset from the object. This holds because the
            // object has identity rotation and unit scale at this point: a bounds center of (2, 1,
            // 0) with the object at (0, 0, 0) gives (2, 1, 0).
            boxCollider.center = bounds.center - gobj.transform.position;
            boxCollider.size = bounds.size;
            return boxCollider;
        }
    }
}
