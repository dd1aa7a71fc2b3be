using UnityEngine;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// The crop state of one picture while it is cut: the picture, its size and pose before the cut,
    /// and the crop shape, size, position, mode and proportion.
    /// </summary>
    public class ItemImgCutData
    {
        public string ItemId;
        public Transform TransModel;
        public ItemContentType ContentType;

        public float ImgoriginWidth;
        public float ImgoriginHeight;
        public Vector3 ImgoriginLocalPosition;
        public Vector3 ImgoriginLocalRot;
        public Vector2 ImgOriSizeData;

        public float ImgWidth;
        public float ImgHeight;
        public Vector2 ImgSizeData;
        public Vector3 ImgLocalPosition;

        public CutShapeBasicType CutShapeId = CutShapeBasicType.rectangle;
        public ImageCutMode CutMode;
        public CutProportionType CutProportion;
        public Vector2 CutSize;
        public Vector3 LocalPos;
        public Vector2 ScreenItemSize;

        public bool IsFrameExist;
        public bool IsNewCreateElementCut;
        public bool IsCutting;
        public bool IsCutted;

        // The editor's bookkeeping of a cut: the picture file, the id of the first cut of the
        // picture, the instance mark, and the scale and drag done since the cut.
        public string ResFile;
        public string ImgoriginCutId;
        public int MarkInstanceID;
        public Vector2 CutImageConvertSize;
        public Vector2 ImageScalePosDelta;
        public Vector2 AfaterScaleSize;
        public Vector3 AfaterDragPosDelta;
        public Vector2 AfaterImageScaleSize;
        public Vector2 AfaterImageScaleLocalPos;

        public ItemImgCutData Clone()
        {
            return (ItemImgCutData)MemberwiseClone();
        }
    }
}
