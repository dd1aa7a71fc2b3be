using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 照片墙编辑列表中的一张图片项（带开关）；启用时登记到 UIItemImageManager
    /// </summary>
    public class UIItemImage : MonoBehaviour
    {
        private Toggle _toggle;
        private bool _isOn;

        public bool IsOn
        {
            get { return _toggle != null ? _toggle.isOn : _isOn; }
        }

        public void Turn(bool isOn)
        {
            _isOn = isOn;
            if (_toggle != null)
            {
                _toggle.isOn = isOn;
            }
        }

        void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }

        void OnEnable()
        {
            UIItemImageManager.Instance.Add(this);
        }

        void OnDisable()
        {
            UIItemImageManager.Instance.Remove(this);
        }
    }
}
