/*
 * Shares Material instances among charts through one static, process-wide list. Each entry is
 * keyed by chart id plus a material description (type, two colours and a texture name) and carries
 * a reference count. Get finds a match and increments its count. Set appends an entry with a count
 * of 1 and does no duplicate check. The two Delete overloads either decrement matching entries,
 * removing them at zero, or drop every entry of a chart. Removing an entry only takes it out of
 * the list; the Material itself is not destroyed here. Entries are structs, so every change is
 * made on a copy that is written back into the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 图表材质池
    /// </summary>
    public class ChartMaterialPool
    {
        /// <summary>
        /// 材质池
        /// </summary>
        static List<PoolInfo> materialPool = new List<PoolInfo>();
        public struct PoolInfo
        {
            /// <summary>
            /// 表id
            /// </summary>
            public string chartId;
            /// <summary>
            /// 类型
            /// </summary>
            public ChartMaterialType materialType;
            /// <summary>
            /// 颜色1
            /// </summary>
            public Color32 color1;
            /// <summary>
            /// 颜色2
            /// </summary>
            public Color32 color2;
            /// <summary>
            /// 纹理
            /// </summary>
            public string texture;
            /// <summary>
            /// 材质
            /// </summary>
            public Material material;
            /// <summary>
            /// 引用计数
            /// </summary>
            public int referenceCount;
            /// <summary>
            /// 判断处理否相等
            /// </summary>
            /// <param name="info"></param>
            /// <returns></returns>
            public bool Equal(ChartMaterialInfo info)
            {
                // Compares only the material description. The chart id is checked separately by
                // the callers.
                return materialType == info.materialType && color1.Equals(info.color1) && color2.Equals(info.color2) && texture == info.texture;
            }
            /// <summary>
            /// 赋值
            /// </summary>
            /// <param name="info"></param>
            public void CopyFrom(ChartMaterialInfo info) 
            {
                materialType = info.materialType;
                color1 = info.color1;
                color2 = info.color2;
                texture = info.texture;
            }
        }
        /// <summary>
        /// 获取材质
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static Material Get(string chartId, ChartMaterialInfo info)
        {
            // Returns the first match, so if Set added duplicates, the later copies are never
            // returned.
            for (int i = 0; i < materialPool.Count; i++)
            {
                if (materialPool[i].chartId == chartId && materialPool[i].Equal(info))
                {
                    PoolInfo tmp = materialPool[i];
                    tmp.referenceCount++;
                    // The list indexer returns a copy of the struct, so the incremented count has
                    // to be stored back.
                    materialPool[i] = tmp;
                    return materialPool[i].material;
                }
            }
            // A miss returns null and leaves the pool unchanged.
            return null;
        }
        /// <summary>
        /// 添加材质
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="info"></param>
        /// <param name="material"></param>
        public static void Set(string chartId, ChartMaterialInfo info, Material material)
        {
            PoolInfo poolInfo = new PoolInfo();
            poolInfo.CopyFrom(info);
            poolInfo.chartId = chartId;
            poolInfo.material = material;
            // A new entry starts with one reference, standing for the material just supplied.
            poolInfo.referenceCount = 1;
            materialPool.Add(poolInfo);
        }
        /// <summary>
        /// 删除材质
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="info"></param>
        public static void Delete(string chartId, ChartMaterialInfo info)
        {
            // Does not stop at the first match, so every matching entry is decremented. At zero,
            // the entry is removed and the index is not advanced, so the next entry, which shifted
            // into slot i, is still checked.
            for (int i = 0; i < materialPool.Count;)
            {
                if (materialPool[i].chartId == chartId && materialPool[i].Equal(info))
                {
                    PoolInfo tmp = materialPool[i];
                    tmp.referenceCount--;
                    if (tmp.referenceCount <= 0)
                    {
                        materialPool.RemoveAt(i);
                        continue;
                    }
                    else 
                    {
                        materialPool[i] = tmp;
                    }
                }
                i++;
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="chartId"></param>
        public static void Delete(string chartId)
        {
            // Removes every entry of the chart regardless of its reference count. The index stays
            // in place after each removal.
            for (int i = 0; i < materialPool.Count; )
            {
                if (materialPool[i].chartId == chartId)
                {
                    materialPool.RemoveAt(i);
                    continue;
                }
                i++;
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        public static void Clear() 
        {
            materialPool.Clear();
        }
    }
}
