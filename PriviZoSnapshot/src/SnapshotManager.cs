/*
 * Takes screenshots of the scene by rendering through a hidden camera into a pooled render texture
 * and copying the result into a Texture2D. Queued requests (SnapshotGameObject, SnapshotTarget)
 * share one list in which only the head task is started; each finished or stopped task is removed
 * and the new head is started. The delayed and immediate entry points bypass that list. Every
 * capture raises OnSnapshotStart, then OnCameraReady just before rendering, then
 * OnSnapshotCompeleted carrying the texture, which is null if capturing threw.
 */
using ND3DPPTCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.Snapshot {
    public class SnapshotManager {

        #region 单例实现

        /// <summary>
        /// Lazily created single instance; locker guards its creation in Instance.
        /// </summary>
        private static SnapshotManager instance = null;
        private static object locker = new object();

        private SnapshotManager() {
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static SnapshotManager Instance {
            get {
                if (instance == null) {
                    lock (locker) {
                        if (instance == null) {
                            instance = new SnapshotManager();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region 屏幕抓图

        /// <summary>
        /// Hidden "Snapshot" object and its camera, created on first capture by
        /// CreateSnapshotCamera and reused afterwards; kept inactive between captures.
        /// </summary>
        private GameObject gameObjectSnapshot = null;
        private Camera cameraSnapshot = null;

        /// <summary>
        /// Pending queued captures in request order; index 0 is the task that has been started, and
        /// this list is also the lock object for all queue changes.
        /// </summary>
        private List<SnapshotTask> listSnapshotTasks = new List<SnapshotTask>();

        private RenderTexturePool texturePool = new RenderTexturePool();

        private Camera _mainCamera;
        /// <summary>
        /// Caches Camera.main and looks it up again whenever the cached value compares equal to
        /// null, as a destroyed Unity camera does.
        /// </summary>
        private Camera MainCamera {
            get {
                if (_mainCamera == null) {
                    _mainCamera = Camera.main;
                }
                return _mainCamera;
            }
        }

        /// <summary>
        /// Each public event's add and remove forward to a WeakEvent field, and the capture code
        /// raises the events through those fields.
        /// </summary>
        private WeakEvent<EventHandler<SnapshotEventArgs>> weakEventOnSnapshotStart = new WeakEvent<EventHandler<SnapshotEventArgs>>();
        public event EventHandler<SnapshotEventArgs> OnSnapshotStart {
            add {
                weakEventOnSnapshotStart.Add(value);
            }
            remove {
                weakEventOnSnapshotStart.Remove(value);
            }
        }
        private WeakEvent<EventHandler<SnapshotEventArgs>> weakEventOnSnapshotCompeleted = new WeakEvent<EventHandler<SnapshotEventArgs>>();
        public event EventHandler<SnapshotEventArgs> OnSnapshotCompeleted {
            add {
                weakEventOnSnapshotCompeleted.Add(value);
            }
            remove {
                weakEventOnSnapshotCompeleted.Remove(value);
            }
        }
        private WeakEvent<EventHandler<SnapshotEventArgs>> weakEventOnCameraReady = new WeakEvent<EventHandler<SnapshotEventArgs>>();
        public event EventHandler<SnapshotEventArgs> OnCameraReady {
            add {
                weakEventOnCameraReady.Add(value);
            }
            remove {
                weakEventOnCameraReady.Remove(value);
            }
        }

        /// <summary>
        /// 抓图GameObject
        /// </summary>
        /// <param name="snapshotObj">要抓图的Transform对象，该对象和他的子对象不会被渲染</param>
        /// <param name="cameraInfo">相机参数，为null时使用默认相机参数</param>
        /// <param name="width">抓图的宽度，<=0时默认为镜头矩阵的宽度</param>
        /// <param name="height">抓图的高度，<=0时默认为镜头矩阵的高度</param>
        public void SnapshotGameObject(GameObject snapshotObj, CameraInfo cameraInfo = null, int width = 0, int height = 0) {
            if (snapshotObj != null) {
                Task taskStartSnapshot = null;
                lock (listSnapshotTasks) {
                    bool repeat = false;
                    // A request for a GameObject that is already queued does not add a second
                    // capture; it only raises that entry's count and shares the pending result.
                    if (listSnapshotTasks.Count > 0) {
                        for (int i = 0; i < listSnapshotTasks.Count; i++) {
                            SnapshotTask task = listSnapshotTasks[i];
                            if (task.target is GameObject && (task.target as GameObject) == snapshotObj) {
                                task.count += 1;
                                repeat = true;
                                break;
                            }
                        }
                    }
                    if (!repeat) {
                        // The task is created with false and is started here only if it became the
                        // list head; otherwise TaskSnapshot_Finished or StopCaptureSnapshot starts
                        // it when it reaches index 0.
                        Task task = Task.CreateTask(DoSnapshotGameObject(snapshotObj, width, height, cameraInfo), false);
                        task.Finished += TaskSnapshot_Finished;
                        SnapshotTask st = new SnapshotTask();
                        st.target = snapshotObj;
                        st.task = task;
                        st.count = 1;
                        listSnapshotTasks.Add(st);
                        if (listSnapshotTasks.Count == 1) {
                            taskStartSnapshot = task;
                        }
                    }
                }
                // Start is called after the lock is released, so anything the task does while
                // starting does not run while the list is locked.
                if (taskStartSnapshot != null) {
                    taskStartSnapshot.Start();
                }
            }
        }
        /// <summary>
        /// Waiting for the end of the frame lets the current frame finish rendering before the
        /// hidden camera renders and ReadPixels runs.
        /// </summary>
        private IEnumerator DoSnapshotGameObject(GameObject snapshotObj, int width, int height, CameraInfo cameraInfo) {
            yield return new WaitForEndOfFrame();
            SnapshotGameObjectImmediately(snapshotObj, cameraInfo, width, height);
        }

        /// <summary>
        /// 延迟抓去GameObject
        /// </summary>
        /// <param name="snapshotObj">要抓图的Transform对象，该对象和他的子对象不会被渲染</param>
        /// <param name="delayTime">延迟时间，单位秒</param>
        /// <param name="cameraInfo">相机参数，为null时使用默认相机参数</param>
        /// <param name="width">抓图的宽度，<=0时默认为镜头矩阵的宽度</param>
        /// <param name="height">抓图的高度，<=0时默认为镜头矩阵的高度</param>
        public void SnapshotGameObjectDelay(GameObject snapshotObj, float delayTime, CameraInfo cameraInfo = null, int width = 0, int height = 0) {
            if (snapshotObj != null) {
                // Not added to the queue and not started here; the task is created with true,
                // unlike the queued paths, and no duplicate check applies.
                Task.CreateTask(DoSnapshotGameObjectDelay(snapshotObj, delayTime, width, height, cameraInfo), true);
            }
        }
        private IEnumerator DoSnapshotGameObjectDelay(GameObject snapshotObj, float delayTime, int width, int height, CameraInfo cameraInfo) {
            // A negative delay skips the wait entirely, so the capture runs on the coroutine's
            // first step; a delay of 0 still yields once.
            if (delayTime >= 0) {
                yield return new WaitForSeconds(delayTime);
            }
            SnapshotGameObjectImmediately(snapshotObj, cameraInfo, width, height);
        }

        /// <summary>
        /// 立刻抓图GameObject
        /// </summary>
        /// <param name="snapshotObj">要抓图的Transform对象，该对象和他的子对象不会被渲染</param>
        /// <param name="cameraInfo">相机参数，为null时使用默认相机参数</param>
        /// <param name="width">抓图的宽度，<=0时默认为镜头矩阵的宽度</param>
        /// <param name="height">抓图的高度，<=0时默认为镜头矩阵的高度</param>
        public void SnapshotGameObjectImmediately(GameObject snapshotObj, CameraInfo cameraInfo = null, int width = 0, int height = 0) {
            if (snapshotObj != null) {
                // arg.Camera is taken from the cameraSnapshot field as it is at this point, before
                // DoCaptureSnapshot creates or configures the camera.
                SnapshotEventArgs arg = new SnapshotEventArgs();
                arg.Target = snapshotObj;
                arg.Camera = cameraSnapshot;
                weakEventOnSnapshotStart.Raise(this, arg);
                // The object is switched on for the capture if needed and put back to its previous
                // activeSelf afterwards.
                bool isActive = snapshotObj.activeSelf;
                if (!isActive) {
                    snapshotObj.SetActive(true);
                }
                // A size of zero or less is derived from the viewport rect times the screen size;
                // for example, rect.width 0.5 on a 1920-pixel-wide screen gives
                // Mathf.RoundToInt(960) = 960.
                if (width <= 0) {
                    if (cameraInfo != null) {
                        width = Mathf.RoundToInt(cameraInfo.rect.width * Screen.width);
                    }
                    else {
                        width = Mathf.RoundToInt(MainCamera.rect.width * Screen.width);
                    }
                }
                if (height <= 0) {
                    if (cameraInfo != null) {
                        height = Mathf.RoundToInt(cameraInfo.rect.height * Screen.height);
                    }
                    else {
                        height = Mathf.RoundToInt(MainCamera.rect.height * Screen.height);
                    }
                }
                Texture2D texture = DoCaptureSnapshot(width, height, cameraInfo, arg);
                snapshotObj.SetActive(isActive);
                arg.Texture = texture;
                // Handlers receive the same arg object that was passed to OnSnapshotStart, now
                // with Texture set, or with null when the capture failed.
                weakEventOnSnapshotCompeleted.Raise(this, arg);
            }
        }

        /// <summary>
        /// 抓图Target对象
        /// </summary>
        /// <param name="target">要抓图的对象</param>
        /// <param name="cameraInfo">相机参数，为null时使用默认相机参数</param>
        /// <param name="width">抓图的宽度，<=0时默认为镜头矩阵的宽度</param>
        /// <param name="height">抓图的高度，<=0时默认为镜头矩阵的高度</param>
        public void SnapshotTarget(object target, CameraInfo cameraInfo = null, int width = 0, int height = 0) {
            if (target != null) {
                Task taskStartSnapshot = null;
                lock (listSnapshotTasks) {
                    bool repeat = false;
                    if (listSnapshotTasks.Count > 0) {
                        for (int i = 0; i < listSnapshotTasks.Count; i++) {
                            SnapshotTask task = listSnapshotTasks[i];
                            // Matches by the == operator on object, which is reference equality,
                            // so an equal but different instance starts a separate capture.
                            if (task.target == target) {
                                task.count += 1;
                                repeat = true;
                                break;
                            }
                        }
                    }
                    if (!repeat) {
                        Task task = Task.CreateTask(DoSnapshotTarget(target, width, height, cameraInfo), false);
                        task.Finished += TaskSnapshot_Finished;
                        SnapshotTask st = new SnapshotTask();
                        st.target = target;
                        st.task = task;
                        st.count = 1;
                        listSnapshotTasks.Add(st);
                        if (listSnapshotTasks.Count == 1) {
                            taskStartSnapshot = task;
                        }
                    }
                }
                if (taskStartSnapshot != null) {
                    taskStartSnapshot.Start();
                }
            }
        }
        /// <summary>
        /// Raises OnSnapshotStart one frame end before capturing, so its handlers get a rendered
        /// frame to react in before the hidden camera renders; width and height reach
        /// DoCaptureSnapshot as given, without the screen-based defaulting of
        /// SnapshotGameObjectImmediately.
        /// </summary>
        private IEnumerator DoSnapshotTarget(object target, int width, int height, CameraInfo cameraInfo) {
            yield return new WaitForEndOfFrame();
            SnapshotEventArgs arg = new SnapshotEventArgs();
            arg.Target = target;
            arg.Camera = cameraSnapshot;
            weakEventOnSnapshotStart.Raise(this, arg);
            yield return new WaitForEndOfFrame();
            Texture2D texture = DoCaptureSnapshot(width, height, cameraInfo, arg);
            arg.Texture = texture;
            weakEventOnSnapshotCompeleted.Raise(this, arg);
        }

        /// <summary>
        /// 停止不需要抓图
        /// </summary>
        /// <param name="target">要停止抓图的对象</param>
        public void StopCaptureSnapshot(object target) {
            if (target != null) {
                Task task = null;
                lock (listSnapshotTasks) {
                    for (int i = 0; i < listSnapshotTasks.Count; i++) {
                        SnapshotTask snapTask = listSnapshotTasks[i];
                        if (snapTask != null) {
                            if (snapTask.target == target) {
                                // The handler is detached before Stop, so stopping this task
                                // cannot run TaskSnapshot_Finished and advance the queue a second
                                // time.
                                snapTask.task.Finished -= TaskSnapshot_Finished;
                                snapTask.task.Stop();
                                listSnapshotTasks.Remove(snapTask);
                                break;
                            }
                        } else {
                            listSnapshotTasks.Remove(snapTask);
                        }
                    }
                    // Whether or not the removed entry was the head, whatever is now at index 0 is
                    // started unless it is already running.
                    if (listSnapshotTasks.Count > 0) {
                        task = listSnapshotTasks[0].task;
                    }
                }
                if (task != null && !task.Running) {
                    task.Start();
                }
            }
        }
        /// <summary>
        /// Called when a queued task finishes: removes that task's entry, detaches the handler, and
        /// starts the new head so queued captures run one after another.
        /// </summary>
        private void TaskSnapshot_Finished(Task task, bool manual) {
            Task taskStartNext = null;
            lock (listSnapshotTasks) {
                for (int i = 0; i < listSnapshotTasks.Count; i++) {
                    SnapshotTask snapTask = listSnapshotTasks[i];
                    if (snapTask != null) {
                        if (snapTask.task == task) {
                            task.Finished -= TaskSnapshot_Finished;
                            listSnapshotTasks.Remove(snapTask);
                            break;
                        }
                    } else {
                        listSnapshotTasks.Remove(snapTask);
                    }
                }
                if (listSnapshotTasks.Count > 0) {
                    taskStartNext = listSnapshotTasks[0].task;
                }
            }
            // Started outside the lock for the same reason as in SnapshotGameObject.
            if (taskStartNext != null) {
                taskStartNext.Start();
            }
        }
        /// <summary>
        /// Configures the hidden camera from cameraInfo or from the main camera, renders one frame
        /// into a pooled render texture of width by height, and reads it back into an RGB24 texture
        /// without mipmaps. Any exception is logged and turns the result into null.
        /// </summary>
        private Texture2D DoCaptureSnapshot(int width, int height, CameraInfo cameraInfo, SnapshotEventArgs arg) {
            Texture2D texture = null;
            try {
                CreateSnapshotCamera();
                RenderTexture renderTexture = texturePool.GetTexture(width, height);
                cameraSnapshot.targetTexture = renderTexture;
                // The pixel rect covers the whole target texture, so the render fills all width by
                // height pixels that ReadPixels reads back.
                cameraSnapshot.pixelRect = new Rect(0, 0, width, height);
                // Position, rotation, projection, clear settings, clip planes, field of view and
                // culling mask all come from one source, either the main camera or the given
                // CameraInfo.
                if (cameraInfo == null) {//使用默认相机参数
                    gameObjectSnapshot.transform.position = MainCamera.transform.position;
                    gameObjectSnapshot.transform.rotation = MainCamera.transform.rotation;
                    cameraSnapshot.orthographic = MainCamera.orthographic;
                    cameraSnapshot.clearFlags = MainCamera.clearFlags;
                    cameraSnapshot.backgroundColor = MainCamera.backgroundColor;
                    cameraSnapshot.orthographicSize = MainCamera.orthographicSize;
                    cameraSnapshot.nearClipPlane = MainCamera.nearClipPlane;
                    cameraSnapshot.farClipPlane = MainCamera.farClipPlane;
                    cameraSnapshot.fieldOfView = MainCamera.fieldOfView;
                    cameraSnapshot.cullingMask = MainCamera.cullingMask;
                } else {//使用自定义相机参数
                    gameObjectSnapshot.transform.position = cameraInfo.position;
                    gameObjectSnapshot.transform.rotation = cameraInfo.rotation;
                    cameraSnapshot.orthographic = cameraInfo.orthographic;
                    cameraSnapshot.clearFlags = cameraInfo.clearFlags;
                    cameraSnapshot.backgroundColor = cameraInfo.backgroundColor;
                    cameraSnapshot.orthographicSize = cameraInfo.orthographicSize;
                    cameraSnapshot.nearClipPlane = cameraInfo.nearClipPlane;
                    cameraSnapshot.farClipPlane = cameraInfo.farClipPlane;
                    cameraSnapshot.fieldOfView = cameraInfo.fieldOfView;
                    cameraSnapshot.cullingMask = cameraInfo.cullingMask;
                }
                // OnCameraReady is raised after all settings are copied and before Render, so its
                // handlers can still change what is rendered.
                gameObjectSnapshot.SetActive(true);
                cameraSnapshot.enabled = true;
                weakEventOnCameraReady.Raise(this, arg);
                cameraSnapshot.Render();
                // ReadPixels copies from the currently active render texture, so it must be set
                // before the read and cleared afterwards; Apply uploads the copied pixels to the
                // texture.
                RenderTexture.active = renderTexture;
                texture = new Texture2D(width, height, TextureFormat.RGB24, false);
                texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                texture.Apply();
                RenderTexture.active = null;
                // The camera is turned off, detached from the render texture and hidden again so
                // it does not render outside captures.
                cameraSnapshot.enabled = false;
                cameraSnapshot.targetTexture = null;
                gameObjectSnapshot.SetActive(false);
            } catch (Exception e) {
                texture = null;
                Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
            }
            return texture;
        }
        /// <summary>
        /// Creates the hidden camera object once; later calls reuse it, and it starts inactive
        /// until a capture activates it.
        /// </summary>
        private void CreateSnapshotCamera() {
            if (gameObjectSnapshot == null) {
                gameObjectSnapshot = new GameObject("Snapshot");
                cameraSnapshot = gameObjectSnapshot.AddComponent<Camera>();
                gameObjectSnapshot.SetActive(false);
            }
        }

        #endregion

    }
}
