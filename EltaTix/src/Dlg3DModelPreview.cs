using PriviZo.Model;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    // The picture of a 3D model shown beside its context menu.
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlg3dmodelpreview.ab")]
    public class Dlg3DModelPreview : DlgBase
    {
        public void SetPreviewModel(ItemModel itemModel)
        {
            RawImage preview = transform.FindDeepChildComponent<RawImage>("PreviewImage");
            if (preview != null)
            {
                preview.texture = itemModel?.PreviewImage;
            }
        }

        public void SetPosition(Vector2 position)
        {
            (transform as RectTransform).anchoredPosition = position;
        }
    }
}
