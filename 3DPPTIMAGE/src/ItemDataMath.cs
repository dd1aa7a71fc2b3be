/*
 * Holds the saved state of a formula item: formula text, SVG content, frame id and size, colour
 * and clip settings, transparency, background path and hyperlink. Its size and transform
 * properties only forward to BaseData. The path constructor starts from a 720 by 540 size and
 * replaces it with the pixel size of the image file when that file can be opened.
 */
using System;
using System.Drawing;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Hyperlink;
using UnityEngine;

namespace _3DPPT_IMAGE
{
    public class ItemDataMath : BaseData, IItemDataImage
    {
        public string svgContent;

        /// <summary>
        /// True exactly when the inherited IsRealItem flag is false; it has no setter of its own.
        /// </summary>
        public bool IsSVGMath { get { return !IsRealItem; } }

        private string frameid = string.Empty;

        public string Formula { get; set; }

        public string BackImageColor { get; set; }
        public ImageColorMode ImageColorMode { get; set; }
        public ImageClipParam ImageClipParam { get; set; }
        public string Frameid
        {
            get
            {
                return this.frameid;
            }
            set
            {
                this.frameid = value;
            }
        }

        /// <summary>
        /// Any instance whose Framesize is never assigned keeps this 0.75 border factor.
        /// </summary>
        private float framesize = 0.75f;
        public float Framesize
        {
            get
            {
                return framesize;
            }
            set
            {
                framesize = value;
            }
        }

        /// <summary>
        /// The new keyword hides the inherited Width. This property and the four after it only read
        /// and write the base members, so a value set through either type is the same value.
        /// </summary>
        public new float Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        public new float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        public new Vector3 LocalPosition
        {
            get
            {
                return base.LocalPosition;
            }
            set
            {
                base.LocalPosition = value;
            }
        }

        public new Vector3 LocalRotation
        {
            get
            {
                return base.LocalRotation;
            }
            set
            {
                base.LocalRotation = value;
            }
        }

        public new Vector3 LocalScale
        {
            get
            {
                return base.LocalScale;
            }
            set
            {
                base.LocalScale = value;
            }
        }

        public float ImageTransparency
        {
            get;
            set;
        }

        public string BackgroundImagePath
        {
            get;
            set;
        }

        public IHyperlinkData Hyperlink
        {
            get;
            set;
        }

        /// <summary>
        /// Only resets the transform to the origin with unit scale; Width and Height keep whatever
        /// BaseData gives them.
        /// </summary>
        public ItemDataMath()
        {
            LocalPosition = Vector3.zero;
            LocalRotation = Vector3.zero;
            LocalScale = Vector3.one;

        }
        public ItemDataMath(string resPath)
        {
            LocalPosition = Vector3.zero;
            LocalRotation = Vector3.zero;
            LocalScale = Vector3.one;

            // Fallback size. For a readable 300 by 200 image the size ends as 300 by 200 instead.
            Width = 720f;
            Height = 540f;
            // Any failure here, such as a missing path or a format Image.FromFile can't read, is
            // swallowed. The constructor therefore never throws, and the 720 by 540 fallback
            // stays.
            try
            {
                var img = Image.FromFile(resPath);
                Width = img.Width;
                Height = img.Height;
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Both adapt overrides only delegate to BaseData and add no conversion of their own.
        /// </summary>
        public override void BackwardAdapt()
        {
            base.BackwardAdapt();
        }

        public override void ForwardAdapt()
        {
            base.ForwardAdapt();
        }
    }
}
