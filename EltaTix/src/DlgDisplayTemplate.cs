using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Lists the display templates; a click applies the template to CurrentPages (the current
    /// page when none are set) in the file's scene, then closes the dialog.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgdisplaytemplate.ab")]
    public class DlgDisplayTemplate : DlgBase
    {
        public List<PageInstance> CurrentPages { get; set; }

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            Transform group = transform.FindDeepChild("ItemGroup", true);
            Transform prefab = group.Find("Item");
            prefab.gameObject.SetActive(false);
            for (int i = 0; i < DisplayTemplateManager.Instance.GetListTemplatesCount(); i++)
            {
                DisplayTemplateInfo template = DisplayTemplateManager.Instance.GetTemplate(i);
                GameObject go = Instantiate(prefab.gameObject, group, false);
                go.SetActive(true);
                go.name = template.id;
                go.GetComponent<Button>().onClick.AddListener(() => Apply(template));
            }
        }

        private void Apply(DisplayTemplateInfo template)
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            if (file != null)
            {
                List<PageInstance> pages = CurrentPages ?? new List<PageInstance> { file.CurrentPage };
                DisplayTemplateManager.Instance.ApplyTemlate(file, pages, template, file.SceneThemeId, PlaceType.forward, PageSize.Normal);
            }
            CloseSelf();
        }
    }
}
