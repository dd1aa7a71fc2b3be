using System;
using UnityEngine;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// Orbit view of a preview camera: dragging with the left button inside the move rect turns the
    /// camera around the target, the wheel moves it nearer or farther; the camera always looks at
    /// the target. Without a target it does nothing. The panel's slider sets the distance, its reset puts the camera
    /// back where the target was given; the distance goes back to the panel (ModelInfoEventManager).
    /// </summary>
    public class CameraViewEasyTouch : MonoBehaviour
    {
        public float rotateSpeed = 0.3f;
        public float zoomSpeed = 0.5f;
        public float minDistance = 0.1f;
        public float maxDistance = 10f;

        private Transform _camera = null;
        private Transform _target = null;
        private RectTransform _moveRect = null;
        private Vector3 _lastMousePosition;
        private bool _dragging = false;
        private Vector3 _startOffset;

        public void Init(Transform camera, Transform target)
        {
            _camera = camera;
            SetTarget(target);
        }

        public void InitMoveRect(Transform moveRect)
        {
            _moveRect = moveRect as RectTransform;
        }

        public void SetTarget(Transform target)
        {
            _target = target;
            _dragging = false;
            if (_camera != null && _target != null)
            {
                _camera.LookAt(_target);
                _startOffset = _camera.position - _target.position;
                ModelInitScrollDistanceEventArgs args = new ModelInitScrollDistanceEventArgs();
                args.distance = _startOffset.magnitude;
                args.minDistance = minDistance;
                args.maxDistance = maxDistance;
                ModelInfoEventManager.Instance.InitScrollDistanceWeakEvent.Raise(this, args);
            }
        }

        private void OnEnable()
        {
            ModelInfoEventManager.Instance.ScrollWhellWeakEvent.Add(OnScrollWhell);
            ModelInfoEventManager.Instance.RestRotationWeakEvent.Add(OnRestRotation);
        }

        private void OnDisable()
        {
            ModelInfoEventManager.Instance.ScrollWhellWeakEvent.Remove(OnScrollWhell);
            ModelInfoEventManager.Instance.RestRotationWeakEvent.Remove(OnRestRotation);
        }

        private void OnScrollWhell(object sender, ModelScrollWhellEventArgs e)
        {
            SetDistance(e.value);
        }

        private void OnRestRotation(object sender, EventArgs e)
        {
            if (_camera != null && _target != null)
            {
                _camera.position = _target.position + _startOffset;
                _camera.LookAt(_target);
            }
        }

        private void SetDistance(float distance)
        {
            if (_camera == null || _target == null)
            {
                return;
            }
            Vector3 offset = _camera.position - _target.position;
            _camera.position = _target.position + offset.normalized * Mathf.Clamp(distance, minDistance, maxDistance);
            ModelDistanceChangeEventArgs args = new ModelDistanceChangeEventArgs();
            args.distance = (_camera.position - _target.position).magnitude;
            ModelInfoEventManager.Instance.DistanceChangeWeakEvent.Raise(this, args);
        }

        private bool IsInMoveRect(Vector3 mousePosition)
        {
            return _moveRect == null || RectTransformUtility.RectangleContainsScreenPoint(_moveRect, mousePosition, CameraManager.UICamera);
        }

        private void Update()
        {
            if (_camera == null || _target == null)
            {
                return;
            }
            Vector3 mousePosition = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                _dragging = IsInMoveRect(mousePosition);
            }
            else if (!Input.GetMouseButton(0))
            {
                _dragging = false;
            }
            else if (_dragging)
            {
                Vector3 delta = mousePosition - _lastMousePosition;
                Quaternion turn = Quaternion.AngleAxis(delta.x * rotateSpeed, Vector3.up) * Quaternion.AngleAxis(-delta.y * rotateSpeed, _camera.right);
                _camera.position = _target.position + turn * (_camera.position - _target.position);
                _camera.LookAt(_target);
            }
            _lastMousePosition = mousePosition;

            float scroll = Input.mouseScrollDelta.y;
            if (scroll != 0 && IsInMoveRect(mousePosition))
            {
                SetDistance((_camera.position - _target.position).magnitude - scroll * zoomSpeed);
            }
        }
    }
}
