/*
 * Uploads the current PPT file to a server named in a StreamingAssets config, in sequential chunks
 * driven by a static request queue. Confirming calls StartUpload, which POSTs for a session; its
 * callback calls Upload, which cuts the file into chunk requests and enqueues them.
 * UploadNextChunk always sends the head of the queue, and each successful chunk callback dequeues
 * it and calls UploadNextChunk again, so an empty queue means success. The queue and byte counters
 * are static and outlive the dialog, while the callbacks are cleared on exit. The dialog switches
 * among operate, uploading, success and failed panels, and closes itself 3 seconds after success
 * or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using SylaTec;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{

    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlguploadppt.ab", Single = true)]
    class DlgUploadPPT : DlgModelBase
    {
        /// <summary>
        /// Filled by JsonUtility from the config file, so the field names must match the JSON keys.
        /// </summary>
        [SerializeField]
        struct ServiceInfo
        {
            public string service_id;
            public string service_name;
            public string host;
        }

        private Transform _operatePanel;
        private Transform _uploadingPanel;
        private Transform _successPanel;
        private Transform _failedPanel;

        private Slider _slider;
        private Text _progress;

        /// <summary>
        /// The head of the queue is the request in flight; it is removed only when its response
        /// succeeds, so a failed request stays at the head.
        /// </summary>
        private static Queue<HTTPRequest> _reqQueue = new Queue<HTTPRequest>();

        private static Action<float> _uploadProgress;
        private static Action _successAction;
        private static Action<string> _failedAction;

        /// <summary>
        /// _uploadedLength is the sum of completed chunk sizes; progress is that sum plus the
        /// current chunk's sent bytes, over _totalLength.
        /// </summary>
        private static long _totalLength;
        private static long _uploadedLength;

        /// <summary>
        /// This resets the queue and counters without aborting whatever request may be in flight.
        /// </summary>
        public static void ClearUploadQueue()
        {
            _reqQueue.Clear();
            _totalLength = 0;
            _uploadedLength = 0;

        }

        /// <summary>
        /// Only the head request is aborted; queued requests stay, so a later StartUpload resumes
        /// from the head.
        /// </summary>
        public static void CancelUpload()
        {
            if (_reqQueue.Count == 0)
            {
                return;
            }

            HTTPRequest cur = _reqQueue.Peek();
            cur?.Abort();

        }

        protected override void OnExit()
        {
            base.OnExit();

            // The static callbacks are dropped so a response arriving after the dialog closes no
            // longer drives its panels.
            _uploadProgress = null;
            _successAction = null;
            _failedAction = null;
        }

        void OnApplicationQuit()
        {
            CancelUpload();
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            Transform panelTrans = transform.Find("BG/BG");

            //关闭按钮
            Button closeBtn = panelTrans.Find("CloseBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(CloseBtnOnClick);


            //操作界面
            _operatePanel = panelTrans.Find("OperatePanel");

            //确认按钮
            Button sureBtn = _operatePanel.Find("SureBtn").GetComponent<Button>();
            sureBtn.onClick.AddListener(SureBtnOnClick);

            //取消按钮
            Button cancelBtn = _operatePanel.Find("CancelBtn").GetComponent<Button>();
            cancelBtn.onClick.AddListener(CloseBtnOnClick);


            //上传中
            _uploadingPanel = panelTrans.Find("UploadingPanel");
            _slider = _uploadingPanel.Find("Progress").GetComponent<Slider>();
            _progress = _slider.transform.Find("Background/Text").GetComponent<Text>();


            //上传成功
            _successPanel = panelTrans.Find("SuccessPanel");


            //上传失败
            _failedPanel = panelTrans.Find("FailedPanel");



            // These are += on static delegates that OnExit sets to null, so each opening starts
            // with exactly this one handler per delegate.
            _successAction += UploadSucceed;
            _failedAction += UploadFailed;


            _uploadProgress += progress =>
            {
                if (_slider != null)
                {
                    _slider.value = progress;
                }

                if (_progress != null)
                {
                    // A progress of 0.456 gives (int)45.6 = 45, shown as "45%".
                    _progress.text = ((int)(progress * 100)) + "%";
                }

            };


        }

        void SureBtnOnClick()
        {
            _operatePanel.gameObject.SetActive(false);
            _uploadingPanel.gameObject.SetActive(true);

            _slider.value = 0;


            StartUpload();
        }


        private void CloseBtnOnClick()
        {
            // Cancelling aborts the in-flight request but keeps the queue, which the next
            // StartUpload picks up.
            CancelUpload();
            CloseSelf();
        }


        void UploadSucceed()
        {
            _uploadingPanel.gameObject.SetActive(false);
            _successPanel.gameObject.SetActive(true);
            StartCoroutine(AutoClose());
        }


        void UploadFailed(string msg)
        {
            _uploadingPanel.gameObject.SetActive(false);
            _failedPanel.gameObject.SetActive(true);

            if (!string.IsNullOrEmpty(msg))
            {
                var text = _failedPanel.Find("Text")?.GetComponent<Text>();
                if (text)
                {
                    text.text = msg;
                }
            }


            StartCoroutine(AutoClose());
        }


        IEnumerator AutoClose()
        {
            //3秒关闭界面
            yield return new WaitForSecondsRealtime(3);

            CloseSelf();
        }


        void StartUpload()
        {

            // A non-empty queue means an earlier upload did not finish, so it is resumed from the
            // head without asking for a new session. The head may be the session request itself,
            // whose callback then continues as usual.
            if (_reqQueue.Count > 0)
            {
                UploadNextChunk();
                return;
            }

            // The queue is already empty here, so this call only resets the byte counters for the
            // new upload.
            ClearUploadQueue();


            if (!MonoSingleton<NetMonitor>.Instance.HasNetwork)
            {
                // A null message leaves the failed panel's existing text in place.
                _failedAction?.Invoke(null);
                return;
            }

            if (!IsValidService(out ServiceInfo serviceInfo))
            {
                _failedAction?.Invoke(null);
                return;
            }

            HTTPRequest uploadSessionRequest = GetUploadSession(serviceInfo);
            _reqQueue.Enqueue(uploadSessionRequest);

            uploadSessionRequest.Callback += (originalRequest, response) =>
            {
                string error = null;
                // On failure the session request is left in the queue, so a retry resends it.
                bool bCheckFail = (response == null || !response.IsSuccess);
                if (bCheckFail)
                {
                    error = "获取session失败：" + response?.DataAsText;
                    Debug.LogError(error);
                    _failedAction?.Invoke(null);
                    return;
                }

                // The session request is dequeued before Upload enqueues the chunks, so afterwards
                // the queue holds only chunk requests.
                _reqQueue.Dequeue();
                JObject obj = JsonConvert.DeserializeObject<JObject>(response.DataAsText);

                Upload(obj["session"].ToString(), serviceInfo);
            };

            uploadSessionRequest.Send();
        }

        /// <summary>
        /// 获取上传的session
        /// </summary>
        /// <returns></returns>
        HTTPRequest GetUploadSession(ServiceInfo serviceInfo)
        {
            string sessionUrl = $"http://{serviceInfo.host}/v0.1/sessions";
            HTTPRequest request = new HTTPRequest(new Uri(sessionUrl), HTTPMethods.Post);

            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");

            JObject param = new JObject();
            param["path"] = "/" + serviceInfo.service_name;
            // These values are sent as given in the session request body; the server's response
            // must contain a "session" field.
            param["uid"] = 10000;
            param["role"] = "user";
            param["expires"] = 1000;
            param["service_id"] = serviceInfo.service_id;

            request.RawData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(param));
            // The session request times out after 10 seconds, whereas chunk requests have no
            // timeout.
            request.Timeout = TimeSpan.FromMilliseconds(10 * 1000);

            return request;
        }
        /// <summary>
        /// 开始上传
        /// </summary>
        /// <param name="session"></param>
        void Upload(string session, ServiceInfo serviceInfo)
        {
            string pptFilePath = PPTFileRecord.Instance.GetFilePath(GalroRo.FileManager.Instance.CurrentFile);

            if (string.IsNullOrEmpty(pptFilePath) || !File.Exists(pptFilePath))
            {
                Debug.LogWarning("File Not Exist,path:" + pptFilePath);
                _failedAction?.Invoke("本地文件不存在");
                return;
            }

            var fileName = Path.GetFileName(pptFilePath);
            FileStream fileStream = null;
            try
            {
                // This constructor opens the file for read and write, so any failure to open it is
                // reported with the file-in-use message.
                fileStream = new FileStream(pptFilePath, FileMode.Open);
            }
            catch (Exception e)
            {
                _failedAction?.Invoke("文件已被占用");
                Debug.LogWarning(e.Message);
                return;
            }

            _totalLength = fileStream.Length;
            int chunkSize = 2 * 1024 * 1024;


            long separeteSize;
            int chunks;

            // A file under 2 MiB becomes a single chunk of its whole length. An empty file gives a
            // chunk size of 0 and one empty chunk.
            if (_totalLength < chunkSize)
            {
                separeteSize = _totalLength;
                chunks = 1;
            }
            else
            {
                // For a 300 MiB file, 2 MiB would give 150 chunks, which is over 100, so the size
                // doubles to 4 MiB. Then chunks = (300 + 4 - 1) / 4 = 75.
                separeteSize = GetSepareteSizeSize(fileStream.Length, chunkSize);
                chunks = (int)((_totalLength + separeteSize - 1) / separeteSize);
            }

            string uploadUrl = $"http://{serviceInfo.host}/v0.1/upload?session={session}";

            // Every chunk's bytes are read into memory before anything is sent. Each
            // SplitUploadChunk reads from the stream's current position, so chunks must be built
            // in order starting at 0.
            for (int i = 0; i < chunks; i++)
            {
                var request = SplitUploadChunk(new Uri(uploadUrl),
                    i,
                    separeteSize,
                    chunks,
                    fileStream,
                    fileName,
                    "/" + serviceInfo.service_name + "/" + GetVersion(),
                    "1");
                _reqQueue.Enqueue(request);
            }

            // The file is closed before sending, because every request already holds its own copy
            // of the bytes.
            fileStream.Close();
            fileStream = null;


            UploadNextChunk();
        }

        /// <summary>
        /// Builds one multipart POST carrying the chunk bytes plus the fields the server uses to
        /// place them: position, index, size and total count.
        /// </summary>
        HTTPRequest SplitUploadChunk(Uri url, int chunk, long separateSize, int count, FileStream fs, string fileName, string dstPath, string scope)
        {
            var request = new HTTPRequest(url, HTTPMethods.Post);
            long pos = separateSize * chunk;
            long end = separateSize * (chunk + 1);
            // The last chunk is cut to the file end. For a 5 MiB file with 2 MiB chunks, chunk 2
            // has pos 4 MiB and end 6 MiB, which is past the length, so it holds 1 MiB.
            byte[] data = new byte[(fs.Length >= end ? end : fs.Length) - pos];
            int chunkSize = data.Length;
            // The read starts at the stream's current position, which equals pos only because the
            // previous chunks consumed exactly the bytes before it.
            fs.Read(data, 0, chunkSize);

            request.AddField("path", dstPath);
            request.AddField("name", fileName);
            request.AddField("scope", scope);
            request.AddField("size", fs.Length.ToString());

            request.AddBinaryData("file", data, fileName);
            request.AddField("pos", pos.ToString());
            request.AddField("chunk", chunk.ToString());
            request.AddField("chunkSize", chunkSize.ToString());
            request.AddField("chunks", count.ToString());
            // A chunk request never times out, so a large chunk on a slow link is not cut off.
            request.Timeout = TimeSpan.MaxValue;
            request.Callback += (originalRequest, response) =>
            {
                bool bCheckFail = (response == null || !response.IsSuccess);
                if (!bCheckFail)
                {
                    // On success the chunk's size is counted, the chunk leaves the head of the
                    // queue and the next one is sent, which chains the upload one request at a
                    // time.
                    _uploadedLength += chunkSize;
                    _reqQueue.Dequeue();
                    UploadNextChunk();
                    return;
                }

                 // A failed chunk stays at the head of the queue, so it is resent when StartUpload
                 // is next called.
                 _failedAction?.Invoke(null);
            };

            request.OnUploadProgress += (originalRequest, uploaded, uploadLength) =>
            {
                // For example, with 4 MiB done, 1 MiB of the current chunk sent and 10 MiB in
                // total, this reports 0.5.
                _uploadProgress?.Invoke((_uploadedLength + uploaded) * 1f / _totalLength);
            };

            return request;
        }


        /// <summary>
        /// An empty queue is read as success, so progress is forced to 1 before the success
        /// callback runs.
        /// </summary>
        void UploadNextChunk()
        {

            if (_reqQueue.Count == 0)
            {
                _uploadProgress?.Invoke(1f);
                _successAction?.Invoke();
                return;
            }

            // The request is only peeked, not dequeued; its own callback removes it once it
            // succeeds.
            var req = _reqQueue.Peek();
            req.Send();
        }

        /// <summary>
        /// 获取切割大小，最大不超过100，内容依据实际情况调整
        /// </summary>
        /// <param name="length"></param>
        /// <param name="chunkSize"></param>
        /// <returns></returns>
        long GetSepareteSizeSize(long length, long chunkSize)
        {
            // The chunk size doubles until the rounded-up chunk count is at most 100, for example
            // 2, 4, 8 MiB as needed.
            if ((length + chunkSize - 1) / chunkSize > 100)
            {
                chunkSize *= 2;
                return GetSepareteSizeSize(length, chunkSize);
            }

            return chunkSize;
        }

        /// <summary>
        /// 查看服务是否可用
        /// </summary>
        /// <returns></returns>
        bool IsValidService(out ServiceInfo serviceInfo)
        {
            // The result is true only if the config file existed and parsed. The empty-field
            // checks below only log and do not change the result.
            serviceInfo = new ServiceInfo();

            string path = Path.Combine(Application.streamingAssetsPath, "Config/ParseReport/ppt3d_server.json");

            bool getServiceSuccess = false;
            try
            {
                if (File.Exists(path))
                {
                    string json = File.ReadAllText(path);
                    serviceInfo = JsonUtility.FromJson<ServiceInfo>(json);
                    getServiceSuccess = true;
                }
                else
                {
                    Debug.LogError("文件不存在:" + path);
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            if (string.IsNullOrEmpty(serviceInfo.service_id))
            {
                Debug.LogError("service_id is null,FilePath:" + path);
            }

            if (string.IsNullOrEmpty(serviceInfo.service_name))
            {
                Debug.LogError("service_name is null,FilePath:" + path);
            }

            if (string.IsNullOrEmpty(serviceInfo.host))
            {
                Debug.LogError("host is null,FilePath:" + path);
            }

            return getServiceSuccess;
        }


        /// <summary>
        /// 获取当前版本号
        /// </summary>
        /// <returns></returns>
        string GetVersion()
        {
            string version = null;

            string path = Path.Combine(Application.dataPath, "../3DPPTVersion.dat");
            if (File.Exists(path))
            {
                string[] readText = File.ReadAllLines(path);
                if (readText != null && readText.Length >= 3)
                {
                    version = readText[1];
                }
            }

            if (string.IsNullOrEmpty(version))
            {
                version = "1.0.0.0";
            }


            if (Application.isEditor)
            {
                version = "EditorVersion/" + version;
            }

            return version;
        }

    }

}
