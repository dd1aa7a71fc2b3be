using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 资源项上的加载遮罩：下载进度，插入成功或失败时盖住资源项
    /// </summary>
    public class ResourceLoadHandler : MonoBehaviour
    {
        public float Progress { get; private set; }
        public bool Succeeded { get; private set; }

        public void UpdateProgress(float progress)
        {
            Progress = Mathf.Clamp01(progress);
            gameObject.SetActive(true);
        }

        public void ShowMarkSuccResult(RectTransform target)
        {
            ShowMark(target, true);
        }

        public void ShowMarkFialedResult(RectTransform target)
        {
            ShowMark(target, false);
        }

        public void HideMark()
        {
            gameObject.SetActive(false);
        }

        private void ShowMark(RectTransform target, bool succeeded)
        {
            Succeeded = succeeded;
            RectTransform rect = transform as RectTransform;
            if (rect != null && target != null)
            {
                rect.sizeDelta = target.sizeDelta;
            }
            gameObject.SetActive(true);
        }
    }
}
