/*
 * Keeps one shared tip view, created lazily from the Tip prefab under the parent given on first
 * use, and later calls reuse it whatever parent they pass. One ShowTips overload places it at a
 * given anchored position. The other sets _isShown and runs a per-frame task that keeps the tip
 * under the mouse. HiddenTips hides the tip, clears the flag and stops that task.
 */
namespace RallaTor.Scripts.ViewModel
{
    using RallaTor.Scripts.Core;
    using RallaTor.Scripts.View;
    using System.Collections;
    using UnityEngine;

    public class TipsManager
    {
        private static TipView _tip;

        private static TaskManager.TaskState _tipTask;
        private static bool _isShown = false;

        private static void CreateTipGo(Transform parent)
        {
            // Unity's null check also treats a destroyed view as null, so the tip is rebuilt in
            // that case; if the prefab fails to load, _tip stays null and callers skip showing.
            if (_tip == null)
            {
                var res = LoginConst.LoginResPath + "Tip";
                var prefab = Resources.Load<GameObject>(res);
                if (prefab != null)
                {
                    var tipGo = Object.Instantiate(prefab, parent);
                    _tip = tipGo.GetComponent<TipView>();

                    if (!(bool)_tip)
                    {
                        _tip = tipGo.AddComponent<TipView>();
                    }
                }
            }
        }

        public static void ShowTips(string str, Vector3 pos, Transform parent, float time = 0)
        {
            CreateTipGo(parent);
            if ((bool)_tip)
            {
                _tip.gameObject.SetActive(true);
                _tip.GetComponent<RectTransform>().anchoredPosition3D = pos;
                _tip.SetTip(str);
            }
        }

        private static IEnumerator ShowTips()
        {
            do
            {
                var pos = Input.mousePosition + Vector3.down * 30;
                var rect = _tip.GetComponent<RectTransform>();
                // Divides screen pixels by the canvas scale: with lossyScale.x 0.5 and the mouse
                // at (400, 300), the 30-pixel downward offset gives (400, 270), and the tip goes
                // to (800, 540).
                rect.anchoredPosition3D = pos / rect.lossyScale.x;
                yield return null;
            } while (_isShown);
        }

        public static void ShowTips(string str, Transform parent, float time = 0)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            _isShown = true;

            CreateTipGo(parent);
            if ((bool)_tip)
            {
                _tip.gameObject.SetActive(true);
                _tip.SetTip(str);
                _tipTask = TaskManager.CreateTask(ShowTips());
                _tipTask.Start();
            }
        }

        public static void HiddenTips()
        {
            if ((bool)_tip) _tip.gameObject.SetActive(false);
            _isShown = false;
            _tipTask?.Stop();
        }
    }
}
