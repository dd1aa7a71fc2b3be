/*
 * Drives a right-mouse-drag camera: a right press outside the UI layer starts a coroutine that
 * waits for 100 pixels of movement within one second. If that happens, it marks the drag running,
 * closes two dialogs and points the RPG camera component at the current page root with rotation
 * on. Every LateUpdate ticks each registered camera component. When the right button is released,
 * or is no longer held during a drag, it disables the camera, resets its position and clears the
 * running flag a frame later.
 */
using LordeMex;
using GalroRo;
using SylaTec;
using PriviZo.InputEvent;
using PriviZo.Statistic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix
{
    public class CameraController : MonoSingleton<CameraController>
    {
        /// <summary>
        /// Camera components keyed by type; Initialize registers only the RPG component.
        /// </summary>
        private Dictionary<CameraType, ICamComponent> _camSDKSet = new Dictionary<CameraType, ICamComponent>();

        private bool bPush = false;

        private bool _isInited = false;

        /// <summary>
        /// True from the moment a press qualifies as a drag until closeMoving clears it after
        /// release.
        /// </summary>
        private bool isRun = false;

        /// <summary>
        /// Handle to the press coroutine, kept so a release can stop it before the press qualifies
        /// as a drag.
        /// </summary>
        private Task _mouseButtonPressedTask;

        public Dictionary<CameraType, ICamComponent> CamSDKSet
        {
            get { return _camSDKSet; }
        }

        public bool IsInited
        {
            get { return _isInited; }
            set { _isInited = value; }
        }

        public bool IsRun
        {
            get { return isRun; }
            set { isRun = value; }
        }

        public void Initialize()
        {
            // Stays false here; until IsInited is set true through the property,
            // MouseButtonPressedMoving exits at once and presses never start a drag.
            _isInited = false;
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Down, EMouseKey.Right, OnRightMouseButtonDown);
            KeyboardInputControl.Instance.AddResponseKeyboardTarget(OnKeyboardEventListen);

            string configPath = Application.streamingAssetsPath + "/Config/Camera/RGBCameraConfig.json";
            RPGCameraComponent rpg_camera_com = new RPGCameraComponent();
            rpg_camera_com.Init(configPath);
            // Dictionary.Add throws on a duplicate key, so calling Initialize a second time needs
            // a Release in between.
            _camSDKSet.Add(CameraType.TYPE_RPGCAM, rpg_camera_com);
        }

        public void Release()
        {
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Down, EMouseKey.Right, OnRightMouseButtonDown);
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(OnKeyboardEventListen);
            if(null != _camSDKSet)
            {
                _camSDKSet.Clear();
            }
        }

        void LateUpdate()
        {
            if (null != _camSDKSet)
            {
                foreach (var key in _camSDKSet.Keys)
                {
                    _camSDKSet[key].Update();
                }
            }
            // The second test ends a running drag even in a frame where no button-up was reported
            // but the button is not held.
            if (UnityEngine.Input.GetMouseButtonUp(1) || (isRun && !UnityEngine.Input.GetMouseButton(1)))
            {
                OnRightMouseButtonUp();
            }
        }

        void OnDestroy()
        {
            Release();
        }

        public void EnableRPGCam(GameObject target, bool bRotEnable, bool bScrollEnable)
        {
            if (null != _camSDKSet && _camSDKSet.ContainsKey(CameraType.TYPE_RPGCAM))
            {
                (_camSDKSet[CameraType.TYPE_RPGCAM] as RPGCameraComponent).bEnableRotate = bRotEnable;
                (_camSDKSet[CameraType.TYPE_RPGCAM] as RPGCameraComponent).bEnableScroll = bScrollEnable;
                (_camSDKSet[CameraType.TYPE_RPGCAM] as RPGCameraComponent).GObj = Camera.main.gameObject;
                (_camSDKSet[CameraType.TYPE_RPGCAM] as RPGCameraComponent).SetTarget(target);
            }
        }

        private void OnRightMouseButtonUp(MouseManager.ResonseInfo eventinfo = default)
        {
            // Passing null with both flags off detaches the camera from any target and turns
            // rotation and scrolling off.
            EnableRPGCam(null, false, false);
            if (null != _mouseButtonPressedTask)
            {
                _mouseButtonPressedTask.Stop();
                if (null != _camSDKSet && _camSDKSet.ContainsKey(CameraType.TYPE_RPGCAM))
                {
                    (_camSDKSet[CameraType.TYPE_RPGCAM] as RPGCameraComponent).ResetPos(0.2f);
                }
            }
            // isRun is cleared later rather than here, so code reading IsRun during this frame
            // still sees the drag as running.
            Task.CreateTask(closeMoving());
        }


        private void OnRightMouseButtonDown(MouseManager.ResonseInfo eventinfo)
        {
            // A press with no target object also starts the coroutine, because the
            // null-conditional yields null, which differs from the UI layer.
            if(eventinfo.objTarget?.layer != LayerId.UI)
                _mouseButtonPressedTask = Task.CreateTask(MouseButtonPressedMoving(Input.mousePosition, 1f));
        }

        private void OnKeyboardEventListen(KeyboardManager.ResonseInfo eventinfo)
        {
            if (null != eventinfo)
            {
                if (eventinfo.isKeyUp && ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Ctrl, eventinfo))
                {
                    // Only acts when bPush is set; it then disables the RPG camera and resets its
                    // position the same way a mouse release does.
                    if (bPush)
                    {
                        bPush = false;
                        EnableRPGCam(null, false, false);
                        if (null != _camSDKSet && _camSDKSet.ContainsKey(CameraType.TYPE_RPGCAM))
                        {
                            (_camSDKSet[CameraType.TYPE_RPGCAM] as RPGCameraComponent).ResetPos(0.2f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理 右键镜头拖动 的持续时间内 关闭镜头拖动
        /// </summary>
        private IEnumerator closeMoving()
        {
            yield return null;
            yield return new WaitForEndOfFrame();//等待当鼠标距离被修改后 不会再关闭获取PPT物理感应权限
            isRun = false;
        }

        /// <summary>
        /// 鼠标按下，移动了一定距离或者时间过去了。就给出按键长按判断
        /// </summary>
        private IEnumerator MouseButtonPressedMoving(Vector3 mousePosition, float time)
        {
            if (_isInited == false)
                yield break;
            float move = (Input.mousePosition - mousePosition).magnitude;
            float deltaTime = 0f;
            // Polls once per frame; for example, moving 120 pixels after 0.3 seconds leaves the
            // loop with deltaTime 0.3, while holding still keeps looping until deltaTime reaches
            // time.
            while (move < 100 && deltaTime < time)
            {
                deltaTime += Time.deltaTime;
                move = (Input.mousePosition - mousePosition).magnitude;
                yield return null;
            }

            // Compared against 1f rather than time, so with the 1f passed by
            // OnRightMouseButtonDown, a press held still for the full second starts no drag.
            if (deltaTime < 1f)
            {
                isRun = true;
                if (UIManager.Instance.GetExistDlg<DlgContextMenu>() != null)
                {
                    UIManager.Instance.Close<DlgContextMenu>();
                }
 
                if (UIManager.Instance.GetExistDlg<DlgTextShortcutTool>() != null)
                {
                    UIManager.Instance.Close<DlgTextShortcutTool>();
                }
                // Rotation on, scroll off; the target is null when no file is open.
                EnableRPGCam(FileManager.Instance.CurrentFile?.CurrentPage.Root, true, false);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_SwitchView]);
            }
        }
    }
}
