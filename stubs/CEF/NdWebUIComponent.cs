// Stand-in for the Chromium embedding (CEF web plugin): the component showing a web page. It keeps the
// URL it is given and, on the next frame, raises the responses a loading page sends: the loading state,
// then the finished load (its data a JSON object holding the URL). No page is fetched or drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CEF
{
    public class NdWebUIComponent : MonoBehaviour
    {
        public class UrlResponseEvent : UnityEvent<UrlResponse> { }

        public class CopyDataEvent : UnityEvent<int, string> { }

        public UrlResponseEvent OnUrlResponse = new UrlResponseEvent();
        public CopyDataEvent OnReceiveCopyData = new CopyDataEvent();

        private readonly List<UrlResponse> m_Pending = new List<UrlResponse>();

        private string m_Url;

        public void OpenUrl(string url, int width, int height, UrlType type)
        {
            m_Url = url;
            Load();
        }

        public void Reload()
        {
            if (m_Url != null)
                Load();
        }

        // There is no page to run the script in; it is logged.
        public void ExecuteJs(string js)
        {
            Debug.Log("[CEF] script for " + m_Url + ": " + js);
        }

        public void Close()
        {
            m_Url = null;
            m_Pending.Clear();
        }

        private void Load()
        {
            m_Pending.Clear();
            m_Pending.Add(new UrlResponse { action = ResponseAct.LoadingState, result = true, data = "CEF.RespLoadingState" });
            string json = "{\"url\":\"" + m_Url.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
            m_Pending.Add(new UrlResponse { action = ResponseAct.FinishLoad, result = true, data = json });
        }

        private void Update()
        {
            var pending = m_Pending.ToArray();
            m_Pending.Clear();
            foreach (var response in pending)
                OnUrlResponse.Invoke(response);
        }
    }
}
