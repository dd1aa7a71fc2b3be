/*
 * Coordinates weather managers through static state: one manager counts as open at a time, and the
 * scene's directional lights are switched off while it is active and restored afterward. Open
 * exits the previous manager, which restores the lights, then captures them again after a short
 * delay. CaptureLights records each light's active flag before disabling it, and ResumeLights
 * writes those flags back and forgets them. The API object set by InternalInit is also static and
 * shared by every manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace drabeNia.Common
{
    public class WeatherManager
    {
        static IBaseAPI _baseApi = null;

        /// <summary>
        /// Snapshot of each directional light's original activeSelf; while it is non-empty, the
        /// lights are being held off.
        /// </summary>
        static Dictionary<Light, bool> _directionLightStates = new Dictionary<Light, bool>();
        static WeatherManager _oldManager = null;


        /// <summary>
        /// Uses GUILayout, so it must run inside a GUI pass; the button logs the saved state of
        /// every captured light.
        /// </summary>
        public static void OnGUI()
        {
            if (GUILayout.Button("Log"))
            {
                foreach (var pair in _directionLightStates)
                {
                    Debug.Log($"{pair.Key} is {pair.Value}");
                }
            }
        }

        static protected IBaseAPI BaseApi
        {
            get
            {
                return _baseApi;
            }
        }

        protected static void CaptureLights()
        {
            // An existing snapshot is kept, so repeated captures never record the already-disabled
            // state as the original one.
            if (_directionLightStates.Count > 0)
                return;

            var lights = GameObject.FindObjectsOfType<Light>().Where(light => light.type == LightType.Directional);
            foreach (var light in lights)
            {
                _directionLightStates[light] = light.gameObject.activeSelf;
                light.gameObject.SetActive(false);
                Debug.Log($"register '{light}' to the scene default lights");
            }
        }

        protected virtual void Exit()
        {
            ResumeLights();
        }

        protected virtual void InternalInit(IBaseAPI baseApi)
        {
            _baseApi = baseApi;
        }

        protected virtual void Open()
        {
            if (_oldManager != null)
            {
                if (_oldManager != this)
                {
                    _oldManager.Exit();
                    // Exit has just cleared the snapshot, so the lights are captured again 0.1
                    // seconds later through the helper.
                    CoroutineHelper.Instance.Invoke(CaptureLights, 0.1f);
                }
            }
            else
            {
                CaptureLights();
            }
            _oldManager = this;
        }
        protected static void ResumeLights()
        {
            try
            {
                foreach (var light in _directionLightStates)
                {
                    var go = light.Key.gameObject;
                    go.SetActive(light.Value);
                }
            }
            catch (Exception)
            {

            }
            // The snapshot is cleared even if restoring a light threw and ended the loop early, so
            // the next capture starts fresh.
            _directionLightStates.Clear();
        }
    }
}
