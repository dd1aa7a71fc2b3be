using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// Loads camera paths from their XML, places them at a camera's view and moves a camera along
    /// them, sending each path event to its target as the camera passes it.
    /// </summary>
    public class CameraPathManager
    {
        /// <summary>
        /// Seconds a camera takes along a whole path; moving back divides it by EffectManager.BackSpeedRate.
        /// </summary>
        public static float PathTime = 1.0f;

        private class Playing
        {
            public IEnumerator Anim;
        }

        private readonly Dictionary<CameraPath, Playing> _playing = new Dictionary<CameraPath, Playing>();

        public void LoadCamPathByPath(string path, CameraPath camPath)
        {
            if (camPath == null)
            {
                return;
            }
            if (!File.Exists(path))
            {
                Debug.LogError("CameraPath xml not found: " + path);
                return;
            }
            camPath.FromXML(path);
        }

        /// <summary>
        /// Places the path so that its start, or its end when atEnd, lies at the camera position
        /// pos with the rotation rot (Euler angles).
        /// </summary>
        public void RecalculatePath(CameraPath camPath, Vector3 pos, Vector3 rot, CameraPathOri pathOri, bool atEnd)
        {
            if (camPath == null || pathOri == null)
            {
                return;
            }
            Vector3 anchorPos = atEnd ? pathOri.EndPosition : pathOri.StartPosition;
            Quaternion anchorRot = atEnd ? pathOri.EndRotation : pathOri.StartRotation;
            Quaternion pathRot = Quaternion.Euler(rot) * Quaternion.Inverse(anchorRot);
            camPath.transform.rotation = pathRot;
            camPath.transform.position = pos - pathRot * anchorPos;
        }

        /// <summary>
        /// Shows the camera and moves it along the path, from its end to its start when moveBack,
        /// then calls onEnd. The path's object is active while it plays.
        /// </summary>
        public void PlayCamAnim(CameraPath camPath, GameObject camGObj, bool moveBack, CameraPathOri pathOri, UnityAction onEnd)
        {
            if (camPath == null || camGObj == null)
            {
                return;
            }
            StopCamAnim(camPath);
            camPath.gameObject.SetActive(true);
            camGObj.SetActive(true);
            Playing play = new Playing();
            play.Anim = Animate(camPath, camGObj.transform, moveBack, onEnd, play);
            _playing[camPath] = play;
            camPath.StartCoroutine(play.Anim);
        }

        public void StopCamAnim(CameraPath camPath)
        {
            Playing play;
            if (camPath == null || !_playing.TryGetValue(camPath, out play))
            {
                return;
            }
            _playing.Remove(camPath);
            camPath.StopCoroutine(play.Anim);
            camPath.gameObject.SetActive(false);
        }

        private IEnumerator Animate(CameraPath camPath, Transform cam, bool moveBack, UnityAction onEnd, Playing play)
        {
            float duration = moveBack ? PathTime / EffectManager.BackSpeedRate : PathTime;
            float time = 0f;
            float last = -1f;
            while (true)
            {
                float t = Mathf.Clamp01(time / duration);
                float percent = moveBack ? 1f - t : t;
                cam.position = camPath.transform.TransformPoint(camPath.GetPathPosition(percent, false));
                cam.rotation = camPath.transform.rotation * camPath.GetPathRotation(percent, false);
                foreach (CameraPathEvent evt in camPath.eventList.ToArray())
                {
                    float at = moveBack ? 1f - evt.percent : evt.percent;
                    if (evt.target != null && at > last && at <= t)
                    {
                        evt.target.SendMessage(evt.eventName, SendMessageOptions.DontRequireReceiver);
                    }
                }
                // An event's receiver may have stopped this path.
                Playing current;
                if (!_playing.TryGetValue(camPath, out current) || current != play)
                {
                    yield break;
                }
                if (t >= 1f)
                {
                    break;
                }
                last = t;
                yield return null;
                time += Time.deltaTime;
            }
            _playing.Remove(camPath);
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
