/*
 * A module, not loaded on demand, that initializes the shared form module with a bundle path under
 * streaming assets, then sets the four FormSetting tags to Untagged.
 */
using PriviZo.FormPlugin;
using PriviZo.Form;
using Tomato.Modularity;
using UnityEngine;

namespace PriviZo.FormPlugin
{
    [Module(ModuleName = "RealFormPlugin", OnDemand = false)]
    public class FormModule : IModule
    {
        #region IModule 成员

        public void Initialize(object parameter)
        {
            // Path.Combine joins the streaming assets folder and the relative bundle path with a
            // separator.
            PriviZo.Form.FormModule.Instance.Initialize(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Form/form.ab"));

            FormSetting.FormTag = "Untagged";
            FormSetting.TagGraph = "Untagged";
            FormSetting.Text3DTag = "Untagged";
            FormSetting.TextTag = "Untagged";
        }

        #endregion
    }
}
