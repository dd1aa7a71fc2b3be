using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 字符样式
    /// </summary>
    public class RichInfo : ICloneable
    {
        public string fontFamilyName = Text3DSetting.FontName;
        public float size = Text3DSetting.FontSize;
        public float depth = Text3DSetting.Depth;
        public float characterSpacing;
        public Color32 color = Text3DSetting.FontColor;
        public Filling textFilling = new Filling();
        public Filling outlineFilling = new Filling();
        public Color32 backgroundColor = new Color32(0, 0, 0, 0);
        public WordArtType wordArtType;
        public WordArtGlyphType wordArtGlyphType;
        public bool isUnderline;
        public Color32 underLineColor = Text3DSetting.FontColor;
        public bool isStrike;
        public bool isBold;
        public bool isItalic;
        public bool isShadow;
        public bool isSup;
        public float supOffsetPercent;
        public bool isSub;
        public float subOffsetPercent;
        public float supSubOffsetPercent;

        public object Clone()
        {
            var r = (RichInfo)MemberwiseClone();
            r.textFilling = (Filling)textFilling.Clone();
            r.outlineFilling = (Filling)outlineFilling.Clone();
            return r;
        }

        public UnderLineType underLineType = UnderLineType.Normal;
        public bool isUnderLineBold;
        public StrikeLineType strikeLineType = StrikeLineType.Single;

        //恢复默认样式
        public void SetDefautValue()
        {
            var d = new RichInfo();
            fontFamilyName = d.fontFamilyName;
            size = d.size;
            depth = d.depth;
            characterSpacing = d.characterSpacing;
            color = d.color;
            textFilling = d.textFilling;
            outlineFilling = d.outlineFilling;
            backgroundColor = d.backgroundColor;
            wordArtType = d.wordArtType;
            isUnderline = isStrike = isBold = isItalic = isShadow = isSup = isSub = false;
            underLineType = d.underLineType;
            isUnderLineBold = false;
            strikeLineType = d.strikeLineType;
        }
    }
}
