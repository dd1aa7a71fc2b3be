using System;
using System.IO;
using SVGImporter.Utils;
using UnityEngine;

namespace NSVGImporter.Data
{
    /// <summary>
    /// Fill data of a shape: kind, colour, opacity and the texture of a picture fill.
    /// </summary>
    public class FillData
    {
        public SVGColor SvgColor = new SVGColor(Color.white);

        public Texture2D fillTex;

        public FillType FillType { get; set; } = FillType.Solid;

        public float Opacity { get; set; } = 1f;

        /// <summary>
        /// Takes a fill kind of another enum (PowerPoint import's) by its name.
        /// </summary>
        public void SetFillType(Enum type)
        {
            FillType = (FillType)Enum.Parse(typeof(FillType), type.ToString());
        }

        /// <summary>
        /// Loads the picture fill from an image file; a missing file leaves the texture as it is.
        /// </summary>
        public void SetTexturePath(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            fillTex = new Texture2D(2, 2);
            fillTex.LoadImage(File.ReadAllBytes(path));
        }

        /// <summary>
        /// A copy that shares the fill texture.
        /// </summary>
        public FillData Clone()
        {
            return (FillData)MemberwiseClone();
        }
    }
}
