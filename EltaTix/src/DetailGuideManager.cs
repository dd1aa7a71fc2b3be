/*
 * Tracks which first-use guides the user has finished and shows or hides their dialogs. The
 * finished flags live in a JSON file in the roaming directory; if that file is missing, it is
 * first seeded from a copy in streaming assets. The lazily created singleton loads two groups of
 * flags in its constructor, and every Pass method sets one flag and rewrites the whole file. Basic
 * operation guides are driven by gizmo mouse-down events, which AddListeners subscribes only while
 * some flag is unset; PassBasicOperationGuide drops them once all four are set. Detail guides open
 * from a coroutine at end of frame, and only when not yet passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BasicOperation;
using SylaTec;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EltaTix
{
    public class DetailGuideManager
    {   
        /// <summary>
        /// Flags stored under the "DetailGuide" key; Newtonsoft maps JSON properties to these field
        /// names, so renaming a field changes the saved format and resets that flag for existing
        /// files.
        /// </summary>
        private class DetailGuideConfig
        {
            public bool ScenePreivew;
            public bool Transition;

            public bool IsPass()
            {
                return ScenePreivew && Transition;
            }
        }
        
        /// <summary>
        /// Flags stored under the "BasicOperationGuide" key; the Z flag's field is spelled RoteteZ,
        /// and that spelling is its JSON property name.
        /// </summary>
        private class BasicOperationGuideConfig
        {
            public bool RotateX;
            public bool RotateY;
            public bool RoteteZ;
            public bool MoveStep;

            /// <summary>
            /// True only when all four are set; AddListeners and PassBasicOperationGuide use it to
            /// decide whether gizmo events still need handling.
            /// </summary>
            public bool IsPass()
            {
                return RotateX && RotateY && RoteteZ && MoveStep;
            }
        }

        public enum DetailGuideType
        {
            ScenePreview,
            Transition,
        }

        public enum BasicOperationGuideType
        {
            RotateX,
            RotateY,
            RotateZ,
            MoveStep,
        }

        /// <summary>
        /// Display data for one basic operation guide, read from the streaming assets data file;
        /// GetBasicOperationGuideData looks an entry up by Type.
        /// </summary>
        public class BasicOperationGuideData
        {
            public BasicOperationGuideType Type;
            public List<BasicOperationGuideType> Link;
            public string Title;
            public string Description;
            public string VideoPath;
            public string Tip;
            public string Toast;
        }
        
        private static DetailGuideManager _instance;
        /// <summary>
        /// Double-checked lock on the static locker so concurrent first calls build one instance;
        /// the constructor does file I/O, so first access pays that cost.
        /// </summary>
        public static DetailGuideManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new DetailGuideManager();
                        }
                    }
                }
                return _instance;
            }
        }
        
        private const string ConfigDir = "Config/Guide";
        private const string ConfigName = "DetailGuideConfig.json";
        private const string BasicOperationGuideDataConfigName = "BasicOperationGuideDataConfig.json";
        
        /// <summary>
        /// Fixed at construction; both loading and saving use this roaming path, never the
        /// streaming assets copy.
        /// </summary>
        private readonly string _configPath;
        private DetailGuideConfig _detailGuideConfig;
        
        private BasicOperationGuideConfig _basicOperationGuideConfig;
        
        /// <summary>
        /// Stays null until the first ShowBasicOperationGuide call loads it, so
        /// GetBasicOperationGuideData returns null before then.
        /// </summary>
        private List<BasicOperationGuideData> _basicOperationGuideDatas;

        /// <summary>
        /// The roaming file takes precedence; the default is copied only when the roaming file is
        /// absent and the streaming assets one exists. If neither exists, _configPath still points
        /// at the roaming location, which SaveConfig later writes to.
        /// </summary>
        private DetailGuideManager()
        {
            string path = Path.Combine(Path.Combine(EltaTixEnviroment.Instance.RoamingDirectory, ConfigDir), ConfigName);
            if (!File.Exists(path))
            {
                string streamingAssetPath = Path.Combine(Path.Combine(Application.streamingAssetsPath, ConfigDir), ConfigName);
                if (File.Exists(streamingAssetPath))
                {
                    string dirPath = Path.GetDirectoryName(path);
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    // Copies without overwrite, which is fine because this branch runs only when
                    // the target does not exist.
                    File.Copy(streamingAssetPath, path);
                }
            }
            _configPath = path;
            LoadConfig();
        }
        
        private void LoadConfig()
        {
            // If ParseConfig yields null or a key is missing, a fresh all-false config is used, so
            // every guide counts as not passed.
            JObject json = JsonHelper.ParseConfig(_configPath);
            _detailGuideConfig = json?["DetailGuide"]?.ToObject<DetailGuideConfig>() ?? new DetailGuideConfig();
            _basicOperationGuideConfig = json?["BasicOperationGuide"]?.ToObject<BasicOperationGuideConfig>() ?? new BasicOperationGuideConfig();
        }

        /// <summary>
        /// Both groups are written together, so any single Pass call persists the full current
        /// state of every flag.
        /// </summary>
        private void SaveConfig()
        {
            JObject json = new JObject
            {
                ["DetailGuide"] = JObject.FromObject(_detailGuideConfig),
                ["BasicOperationGuide"] = JObject.FromObject(_basicOperationGuideConfig)
            };
            JsonHelper.SaveConfig(json, _configPath);
        }

        public BasicOperationGuideData GetBasicOperationGuideData(BasicOperationGuideType type)
        {
            // Returns the first entry whose Type matches, or null if the data is not yet loaded or
            // has no such entry.
            return _basicOperationGuideDatas?.Find(data => data.Type == type);
        }

        /// <summary>
        /// Each call adds another handler to both events, so it should be paired with
        /// RemoveListeners; when all four flags are already set, nothing is subscribed.
        /// </summary>
        public void AddListeners()
        {
            if (!_basicOperationGuideConfig.IsPass())
            {
                GalroRo.FileManager.Instance.OnFileCloseStart += OnFileCloseStartEvent;
                GizmoEventHandler.OnGMouseDown += OnGMouseDown;
            }
        }

        /// <summary>
        /// Removing a handler that is not attached is a no-op for C# events, so this is harmless
        /// even when AddListeners subscribed nothing.
        /// </summary>
        public void RemoveListeners()
        {
            GalroRo.FileManager.Instance.OnFileCloseStart -= OnFileCloseStartEvent;
            GizmoEventHandler.OnGMouseDown -= OnGMouseDown;
        }

        /// <summary>
        /// Closing a file also closes any open basic operation guide dialog.
        /// </summary>
        private void OnFileCloseStartEvent(object sender, GalroRo.FileCloseEventArgs e)
        {
            UIManager.Instance.Close<DlgGuideBasicOperation>();
        }

        /// <summary>
        /// Any of the three ring parts of a rotation axis maps to that axis's guide, and any of the
        /// three move kinds maps to MoveStep; None and Count are ignored, and any other kind
        /// throws.
        /// </summary>
        private void OnGMouseDown(GizmoEventInfo eventinfo)
        {
            switch (eventinfo.gizmoKind)
            {
                case GizmoKind.None:
                    break;
                case GizmoKind.RX_IN:
                case GizmoKind.RX_MID:
                case GizmoKind.RX_OUT:
                    ShowBasicOperationGuide(BasicOperationGuideType.RotateX);
                    break;
                case GizmoKind.RY_IN:
                case GizmoKind.RY_MID:
                case GizmoKind.RY_OUT:
                    ShowBasicOperationGuide(BasicOperationGuideType.RotateY);
                    break;
                case GizmoKind.RZ_IN:
                case GizmoKind.RZ_MID:
                case GizmoKind.RZ_OUT:
                    ShowBasicOperationGuide(BasicOperationGuideType.RotateZ);
                    break;
                case GizmoKind.MOVE_LF:
                case GizmoKind.MOVE_RS:
                case GizmoKind.MOVE_UD:
                    ShowBasicOperationGuide(BasicOperationGuideType.MoveStep);
                    break;
                case GizmoKind.Count:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reads the stored flag without loading data or touching the UI; RotateZ is backed by the
        /// RoteteZ field.
        /// </summary>
        public bool IsPassBasicOperationGuide(BasicOperationGuideType type)
        {
            switch (type)
            {
                case BasicOperationGuideType.RotateX:
                    return _basicOperationGuideConfig.RotateX;
                case BasicOperationGuideType.RotateY:
                    return _basicOperationGuideConfig.RotateY;
                case BasicOperationGuideType.RotateZ:
                    return _basicOperationGuideConfig.RoteteZ;
                case BasicOperationGuideType.MoveStep:
                    return _basicOperationGuideConfig.MoveStep;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Saves even when the flag was already true. Once the fourth flag is set, the gizmo
        /// listeners are removed, so no further guides pop up.
        /// </summary>
        public void PassBasicOperationGuide(BasicOperationGuideType type)
        {
            switch (type)
            {
                case BasicOperationGuideType.RotateX:
                    _basicOperationGuideConfig.RotateX = true;
                    break;
                case BasicOperationGuideType.RotateY:
                    _basicOperationGuideConfig.RotateY = true;
                    break;
                case BasicOperationGuideType.RotateZ:
                    _basicOperationGuideConfig.RoteteZ = true;
                    break;
                case BasicOperationGuideType.MoveStep:
                    _basicOperationGuideConfig.MoveStep = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            if (_basicOperationGuideConfig.IsPass())
            {
                RemoveListeners();
            }
            
            SaveConfig();
        }

        /// <summary>
        /// Guide data always comes from streaming assets, not the roaming directory, and is cached
        /// after the first non-null load; a null result makes the next call try again.
        /// </summary>
        public void ShowBasicOperationGuide(BasicOperationGuideType type)
        {
            if (_basicOperationGuideDatas == null)
            {
                _basicOperationGuideDatas =
                    JsonHelper.LoadConfig<List<BasicOperationGuideData>>(Path.Combine(Path.Combine(
                        Application.streamingAssetsPath, ConfigDir), BasicOperationGuideDataConfigName));
            }
            
            // True when the requested guide's flag is still unset.
            bool isUnPass;
            switch (type)
            {
                case BasicOperationGuideType.RotateX:
                    isUnPass = !_basicOperationGuideConfig.RotateX;
                    break;
                case BasicOperationGuideType.RotateY:
                    isUnPass = !_basicOperationGuideConfig.RotateY;
                    break;
                case BasicOperationGuideType.RotateZ:
                    isUnPass = !_basicOperationGuideConfig.RoteteZ;
                    break;
                case BasicOperationGuideType.MoveStep:
                    isUnPass = !_basicOperationGuideConfig.MoveStep;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            // An unpassed type opens the dialog and hands it the type, skipped if Open returns
            // null. A passed type closes the dialog, so clicking a finished axis after an
            // unfinished one hides the earlier guide.
            if (isUnPass)
            {
                UIManager.Instance.Open<DlgGuideBasicOperation>()?.ShowGuide(type);
            }
            else
            {
                UIManager.Instance.Close<DlgGuideBasicOperation>();
            }
        }
        
        /// <summary>
        /// Static so the Instance getter can lock on it before any instance exists; static
        /// initializers run before first static member access.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Only records and saves the flag; an open dialog stays open until CloseDetailGuide is
        /// called.
        /// </summary>
        public void PassDetailGuide(DetailGuideType type)
        {
            switch (type)
            {
                case DetailGuideType.ScenePreview:
                    _detailGuideConfig.ScenePreivew = true;
                    break;
                case DetailGuideType.Transition:
                    _detailGuideConfig.Transition = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            SaveConfig();
        }
        
        /// <summary>
        /// Showing is deferred to a coroutine task, so the dialog appears later, not during this
        /// call.
        /// </summary>
        public void ShowDetailGuide(DetailGuideType type)
        {
            ND3DPPTCommon.Task.CreateTask(AsyncShowDetailGuide(type), true);
        }

        /// <summary>
        /// Closes the dialog whatever its flag says.
        /// </summary>
        public void CloseDetailGuide(DetailGuideType type)
        {
            switch (type)
            {
                case DetailGuideType.ScenePreview:
                    UIManager.Instance.Close<DlgGuideScenePreview>();
                    break;
                case DetailGuideType.Transition:
                    UIManager.Instance.Close<DlgGuideTransition>();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// The flag is checked only after the end-of-frame wait, so a PassDetailGuide earlier in
        /// that frame still stops the dialog from opening.
        /// </summary>
        private IEnumerator AsyncShowDetailGuide(DetailGuideType type)
        {
            yield return new WaitForEndOfFrame();

            switch (type)
            {
                case DetailGuideType.ScenePreview:
                    if (!_detailGuideConfig.ScenePreivew)
                        UIManager.Instance.Open<DlgGuideScenePreview>();
                    break;
                case DetailGuideType.Transition:
                    if (!_detailGuideConfig.Transition)
                        UIManager.Instance.Open<DlgGuideTransition>();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
