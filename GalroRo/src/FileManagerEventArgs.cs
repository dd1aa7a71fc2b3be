using System;
using System.Collections.Generic;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;

namespace GalroRo
{
    #region PPT工程的相关EventArgs

    /// <summary>
    /// 关闭文件的参数
    /// </summary>
    public class FileCloseEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            // Null until set. The setter accepts any instance, including null.
            get { return file; }
            set { file = value; }
        }
    }

    /// <summary>
    /// 创建文件的参数
    /// </summary>
    public class FileCreateEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }
    }

    /// <summary>
    /// 打开文件事件的参数
    /// </summary>
    public class FileOpenStartEventArgs : EventArgs
    {
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string rather than null, so string calls work on a fresh
            // instance. The setter does not block null.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

    }

    /// <summary>
    /// 打开文件事件的参数
    /// </summary>
    public class FileOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string. Null is still accepted by the setter.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 打开的结果
        /// </summary>
        private bool result;
        /// <summary>
        /// 打开的结果
        /// </summary>
        public bool Result
        {
            // Defaults to false, so an instance whose result is never set reads as a failed open.
            get { return result; }
            set { result = value; }
        }

    }

    /// <summary>
    /// 打开文件进度的参数
    /// </summary>
    public class FileOpenProgressEventArgs : EventArgs
    {
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string. Null is still accepted by the setter.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private float progress;
        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // The value is stored with no clamping, and its scale (0 to 1 or 0 to 100) is not
            // fixed here. It defaults to 0.
            get { return progress; }
            set { progress = value; }
        }
    }

    /// <summary>
    /// 取消打开的参数
    /// </summary>
    public class FileOpenCancelEventArgs : EventArgs
    {
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 打开的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string. Null is still accepted by the setter.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }
    }

    /// <summary>
    /// 保存文件的参数
    /// </summary>
    public class FileSaveStartEventArgs : EventArgs
    {
        /// <summary>
        /// 保存的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 保存的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string. Null is still accepted by the setter.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }
    }

    /// <summary>
    /// 保存文件完成的参数
    /// </summary>
    public class FileSavedEventArgs : EventArgs
    {
        /// <summary>
        /// 保存的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 保存的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 保存操作的结果
        /// </summary>
        private bool result;
        /// <summary>
        /// 保存操作的结果
        /// </summary>
        public bool Result
        {
            // Defaults to false, so an unset instance reports a failed save.
            get { return result; }
            set { result = value; }
        }
    }

    /// <summary>
    /// 关闭文件进度的参数
    /// </summary>
    public class FileCloseProgressEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private float progress;
        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // No range is enforced, and the default is 0.
            get { return progress; }
            set { progress = value; }
        }
    }

    /// <summary>
    /// 保存文件进度的参数
    /// </summary>
    public class FileSaveProgressEventArgs : EventArgs
    {
        /// <summary>
        /// 保存的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 保存的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private float progress;
        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // No range is enforced, and the default is 0.
            get { return progress; }
            set { progress = value; }
        }
    }

    /// <summary>
    /// 备份文件开始事件的参数
    /// </summary>
    public class FileBackupStartEventArgs : EventArgs
    {
        /// <summary>
        /// 备份的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 备份的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }
    }

    /// <summary>
    /// 备份文件完成
    /// </summary>
    public class FileBackupedEventArgs : EventArgs
    {
        /// <summary>
        /// 备份的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 备份的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 备份操作的结果
        /// </summary>
        private bool result;
        /// <summary>
        /// 备份操作的结果
        /// </summary>
        public bool Result
        {
            // Defaults to false, so an unset instance reports a failed backup.
            get { return result; }
            set { result = value; }
        }
    }

    /// <summary>
    /// 备份文件进度
    /// </summary>
    public class FileBackupProgressEventArgs : EventArgs
    {
        /// <summary>
        /// 备份的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 备份的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private float progress;
        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // No range is enforced, and the default is 0.
            get { return progress; }
            set { progress = value; }
        }
    }

    /// <summary>
    /// 文件的状态发生了改变
    /// </summary>
    public class FileStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 当前文件的状态
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// 当前文件的状态
        /// </summary>
        public bool IsDirty
        {
            // Defaults to false until set.
            get { return isDirty; }
            set { isDirty = value; }
        }

        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }
    }

    /// <summary>
    /// 文件导入开始事件的参数
    /// </summary>
    public class FileImportStartEventArgs : EventArgs
    {
        /// <summary>
        /// 导入的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 导入的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string. Null is still accepted by the setter.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 导入的目标文件对象
        /// </summary>
        private FileInstance targetFile;
        /// <summary>
        ///  导入的目标文件对象
        /// </summary>
        public FileInstance TargetFile
        {
            // Null until set. The import path and the target file are separate values.
            get { return targetFile; }
            set { targetFile = value; }
        }
    }

    /// <summary>
    /// 文件导入完成的参数
    /// </summary>
    public class FileImportCompeletedEventArgs : EventArgs
    {
        /// <summary>
        /// 导入的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 导入的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 导入的结果
        /// </summary>
        private bool result;
        /// <summary>
        /// 导入的结果
        /// </summary>
        public bool Result
        {
            // Defaults to false, so an unset instance reports a failed import.
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// 导入结果对应的消息
        /// </summary>
        private string message = string.Empty;
        /// <summary>
        /// 导入结果对应的消息
        /// </summary>
        public string Message
        {
            // Starts as an empty string, not null. The setter still accepts null.
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// 导入的目标文件对象
        /// </summary>
        private FileInstance targetFile;
        /// <summary>
        ///  导入的目标文件对象
        /// </summary>
        public FileInstance TargetFile
        {
            get { return targetFile; }
            set { targetFile = value; }
        }

    }

    /// <summary>
    /// 文件导入进度参数
    /// </summary>
    public class FileImportProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 导入的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 导入的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private float progress;
        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // No range is enforced, and the default is 0.
            get { return progress; }
            set { progress = value; }
        }

        /// <summary>
        /// 导入的目标文件对象
        /// </summary>
        private FileInstance targetFile;
        /// <summary>
        ///  导入的目标文件对象
        /// </summary>
        public FileInstance TargetFile
        {
            get { return targetFile; }
            set { targetFile = value; }
        }
    }

    /// <summary>
    /// 文件导出开始事件的参数
    /// </summary>
    public class FileExportStartEventArgs : EventArgs
    {
        /// <summary>
        /// 导出的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 导出的文件的路径
        /// </summary>
        public string FilePath
        {
            // Starts as an empty string. Null is still accepted by the setter.
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 导出的数据源
        /// </summary>
        private object dataSource;
        /// <summary>
        ///  导出的数据源
        /// </summary>
        public object DataSource
        {
            // Typed as object, so receivers must cast it to the type the exporter used. It is null
            // until set.
            get { return dataSource; }
            set { dataSource = value; }
        }
    }

    /// <summary>
    /// 文件导出完成事件的参数
    /// </summary>
    public class FileExportCompeletedEventArgs : EventArgs
    {
        /// <summary>
        /// 导出的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 导出的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 导出的数据源
        /// </summary>
        private object dataSource;
        /// <summary>
        ///  导出的数据源
        /// </summary>
        public object DataSource
        {
            // Typed as object, as in the start event. Receivers cast it and must allow for null.
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// 导出的结果
        /// </summary>
        private bool result;
        /// <summary>
        /// 导出的结果
        /// </summary>
        public bool Result
        {
            // Defaults to false, so an unset instance reports a failed export.
            get { return result; }
            set { result = value; }
        }
    }

    /// <summary>
    /// 文件导出进度事件的参数
    /// </summary>
    public class FileExportProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 导出的文件的路径
        /// </summary>
        private string filePath = string.Empty;
        /// <summary>
        /// 导出的文件的路径
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// 导出的数据源
        /// </summary>
        private object dataSource;
        /// <summary>
        ///  导出的数据源
        /// </summary>
        public object DataSource
        {
            // Typed as object and null until set.
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// 进度
        /// </summary>
        private float progress;
        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // No range is enforced, and the default is 0.
            get { return progress; }
            set { progress = value; }
        }
    }

    /// <summary>
    /// 文件切换事件的参数
    /// </summary>
    public class FileSwitchEventArgs : EventArgs
    {
        /// <summary>
        /// 前一个文件
        /// </summary>
        private FileInstance oldFile;
        /// <summary>
        ///  前一个文件
        /// </summary>
        public FileInstance OldFile
        {
            // Null until set, for example when no file was active before the switch.
            get { return oldFile; }
            set { oldFile = value; }
        }

        /// <summary>
        /// 当前文件
        /// </summary>
        private FileInstance currentFile;
        /// <summary>
        /// 当前文件
        /// </summary>
        public FileInstance CurrentFile
        {
            // Null until set. It may be the same instance as OldFile, since nothing here prevents
            // that.
            get { return currentFile; }
            set { currentFile = value; }
        }
    }

    #endregion


    #region PPT工程的相关EventArgs

    /// <summary>
    /// 加载场景的参数
    /// </summary>
    public class LoadSceneEventArgs : EventArgs
    {
        private string _resID;
        public string ResID
        {
            // Unlike FilePath in the file events, these strings start as null, not empty.
            get { return _resID; }
            set { _resID = value; }
        }

        private string _sceneID;
        public string SceneID
        {
            // Null by default, so check it before use.
            get { return _sceneID; }
            set { _sceneID = value; }
        }

        private string _buildParam;
        public string BuildParam
        {
            // Null by default. Its format is not checked here.
            get { return _buildParam; }
            set { _buildParam = value; }
        }
    }

    /// <summary>
    /// 文件添加入队列后抛出的事件
    /// </summary>
    public class FileAddEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            // Null until set. The setter accepts any instance, including null.
            get { return file; }
            set { file = value; }
        }
    }

    #endregion 

    #region 页面的相关EventArgs

    /// <summary>
    /// 页面创建成功的参数
    /// </summary>
    public class PageCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 创建出来的页面列表
        /// </summary>
        private List<PageInstance> pages;
        /// <summary>
        /// 创建出来的页面列表
        /// </summary>
        public List<PageInstance> Pages
        {
            // Null until set. An empty list and null are both possible and are handled differently
            // by foreach.
            get { return pages; }
            set { pages = value; }
        }
    }

    /// <summary>
    /// 页面添加成功
    /// </summary>
    public class PageAddEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 要添加的页面
        /// </summary>
        private List<PageInstance> pages;
        /// <summary>
        /// 要添加的页面
        /// </summary>
        public List<PageInstance> Pages
        {
            // Null by default, so subscribers must check it before enumerating.
            get { return pages; }
            set { pages = value; }
        }

        /// <summary>
        /// 要添加的页面在文件集合中的下标列表
        /// </summary>
        private List<int> indexs;
        /// <summary>
        /// 要添加的页面在文件集合中的下标列表
        /// </summary>
        public List<int> Indexs
        {
            // Null by default. It is meant to pair with Pages, but nothing enforces equal counts
            // or matching order.
            get { return indexs; }
            set { indexs = value; }
        }
    }

    /// <summary>
    /// 页面移除成功的参数
    /// </summary>
    public class PageRemoveEventArgs : EventArgs
    {
        /// <summary>
        /// 要操作的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要操作的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 被移除的页面
        /// </summary>
        private List<PageInstance> pages;
        /// <summary>
        /// 被移除的页面
        /// </summary>
        public List<PageInstance> Pages
        {
            // Null by default, so subscribers must check it before enumerating.
            get { return pages; }
            set { pages = value; }
        }

        /// <summary>
        /// 要移除的页面在文件集合中的下标列表
        /// </summary>
        private List<int> indexs;
        /// <summary>
        /// 要移除的页面在文件集合中的下标列表
        /// </summary>
        public List<int> Indexs
        {
            // Null by default. As with the add case, its length is not checked against Pages.
            get { return indexs; }
            set { indexs = value; }
        }
    }

    /// <summary>
    /// 页面切换的参数
    /// </summary>
    public class PageSwitchEventArgs : EventArgs
    {
        /// <summary>
        /// 被切换的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  被切换的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 原始的页面
        /// </summary>
        private int lastIndex = -1;
        /// <summary>
        /// 原始的页面
        /// </summary>
        public int LastIndex
        {
            // -1 marks no previous page, for example when no page was current before the switch.
            // Any int is accepted.
            get { return lastIndex; }
            set { lastIndex = value; }
        }

        /// <summary>
        /// 切换后的页面
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// 切换后的页面
        /// </summary>
        public int CurrentIndex
        {
            // -1 until set. Nothing checks it against the page count of File.
            get { return currentIndex; }
            set { currentIndex = value; }
        }
    }

    /// <summary>
    /// 打开页面相关数据准备完成的参数
    /// </summary>
    public class FileOpenPagePreparedEventArgs : EventArgs
    {
        /// <summary>
        /// 要打开的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  要打开的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 页面索引
        /// </summary>
        private int pageIndex = -1;
        /// <summary>
        /// 页面索引
        /// </summary>
        public int PageIndex
        {
            // Defaults to -1, so a reader that indexes with it unset goes out of range. The class
            // does not keep it in step with Page.
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        /// <summary>
        /// 要打开的页面对象
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 要打开的页面对象
        /// </summary>
        public PageInstance Page
        {
            // Null by default. It is not checked against PageIndex.
            get { return page; }
            set { page = value; }
        }
    }

    /// <summary>
    /// 页面移动的参数
    /// </summary>
    public class PageMoveEventArgs : EventArgs
    {
        /// <summary>
        /// 被移动页面所在的文件对象
        /// </summary>
        private FileInstance file;
        /// <summary>
        ///  被移动页面所在的文件对象
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            // Only code in this assembly can set this; outside subscribers can read it but not
            // assign it. Left unset, it is null.
            internal set { file = value; }
        }

        /// <summary>
        /// 页面移动相关信息列表
        /// </summary>
        private List<PageMoveInfo> listPageMoveInfos = new List<PageMoveInfo>();
        /// <summary>
        /// 页面移动相关信息列表
        /// </summary>
        public List<PageMoveInfo> PageMoveInfos
        {
            get { return listPageMoveInfos; }
            // Starts as an empty list, so a new instance can be read or added to without a null
            // check. The internal setter can still replace it with null, and nothing here stops
            // that.
            internal set { listPageMoveInfos = value; }
        }
    }

    #endregion

    #region Item相关EventArgs

    /// <summary>
    /// ppt条目建立成功事件的参数
    /// </summary>
    public class ItemCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 建立的条目集合
        /// </summary>
        private List<BaseInstance> listItems = new List<BaseInstance>();
        /// <summary>
        /// 建立的条目集合
        /// </summary>
        public List<BaseInstance> Items
        {
            // Starts empty rather than null. The public setter can still assign null.
            get { return listItems; }
            set { listItems = value; }
        }
    }

    /// <summary>
    /// ppt条目添加成功事件的参数
    /// </summary>
    public class ItemAddEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 添加的条目集合
        /// </summary>
        private List<BaseInstance> listItems = new List<BaseInstance>();
        /// <summary>
        /// 添加的条目集合
        /// </summary>
        public List<BaseInstance> Items
        {
            // Starts empty rather than null. The public setter can still assign null.
            get { return listItems; }
            set { listItems = value; }
        }

        /// <summary>
        /// 条目的动作集合
        /// </summary>
        private List<ActionData> listActions = new List<ActionData>();
        /// <summary>
        /// 条目的动作集合
        /// </summary>
        public List<ActionData> Actions
        {
            // Starts empty even when the added items carry no actions. The setter accepts null.
            get { return listActions; }
            set { listActions = value; }
        }

    }

    /// <summary>
    /// ppt条目移除成功事件的参数
    /// </summary>
    public class ItemRemoveEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 移除的条目集合
        /// </summary>
        private List<BaseInstance> listItems = new List<BaseInstance>();
        /// <summary>
        /// 移除的条目集合
        /// </summary>
        public List<BaseInstance> Items
        {
            // Starts empty rather than null. The setter accepts null.
            get { return listItems; }
            set { listItems = value; }
        }
    }

    #endregion

    #region Action相关EventArgs

    /// <summary>
    /// action添加成功事件的参数
    /// </summary>
    public class ActionAddEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 被添加的action集合
        /// </summary>
        private List<ActionData> listActions;
        /// <summary>
        /// 被添加的action集合
        /// </summary>
        public List<ActionData> Actions
        {
            // Null by default, unlike the lists in the Item classes, which start empty.
            get { return listActions; }
            set { listActions = value; }
        }

        /// <summary>
        /// 被添加的action对应的下标集合
        /// </summary>
        private List<int> listActionIndexs;
        /// <summary>
        /// 被添加的action对应的下标集合
        /// </summary>
        public List<int> ActionIndexs
        {
            // Null by default. Each entry is meant to pair with Actions, but the counts are not
            // checked here.
            get { return listActionIndexs; }
            set { listActionIndexs = value; }
        }
    }

    /// <summary>
    /// action移除成功事件的参数
    /// </summary>
    public class ActionRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 被移除的action集合
        /// </summary>
        private List<ActionData> listActions;
        /// <summary>
        /// 被移除的action集合
        /// </summary>
        public List<ActionData> Actions
        {
            // Null by default, so check it before enumerating.
            get { return listActions; }
            set { listActions = value; }
        }

    }

    /// <summary>
    /// action移动的参数
    /// </summary>
    public class ActionMoveEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 被移动的action集合
        /// </summary>
        private List<ActionMoveInfo> listActionMoveInfos = new List<ActionMoveInfo>();
        /// <summary>
        /// 被移动的action集合
        /// </summary>
        public List<ActionMoveInfo> ActionMoveInfos
        {
            get { return listActionMoveInfos; }
            // Starts as an empty list that code outside the assembly can add to but not replace.
            // Only the internal setter can swap it, and it accepts null.
            internal set { listActionMoveInfos = value; }
        }

    }

    #endregion

    #region KnowledgeCard相关EventArgs

    /// <summary>
    /// 知识卡片事件的参数
    /// </summary>
    public class KnowledgeCardEventArgs : EventArgs
    {
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 知识卡片下标
        /// </summary>
        private List<int> listIndexs;
        /// <summary>
        /// 知识卡片下标
        /// </summary>
        public List<int> Indexs
        {
            // Null by default. Duplicate or out-of-range indexes are stored as given.
            get { return listIndexs; }
            set { listIndexs = value; }
        }

    }

    /// <summary>
    /// action速度类型改变事件的参数
    /// </summary>
    public class ActionSpeedTypeChangeEventArgs : EventArgs
    {

        /// <summary>
        /// 被改变的action集合
        /// </summary>
        private List<ActionData> listActions;
        /// <summary>
        /// 被改变的action集合
        /// </summary>
        public List<ActionData> Actions
        {
            get { return listActions; }
            // Unlike the item lists, this starts as null, so readers must check it before
            // enumerating. Only this assembly can assign it.
            internal set { listActions = value; }
        }

        /// <summary>
        /// 处理后的action集合
        /// </summary>
        private List<ActionData> listDealActions;
        /// <summary>
        /// 处理后的action集合
        /// </summary>
        public List<ActionData> DealActions
        {
            get { return listDealActions; }
            // Null until this assembly assigns it. The class does not require it to match Actions
            // in count or order.
            internal set { listDealActions = value; }
        }

        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            // Internal setter: subscribers outside the assembly get a read-only file reference. It
            // is null until set.
            internal set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            // Internal setter, like File. It stays null when no page is assigned.
            internal set { page = value; }
        }
    }

    /// <summary>
    /// action开始类型改变事件的参数
    /// </summary>
    public class ActionStartTypeChangeEventArgs : EventArgs
    {

        /// <summary>
        /// 被改变的action集合
        /// </summary>
        private List<ActionData> listActions;
        /// <summary>
        /// 被改变的action集合
        /// </summary>
        public List<ActionData> Actions
        {
            // Null by default, as in the speed-type class. It can only be set from inside this
            // assembly.
            get { return listActions; }
            internal set { listActions = value; }
        }

        /// <summary>
        /// 处理后的action集合
        /// </summary>
        private List<ActionData> listDealActions;
        /// <summary>
        /// 处理后的action集合
        /// </summary>
        public List<ActionData> DealActions
        {
            // Null until set. Nothing here ties its length or order to Actions.
            get { return listDealActions; }
            internal set { listDealActions = value; }
        }

        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            // Only this assembly can assign it. It is null until then.
            internal set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            // Only this assembly can assign it. It is null until then.
            internal set { page = value; }
        }
    }

    /// <summary>
    /// action声音类型改变事件的参数
    /// </summary>
    public class ActionSoundTypeChangeEventArgs : EventArgs
    {

        /// <summary>
        /// 被改变的action集合
        /// </summary>
        private List<ActionData> listActions;
        /// <summary>
        /// 被改变的action集合
        /// </summary>
        public List<ActionData> Actions
        {
            // Null by default, so check it before use. Only this assembly can set it.
            get { return listActions; }
            internal set { listActions = value; }
        }

        /// <summary>
        /// 处理后的action集合
        /// </summary>
        private List<ActionData> listDealActions;
        /// <summary>
        /// 处理后的action集合
        /// </summary>
        public List<ActionData> DealActions
        {
            // Null until set. It is not checked against Actions.
            get { return listDealActions; }
            internal set { listDealActions = value; }
        }

        /// <summary>
        /// 所要操作的文件
        /// </summary>
        private FileInstance file;
        /// <summary>
        /// 所要操作的文件
        /// </summary>
        public FileInstance File
        {
            get { return file; }
            // Only this assembly can assign it. It is null until then.
            internal set { file = value; }
        }

        /// <summary>
        /// 所要操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 所要操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            // Only this assembly can assign it. It is null until then.
            internal set { page = value; }
        }
    }

    #endregion

    #region 一些辅助类

    /// <summary>
    /// 页面操作信息
    /// </summary>
    public class PageMoveInfo
    {
        
        /// <summary>
        /// 被操作的页面
        /// </summary>
        private PageInstance page;
        /// <summary>
        /// 被操作的页面
        /// </summary>
        public PageInstance Page
        {
            get { return page; }
            // Null until set, and only this assembly can set it.
            internal set { page = value; }
        }

        /// <summary>
        /// 页面开始位置
        /// </summary>
        private int preIndex = -1;
        /// <summary>
        /// 页面开始位置
        /// </summary>
        public int PreIndex
        {
            // -1 means no start position has been recorded. The setter accepts any int, with no
            // range check against the page list.
            get { return preIndex; }
            internal set { preIndex = value; }
        }

        /// <summary>
        /// 页面最终移动的位置
        /// </summary>
        private int targetIndex = -1;
        /// <summary>
        /// 页面最终移动的位置
        /// </summary>
        public int TargetIndex
        {
            // Also -1 until set. Start and target may be equal, and nothing here rejects that.
            get { return targetIndex; }
            internal set { targetIndex = value; }
        }
    }

    /// <summary>
    /// 动作操作相关信息
    /// </summary>
    public class ActionMoveInfo
    {
        
        /// <summary>
        /// 动作数据
        /// </summary>
        private ActionData actionData;
        /// <summary>
        /// 动作数据
        /// </summary>
        public ActionData ActionData
        {
            get { return actionData; }
            // Null until set, and only this assembly can set it.
            internal set { actionData = value; }
        }

        /// <summary>
        /// 动作的开始位置
        /// </summary>
        private int preIndex = -1;
        /// <summary>
        /// 动作的开始位置
        /// </summary>
        public int PreIndex
        {
            // -1 means no start position has been recorded. No bound is checked against the action
            // list.
            get { return preIndex; }
            internal set { preIndex = value; }
        }

        /// <summary>
        /// 动作移动的目标位置
        /// </summary>
        private int targetIndex = -1;
        /// <summary>
        /// 动作移动的目标位置
        /// </summary>
        public int TargetIndex
        {
            // -1 until set. The value is stored as given, with no range check.
            get { return targetIndex; }
            internal set { targetIndex = value; }
        }

    }

    #endregion

}
