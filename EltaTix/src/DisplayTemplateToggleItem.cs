/*
 * Shows one display template as a list item. SetDisplayTemplateInfo binds a template and hides the
 * item when it is null. Otherwise it loads a thumbnail from the template's directory, or a default
 * sprite from an asset bundle when no thumbnail name is set, and then shows the default mark if
 * this template is the manager's default. Awake subscribes to DisplayTemplateManager's
 * OnSetDefaultTemplate and OnDestroy unsubscribes, so the mark follows later default changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class DisplayTemplateToggleItem : MonoBehaviour
    {
        private DisplayTemplateInfo templateInfo = null;
        private GameObject defaultMark;
        private RawImage rawImageThumbnail;

        private void Awake()
        {
            defaultMark = transform.Find("DefaultMark").gameObject;
            rawImageThumbnail = transform.Find("TemplateImage").GetComponent<RawImage>();

            // With no template bound yet, the item stays hidden until SetDisplayTemplateInfo
            // supplies one.
            gameObject.SetActive(this.templateInfo != null);
            SetDefaultMaskVisiable(this.templateInfo);

            DisplayTemplateManager.Instance.OnSetDefaultTemplate += Instance_OnSetDefaultTemplate;
        }

        private void OnDestroy()
        {
            DisplayTemplateManager.Instance.OnSetDefaultTemplate -= Instance_OnSetDefaultTemplate;
        }       

        private void Instance_OnSetDefaultTemplate(object sender, DefaultDisplayTemplateEventArgs e)
        {
            // Re-evaluates the mark on every default change; the match is a reference comparison
            // against the bound template.
            SetDefaultMaskVisiable(e.DefaultTemplateInfo);
        }

        public void SetDisplayTemplateInfo(DisplayTemplateInfo template)
        {
            templateInfo = template;
            // A null template only hides the object; nothing below is reached.
            gameObject.SetActive(templateInfo != null);
            if (templateInfo == null)
                return;

            // The default is fetched up front so that the mark update at the end uses it after
            // either thumbnail branch.
            var defaultTemplate = DisplayTemplateManager.Instance.GetDefaultTemplate();

            if (!string.IsNullOrEmpty(template.templateThumbnail))
            {
                string thumbnailPath = System.IO.Path.Combine(template.templateDirectory, template.templateThumbnail);
                // Any failure to open the file or decode it is swallowed, and the image keeps
                // whatever texture it had before.
                try
                {
                    byte[] buffer;
                    using (System.IO.FileStream fs = new System.IO.FileStream(thumbnailPath, System.IO.FileMode.Open))
                    {
                        // The buffer is sized to the file length and filled with a single Read
                        // call.
                        buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                    }

                    // The 2x2 size is only a starting point; LoadImage resizes the texture to the
                    // decoded image.
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(buffer);

                    rawImageThumbnail.texture = texture;
                }
                catch { }

                // Called in both branches once the thumbnail has been assigned.
                SylaTec.AssetUnloadHelper.UnloadUnusedAssets();
            }
            else
            {
                try
                {
                    string assetPath = System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/dlgdisplaytemplate.ab");
                    // This is the fallback when the template names no thumbnail. A null sprite
                    // leaves the current texture unchanged.
                    var defaultSprite = PRIRAVEXCommon.LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(assetPath, "DisplayTemplate_DefaultImage.png");
                    if (defaultSprite != null)
                        rawImageThumbnail.texture = defaultSprite.texture;
                }
                catch { }

                SylaTec.AssetUnloadHelper.UnloadUnusedAssets();
            }

            SetDefaultMaskVisiable(defaultTemplate);
        }

        public DisplayTemplateInfo GetDisplayTemplateInfo()
        {
            return templateInfo;
        }

        private void SetDefaultMaskVisiable(DisplayTemplateInfo defaultTemplate)
        {
            if (defaultTemplate != null)
            {
                // The mark shows only when the default is the same object as this item's template.
                defaultMark.SetActive(defaultTemplate == templateInfo);
            }
            else
            {
                defaultMark.SetActive(false);
            }
        }
    }
}
