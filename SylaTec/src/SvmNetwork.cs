/*
 * Renders an svm payload on a remote service through three chained HTTP steps and saves the output
 * file. Request builds multipart form items from the size and the Base64 data. CreateTask posts
 * them and yields a task id, QueryTask polls every 500 ms until the task reports a dentry id, and
 * DownloadTask fetches that id and writes the bytes to outPath. Each step passes its result to the
 * next through a callback. A failure at any step ends the chain by giving the caller's callback a
 * default-constructed Result.
 */
using SylaTec.LO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using BestHTTP;
using UnityEngine;

namespace SylaTec
{
    internal class SvmNetwork
    {
        private const string api_CreateTask = "http://svm-render.example/v1.0/CreateTask";
        private const string api_QueryTask = "http://svm-render.example/v1.0/QueryTask/";
        private const string api_Download = "http://file-store.example/v0.1/download?dentryId=";

        static SvmNetwork _inst;
        public static SvmNetwork Instance
        {
            // Lazy singleton with double-checked locking on _locker.
            get { if (_inst == null) lock (_locker) if (_inst == null) { _inst = new SvmNetwork(); } return _inst; }
        }
        static readonly object _locker = new object();

        public void Request(string reqData, string outPath, Action<SvmRenderHelper.Result> callback, float width, float height)
        {
            var list = new List<FormItemModel>();
            // Width and height are sent as text fields; e.g. width 1920 sends svmwidth with the
            // value 1920.
            list.Add(new FormItemModel() { Key = "svmwidth", Value = width.ToString()});
            list.Add(new FormItemModel() { Key = "svmheight", Value = height.ToString() });
            // reqData must be Base64 (invalid input throws FormatException before any request); it
            // is decoded to raw bytes and sent as a file part named after outPath with a .svm
            // extension, e.g. out/a.png gives a.svm.
            list.Add(new FormItemModel() { Key = "svm", Bytes = Convert.FromBase64String(reqData), FileName = Path.GetFileNameWithoutExtension(outPath) + ".svm" });

            CreateTask(list, (taskId) => {
                // A null or empty task id means creation failed, so the caller gets a default
                // Result.
                if (string.IsNullOrEmpty(taskId))
                {
                    callback?.Invoke(new SvmRenderHelper.Result());
                    return;
                }

                QueryTask(taskId, (dentryId) => {
                    if (!string.IsNullOrEmpty(dentryId))
                    {
                        DownloadTask(dentryId, outPath, callback);
                    }
                    else
                    {
                        callback?.Invoke(new SvmRenderHelper.Result());
                    }
                });
            });
        }

        void CreateTask(List<FormItemModel> list, Action<string> action)
        {
            // Empty input short-circuits with a null task id, which Request treats as failure.
            if (list == null || list.Count == 0) { action(null); return; }
            // Boundary built from the current tick count in hex, e.g. 255 ticks would give
            // "----ff".
            var boundary = "----" + DateTime.Now.Ticks.ToString("x");
            // Both templates begin with CRLF so parts can follow one another; for file parts the
            // raw bytes are appended right after this header.
            var fileFormdataTemplate = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: multipart/form-data\r\n\r\n";
            var dataFormdataTemplate = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            byte[] formData;
            using (var formDataStream = new MemoryStream())
            {
                foreach (var item in list)
                {
                    string formitem = null;
                    // IsFile is true only when FileName is set, so Value is ignored for file parts
                    // and Bytes for text parts.
                    if (item.IsFile)
                    {
                        formitem = string.Format(fileFormdataTemplate, item.Key, item.FileName);
                    }
                    else
                    {
                        formitem = string.Format(dataFormdataTemplate, item.Key, item.Value);
                    }

                    byte[] formitembytes = null;
                    if (formDataStream.Length == 0)
                    {
                        // The first part drops its leading CRLF so the body starts with the
                        // boundary line; later parts keep it as the separator after the previous
                        // part's content.
                        formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem.Substring(2, formitem.Length - 2));//第一行需要去掉换行
                    }
                    else
                    {
                        formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                    }

                    formDataStream.Write(formitembytes, 0, formitembytes.Length);

                    if (item.IsFile)
                    {
                        byte[] buffer = item.Bytes;
                        formDataStream.Write(buffer, 0, buffer.Length);
                    }
                }
                // The closing boundary, with its trailing "--", ends the multipart body.
                var footer = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                formDataStream.Write(footer, 0, footer.Length);
                formData = formDataStream.GetBuffer();
            }

            var request = new HTTPRequest(new Uri(api_CreateTask), BestHTTP.HTTPMethods.Post, (req, resp) => {
                // A null response is treated as failure and reports a null task id.
                if (resp == null)
                {
                    Debug.LogError("svm CreateTask Error: no response");
                    action(null);
                    return;
                }
                Debug.Log("CreateTask:" + resp.DataAsText);
                if (resp.StatusCode == 200)
                {
                    // Only task_id is read from the reply; JsonUtility fills CreateTaskResDto's
                    // fields by name.
                    var cr = JsonUtility.FromJson<CreateTaskResDto>(resp.DataAsText);
                    action(cr.task_id);
                }
                else
                {
                    Debug.LogError("svm CreateTask Error:" + resp.DataAsText);
                    action(null);
                }
            });
            // Each of the three requests uses a 10-second timeout.
            request.Timeout = System.TimeSpan.FromMilliseconds(10000);
            // The header must carry the same boundary string that is used inside the body.
            request.AddHeader("Content-Type", string.Format("multipart/form-data; boundary={0}", boundary));
            request.RawData = formData;
            request.Send();
        }

        void QueryTask(string taskId, Action<string> action)
        {
            //查询任务进度
            var request = new HTTPRequest(new Uri(api_QueryTask + taskId), BestHTTP.HTTPMethods.Get, (req, resp) =>
            {
                if (resp != null && resp.StatusCode == 200)
                {
                    var cr = JsonUtility.FromJson<CreateTaskResDto>(resp.DataAsText);
                    // An "error" status stops polling and reports failure.
                    if (cr.task_status == "error")
                    {
                        Debug.LogError("svm QueryTask Error:" + resp.DataAsText);
                        action?.Invoke(null);
                        return;
                    }
                    
                    string dentryId = cr.dentry_id;
                    // A non-empty dentry_id means the render is done; otherwise the task is
                    // treated as still running.
                    if (!string.IsNullOrEmpty(dentryId))
                    {
                        Debug.Log("QueryTask:" + resp.DataAsText);
                        action?.Invoke(dentryId);
                    }
                    else
                    {
                        // Re-queries the same task after 500 ms; this repeats until the server
                        // reports an error or a dentry id, or a request fails.
                        System.Threading.Tasks.Task.Delay(500).ContinueWith(_ => QueryTask(taskId, action));
                    }
                }
                else
                {
                    // A non-200 or missing response also ends polling with null; resp?. keeps the
                    // log line from throwing when there is no response.
                    Debug.LogError("svm QueryTask Error:" + resp?.DataAsText);
                    action?.Invoke(null);
                }
            });
            request.Timeout = System.TimeSpan.FromMilliseconds(10000);
            request.Send();
        }

        void DownloadTask(string dentryId, string outPath, Action<SvmRenderHelper.Result> ac)
        {
            new HTTPRequest(new Uri(api_Download + dentryId), BestHTTP.HTTPMethods.Get, (req, resp) =>
            {
                Debug.Log("DownloadTask:" + outPath);
                if (resp != null && resp.StatusCode == 200)
                {
                    // Overwrites any existing file at outPath with the response body before
                    // reporting success.
                    File.WriteAllBytes(outPath, resp.Data);
                    // A successful Result carries type "RenderTask", result true and the output
                    // path; failures use a default Result.
                    var rsp = new SvmRenderHelper.Result();
                    rsp.type = "RenderTask";
                    rsp.result = true;
                    rsp.outpath = outPath;
                    ac?.Invoke(rsp);
                }
                else
                {
                    Debug.LogError("svm DownloadTask Error:" + resp?.DataAsText);
                    ac?.Invoke(new SvmRenderHelper.Result());
                }
            }) { Timeout = System.TimeSpan.FromMilliseconds(10000) }.Send();
        }

        /// <summary>
        /// One multipart field: a text pair, or a file part when FileName is set.
        /// </summary>
        struct FormItemModel
        {
            public string Key { get; set; }
            public string Value { get; set; }
            public byte[] Bytes { get; set; }
            public string FileName { get; set; }
            public bool IsFile { get { return !string.IsNullOrEmpty(FileName); } }
        }

        /// <summary>
        /// Serializable so JsonUtility can fill it; the same type parses both the create and the
        /// query replies, and each reads only some of the fields.
        /// </summary>
        [Serializable]
        struct CreateTaskResDto
        {
            public string task_id;
            public int code;
            public string task_status;
            public string message;
            public string dentry_id;
        }
    }
}
