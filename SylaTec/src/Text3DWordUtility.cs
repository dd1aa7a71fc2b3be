using PriviZo.FlyingText3D;
using System.Collections.Generic;

namespace SylaTec
{
    /// <summary>
    /// The word helpers of the text transition: TextActionUtility's, plus the list of words that
    /// get a glyph mesh.
    /// </summary>
    internal class Text3DWordUtility : TextActionUtility
    {
        /// <summary>
        /// The words of the text that have a glyph mesh, in line order; spaces and other
        /// characters without a mesh are left out.
        /// </summary>
        public static List<WordInfo> GetWordInfoWithoutCanGenerate(TextObjectInfo textObjectInfo)
        {
            List<WordInfo> words = new List<WordInfo>();
            if (textObjectInfo == null)
            {
                return words;
            }
            foreach (var lineInfo in textObjectInfo.lineInfos)
            {
                foreach (var wordInfo in lineInfo.wordInfos)
                {
                    if (GenerateText.IsCanCreateMesh(wordInfo.character) && wordInfo.glyphData != null && wordInfo.glyphData.verticeCount > 0)
                    {
                        words.Add(wordInfo);
                    }
                }
            }
            return words;
        }
    }
}
