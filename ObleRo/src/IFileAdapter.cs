using System;
using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace ObleRo
{
    /// <summary>
    /// Opens, saves and closes files and adds and deletes their pages and items in the file's scenes.
    /// </summary>
    public interface IFileAdapter
    {
        event EventHandler<FileLoadCompeletedEventArgs> FileLoadCompeleted;
        event EventHandler<PageLoadStartEventArgs> PageLoadStart;
        event EventHandler<PageLoadCompeletedEventArgs> PageLoadCompeleted;
        event EventHandler<ItemLoadCompeletedEventArgs> ItemLoadCompeleted;
        event EventHandler<FileOpenProgeressEventArgs> FileOpenProgressChanged;
        event EventHandler<FileOpenCompeletedEventArgs> FileOpenCompeleted;
        event EventHandler<FileSaveCompeletedEventArgs> FileSaveCompeleted;
        event EventHandler<FileSaveProgressEventArgs> FileSaveProgress;
        event EventHandler<StartLoadSceneEventArgs> StartLoadSceneHandler;

        void Release();
        void Load(string filePath);
        void StopLoad(string filePath);
        void Save(BaseInstance fileInstance, List<BaseInstance> listPageInstances, string sceneId, string filePath, object tag = null);
        void DeleteFile(BaseInstance fileInstance);
        void DeletePage(BaseInstance pageInstance);
        void DeleteItem(BaseInstance pageInstance, BaseInstance itemInstance);
        void AddFile(BaseInstance fileInstance, InstanceCreateCallBack callBack);
        void AddPage(BaseInstance fileInstance, BaseInstance pageInstance, InstanceCreateCallBack callBack);
        void AddItem(BaseInstance pageInstance, BaseInstance itemInstance, InstanceCreateCallBack callBack);
        void RemoveRes(BaseInstance instance);
        void RemoveRes(BaseInstance instance, string resId);
        void AddRes(BaseInstance instance, string resId);
    }
}
