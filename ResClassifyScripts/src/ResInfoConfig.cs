/*
 * Keeps the settings used by the resource services: language, area, hosts, project id, server type
 * and a debugging proxy. These are static fields behind instance getters and setters, so every
 * instance sees the same values. ResClassifyConfig fills most of them from JSON, and
 * BusinessServiceHttpImpl reads the language and proxy values. The only per-instance state is the
 * current tag list.
 */
using ResClassify.Scripts.Bean;
using System.Collections.Generic;
using UnityEngine;

namespace ResClassify.Scripts
{
    public class ResInfoConfig
    {
        /// <summary>
        /// Replaced, not merged, by SetCurrentTag. A null argument keeps the previous list.
        /// </summary>
        public List<FrontCategoryTagItem> curTagItems = new List<FrontCategoryTagItem>();

        public enum ServerType
        {
         BusinessServer,
         FrontClassify,
        }
        /// <summary>
        /// Get Single
        /// </summary>
        public static readonly ResInfoConfig Instance = new ResInfoConfig();

        // Language
        public static string Language = "";

        // Host
        public static string ServerHost = "";

        public static string Area = "";

        // Fiddler
        public static bool isOpenFiddler = false;
        public static string LocalHost = string.Empty;

        public static string CsHost = string.Empty;
        public static string LobbyHost = string.Empty;
        public static string ProjectId = string.Empty ;
        public static ServerType serverType;

        public const string CATEGORY_RESOURCE_STORE = "RESOURCE_STORE";
        public const string CATEGORY_ONLINE_OPUS = "ONLINE_OPUS";
        public const string CATEGORY_CREATE_BASE = "CREATE_BASE";
        public const string CATEGORY_CREATE_BASE_OPUS = "CREATE_BASE_OPUS";
        public const string CATEGORY_SYSTEM_STORE = "SYSTEM_STORE";

        public void SetCurrentTag(List<FrontCategoryTagItem> tagItems) {
            if (tagItems != null)
            {
                curTagItems = tagItems;
            }
        }

        /// <summary>
        /// Scans the whole list without stopping, so with duplicate keys the last match wins. For
        /// example, items (a,1),(a,2) give "2". It returns an empty string when nothing matches.
        /// </summary>
        public string GetCurrentTagByKey(string businessKey) {
            string result = string.Empty;
            for (int i = 0; i < curTagItems.Count; i++)
            {
                if (businessKey == curTagItems[i].businessKey)
                {
                    result = curTagItems[i].tagId;
                }
            }
            return result;
        }

        public string GetArea()
        {
            return Area;
        }

        public string GetLanguage()
        {
            return Language;
        }

        public string GetServerHost()
        {
            return ServerHost;
        }

        public string GetCsHost()
        {
            return CsHost;
        }

        public string GetLobbyHost()
        {
            return LobbyHost;
        }

        public string GetProjectId()
        {
            return ProjectId;
        }

        public ServerType GetServerType() {
            return serverType;
        }

        public void SetArea(string area)
        {
            Area = area;
        }

        public void SetLanguage(string language)
        {
            Language = language;
        }

        public void SetServerHost(string host)
        {
            ServerHost = host;
        }

        public void SetCsHost(string host)
        {
            CsHost = host;
        }

        public void SetLobbyHost(string host)
        {
            LobbyHost = host;
        }

        public void SetProjectId(string id)
        {
            ProjectId = id;
        }

        /// <summary>
        /// Parses the text as the enum's integer: "0" gives BusinessServer and "1" gives
        /// FrontClassify. Non-numeric text throws FormatException. Other numbers are stored as
        /// unnamed enum values.
        /// </summary>
        public void SetServerType(string type) {
            int t = int.Parse(type);
            Debug.LogError("t: " + t);
            serverType = (ServerType)t;
        }

        /// <summary>
        /// Sets both values that RxBuildRequest checks before adding a proxy. Nothing in this class
        /// turns the proxy off again.
        /// </summary>
        public void OpenFiddler(string host)
        {
            isOpenFiddler = true;
            LocalHost = host;
        }
    }
}
