/*
 * On initialisation, loads four sub-bar prefabs from asset bundles under its own transform and
 * attaches each one's menu bar component. The paragraph sub-bar is hidden unless the module
 * manager reports its item active.
 */
using System.IO;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 文本格式菜单条
    /// </summary>
    internal sealed class TextFormatMenuBar : MenuBarBase
    {
        protected override void OnInitialise()
        {
            base.OnInitialise();

            BindMenuBar<TextFormatSetMenuBar>(transform, Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/textformatsetmenubar.ab"));

            BindMenuBar<TextMenuBar>(transform, Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/textmenubar.ab"));

            ParagraphMenuBar paragraphMenuBar = BindMenuBar<ParagraphMenuBar>(transform, Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/textparagraphmenubar.ab"));
            // The null-conditional covers a bundle that failed to load, since BindMenuBar then
            // returns null.
            paragraphMenuBar?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TextFormatMenuBar_TextParagraph"));

            BindMenuBar<WordArtMenuBar>(transform, Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/textwordartmenubar.ab"));
        }

        /// <summary>
        /// Returns null when nothing loads, so a missing bundle only skips that sub-bar.
        /// </summary>
        private T BindMenuBar<T>(Transform parent, string path) where T : MenuBarBase
        {
            T t =  null;
            var go = LoadABGameObject(path);
            if (go != null)
            {
                go.transform.SetParent(parent, false);
                t = go.AddComponent<T>();
            }

            return t;
        }
    }
}
