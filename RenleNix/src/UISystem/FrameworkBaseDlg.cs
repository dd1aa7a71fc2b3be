/*
 * Base for dialogs handled by FrameworkUIManager. It gives subclasses empty virtual lifecycle
 * hooks (OnEnter, OnExit, OnPause, OnResume, Refresh) and helpers to find child controls, show or
 * hide the dialog, and destroy it. When IsSetTop is on, Update brings the dialog to the front of
 * its siblings whenever a newly selected UI object lies inside it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace RenleNix.UISystem
{
    public abstract class FrameworkBaseDlg : MonoBehaviour
    {
        /// <summary>
        /// 是否置顶 默认置顶
        /// </summary>
        public bool IsSetTop = true;

        /// <summary>
        /// When true, FrameworkUIManager.CloseAllWnd hides this dialog instead of destroying it.
        /// </summary>
        public bool bDontDeatory = false;

        /// <summary>
        /// Holds the last selected object SetTop handled, so each new selection is processed once
        /// rather than every frame.
        /// </summary>
        private GameObject tempObj;    // 点击选择的物体
        private static bool isFirstLoad = true;
        /// <summary>
        /// 获取对应UI对象的控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="childName"></param>
        /// <returns></returns>
        public T GetUICompoment<T>(string childName) where T : class
        {
            // transform.Find takes a path relative to this dialog, such as "Panel/OkButton". It
            // does not search deeper levels by name alone.
            Transform t = transform.Find(childName);
            if (!t)
                return null;

            return t.GetComponent<T>();
        }

        /// <summary>
        /// 刷新界面的方法
        /// </summary>
        public virtual void Refresh()
        {

        }
        public virtual void OnEnter()
        {

        }

        public virtual void OnExit()
        {

        }

        public virtual void OnPause()
        {

        }

        public virtual void OnResume()
        {

        }

        /// <summary>
        /// Subclasses that override Update must call base.Update to keep the bring-to-front
        /// behavior.
        /// </summary>
        public virtual void Update()
        {
            if (IsSetTop)
                SetTop();
        }

        /// <summary>
        /// 界面置顶（点击自身的子物体时置顶）
        /// </summary>
        public void SetTop()
        {
            if (EventSystem.current)
            {
                GameObject obj = EventSystem.current.currentSelectedGameObject;    // 当前点击选择的物体
                if (obj == null || tempObj == obj)        // 没有选择物体 or 已经置顶过了    …… 在点击子界面的时候，此类的该判断可解决问题
                {
                    return;
                }
                else
                {
                    tempObj = obj;    // 下面设置置顶，这里更新保存点击的物体
                }

                // IsChildOf is also true for the dialog's own transform. SetAsLastSibling makes
                // the dialog render after its siblings, so it appears on top.
                if (obj.transform.IsChildOf(this.transform))
                {
                    this.transform.SetAsLastSibling();
                }
            }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        /// <param name="bShow">true 显示；false 不显示</param>
        public void Show(bool bShow = true)
        {
            this.gameObject.SetActive(bShow);
        }

        /// <summary>
        /// 关闭自己
        /// </summary>
        public void DestroySelf()
        {
            // Unity destroys the object at the end of the current frame, not immediately.
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// Tries info as a relative path first. If that fails, it returns the first descendant, in
        /// GetComponentsInChildren order, whose name equals info. That search includes this
        /// transform itself and skips inactive objects.
        /// </summary>
        public virtual Transform GetTransformByInfo(string info)
        {
            if (this.transform == null)
            {
                return null;
            }
            Transform t1 = this.transform.Find(info);
            if (t1 != null)
            {
                return t1;
            }
            var childTransform = this.transform.GetComponentsInChildren<Transform>();
            foreach (var child in childTransform)
            {
                if (child.name == info)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
