/*
 * Maps each dialog lifecycle callback to an Animator trigger of the same name. The assigned
 * controller therefore needs OnEnter, OnExit, OnPause and OnResume trigger parameters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    public abstract class FrameworkAnimateView : FrameworkBaseDlg
    {
        /// <summary>
        /// 界面动画
        /// </summary>
        [SerializeField]
        protected Animator _animator;


        /// <summary>
        /// With no Animator assigned, all four callbacks do nothing.
        /// </summary>
        public override void OnEnter()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("OnEnter");
            }
        }

        public override void OnExit()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("OnExit");
            }
        }

        public override void OnPause()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("OnPause");
            }
        }

        public override void OnResume()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("OnResume");
            }
        }
    }
}
