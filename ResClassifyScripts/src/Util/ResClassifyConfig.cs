/*
 * Loads service settings from a JSON file under StreamingAssets and copies them into
 * ResInfoConfig. ReadData uses the fixed path. ReadJsonData parses the file, stores six values and
 * passes each non-empty one to the matching ResInfoConfig setter. It logs an error for each empty
 * value and leaves that setting unchanged. This must run before the API services awake, because
 * they read the server host at that point.
 */
using Newtonsoft.Json.Linq;
using ResClassify.Scripts;
using System.IO;
using System.Text;
using UnityEngine;

namespace ResClassify.Scripts.Util
{
    public class ResClassifyConfig : ISingleton<ResClassifyConfig>
    {
        private string Language;
        private string BsHost; //BusinessService 地址
        private string CsHost; //ClassifyService 地址
        private string LobbyHost; //ResourceLibrary 地址
        private string ProjectId; //项目ID
        private string Area;

        /// <summary>
        /// Computed when the instance is created, from Unity's streaming assets folder.
        /// </summary>
        string path = Application.streamingAssetsPath + "/ResClassify/ResClassifyConfig.json";

        public void ReadData()
        {
            // Always reads the fixed path. Use ReadJsonData directly to load another file.
            ReadJsonData(path); 
        }

        public void ReadJsonData(string strFileName)
        {
            if (File.Exists(strFileName))
            {
                // A key missing from the JSON makes the indexer return null, so ToString throws.
                // An empty value only logs an error.
                var jsonObject = JObject.Parse(File.ReadAllText(strFileName, Encoding.UTF8));

                Language = jsonObject["Language"].ToString();
                Area = jsonObject["Area"].ToString();
                BsHost = jsonObject["BsHost"].ToString();
                CsHost = jsonObject["CsHost"].ToString();
                LobbyHost = jsonObject["LobbyHost"].ToString();
                ProjectId = jsonObject["ProjectId"].ToString();

                // The same check-then-set pattern repeats for each of the six settings, so an
                // empty value never overwrites one set earlier.
                if (!string.IsNullOrEmpty(Language))
                {
                    ResInfoConfig.Instance.SetLanguage(Language);
                }
                else
                {
                    Debug.LogError("Language not exist");
                }

                if (!string.IsNullOrEmpty(Area))
                {
                    ResInfoConfig.Instance.SetArea(Area);
                }
                else
                {
                    Debug.LogError("Area not exist");
                }

                if (!string.IsNullOrEmpty(BsHost))
                {
                    ResInfoConfig.Instance.SetServerHost(BsHost);
                }
                else
                {
                    Debug.LogError("BsHost not exist");
                }

                if (!string.IsNullOrEmpty(CsHost))
                {
                    ResInfoConfig.Instance.SetCsHost(CsHost);
                }
                else
                {
                    Debug.LogError("CsHost not exist");
                }

                if (!string.IsNullOrEmpty(LobbyHost))
                {
                    ResInfoConfig.Instance.SetLobbyHost(LobbyHost);
                }
                else
                {
                    Debug.LogError("LobbyHost not exist");
                }

                if (!string.IsNullOrEmpty(ProjectId))
                {
                    ResInfoConfig.Instance.SetProjectId(ProjectId);
                }
                else
                {
                    Debug.LogError("ProjectId not exist");
                }
            }
            else
            {
                // Logs the fixed path, not strFileName, even when another file was requested.
                Debug.LogError(path + " not exist");
            }
        }
    }
}
