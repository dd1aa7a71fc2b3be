/*
 * Serializable record of one item's cut. It keeps the picture's original size, position, rotation
 * and cut id for comparison, together with the current size, position, cut shape, mode, proportion
 * and content type. It also holds the offsets produced by scaling and dragging. The constructor
 * sets working defaults and Clone copies every property into a new record; CutFloat2 is a small
 * x/y holder with addition.
 */
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
namespace PriviZo.ItemCut
{
    [System.Serializable]
    public class ItemCutSaveData
    {
        //used to caculated dif
        public float ImgoriginWidth { get; set; }
        public float ImgoriginHeight { get; set; }
        public CutFloat3 ImgoriginLocalPosition { get; set; }
        public CutFloat3 ImgoriginLocalRot { get; set; }
        public string ImgoriginCutId { get; set; }
        public CutFloat2 ImgOriSizeData { get; set; }


        //used to save data;
        public float ImgWidth { get; set; }
        public float ImgHeight { get; set; }
        public CutFloat2 ImgSizeData { get; set; }
        public CutFloat2 ImgLocalPosition { get; set; }
        public string ItemId { get; set; }
        public CutFloat2 CutSize { get; set; }
        public CutFloat2 CutImageConvertSize { get; set; }
        public bool IsFrameExist { get; set; }
        public CutShapeBasicType CutShapeId{ get; set; }
        public CutFloat3 LocalPos{ get; set; }
        public ImageCutMode CutMode { get; set; }
        public CutProportionType CutProportion { get; set; }
        public ItemContentType ContentType { get; set; }

        public int MarkInstanceID { get; set; }

        public CutFloat2 ImageScalePosDelta { get; set; }
        public CutFloat2 AfaterScaleSize { get; set; }
        public CutFloat3 AfaterDragPosDelta { get; set; }
        public CutFloat2 ScreenItemSize { get; set; }



        /// <summary>
        /// Defaults describe a free rectangle cut at the original image proportion, with image
        /// content and zero sizes. ImgoriginCutId, ItemId, ImgSizeData, ImgLocalPosition and
        /// CutImageConvertSize are not set and stay null.
        /// </summary>
        public ItemCutSaveData()
        {
            this.ImgoriginWidth = 0f;
            this.ImgoriginHeight = 0f;
            this.ImgoriginLocalPosition = new CutFloat3(0f,0f,0f);
            this.ImgoriginLocalRot = new CutFloat3(0f, 0f, 0f);
            this.ImgOriSizeData = new CutFloat2(0f, 0f);
            this.CutSize = new CutFloat2(0f, 0f);
            this.LocalPos = new CutFloat3(0f, 0f, 0f);

            this.CutShapeId = CutShapeBasicType.rectangle;
            this.CutMode = ImageCutMode.Free;
            this.CutProportion = CutProportionType.InOriginImage;

            this.ImgHeight = 0f;
            this.ImgWidth = 0f;
            this.IsFrameExist = false;
            this.MarkInstanceID = 0;

            this.ContentType = ItemContentType.IMAGE;
            this.AfaterScaleSize = new CutFloat2(0f, 0f);
            this.ImageScalePosDelta = new CutFloat2(0f, 0f);
            this.AfaterDragPosDelta = new CutFloat3(0f, 0f, 0f);
            this.ScreenItemSize = new CutFloat2(0f, 0f);
        }


        /// <summary>
        /// Copies every property, but CutFloat2 values are class instances, so the clone shares
        /// those objects with the source and changing x or y through one shows in the other. The
        /// object initializer runs the constructor first, and its fresh defaults are then replaced.
        /// </summary>
        public ItemCutSaveData Clone()
        {
            return new ItemCutSaveData{ 
                ImgoriginWidth = this.ImgoriginWidth,
                ImgoriginHeight = this.ImgoriginHeight,
                ImgoriginLocalPosition = this.ImgoriginLocalPosition,
                ImgoriginLocalRot = this.ImgoriginLocalRot,
                ImgOriSizeData = this.ImgOriSizeData,
                ImgoriginCutId = this.ImgoriginCutId,
                CutSize = this.CutSize,
                CutImageConvertSize = this.CutImageConvertSize,
                LocalPos = this.LocalPos,
                CutShapeId = this.CutShapeId,
                CutMode = this.CutMode,
                CutProportion = this.CutProportion,
                ItemId = this.ItemId, 
                ImgHeight = this.ImgHeight,
                ImgWidth = this.ImgWidth,
                ImgSizeData = this.ImgSizeData,
                ImgLocalPosition = this.ImgLocalPosition,
                IsFrameExist = this.IsFrameExist,
                MarkInstanceID = this.MarkInstanceID,
                ContentType = this.ContentType,
                ImageScalePosDelta = this.ImageScalePosDelta,
                AfaterScaleSize = this.AfaterScaleSize,
                AfaterDragPosDelta = this.AfaterDragPosDelta,
                ScreenItemSize = this.ScreenItemSize

            }; 
        }

    }



    /// <summary>
    /// A reference type, so assignment shares the instance. Neither the constructor nor + sets z,
    /// so it is 0 on every new instance.
    /// </summary>
    [System.Serializable]
    public class CutFloat2
    {
        public float x;
        public float y;
        public float z;


        public CutFloat2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Returns a new instance on each read, so mutating the result never alters a shared zero.
        /// </summary>
        public static CutFloat2 zero
        {
            get { return new CutFloat2(0f, 0f); }
        }

        /// <summary>
        /// Adds x and y only, e.g. (1, 2) + (3, 4) gives (4, 6); the result's z is 0 whatever the
        /// operands hold.
        /// </summary>
        public static CutFloat2 operator +(CutFloat2 b, CutFloat2 c)
        {
            return new CutFloat2(0f, 0f)
            {
                x = b.x + c.x,
                y = b.y + c.y
            };
        }
    }
}
