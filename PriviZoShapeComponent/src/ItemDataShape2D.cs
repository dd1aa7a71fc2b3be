/*
 * Holds the saved state of one 2D shape item: its basic shape type and group, line and fill
 * styling, SVG document text, hyperlink data, a resource file name and a style id, on top of the
 * transform and size fields inherited from BaseData. The IItemDataShape2D members do not store
 * anything of their own. They read and write those same properties and inherited fields, so a
 * caller using the interface and a caller using the class see one value.
 */
using System;
using UnityEngine;
using SVGImporter;
using SVGImporter.Data;
using SVGImporter.Utils;
using PriviZo.DataProvider.BaseData;
using NSVGImporter.Data;
using PriviZo.Hyperlink;

namespace PriviZo.ShapeComponent
{
    public class ItemDataShape2D : BaseData, IItemDataShape2D
    {
        public ShapeBasicType CurrentShape { get; set; }

        public ShapeTypeGroup CurrentGroup { get; set; }

        public LineData LineData { get; set; }

        public FillData FillData { get; set; }

        public string SvgDoc { get; set; }

        public IHyperlinkData HyperlinkData { get; set; }


        public string resFile = String.Empty;

        public Vector2 CurrentVector2 = Vector2.one;
        /// <summary>
        /// Starts at -1 and keeps that value until something assigns a style id.
        /// </summary>
        public int shapeStyleId = -1;

        public ItemDataShape2D()
        {
           
        }

      

        public ItemDataShape2D(ISvg asset,Shape2DProperty Property)
        {
            
        }

        public override void ForwardAdapt()
        {
            base.ForwardAdapt();
        }

        public override void BackwardAdapt()
        {
            base.BackwardAdapt();
        }

        /// <summary>
        /// Stored apart from HyperlinkData, so setting one of the two properties leaves the other
        /// unchanged.
        /// </summary>
        public PriviZo.Hyperlink.IHyperlinkData Hyperlink { get; set; }

        /// <summary>
        /// Position, Rotation and Scale forward to the inherited LocalPosition, LocalRotation and
        /// LocalScale, so no second copy of the transform is kept here.
        /// </summary>
        public Vector3 Position { get => LocalPosition; set => LocalPosition = value; }
        public Vector3 Rotation { get => LocalRotation; set => LocalRotation = value; }
        public Vector3 Scale { get => LocalScale; set => LocalScale = value; }

        public ShapeTypeGroup ShapeGroup { get => CurrentGroup; set => CurrentGroup = value; }

        public ShapeBasicType ShapeType { get => CurrentShape; set => CurrentShape = value; }

        public LineData ShapeLineData { get => LineData; set => LineData = value; }

        public FillData ShapeFillData { get => FillData; set => FillData = value; }

        /// <summary>
        /// Explicit interface members, reachable only through an IItemDataShape2D reference; both
        /// forward to the inherited Width and Height.
        /// </summary>
        float IItemDataShape2D.Width { get => Width; set => Width = value; }
        float IItemDataShape2D.Height { get => Height; set => Height = value; }
    }
}
