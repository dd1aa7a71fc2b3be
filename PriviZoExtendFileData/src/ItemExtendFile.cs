/*
 * Represents one external file as a scene item. Create instantiates the pooled prefab, places it
 * using the data's transform values, and fills in its icon and its shortened name. SetFilePath
 * should run before Create, because Create reads the path and name. OpenFile first asks the system
 * to open the file and falls back to the Windows "Open with" dialog if that throws.
 */
using System;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.DataProvider.BaseData;
using Debug = UnityEngine.Debug;


namespace PriviZo.ExtendFileData
{
    public class ItemExtendFile : BaseInstance
    {
        private ItemDataExtendFile itemDataExtendFile;

        /// <summary>
        /// Both constructors assign Data to the same object held in itemDataExtendFile, so the base
        /// class and this class share one data instance.
        /// </summary>
        public ItemExtendFile()
        {
            itemDataExtendFile = new ItemDataExtendFile();
            this.Data = itemDataExtendFile;
        }

        public ItemExtendFile(ItemDataExtendFile data)
        {
            itemDataExtendFile = data;
            this.Data = itemDataExtendFile;
        }

        /// <summary>
        /// The prefab is instantiated only while Root is null, so repeated calls reuse the first
        /// instance. base.Create runs on every call.
        /// </summary>
        public override void Create(GameObject parent)
        {
            if (this.Root == null)
            {
                GameObject prefab = ObjectPool<GameObject>.Get(StringDefine.ITEM_PREFAB);
                this.Root = GameObject.Instantiate(prefab);
                if (this.Root != null)
                {
                    Transform transform = this.Root.transform;
                    transform.localPosition = itemDataExtendFile.LocalPosition;
                    transform.localRotation = Quaternion.Euler(itemDataExtendFile.LocalRotation);
                    transform.localScale = itemDataExtendFile.LocalScale;

                    // The prefab must contain children named "IconImg" with a RawImage and
                    // "FileName" with a Text component.
                    RawImage iconImg = transform.Find("IconImg").GetComponent<RawImage>();
                    Text fileName = transform.Find("FileName").GetComponent<Text>();
                    string extension = Path.GetExtension(itemDataExtendFile.fileName);
                    if (itemDataExtendFile != null)
                    {
                        iconImg.texture = FileIconHelper.Instance.GetFileIcon(itemDataExtendFile.AbsolutePath);
                    }
                    fileName.text = ExtendFileDataModule.OmitFileName(itemDataExtendFile.fileName);
                }
            }
            base.Create(parent);
        }

        public void SetFilePath(string filePath)
        {
            // An empty or null path logs an error and leaves the existing path and name unchanged.
            if (!string.IsNullOrEmpty(filePath))
            {
                itemDataExtendFile.AbsolutePath = filePath;
                itemDataExtendFile.fileName = Path.GetFileName(filePath);
            }
            else
            {
                Debug.LogError(string.Format("ItemExtendFile SetFilePath filePath is null"));
            }
        }

        public void OpenFile()
        {
            //判断文件是否存在
            if (string.IsNullOrEmpty(itemDataExtendFile.AbsolutePath) || !System.IO.File.Exists(itemDataExtendFile.AbsolutePath))
            {
                Debug.LogError(string.Format("ItemExtendFile OpenFile Not find file {0}", itemDataExtendFile.AbsolutePath));
                return;
            }
            // Set only after Process.Start returns without throwing, so the fallback runs only
            // when that first attempt fails.
            bool isOpenWithSystemShell = false;
            try
            {
                System.Diagnostics.Process.Start(itemDataExtendFile.AbsolutePath, itemDataExtendFile.fileName);
                isOpenWithSystemShell = true;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
            if (!isOpenWithSystemShell)
            {
                try
                {
                    Process process = new Process();
                    process.EnableRaisingEvents = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.FileName = "rundll32.exe";
                    // rundll32 runs shell32's OpenAs_RunDLL entry point, which shows the Windows
                    // "Open with" dialog for the path.
                    process.StartInfo.Arguments = string.Format("shell32,OpenAs_RunDLL {0}", itemDataExtendFile.AbsolutePath);
                    Debug.Log(string.Format("start relation process args {0}", process.StartInfo.Arguments));

                    process.Start();
                }
                catch (System.Exception e)
                {
                    Debug.Log(string.Format("start relation process error"));
                    Debug.LogError(e);
                }
            }
        }
    }
}
