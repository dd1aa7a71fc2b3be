using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The action table: every template by its numeric id, read from DefaultAction.json in the
    /// action component's folder (a JSON list of DefaultActionInfo).
    /// </summary>
    public class DefaultAction
    {
        private static DefaultAction instance = null;

        public static DefaultAction Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DefaultAction();
                }
                return instance;
            }
        }

        public Dictionary<int, DefaultActionInfo> AllActionInfoDic { get; private set; }

        public void Load(string actionDir)
        {
            AllActionInfoDic = new Dictionary<int, DefaultActionInfo>();
            string path = Path.Combine(actionDir, "DefaultAction.json");
            if (!File.Exists(path))
            {
                return;
            }
            List<DefaultActionInfo> infos = JsonConvert.DeserializeObject<List<DefaultActionInfo>>(File.ReadAllText(path));
            if (infos != null)
            {
                foreach (DefaultActionInfo info in infos)
                {
                    AllActionInfoDic[info.actionNumId] = info;
                }
            }
        }

        public DefaultActionInfo GetActionInfo(string actionTemplateId)
        {
            if (AllActionInfoDic != null)
            {
                foreach (DefaultActionInfo info in AllActionInfoDic.Values)
                {
                    if (info.actionTemplateId == actionTemplateId)
                    {
                        return info;
                    }
                }
            }
            return null;
        }
    }
}
