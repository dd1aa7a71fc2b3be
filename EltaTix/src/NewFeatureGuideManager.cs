/*
 * Decides from a stored show flag whether the new-feature guide should appear, and clears that
 * flag after the guide is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    class NewFeatureData
    {
        public string detail;
        public string video;
        public bool enable;
    }
    class NewFeatureGuideManager : BaseGuideManager
    {
        readonly string _showJsonPath = "Config/Guide/NewFeatureGuideShowConfig.json";
        /// <summary>
        /// Returns the show flag. features holds enabled entries only when the flag is true, and
        /// stays null otherwise or when the list loads as null.
        /// </summary>
        public bool NeedShow(out List<NewFeatureData> features)
        {
            features = null;
            var data = GetLocalData<Data>(_showJsonPath);
            var show = data.show;
            if (show)
            {
                var path = "Config/Guide/NewFeatureGuide.json";
                var list = GetLocalData<List<NewFeatureData>>(path);
                features = list?.Where(x => x.enable).ToList();
            }
            return show;
        }

        /// <summary>
        /// Saves show = false, so later starts skip the guide.
        /// </summary>
        public void Record()
        {
            var data = new Data()
            {
                show = false
            };
            SaveLocalData(data, _showJsonPath);
        }

        private struct Data
        {
            public bool show;
        }
    }
}
