/*
 * Saves files per file id and reports each result through FileManager on the main thread. SaveFile
 * clears the completed flag and starts the Save coroutine, which passes the data to the parse
 * module and waits ten seconds before reporting a timeout. Whichever of the real result or that
 * timeout reaches SaveCompleted first sets the flag, and the later call is ignored. A version
 * counter limits the timeout report to the latest save.
 */
using ND3DPPTCommon;
using GalroRo;
using PriviZo.PPTParse;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SylaTec.LO
{
    internal class LOSaveFactory
    {
        /// <summary>
        /// Save锁
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// 执行保存的字典，key是文件id
        /// </summary>
        private static Dictionary<string, LOSaveFactory> _dic = new Dictionary<string, LOSaveFactory>();

        /// <summary>
        /// 是否保存完成
        /// </summary>
        private bool _saveCompleted;

        /// <summary>
        /// 当前保存的序号
        /// </summary>
        private int _saveVersion;

        /// <summary>
        /// 获取保存实例
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public static LOSaveFactory GetInstance(string fileId)
        {
            // An instance is created on the first request for an id and kept; nothing in this
            // class removes it.
            if (!_dic.ContainsKey(fileId))
            {
                lock (_dic)
                {
                    if (!_dic.ContainsKey(fileId))
                    {
                        _dic[fileId] = new LOSaveFactory();
                    }
                }
            }

            return _dic[fileId];
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="fileData"></param>
        public void SaveFile(string fileData)
        {
            // The flag is cleared before the coroutine starts, so the next SaveCompleted call is
            // reported.
            _saveCompleted = false;
            Task.CreateTask(Save(fileData), true);
        }

        /// <summary>
        /// 保存pptx文件
        /// </summary>
        /// <param name="fileData"></param>
        private IEnumerator Save(string fileData)
        {
            // Example: save A takes version 1 and save B, started three seconds later, takes
            // version 2. At ten seconds A's check sees 2 and does nothing, while B's check at
            // thirteen seconds reports a timeout unless B's result arrived first.
            int version = ++_saveVersion;
            PPTParseModule.Instance.Save(fileData);

            yield return new WaitForSecondsRealtime(10f);

            // Runs after ten seconds unless a newer save has started. If the real result already arrived, the
            // completed flag makes this call do nothing.
            if (version == _saveVersion)
            {
                SaveCompleted("failed.pptx", "save timeout", false);
            }
        }

        /// <summary>
        /// 保存完成
        /// </summary>
        public void SaveCompleted(string savepath, string error, bool result)
        {
            // The flag is checked again inside the lock, so two results arriving together cannot
            // both report.
            if (!_saveCompleted)
            {
                lock (_locker)
                {
                    if (!_saveCompleted)
                    {
                        _saveCompleted = true;

                        // Both events are raised on the main thread for FileManager's current
                        // file, not a file looked up by id: first progress at 1, then completion
                        // with the result.
                        Loom.QueueOnMainThread(() =>
                        {
                            FileManager.Instance.InvokeFileSaveProgressChange(FileManager.Instance.CurrentFile, savepath, 1f);
                            FileManager.Instance.InvokeFileSaveCompeleted(FileManager.Instance.CurrentFile, savepath, result);
                        });

                        if (!result)
                        {
                            Debug.LogErrorFormat("## Uni Log ## Cls:LOParseManager Func:OnPPTSaveCompletedEvent error:{0}", error);
                        }
                    }
                }

            }

        }

    }
}
