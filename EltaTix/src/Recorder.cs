/*
 * Records the presentation window to an MP4 with an external ffmpeg process while auto-playing
 * every page. Init loads resolution presets from a JSON file. The on-screen button switches to
 * play state and calls StartProcess, which builds the ffmpeg command from the chosen preset,
 * launches it a frame later and starts AutoPlay. AutoPlay waits a second per page and advances,
 * each finished page transition runs it again, and on the last page it stops ffmpeg with a console
 * Ctrl+C and shows the file path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ND3DPPTCommon;
using GalroRo;
using SylaTec;
using PriviZo.FlyingText3D.ItemText;
using Process = System.Diagnostics.Process;

namespace EltaTix
{
public class Recorder : PriviZo.TransitionEffect.MonoSingletonBase<Recorder>
{
    [SerializeField, Tooltip("启用Debug则显示CMD窗口，否则不显示。")]
    bool _debug = false;
    [Tooltip("DSHOW - 录制全屏 \nGUIGRAB - 录制游戏窗口（仅用于发布版）")]
    private string path = "Records";

    private bool _showGUI = true;


    /// <summary>是否开启录制</summary>
    public static bool UseRecord = false;

    /// <summary>
    /// Becomes true only once ffmpeg has started, one frame after StartRecording returns, and false
    /// again three seconds after the stop signal.
    /// </summary>
    public bool IsRecording
    {
        get { return _isRecording; }
    }

    private bool _isRecording = false;

    //录制配置
    private string configPath = "config/Record/RecordConfig.json";

    public List<RecordConfigModel> RecordConfigs
    {
        get { return _recordConfigs; }
    }
    private List<RecordConfigModel> _recordConfigs = new List<RecordConfigModel>();

    public class RecordConfigModel
    {
        public string title;
        public int width;
        public int height;
        public int bitrate;
        public int framerate;
    }

    /// <summary>
    /// On Windows the file is read directly, elsewhere through WWWUtility.LoadTextSync. Each
    /// element of the JSON array is re-serialized by LitJson and mapped onto RecordConfigModel by
    /// JsonUtility. A missing or empty file leaves the list empty, and any read or parse error is
    /// logged rather than thrown.
    /// </summary>
    public void Init()
    {
        UseRecord = true;
        try
        {
            var filePath = Path.Combine(Application.streamingAssetsPath, configPath);
            var jsonStr = string.Empty;
            if (PlatformUtility.IsWindows)
            {
                if (File.Exists(filePath))
                    jsonStr = File.ReadAllText(filePath);
            }
            else
            {
                jsonStr = WWWUtility.LoadTextSync(filePath);
            }

            if (!string.IsNullOrEmpty(jsonStr))
            {
                LitJson.JsonData configs = LitJson.JsonMapper.ToObject(jsonStr);

                for (int i = 0; i < configs.Count; i++)
                {
                    var config = configs[i];
                    _recordConfigs.Add(JsonUtility.FromJson<RecordConfigModel>(config.ToJson()));
                }
            }
        }
        catch (Exception e)
        {
            LogHelper.LogError(e, "");
        }
    }

    private void Start()
    {
        _debug = false;
        // Removing before adding keeps the handler from being registered twice.
        PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
        PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
    }

    public void StartProcess()
    {
        // Page advancing and the transition listener are set up only when StartRecording returns
        // true.
        if (StartRecording())
        {
            PPTStateManager.Instance.Transite(FSMStateEnum.NormalState);

            Task.CreateTask(AutoPlay(), true);

            // Removing before adding keeps one subscription across repeated recordings, so each
            // finished transition triggers AutoPlay once.
            PriviZo.TransitionEffect.TransitionEffectComponent.Instance.OnTransitEfctCompletedListener -= OnSwitchPageCompletedListener;
            PriviZo.TransitionEffect.TransitionEffectComponent.Instance.OnTransitEfctCompletedListener += OnSwitchPageCompletedListener;
        }
    }

    private void OnStateTransition(object sender, StateTransitionEventArgs e)
    {
        switch (e.CurState)
        {
            case FSMStateEnum.None:
                break;
            case FSMStateEnum.PlayState:
                _showGUI = false;
                break;
            case FSMStateEnum.NormalState:
                _showGUI = true;
                break;
            default:
                break;
        }
    }

    private void OnSwitchPageCompletedListener(float f)
    {
        Task.CreateTask(AutoPlay(), true);
    }

    private IEnumerator AutoPlay()
    {
        // Gives each page at least one second on screen in the recording before the next switch.
        yield return new WaitForSeconds(1f);

        var pageCount = FileManager.Instance.CurrentFile.PageCount;

        // Page indices start at zero, so with 3 pages recording ends when the index reaches 2.
        if (FileManager.Instance.CurrentFile.CurrentPageIndex == pageCount - 1)
        {
            // StopRecording only starts its stop coroutine, so ffmpeg may still be finishing the
            // file when the toast appears.
            StopRecording(null);
            PlayControl.Instance.ExitControl();
            DlgToast.ShowToast("录制完成,文件地址:" + _currFilePath);
            PriviZo.TransitionEffect.TransitionEffectComponent.Instance.OnTransitEfctCompletedListener -= OnSwitchPageCompletedListener;
            PPTStateManager.Instance.Transite(FSMStateEnum.NormalState);
        }
        else
        {
            PlayControl.Instance.SwitchNextPage();
        }
    }

    private void OnGUI()
    {
        if (!_isRecording && _showGUI)
        {
            if (GUI.Button(new Rect(450, 0, 100, 30), "开始录制"))
            {
                // With no file or no pages the state stays as it is and recording is not started.
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
                {
                    PPTStateManager.Instance.Transite(FSMStateEnum.PlayState);

                    StartProcess();
                }
            }
        }
    }


    #region Recorder
    /// <summary>
    /// Placeholders are window title, capture size, frame rate, video bitrate, output folder and
    /// file name; gdigrab captures the window whose title matches the product name.
    /// </summary>
    const string FFARGS_GDIGRAB = "-f gdigrab -i title=\"{0}\" -s {1} -r {2} -b:v {3} -c:v mpeg4 \"{4}/{5}.mp4\"";
    private string _ffpath;
    private string _ffargs;
    private int _pid;
    private string _currFilePath;

    public bool StartRecording()
    {
        // Recording never starts in the editor, so there the button only switches to play state.
        if (Application.isEditor)
        {
            return false;
        }

        if (_isRecording)
        {
            UnityEngine.Debug.LogError("FFRecorder::StartRecording - 当前已有录制进程。");
            return false;
        }

        if (ParseSettings())
        {
            //停掉之前残余的录制进程
            Process[] previousPro = Process.GetProcessesByName("ffmpeg");
            foreach (Process ppro in previousPro)
                ppro.Kill();

            LogHelper.Log("FFRecorder::StartRecording - 执行命令：" + _ffpath + " " + _ffargs);

            // The process is launched a frame later by IERecording; this method returns true
            // before it exists.
            StartCoroutine(IERecording());
            Cursor.visible = false;
            return true;
        }
        else
        {
            UnityEngine.Debug.LogError("FFRecorder::StartRecording - 设置不当，录制取消，请检查控制台输出。");
            return false;
        }
    }


    public void StopRecording(Action _OnStopRecording)
    {
        if (!_isRecording)
        {
            UnityEngine.Debug.LogError("FFRecorder::StopRecording - 当前没有录制进程，已取消操作。");
            return;
        }
        Cursor.visible = true;

        StartCoroutine(IEExitCmd(_OnStopRecording));
    }

    private bool ParseSettings()
    {
        _ffpath = Application.streamingAssetsPath + "/ffmpeg/ffmpeg.exe";
        if (!File.Exists(_ffpath))
        {
            return false;
        }

        string tFileName = Application.productName + "_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

        string winSizeStr;
        // The settings value indexes the presets loaded by Init.
        var config = _recordConfigs[PublicSettingManager.Instance.PublicSettingModel.recorderResolutionLevel];

        // Each dimension is capped by the screen: a 2560x1440 preset on a 1920x1080 screen gives
        // "1920x1080", while a 1280x720 preset stays "1280x720".
        var conWidth = Screen.width < config.width ? Screen.width : config.width;
        var conHeight = Screen.height < config.height ? Screen.height : config.height;

        winSizeStr = $"{conWidth}x{conHeight}";
        string fps = config.framerate.ToString();
        // A preset bitrate of 4000 becomes "4000k", which ffmpeg reads as kilobits per second.
        string bitrate = $"{config.bitrate}k";

        var savePath = Application.dataPath + "/../" + path;
        _currFilePath = savePath + "/" + tFileName;
        _ffargs = string.Format(FFARGS_GDIGRAB, Application.productName, winSizeStr, fps, bitrate, path, tFileName);

        if (!Directory.Exists(savePath))
        {
            try
            {
                Directory.CreateDirectory(savePath);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("FFRecorder::ParseSettings - " + ex.Message);
                return false;
            }
        }
        return true;
    }

    IEnumerator IERecording()
    {
        yield return null;

        Process ffp = new Process();
        ffp.StartInfo.FileName = _ffpath;
        LogHelper.Log(_ffpath);
        ffp.StartInfo.Arguments = _ffargs;
        LogHelper.Log(_ffargs);
        // With _debug false, the process runs without a console window and without the shell;
        // Start always resets _debug to false.
        ffp.StartInfo.CreateNoWindow = !_debug;
        ffp.StartInfo.UseShellExecute = _debug;
        ffp.Start();
        // The id is kept so the stop and destroy paths can reach this process.
        _pid = ffp.Id;

        _isRecording = true;
    }

    [DllImport("kernel32.dll")]
    static extern bool GenerateConsoleCtrlEvent(int dwCtrlEvent, int dwProcessGroupId);

    [DllImport("kernel32.dll")]
    static extern bool SetConsoleCtrlHandler(IntPtr handlerRoutine, bool add);

    [DllImport("kernel32.dll")]
    static extern bool AttachConsole(int dwProcessId);

    [DllImport("kernel32.dll")]
    static extern bool FreeConsole();

    IEnumerator IEExitCmd(Action OnStopRecording)
    {
        // Attaching to ffmpeg's console and turning off this process's own Ctrl+C handling lets
        // GenerateConsoleCtrlEvent(0, 0) send Ctrl+C to every process sharing that console without
        // ending the application; ffmpeg then stops capturing and closes its output.
        AttachConsole(_pid);
        SetConsoleCtrlHandler(IntPtr.Zero, true);
        GenerateConsoleCtrlEvent(0, 0);

        // Three seconds are allowed for ffmpeg to finish before Ctrl+C handling is restored and
        // the console is released.
        yield return new WaitForSeconds(3);

        SetConsoleCtrlHandler(IntPtr.Zero, false);
        FreeConsole();

        _isRecording = false;

        if (OnStopRecording != null)
        {
            OnStopRecording();
        }
    }



    private void OnDestroy()
    {
        if (_isRecording)
        {
            try
            {
                UnityEngine.Debug.LogError("FFRecorder::OnDestroy - 录制进程非正常结束，输出文件可能无法播放。");
                // Killing the process instead of signalling it may leave the output unplayable, as
                // the log line says.
                Process.GetProcessById(_pid).Kill();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("FFRecorder::OnDestroy - " + ex.Message);
            }
        }
    }
    #endregion Recorder
}
}
