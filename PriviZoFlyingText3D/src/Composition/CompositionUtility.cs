namespace PriviZo.FlyingText3D.Composition
{
    /// <summary>
    /// 排版用的尺寸计算；InitComposition 与 ReleaseComposition 之间为当前排版
    /// </summary>
    public static class CompositionUtility
    {
        private static Attribute? _current;

        public static void InitComposition(Attribute attribute)
        {
            _current = attribute;
        }

        public static void ReleaseComposition()
        {
            _current = null;
        }

        /// <summary>
        /// 一行的最大长度：文本区沿行方向的长度分给各列
        /// </summary>
        public static float GetLineMaxWidth(Attribute attribute)
        {
            if (attribute.isInfinityLineWidth)
            {
                return attribute.maxWidth > 0 ? attribute.maxWidth : float.MaxValue;
            }
            var columnCount = attribute.columnCount < 1 ? 1 : attribute.columnCount;
            return (GetRowWidth(attribute) - (columnCount - 1) * attribute.columnInterval) / columnCount;
        }

        /// <summary>
        /// 文本区沿行方向的长度（不含内边距）
        /// </summary>
        public static float GetRowWidth(Attribute attribute)
        {
            return FlyingText.IsVertical(attribute.textDirection)
                ? attribute.textHeight - attribute.padding.Vertical
                : attribute.textWidth - attribute.padding.Horizontal;
        }

        /// <summary>
        /// 行距在各行上多出的高度之和
        /// </summary>
        public static float GetLineTotalInterval(Attribute attribute)
        {
            var total = 0f;
            if (attribute.lineInfos != null)
            {
                foreach (var lineInfo in attribute.lineInfos)
                {
                    total += lineInfo.height - lineInfo.maxLineHeightChar.height;
                }
            }
            return total;
        }
    }
}
