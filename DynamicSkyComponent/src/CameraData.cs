/*
 * Captures a camera's pose, projection, viewport and frustum planes as one snapshot, so points can
 * be projected with saved state instead of the live camera. SaveCameraData fills every field at
 * once. WorldToScreenPoint and ScreenToWorldPoint read only worldToCameraMatrix, projectionMatrix
 * and pixelRect, so those three must be set before either is called.
 */
using UnityEngine;

namespace DynamicSkyComponent
{
    public class CameraData
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public Vector3 right;
        public Vector3 up;
        public Vector3 forward;

        public float fov;
        public float aspect;

        public Matrix4x4 worldToCameraMatrix;
        public Matrix4x4 projectionMatrix;
        public Matrix4x4 cameraToWorldMatrix;

        public Rect rect;
        public float pixelHeight;
        public float pixelWidth;
        public Rect pixelRect;

        public Plane[] planes;

        public float depth;
        public bool orthographic;
        public CameraClearFlags clearFlags;
        public float orthographicSize;
        public float nearClipPlane;
        public float farClipPlane;

        public int cullingMask;
        /// <summary>
        /// Leaves every field at its default, and planes stays null, until SaveCameraData or direct
        /// assignments fill it.
        /// </summary>
        public CameraData()
        {
        }
        public CameraData(Camera cam)
        {
            SaveCameraData(cam);
        }
        public void SaveCameraData(Camera cam)
        {
            // A null camera leaves all fields unchanged, so an earlier snapshot survives.
            if (cam != null)
            {
                position = cam.transform.position;
                rotation = cam.transform.rotation;
                scale = cam.transform.localScale;
                right = cam.transform.right;
                forward = cam.transform.forward;
                up = cam.transform.up;

                fov = cam.fieldOfView;
                aspect = cam.aspect;

                worldToCameraMatrix = cam.worldToCameraMatrix;
                projectionMatrix = cam.projectionMatrix;
                cameraToWorldMatrix = cam.cameraToWorldMatrix;

                rect = cam.rect;
                pixelHeight = cam.pixelHeight;
                pixelWidth = cam.pixelWidth;
                pixelRect = cam.pixelRect;
                // Planes come from the live camera at capture time; matrices assigned to this
                // object later do not update them.
                planes = GeometryUtility.CalculateFrustumPlanes(cam);
                depth = cam.depth;
                orthographic = cam.orthographic;
                clearFlags = cam.clearFlags;
                orthographicSize = cam.orthographicSize;
                nearClipPlane = cam.nearClipPlane;
                farClipPlane = cam.farClipPlane;
                cullingMask = cam.cullingMask;
            }
        }
        /// <summary>
        /// Goes to camera space first and keeps -z as the depth, because view space looks down -z:
        /// a point 5 units in front gives z = 5. Projection then gives normalized coordinates in
        /// -1..1, which are mapped to pixels. For example, x = 0 with a width of 800 and rect x of
        /// 0 gives (0 + 1) * 800 / 2 = 400, the centre.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 result = new Vector3();
            position = worldToCameraMatrix.MultiplyPoint(position);
            result.z = -position.z;
            position = projectionMatrix.MultiplyPoint(position);
            // Holds the full width and height; the halving happens in the division below.
            Vector2 whHalf = new Vector2(pixelRect.width, pixelRect.height);
            result.x = (position.x + 1) * whHalf.x / 2;
            result.y = (position.y + 1) * whHalf.y / 2;

            result.x += pixelRect.x;
            result.y += pixelRect.y;

            return result;
        }

        /// <summary>
        /// Reverses WorldToScreenPoint. Pixels go back to -1..1. The normalized depth comes from
        /// projecting an on-axis camera-space point at z = -screenPoint.z, and the result is
        /// unprojected by the inverse of projection times view. MultiplyPoint divides by w, so the
        /// perspective is undone.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screenPoint)
        {
            Matrix4x4 pvMatrix = projectionMatrix * worldToCameraMatrix;
            Matrix4x4 inverseMatrix = pvMatrix.inverse;
            Vector3 position = screenPoint;
            position.x -= pixelRect.x;
            position.y -= pixelRect.y;
            position.x = 2 * position.x / pixelRect.width - 1;
            position.y = 2 * position.y / pixelRect.height - 1;
            // This local shadows the depth field.
            float depth = projectionMatrix.MultiplyPoint(new Vector3(0, 0, -screenPoint.z)).z;
            position.z = depth;
            position = inverseMatrix.MultiplyPoint(position);
            return position;
        }

    }
}
