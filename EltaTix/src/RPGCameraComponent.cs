using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Orbit camera: while a target is set, moving the mouse turns the camera object about the
    /// target (if rotation is on) and the wheel moves it nearer or farther (if scrolling is on).
    /// ResetPos puts the camera back where it was when the target was set.
    /// </summary>
    public class RPGCameraComponent : ICamComponent
    {
        private class Config
        {
            public float rotateSpeed = 0.2f;
            public float scrollSpeed = 1f;
            public float minDistance = 1f;
            public float maxDistance = 100f;
        }

        public bool bEnableRotate;
        public bool bEnableScroll;
        public GameObject GObj;

        private Config _config = new Config();
        private GameObject _target;
        private Vector3 _lastMousePosition;
        private bool _hasSavedPose;
        private Vector3 _savedPosition;
        private Quaternion _savedRotation;

        // A missing or unreadable file leaves the defaults.
        public void Init(string configPath)
        {
            try
            {
                if (File.Exists(configPath))
                {
                    _config = JsonConvert.DeserializeObject<Config>(File.ReadAllText(configPath)) ?? new Config();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("## CS:RPGCameraComponent Func:Init Info:" + e);
            }
        }

        public void SetTarget(GameObject target)
        {
            _target = target;
            _lastMousePosition = Input.mousePosition;
            if (target != null && GObj != null && !_hasSavedPose)
            {
                _savedPosition = GObj.transform.position;
                _savedRotation = GObj.transform.rotation;
                _hasSavedPose = true;
            }
        }

        public void Update()
        {
            Vector3 mouse = Input.mousePosition;
            Vector3 delta = mouse - _lastMousePosition;
            _lastMousePosition = mouse;
            if (GObj == null || _target == null)
                return;
            Transform cam = GObj.transform;
            Vector3 center = _target.transform.position;
            if (bEnableRotate && delta != Vector3.zero)
            {
                Quaternion turn = Quaternion.AngleAxis(delta.x * _config.rotateSpeed, Vector3.up) * Quaternion.AngleAxis(-delta.y * _config.rotateSpeed, cam.right);
                cam.position = center + turn * (cam.position - center);
                cam.rotation = turn * cam.rotation;
            }
            if (bEnableScroll && Input.mouseScrollDelta.y != 0)
            {
                Vector3 offset = cam.position - center;
                float distance = Mathf.Clamp(offset.magnitude - Input.mouseScrollDelta.y * _config.scrollSpeed, _config.minDistance, _config.maxDistance);
                cam.position = center + offset.normalized * distance;
            }
        }

        // The camera goes straight back; the stand-in engine draws no easing, so duration is not waited.
        public void ResetPos(float duration)
        {
            if (!_hasSavedPose || GObj == null)
                return;
            GObj.transform.position = _savedPosition;
            GObj.transform.rotation = _savedRotation;
            _hasSavedPose = false;
        }
    }
}
