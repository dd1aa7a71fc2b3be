using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using ResClassify.Scripts.Util;

namespace ResClassify.Scripts.Adapter
{
    /// <summary>
    /// Moves files to and from the content service, synchronously, on the calling thread.
    /// </summary>
    public class UpLoadFileApi : ISingleton<UpLoadFileApi>
    {
        /// <summary>
        /// Progress of an upload, from 0 to 1.
        /// </summary>
        public delegate void UploadCallback(float progress);

        /// <summary>
        /// Posts the file as a multipart form to {CsHost}/v0.1/upload under the session, to be
        /// stored at distFilePath; returns the service's JSON answer.
        /// </summary>
        public string UploadFile(FileInfo fileInfo, string distFilePath, string sessionId, bool rename, UploadCallback callback, Dictionary<string, string> headers)
        {
            string url = string.Format("{0}/v0.1/upload?session={1}&rename={2}", ResInfoConfig.Instance.GetCsHost(),
                Uri.EscapeDataString(sessionId), rename.ToString().ToLower());
            string boundary = "----" + Guid.NewGuid().ToString("N");
            var form = new MemoryStream();
            WritePart(form, boundary, "Content-Disposition: form-data; name=\"path\"", Encoding.UTF8.GetBytes(distFilePath));
            WritePart(form, boundary, "Content-Disposition: form-data; name=\"name\"", Encoding.UTF8.GetBytes(fileInfo.Name));
            WritePart(form, boundary, "Content-Disposition: form-data; name=\"file\"; filename=\"" + fileInfo.Name + "\"\r\nContent-Type: application/octet-stream",
                File.ReadAllBytes(fileInfo.FullName));
            byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            form.Write(end, 0, end.Length);

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            byte[] body = form.ToArray();
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                for (int sent = 0; sent < body.Length; )
                {
                    int count = Math.Min(64 * 1024, body.Length - sent);
                    stream.Write(body, sent, count);
                    sent += count;
                    if (callback != null)
                    {
                        callback((float)sent / body.Length);
                    }
                }
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Saves what url answers to filePath; false, with no file left, when the server answers
        /// with an error status.
        /// </summary>
        public bool DownloadFile(string url, string filePath)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, filePath);
                }
                return true;
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                File.Delete(filePath);
                return false;
            }
        }

        private static void WritePart(Stream form, string boundary, string head, byte[] data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes("--" + boundary + "\r\n" + head + "\r\n\r\n");
            form.Write(bytes, 0, bytes.Length);
            form.Write(data, 0, data.Length);
            form.Write(new byte[] { 13, 10 }, 0, 2);
        }
    }
}
