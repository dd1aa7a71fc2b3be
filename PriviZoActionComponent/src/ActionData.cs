using UnityEngine;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// One animation of a page: the item it plays on, its template, how it starts, its speed and
    /// its sound.
    /// </summary>
    public class ActionData
    {
        public string itemId = string.Empty;
        public string actionTemplateId = string.Empty;
        public ActionStartType startType;
        public ActionSpeedType speedType;
        public ActionSoundType soundType;
        public string soundId = string.Empty;
        public string soundPath = string.Empty;

        // Unique within the file, given by ActionModule.UniqueActionId
        public int uniqueId;
        // The template's fields, copied from the action table by SyncTemplateData
        public int groupId;
        public string discribe = string.Empty;
        public string imagePath = string.Empty;
        public int itemType;
        public int effectType;
        // The effect's options (an object of the effect's Param class)
        public object baseParam;
        public string animPresetSubType = string.Empty;
        public bool isPlayOverHide;
        public bool isNextClickHide;
        // The item's place and scale before the action first played
        public Vector3 actionLocalPosition;
        public Vector3 animInitScale = Vector3.one;

        /// <summary>
        /// Copies the template's fields of actionTemplateId from the action table; a template the
        /// table lacks leaves them as they are.
        /// </summary>
        public void SyncTemplateData()
        {
            DefaultActionInfo info = DefaultAction.Instance.GetActionInfo(actionTemplateId);
            if (info != null)
            {
                groupId = info.groupId;
                discribe = info.describe;
                imagePath = info.imagePath;
                itemType = info.itemType;
                effectType = info.effectType;
            }
        }
    }
}
