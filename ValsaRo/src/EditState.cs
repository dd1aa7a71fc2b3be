/*
 * Runs when the edit state is entered and left. On entry it opens the main dialog, adds the page
 * view if the current file has pages, blanks the main camera's culling mask, narrows its viewport
 * to a centred band and forces portrait, with a visible status bar on Android. On leaving it
 * closes the main dialog and puts back the saved mask and a full-screen viewport.
 */
using SylaTec;
using GalroRo;
using UnityEngine;

namespace ValsaRo
{
    public class EditState : FSMState
    {
        /// <summary>
        /// Mask saved on entry and written back on leaving; it stays 0 if leaving runs before any
        /// entry.
        /// </summary>
        int _oriMainCamCullingMask;

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();

            DlgMain dlg = UIManager.Instance.Open<DlgMain>();

            if (dlg != null && FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
            {
                DlgFilePageView dlgFilePageView = UIManager.Instance.Open<DlgFilePageView>();
                dlg.AddDlgToMainContainer(dlgFilePageView);
            }

            _oriMainCamCullingMask = CameraManager.MainCamera.cullingMask;
            // A mask of 0 makes the main camera draw no layers while editing.
            CameraManager.MainCamera.cullingMask = 0;

            // This is actually the portrait width-to-height ratio. In portrait, for example 1080/1920 =
            // 0.5625, the viewport is a centred band 0.5625 tall, starting at y = 0.21875.
            float screenHeight = Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height);
            CameraManager.MainCamera.rect = new Rect(0, (1- screenHeight) * 0.5f, 1, screenHeight);

            Screen.orientation = ScreenOrientation.Portrait;
            if (PlatformUtility.IsAndroid)
            {
                AndroidStatusBar.dimmed = false;
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.Visible;//显示状态栏透明
                Screen.fullScreen = false;
            }
        }

        public override void DoBeforeLeaving()
        {
            base.DoBeforeLeaving();

            UIManager.Instance.Close<DlgMain>();

            CameraManager.MainCamera.cullingMask = _oriMainCamCullingMask;
            // The viewport is reset to the full screen, not to a saved value.
            CameraManager.MainCamera.rect = new Rect(0, 0, 1, 1);
        }
    }
}
