/*
 * Loads the core-feature introduction list and keeps only enabled entries. The null-conditional
 * steps let a null load pass through as a null result, which callers check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    class CoreFeatureIntroGuideManager : BaseGuideManager
    {
        public List<CoreFeatureIntroData> GetShowDatas()
        {
            var path = $"Config/Guide/CoreFeatureIntroduceGuide.json";
            var list = GetLocalData<List<CoreFeatureIntroData>>(path);
            var datas = list?.Where(x => x.enable);
            return datas?.ToList();
        }
    }
}
