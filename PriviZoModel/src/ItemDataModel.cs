/*
 * Holds the data of one library item: its count, animation info, original scale and rotation,
 * thumbnail and model kind, plus a progress flag whose enum names alias two values.
 */
using UnityEngine;
using PriviZo.DataProvider.BaseData;

namespace PriviZo.Model
{
    public class ItemDataModel : BaseData
    {
        public int nTotalNum = 1;
        public ThreeDModelAnimInfo model3DAnimInfo;
        public Vector3 originLocalScale = Vector3.one;
        public Quaternion originQua = Quaternion.identity;
        public string thumbPath = string.Empty;
        public ModelType modelType;
        public ModelProgres modelProgres;
        public string extData;
        public int thumbWidth;
        public int thumbHeight;
        public int oldIndex;
        public bool isChangeAngle = false;

        public enum ModelType
        {
            none,
            eduLibModel,
            VRLifeModel,
            boutique,
        }

        public enum ModelProgres
        {
            /// <summary>
            /// 没进度。
            /// </summary>
            NO,
            /// <summary>
            /// 有进度。
            /// </summary>
            YES,

            // The editor's names: a model still loading shows progress, a converted one not.
            Loading = YES,
            /// <summary>
            /// Because several names share a value, equality checks treat them as the same, a
            /// switch can label each value only once, and ToString may return any of the names.
            /// </summary>
            LOADING = YES,
            NoProcess = NO,
            Converted = NO
        }
    }
}
