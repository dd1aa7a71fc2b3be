/*
 * Holds a loaded scene node's state on its GameObject. Load fills every property, GetBuildParam
 * reads DataTag and Data to rebuild the "tag|json" string, and GetDependResourceIDs hands out
 * DataResList.
 */
using UnityEngine;
using PriviZo.DataProvider.BaseData;
using System.Collections.Generic;
namespace CalsaVo
{
    public class SceneNodeDataComponent : MonoBehaviour
    {
        private BaseData data;

        /// <summary>
        /// 数据显示对象，用于状态监测与修改。存储的为实际类型对象
        /// </summary>
        public BaseData Data
        {
            get { return data; }
            set { data = value; }
        }

        private BaseInstance instance;
        
        public BaseInstance Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        private string dataString=string.Empty;
        /// <summary>
        /// 数据构建字符串，用于保存，存储为string数据
        /// </summary>
       public string DataString
        {
            get { return dataString; }
            set { dataString = value; }
        }

       private string dataTag=string.Empty;

       public string DataTag
        {
            get { return dataTag; }
            set { dataTag = value; }
        }

       /// <summary>
       /// Starts as an empty list so Load can add to it without a null check. If the setter assigns
       /// null, GetDependResourceIDs falls back to an empty list.
       /// </summary>
       private List<string> dataResList = new List<string>();

       public List<string> DataResList
       {
           get { return dataResList; }
           set { dataResList = value; }
       }
        
    }
}
