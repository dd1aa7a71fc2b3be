/*
 * Loads the core-feature guide list through BaseGuideManager.GetLocalData and keeps only enabled
 * entries, returning null when loading yields null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    class CoreFeatureGuideManager : BaseGuideManager
    {
        public List<CoreFeatureData> GetShowDatas()
        {
            var path = "Config/Guide/CoreFeatureGuide.json";
            var list = GetLocalData<List<CoreFeatureData>>(path);
            return list?.Where(x => x.enable).ToList();
        }
    }
}
