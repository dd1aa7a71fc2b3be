/*
 * Builds an extend-file element from a JSON build parameter. The JSON becomes item data, a
 * resource id in it is resolved to an absolute path, and the element is then created under the
 * parent GameObject. The container registers it as a singleton factory keyed "ItemExtendFile".
 */
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ExtendFileData;
using CalsaVoCommon;
using UnityEngine;
using GarreLor;

namespace PriviZo.DragFilePlugin
{
    [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemExtendFile")]
    public class DragFileFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // Stays null and is returned as null, after an error is logged, when buildParam is
            // null or empty or parent is null.
            ItemExtendFile itemExtendFile = null;
            if (!string.IsNullOrEmpty(buildParam))
            {
                if (parent != null)
                {
                    ItemDataExtendFile itemData = buildParam.ConvertJsonStringToInstance<ItemDataExtendFile>();
                    if (!string.IsNullOrEmpty(itemData.ResFile))
                    {
                        // The resolved path replaces any AbsolutePath parsed from the JSON. With
                        // an empty ResFile, the parsed AbsolutePath is kept.
                        string path = ResFactory.Instance.GetFilePathByResourceId(itemData.ResFile, string.Empty, string.Empty, string.Empty);
                        itemData.AbsolutePath = path;
                    }
                    itemExtendFile = new ItemExtendFile(itemData);
                    itemExtendFile.Create(parent);
                }
                else
                {
                    Debug.LogError(string.Format("DragFileFactory Create parent is null"));
                }
            }
            else
            {
                Debug.LogError(string.Format("DragFileFactory Create buildParam is null"));
            }

            return itemExtendFile;
        }
    }
}
