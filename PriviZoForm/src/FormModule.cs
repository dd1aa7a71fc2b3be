using System.Collections.Generic;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格模块：读取表格资源包，记录当前选中的表格与文字输入
    /// </summary>
    public class FormModule
    {
        private static FormModule _instance;

        public static FormModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FormModule();
                }
                return _instance;
            }
        }

        public string AssetBundlePath { get; private set; }
        public ItemFormComp CurrentSelectedItemForm { get; set; }
        public List<ItemFormComp> CurrentSelectedItemFormList { get; set; }
        public int CurrentPageIndex { get; set; }
        public FlyingText3DInput FlyingTextInput { get; set; }

        public bool IsInputing
        {
            get { return FlyingTextInput != null && FlyingTextInput.enabled; }
        }

        private FormModule()
        {
            CurrentSelectedItemFormList = new List<ItemFormComp>();
        }

        /// <summary>
        /// 从资源包读取表格、竖线和横线的预制体
        /// </summary>
        public void Initialize(string abPath)
        {
            AssetBundlePath = abPath;
            FormConfig.TablePrefab = FormUtility.GetAssetFromAssetBundle<GameObject>(abPath, "Table");
            FormConfig.VertLine = FormUtility.GetAssetFromAssetBundle<GameObject>(abPath, "VertLine");
            FormConfig.HoriLine = FormUtility.GetAssetFromAssetBundle<GameObject>(abPath, "HoriLine");
            if (FormConfig.TablePrefab == null)
            {
                Debug.LogError("Can't load form asset bundle " + abPath);
            }
        }
    }
}
