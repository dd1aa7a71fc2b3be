/*
 * Menu element that creates a separator row by loading the ContextMenuItemSplitLine prefab from
 * the contextmenuitem asset bundle; DlgContextMenu prunes such rows next to hidden items.
 */
using UnityEngine;
using System.IO;

namespace EltaTix
{
    internal class MenuItemSplitLine : MenuItem
    {
        public override GameObject Create()
        {
            GameObject obj = null;
            try
            {
                string bundlePath = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab");
                obj = LoadABResource(bundlePath, "ContextMenuItemSplitLine");

                if (obj == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteAction ,func:Create() ,error:加载预制体失败 obj为null  ##", LogHelper.LogType.Editor);
                }
            }
            catch
            {
                // Any exception while loading is swallowed and reported only as a null result.
                obj = null;
            }
            return obj;
        }
    }
}
