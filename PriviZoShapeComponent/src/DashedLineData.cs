/*
 * Turns a dash pattern stored as comma-separated text into a float array. It does this either per
 * instance through a cached property, or by type through the dashed-line list that ShapeInfo loads
 * from DashedConfig.json. Both paths parse each piece with float.Parse, so a piece that is not a
 * number throws.
 */
using System;
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Data;
using Newtonsoft.Json;
using SVGImporter.Utils;

namespace PriviZo.ShapeComponent
{
    public class DashedLineData : ShapeItemDataBase
    {
        /// <summary>
        /// 虚线的stroke-dasharray值，,号分割，如：2,5表示2px当线存在，5px的虚线
        /// </summary>
        public string strokeDashArray;

        private float[] _dashedArray;

        /// <summary>
        /// Parsed on the first read and cached, so later changes to strokeDashArray are not
        /// reflected. An empty or null string gives an empty array, and "2,5" gives [2, 5].
        /// </summary>
        public float[] DashedArray
        {
            get
            {
                if (_dashedArray == null)
                {
                    if (string.IsNullOrEmpty(strokeDashArray))
                    {
                        _dashedArray = new float[0];
                        return _dashedArray;
                    }

                    var temList = strokeDashArray.Split(',');

                    if (temList.Length > 0)
                    {
                        _dashedArray = new float[temList.Length];
                        for (var i = 0; i < temList.Length; i++)
                        {
                            _dashedArray[i] = float.Parse(temList[i]);
                        }
                    }
                    else
                    {
                        _dashedArray = new float[0];
                    }
                }

                return _dashedArray;
            }
        }

        /// <summary>
        /// Finds the entry whose id equals the enum's integer value and parses its pattern again on
        /// every call, with no caching. An unknown type yields an empty array.
        /// </summary>
        public static float[] GetDashedArray(DashedLineType type)
        {
            int typeInt = (int) type;
            string str = "";
            foreach (var item in ShapeInfo.Instance.ListDashedLineData)
            {
                // The loop does not stop at a match, so if several entries share the id, the last
                // one wins.
                if (item.id == typeInt)
                    str = item.strokeDashArray;
            }

            var res = new float[0];
            if (string.IsNullOrEmpty(str))
            {
                return res;
            }

            var temList = str.Split(',');

            if (temList.Length > 0)
            {
                res = new float[temList.Length];
                for (var i = 0; i < temList.Length; i++)
                {
                    res[i] = float.Parse(temList[i]);
                }
            }

            return res;
        }
    }
}
