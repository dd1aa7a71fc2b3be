using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.FlyingText3D
{
    public class UIText : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        Attribute _textAttribute = GetDefaultAttribute();

        /// <summary>
        /// 获取/设置文本属性
        /// </summary>
        /// <value>The text attribute.</value>
        public Attribute textAttribute
        {
            get { return _textAttribute; }
            set { _textAttribute = value; }
        }

        [SerializeField]
        string m_FontName = Text3DSetting.FontName;
        public string FontName
        {
            get { return m_FontName; }
            set
            {
                if (m_FontName != value)
                {
                    m_FontName = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        [SerializeField]
        float m_Size = Text3DSetting.FontSize;
        public float Size
        {
            get { return m_Size; }
            set
            {
                if (m_Size != value)
                {
                    m_Size = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        [SerializeField, TextArea(4, 10)]
        string m_Text;
        public string Text
        {
            get { return this.m_Text; }
            set
            {
                if (this.m_Text != value)
                {
                    this.m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        [SerializeField]
        Justify m_Align = Justify.Left;
        public Justify Align
        {
            get { return m_Align; }
            set
            {
                if (m_Align != value)
                {
                    m_Align = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual float flexibleHeight
        {
            get { return -1f; }
        }

        public virtual float flexibleWidth
        {
            get { return -1f; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public virtual float minHeight
        {
            get { return 0f; }
        }

        public virtual float minWidth
        {
            get { return 0f; }
        }

        public float preferredHeight
        {
#if (UNITY_EDITOR)
            get { return _textAttribute.realHeight;}
#else
            get { return _textAttribute.realHeight; }
#endif
        }

        public float preferredWidth
        {
#if (UNITY_EDITOR)
            get { return _textAttribute.realWidth;}
#else
            get { return _textAttribute.realWidth; }
#endif
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            if (!FlyingText.IsInitialized)
            {
                Text3DSetting.onInitComplete += delegate(bool a) { SetVerticesDirty(); };
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (FlyingText.IsInitialized)
            {
                toFill.Clear();

                if (string.IsNullOrEmpty(m_Text))
                {
                    return;
                }

                _textAttribute.textWidth = rectTransform.rect.width;
                _textAttribute.textHeight = rectTransform.rect.height;

                _textAttribute.paragraphInfo = null;
                _textAttribute.text = m_Text;
                _textAttribute.richInfo.size = m_Size;
                _textAttribute.richInfo.fontFamilyName = m_FontName;
                _textAttribute.richInfo.textFilling.color = color;
                _textAttribute.paragraphExtend.justify = m_Align;

                TextDataConversionUtility.AssembleParagraphs(ref _textAttribute);
                _textAttribute.paragraphInfo.ForEach(x => x.charInfos.ForEach(y =>
                {
                    y.richInfo.wordArtType = WordArtType.None;
                    y.richInfo.wordArtGlyphType = WordArtGlyphType.None;
                }));
                TextDataConversionUtility.Conversion(ref _textAttribute);


                var vertices = new List<UIVertex>();
                var triangles = new List<int>();

                var realWidth = _textAttribute.realWidth == 0 ? 1 : _textAttribute.realWidth;
                var realheight = _textAttribute.realHeight == 0 ? 1 : _textAttribute.realHeight;
                var faceUvWidthInverse = 1f / realWidth;
                var faceUvHeightInverse = 1f / realheight;
                var uvPositionOffset = GenerateText.UVPositionOffset(_textAttribute);

                var pivot = rectTransform.pivot;
                var offset = new Vector3(-_textAttribute.textWidth * pivot.x,
                    _textAttribute.textHeight * (1 - pivot.y), 0);

                for (var i = 0; i < _textAttribute.lineInfos.Count; i++)
                {
                    var lineInfo = _textAttribute.lineInfos[i];
                    for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                    {
                        var wordInfo = lineInfo.wordInfos[j];
                        var glyphData = wordInfo.glyphData;
                        if (glyphData.verticeCount > 0)
                        {
                            if (!Mathf.Approximately(glyphData.scaleFactor, wordInfo.size))
                                glyphData.ScaleVertices(wordInfo.size);
                            var oldSize = vertices.Count;
                            for (int k = 0; k < glyphData.backVerticeStartIndex; k++)
                            {
                                var position = glyphData.vertices[k];
                                position.x += wordInfo.positionX + wordInfo.meshOffset.x + wordInfo.textMeshOffsetX;
                                position.y += wordInfo.positionY + wordInfo.meshOffset.y +
                                              wordInfo.verticalTextMeshOffsetY;

                                var uv = new Vector2
                                {
                                    x = (position.x + uvPositionOffset.x) * faceUvWidthInverse + .5f,
                                    y = (position.y + uvPositionOffset.y) * faceUvHeightInverse + .5f
                                };

                                vertices.Add(new UIVertex
                                {
                                    position = position + offset,
                                    color = wordInfo.textFilling.color,
                                    uv0 = uv
                                });
                            }

                            var size = glyphData.edgeTriangleStartIndex/2;

                            for (var k = 0; k < size; k++)
                            {
                                triangles.Add(glyphData.triangles[k] + oldSize);
                            }
                        }
                    }
                }


                toFill.AddUIVertexStream(vertices, triangles);
            }
            else
            {
                toFill.Clear();
            }
        }

        static Attribute GetDefaultAttribute()
        {
            var attribute = FlyingText.ParseToAttribute(TextInfo.DefaultTextInfo());
            attribute.textAdaption = TextAdaption.NoAdaption;
            attribute.resolution = 5;
            attribute.padding.left = attribute.padding.right = attribute.padding.top = attribute.padding.bottom = 0;
            return attribute;
        }
    }
}
