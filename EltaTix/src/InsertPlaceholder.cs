using System.Collections.Generic;
using EltaTix.ResourcesCenterData;
using EltaTix.ResourcesCenterData.DataModel;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine.Events;

namespace EltaTix
{
    /// <summary>
    /// 占位插入：the resource is downloaded and, once its file is there, inserted on the page that
    /// was current (or the given page) when the insert was asked for.
    /// </summary>
    public class InsertPlaceholder
    {
        public void FakeInsert(string category, ResourceEntity entity, int pageIndex = -1)
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            if (file == null || entity == null)
            {
                return;
            }
            PageInstance page = pageIndex >= 0 ? FileManager.Instance.GetPage(file, pageIndex) : file.CurrentPage;
            UnityAction<string, List<string>> onFinish = null;
            onFinish = (identifier, paths) =>
            {
                if (identifier != entity.Identifier)
                {
                    return;
                }
                ResourcesCenterDataMgr.Instance.RemoveDownloadFinishEventListener(onFinish);
                if (paths == null || paths.Count == 0 || !FileManager.Instance.ContainPage(file, page))
                {
                    return;
                }
                FileManager.Instance.SwitchCurrentPage(file, page);
                new InsertItemModel().Insert(paths[0], null);
            };
            ResourcesCenterDataMgr.Instance.AddDownloadFinishEventListener(onFinish);
            ResourcesCenterDataMgr.Instance.DownloadFile(category, entity);
        }
    }
}
