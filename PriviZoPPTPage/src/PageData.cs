using System.Collections.Generic;
using UnityEngine;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;

namespace PriviZo.PPTPage
{
    /// <summary>
    /// Stored state of one page: its panorama and background image resources and its actions, on
    /// top of the common BaseData fields. The page's items are stored as their own scene nodes.
    /// </summary>
    public class PageData : BaseData
    {
        public string panoramaKey = string.Empty;
        public string imageScenePath = string.Empty;
        public List<ActionData> ActionDatas = new List<ActionData>();
        public List<BaseData> ItemDatas = new List<BaseData>();
        /// <summary>
        /// The scene track the page stands on; -1 until one is chosen.
        /// </summary>
        public int trackIndex = -1;
        public string noteContent = string.Empty;
        public int EffectType = 0;
        public string displayTemplateId = string.Empty;
        public int displayTemplatePageSize = 0;
        public float displayTemplatePageSizeValue = 1f;
        public int displayTemplatePlaceType = 0;
        public Vector3 displayTemplatePosition = Vector3.zero;
        public Vector3 displayTemplateRotation = Vector3.zero;
        public Vector3 displayTemplateScale = Vector3.one;
    }
}
