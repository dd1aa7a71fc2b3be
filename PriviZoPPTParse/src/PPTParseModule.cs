using UnityEngine;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// The PPTX reader and writer. It runs on the native LO parse library
    /// (Plugins/ThirdPlugins/PPTParse), which this build does not ship: it does not start, so
    /// LOParseManager reports the parser disabled and a .pptx is refused; a save is refused too
    /// (LOSaveFactory then reports the failure).
    /// </summary>
    public class PPTParseModule
    {
        private static PPTParseModule _instance;

        public static PPTParseModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PPTParseModule();
                }
                return _instance;
            }
        }

        /// <summary>
        /// False: the parse library is not there.
        /// </summary>
        public bool Initialize(string tempDirectory)
        {
            Debug.LogWarning("PPTParseModule: the PPTX parse library is not available");
            return false;
        }

        public void Parse(string fileId, string filePath)
        {
            Debug.LogError("PPTParseModule: cannot parse " + filePath);
        }

        public void Save(string fileData)
        {
            Debug.LogError("PPTParseModule: cannot save a PPTX file");
        }
    }
}
