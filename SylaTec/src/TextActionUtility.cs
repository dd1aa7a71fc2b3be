/*
 * Maps a split-word text object's generated children back to its words. CollectWordsGameObject
 * walks lines and words in order and hands out children of the CharRoot, NonCharRoot and
 * EffectRoot containers, with one running index for each container. It therefore relies on those
 * children being in the same order as the words. GetWordLine turns a flat word index into its
 * line.
 */
using PriviZo.FlyingText3D;
using System.Collections.Generic;
using UnityEngine;

namespace SylaTec
{
    internal class TextActionUtility
    {
        /// <summary>
        /// Adds up word counts line by line and returns the first line whose running total exceeds
        /// wordIndex. With lines of 3 and 4 words, index 4 gives totals 3 then 7, so the second
        /// line. An index at or past the total word count returns null.
        /// </summary>
        public static LineInfo GetWordLine(TextObjectInfo textObjectInfo, int wordIndex)
        {
            int count = 0;
            LineInfo lineInfo = null;
            for (int i = 0; i < textObjectInfo.lineInfos.Count; i++)
            {
                count += textObjectInfo.lineInfos[i].wordInfos.Count;
                if (wordIndex < count)
                {
                    lineInfo = textObjectInfo.lineInfos[i];
                    break;
                }
            }
            return lineInfo;
        }

        public static Dictionary<WordInfo, List<Transform>> CollectWordsGameObject(TextObjectInfo textObjectInfo)
        {
            Dictionary<WordInfo, List<Transform>> res = new Dictionary<WordInfo, List<Transform>>();
            // Without a TextRoot child, the result is an empty dictionary.
            var textRoot = textObjectInfo.transform.Find("TextRoot");
            if (textRoot != null)
            {
                Transform charRoot = textRoot.Find("CharRoot");
                Transform nonCharRoot = textRoot.Find("NonCharRoot");
                Transform effectRoot = textRoot.Find("EffectRoot");
                int index = 0;
                int index2 = 0;
                int index3 = 0;
                for (int i = 0; i < textObjectInfo.lineInfos.Count; i++)
                {
                    var lineInfo = textObjectInfo.lineInfos[i];
                    int lastNonSpaceIndex = int.MaxValue; //最后一个不是空白字符的索引
                    // Scans back for the last word that is not a plain space or newline. If the
                    // line has none, the index stays int.MaxValue, and every word except a newline
                    // still claims effect children.
                    for (int m = lineInfo.wordInfos.Count - 1; m >= 0; --m)
                    {
                        if (lineInfo.wordInfos[m].charType != CharType.CHAR || (lineInfo.wordInfos[m].character != ' ' && lineInfo.wordInfos[m].character != '\n'))
                        {
                            lastNonSpaceIndex = m;
                            break;
                        }
                    }

                    for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                    {
                        WordInfo wordInfo = lineInfo.wordInfos[j];
                        List<Transform> trans = new List<Transform>();
                        if (wordInfo.charType == CharType.CHAR)
                        {
                            // Only glyphs that make a mesh with vertices have a CharRoot child, so
                            // other characters use up no index.
                            if (GenerateText.IsCanCreateMesh(wordInfo.character) && wordInfo.glyphData.verticeCount > 0)
                            {
                                trans.Add(charRoot.GetChild(index));
                                index++;
                            }
                            // Trailing spaces and newlines get no effect children, which matches
                            // the scan above.
                            if (j <= lastNonSpaceIndex && wordInfo.character != '\n')
                            {
                                int count = GetWordEffectCount(wordInfo);
                                for (int m = 0; m < count; ++m)
                                {
                                    trans.Add(effectRoot.GetChild(index3));
                                    index3++;
                                }
                            }
                        }
                        else
                        {
                            trans.Add(nonCharRoot.GetChild(index2));
                            index2++;
                        }

                        res[wordInfo] = trans;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Underline and hyperlink share one effect, strike adds one, and shadow adds one only for
        /// a glyph with a mesh, so the count is 0 to 3; null gives 0.
        /// </summary>
        private static int GetWordEffectCount(WordInfo wordInfo)
        {
            if (wordInfo == null)
            {
                return 0;
            }

            int count = 0;
            if (wordInfo.isUnderline || wordInfo.hasHyperlink)
            {
                count++;
            }
            if (wordInfo.isStrike)
            {
                count++;
            }
            if (wordInfo.isShadow && GenerateText.IsCanCreateMesh(wordInfo.character) && wordInfo.glyphData.verticeCount > 0)
            {
                count++;
            }

            return count;
        }
    }
}
