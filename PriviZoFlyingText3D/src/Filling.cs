/*
 * Holds the fill settings for 3D text: a fill mode, a solid color, a gradient, a texture and an
 * outward expansion of the front face. The constructor starts in solid-color mode, and Clone
 * copies every field, cloning the gradient and texture through their own Clone methods.
 */
using UnityEngine;
using System;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 字体填充效果类
    /// </summary>
    public class Filling : ICloneable
    {
        //字体填充方式
        public FillingType fillingType;
        //填充颜色
        public Color32 color;
        //填充渐变色
        public GradientColor gradientColor;
        //填充纹理
        public FillingTexture texture;
        //正面向外扩展长度（针对描边后的字体的正面），为0表示原有字体形状
        public float expand;

        public Filling()
        {
            fillingType = FillingType.TrueColor;        //默认用正常的填充方式.填充颜色
            // Color32 is a struct, so the setting's current value is copied here.
            color = Text3DSetting.FontColor;            //默认使用设置管理器里面的字体颜色值
            gradientColor = new GradientColor();
            texture = new FillingTexture();
            expand = 0.0f;                              //不带Expand，表示原先字体正常.不带描边额外增量出来
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            Filling pFilling = new Filling();

            pFilling.fillingType = fillingType;
            pFilling.color = color;
            // A null gradient stays null; the as cast also yields null if Clone returns another
            // type.
            pFilling.gradientColor = gradientColor==null?gradientColor:(gradientColor.Clone() as GradientColor);
            pFilling.texture = texture == null ? texture : (texture.Clone() as FillingTexture);
            pFilling.expand = expand;

            return pFilling;
        }
    }
}
