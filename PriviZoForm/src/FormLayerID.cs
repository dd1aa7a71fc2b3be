using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格使用的图层
    /// </summary>
    public static class FormLayerID
    {
        public static int LayerForm
        {
            get { return Mathf.Max(LayerMask.NameToLayer(FormSetting.FormTextLayerName), 0); }
        }
    }
}
