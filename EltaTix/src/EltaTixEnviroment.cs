using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The editor's folders, set by AppManager at start: the roaming folder and its temp folder.
    /// </summary>
    public class EltaTixEnviroment
    {
        private static EltaTixEnviroment _instance;

        public static EltaTixEnviroment Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EltaTixEnviroment();
                }
                return _instance;
            }
        }

        public string RoamingDirectory { get; set; }

        public string TempDirectory { get; set; }

        public bool IsUnityEditor
        {
            get { return Application.isEditor; }
        }
    }
}
