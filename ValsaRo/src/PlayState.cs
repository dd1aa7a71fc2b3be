/*
 * Configures the app for playback when the state machine enters the play state, and restores
 * editing behaviour when it leaves. On entry it forces landscape, hides the Android status bar,
 * opens the play dialog, creates a swipe-input object and disables selection and drag tools. It
 * then frees cached textures and assets and starts PlayControl with two components. On leaving it
 * undoes these steps, stops PlayControl before clearing its components, and resets scale and page.
 */
using UnityEngine;

using SylaTec;
namespace ValsaRo
{
    /// <summary>
    /// 播放态
    /// </summary>
    public class PlayState : FSMState
    {
        private GameObject _easyTouchObj = null;

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            if (PlatformUtility.IsAndroid)
            {
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
                Screen.fullScreen = true;
            }
            UIManager.Instance.Open<DlgPlayState>();
            // The EasyTouch object is created per entry and destroyed in DoBeforeLeaving;
            // alwaysSendSwipe is enabled on it.
            _easyTouchObj = new GameObject("EasyTouch", typeof(HedgehogTeam.EasyTouch.EasyTouch));
            _easyTouchObj.GetComponent<HedgehogTeam.EasyTouch.EasyTouch>().alwaysSendSwipe = true;

            EnableGizmo(false);

            PageTextureManager.Instance.ClearCache();
            AssetUnloadHelper.UnloadUnusedAssets();

            // Registration must come before OnEnter so both components receive OnEnterPlayState.
            PlayControl.Instance.RegisterComponent(new PlayTransitionComponent());
            PlayControl.Instance.RegisterComponent(new PlayActionComponent());
            PlayControl.Instance.OnEnter();

        }

        public override void DoBeforeLeaving()
        {
            base.DoBeforeLeaving();
            UIManager.Instance.Close<DlgPlayState>();
            if (_easyTouchObj != null)
            {
                Object.Destroy(_easyTouchObj);
                _easyTouchObj = null;
            }
            EnableGizmo(true);
            // OnExit runs before ClearComponent so the components still receive OnExitPlayState.
            PlayControl.Instance.OnExit();
            PlayControl.Instance.ClearComponent();
            PageScaleController.Instance.SetPageScale(1);
            // Leaving playback always returns to the first page at scale 1, whatever page was
            // playing.
            GalroRo.FileManager.Instance.SwitchCurrentPage(GalroRo.FileManager.Instance.CurrentFile, 0);
        }

        /// <summary>
        /// 启用/禁用操作对象的拖拽变换功能
        /// </summary>
        /// <param name="enable"></param>
        void EnableGizmo(bool enable)
        {
            BasicOperation.SelectionManager.Instance.ISDrawBoxLineEnabled = enable;
            BasicOperation.OperationManager.Instance.DragEnabled = enable;
            //隐藏选中的原画框
            BasicOperation.MonoSingletonBase<BasicOperation.EditorObjectSelection>.Instance.SetEnabled(enable);
        }
    }
}
