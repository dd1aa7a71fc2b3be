/*
 * Holds the settings saved with a presentation file: a scene theme id, a scene image path, a list
 * of recently used colors and a voice setting. It extends BaseData with these fields. Clone copies
 * them onto the copy that the base class makes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PriviZo.DataProvider.BaseData;

using Object = UnityEngine.Object;

namespace PriviZo.PPTFile
{
    public class FileData : BaseData
    {
        public string sceneThemeId = string.Empty;
        public string imageScenePath = string.Empty;
        public List<Color32> historyColors = new List<Color32>();
        public string voiceSetting = string.Empty;

        public override void ForwardAdapt()
        {
            base.ForwardAdapt();
        }

        public override void BackwardAdapt()
        {
            base.BackwardAdapt();
        }

        public override object Clone()
        {
            // When base.Clone does not yield a FileData, a new one is built and the base fields
            // are copied across by hand before the file fields are set.
            FileData item = base.Clone() as FileData;
			if (item == null)
			{
				item = new FileData ();
				item.AbsolutePath = this.AbsolutePath;
				item.Width = this.Width;
				item.Height = this.Height;
				item.Id = this.Id;
				item.LocalPosition = this.LocalPosition;
				item.LocalRotation = this.LocalRotation;
				item.LocalScale = this.LocalScale;
				item.ResFile = this.ResFile; 
			}

            item.sceneThemeId = this.sceneThemeId;
            item.imageScenePath = this.imageScenePath;
            // Colors are appended to the clone's own list one by one. A null source list leaves
            // the clone's list as it is.
            if (this.historyColors != null)
            {
                for (int i = 0; i < this.historyColors.Count; i++)
                {
                    item.historyColors.Add(this.historyColors[i]);
                }
            }
            item.voiceSetting = this.voiceSetting;

            return item;
        }
    }
}
