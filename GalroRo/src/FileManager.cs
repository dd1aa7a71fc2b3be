/*
 * Keeps the process-wide list of open presentation files and is the hub between callers, the
 * container-resolved IFileAdapter and UI listeners. Public methods change files, pages, items and
 * actions, then raise matching weak events; loading and saving are handed to the adapter, whose
 * callbacks (subscribed once in the private constructor) update FileInstance and PageInstance
 * state and raise the open, save and backup events. Three shared collections hold state, each
 * locked on itself: the file list, a map from file to a FileStream held open on its path, and a
 * map of dirty flags. Initialize sets up the resource cache, container and panorama manager, and
 * Release undoes the listener and cache setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using ObleRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using GarreLor;
using UnityEngine;
using PRIRAVEXCommon;
using PriviZo.Panorama;

namespace GalroRo
{
	/// <summary>
	/// Reached only through Instance: the constructor is private, so the adapter subscriptions made
	/// in it happen once for the single instance.
	/// </summary>
	public class FileManager
	{
		/// <summary>
		/// May be null: nothing sets it until the first SwitchCurrentFile, and closing the last
		/// open file switches it to null.
		/// </summary>
		private FileInstance currentFile;
		//当前文件
		public FileInstance CurrentFile
		{
			get { return currentFile; }
			// Only SwitchCurrentFile assigns through this setter, so every change of current file
			// is bracketed by the switch start and switch completed events.
			private set { currentFile = value; }
		}
		//当前页码
		public int CurrentFileIndex
        {
            get
            {
				// Stays -1 when there is no current file or it is no longer in the list, because
				// List.IndexOf returns -1 for an entry it cannot find.
				int index = -1;
                lock(listFiles)
                {
					index = listFiles.IndexOf(currentFile);
                }
                
                return index;
            }
        }
		//文件总数
		public int FileCount
        {
            get
            {
				int count = 0;
                // Read under the same lock that AddFile and RemoveFile take, so the count matches
                // a finished add or remove rather than one in progress.
                lock(listFiles)
                {
					count = listFiles.Count;
                }
                
                return count;
            }
        }
		//文件实例列表
		private List<FileInstance> listFiles = new List<FileInstance>();
		//关联关系
		private Dictionary<FileInstance, FileStream> dicFileRelation = new Dictionary<FileInstance, FileStream>();
		//状态
		private Dictionary<FileInstance, bool> dicFileStatus = new Dictionary<FileInstance, bool>();

		#region event

		//添加
		private WeakEvent<EventHandler<FileAddEventArgs>> weakOnFileAdd = new WeakEvent<EventHandler<FileAddEventArgs>>();
		/// <summary>
		/// Every public event in this region has this shape: add and remove forward to a WeakEvent
		/// holder, and the class raises through the holder's Raise, so subscribers live in that
		/// holder rather than in a compiler-generated delegate field.
		/// </summary>
		public event EventHandler<FileAddEventArgs> OnFileAdd
		{
			add { weakOnFileAdd.Add(value); }
			remove { weakOnFileAdd.Remove(value); }
		}
		//文件创建开始
		private WeakEvent<EventHandler<EventArgs>> weakOnFileCreateStart = new WeakEvent<EventHandler<EventArgs>>();
		/// <summary>
		/// Raised only by Create, before the new FileInstance exists.
		/// </summary>
		public event EventHandler<EventArgs> OnFileCreateStart
		{
			add { weakOnFileCreateStart.Add(value); }
			remove { weakOnFileCreateStart.Remove(value); }
		}
		//文件创建完成
		private WeakEvent<EventHandler<FileCreateEventArgs>> weakOnFileCreateCompeleted = new WeakEvent<EventHandler<FileCreateEventArgs>>();
		/// <summary>
		/// Raised by Create after the new file is already in the list, so OnFileAdd has fired for
		/// it first.
		/// </summary>
		public event EventHandler<FileCreateEventArgs> OnFileCreateCompeleted
		{
			add { weakOnFileCreateCompeleted.Add(value); }
			remove { weakOnFileCreateCompeleted.Remove(value); }
		}
		//开始打开文件
		private WeakEvent<EventHandler<FileOpenStartEventArgs>> weakOnFileOpenStart = new WeakEvent<EventHandler<FileOpenStartEventArgs>>();
		/// <summary>
		/// Raised by Open just before the adapter Load is requested, and by either
		/// InvokeFileOpenStart overload; the single-argument overload leaves File unset.
		/// </summary>
		public event EventHandler<FileOpenStartEventArgs> OnFileOpenStart
		{
			add { weakOnFileOpenStart.Add(value); }
			remove { weakOnFileOpenStart.Remove(value); }
		}

		//文件打开进度改变事件
		private WeakEvent<EventHandler<FileOpenProgressEventArgs>> weakOnFileOpenProgressChanged = new WeakEvent<EventHandler<FileOpenProgressEventArgs>>();
		public event EventHandler<FileOpenProgressEventArgs> OnFileOpenProgressChanged
		{
			add { weakOnFileOpenProgressChanged.Add(value); }
			remove { weakOnFileOpenProgressChanged.Remove(value); }
		}
		//打开文件时，一页准备好了
		private WeakEvent<EventHandler<FileOpenPagePreparedEventArgs>> weakOnFileOpenPagePrepared = new WeakEvent<EventHandler<FileOpenPagePreparedEventArgs>>();
		/// <summary>
		/// Raised once for each page that the adapter reports loaded and that this class inserts
		/// into the file.
		/// </summary>
		public event EventHandler<FileOpenPagePreparedEventArgs> OnFileOpenPagePrepared
		{
			add { weakOnFileOpenPagePrepared.Add(value); }
			remove { weakOnFileOpenPagePrepared.Remove(value); }
		}
		//文件打开成功或者失败
		private WeakEvent<EventHandler<FileOpenedEventArgs>> weakOnFileOpenCompeleted = new WeakEvent<EventHandler<FileOpenedEventArgs>>();
		/// <summary>
		/// Raised with a result after the adapter reports completion, and also from Open's catch
		/// block with only FilePath filled in.
		/// </summary>
		public event EventHandler<FileOpenedEventArgs> OnFileOpenCompeleted
		{
			add { weakOnFileOpenCompeleted.Add(value); }
			remove { weakOnFileOpenCompeleted.Remove(value); }
		}
		//打开文件取消
		private WeakEvent<EventHandler<FileOpenCancelEventArgs>> weakOnFileOpenCancel = new WeakEvent<EventHandler<FileOpenCancelEventArgs>>();
		public event EventHandler<FileOpenCancelEventArgs> OnFileOpenCancel
		{
			add { weakOnFileOpenCancel.Add(value); }
			remove { weakOnFileOpenCancel.Remove(value); }
		}

		//文件保存开始
		private WeakEvent<EventHandler<FileSaveStartEventArgs>> weakOnFileSaveStart = new WeakEvent<EventHandler<FileSaveStartEventArgs>>();
		public event EventHandler<FileSaveStartEventArgs> OnFileSaveStart
		{
			add { weakOnFileSaveStart.Add(value); }
			remove { weakOnFileSaveStart.Remove(value); }
		}
		//文件保存进度改变
		private WeakEvent<EventHandler<FileSaveProgressEventArgs>> weakOnFileSaveProgressChanged = new WeakEvent<EventHandler<FileSaveProgressEventArgs>>();
		public event EventHandler<FileSaveProgressEventArgs> OnFileSaveProgressChanged
		{
			add { weakOnFileSaveProgressChanged.Add(value); }
			remove { weakOnFileSaveProgressChanged.Remove(value); }
		}
		//文件保存成功或失败
		private WeakEvent<EventHandler<FileSavedEventArgs>> weakOnFileSaveCompeleted = new WeakEvent<EventHandler<FileSavedEventArgs>>();
		/// <summary>
		/// Raised for adapter-reported completion of a non-backup save and also directly by Save
		/// when it fails before reaching the adapter.
		/// </summary>
		public event EventHandler<FileSavedEventArgs> OnFileSaveCompeleted
		{
			add { weakOnFileSaveCompeleted.Add(value); }
			remove { weakOnFileSaveCompeleted.Remove(value); }
		}
		//文件备份开始
		private WeakEvent<EventHandler<FileBackupStartEventArgs>> weakOnFileBackupStart = new WeakEvent<EventHandler<FileBackupStartEventArgs>>();
		public event EventHandler<FileBackupStartEventArgs> OnFileBackupStart
		{
			add { weakOnFileBackupStart.Add(value); }
			remove { weakOnFileBackupStart.Remove(value); }
		}
		//文件备份进度改变
		private WeakEvent<EventHandler<FileBackupProgressEventArgs>> weakOnFileBackupProgressChanged = new WeakEvent<EventHandler<FileBackupProgressEventArgs>>();
		public event EventHandler<FileBackupProgressEventArgs> OnFileBackupProgressChanged
		{
			add { weakOnFileBackupProgressChanged.Add(value); }
			remove { weakOnFileBackupProgressChanged.Remove(value); }
		}
		//文件备份成功或失败
		private WeakEvent<EventHandler<FileBackupedEventArgs>> weakOnFileBackupCompeleted = new WeakEvent<EventHandler<FileBackupedEventArgs>>();
		public event EventHandler<FileBackupedEventArgs> OnFileBackupCompeleted
		{
			add { weakOnFileBackupCompeleted.Add(value); }
			remove { weakOnFileBackupCompeleted.Remove(value); }
		}

		//文件关闭开始
		private WeakEvent<EventHandler<FileCloseEventArgs>> weakOnFileCloseStart = new WeakEvent<EventHandler<FileCloseEventArgs>>();
		/// <summary>
		/// Raised before any page is removed, so handlers still see the file with all its pages and
		/// in the list.
		/// </summary>
		public event EventHandler<FileCloseEventArgs> OnFileCloseStart
		{
			add { weakOnFileCloseStart.Add(value); }
			remove { weakOnFileCloseStart.Remove(value); }
		}
		//文件关闭进度改变
		private WeakEvent<EventHandler<FileCloseProgressEventArgs>> weakOnFileCloseProgressChanged = new WeakEvent<EventHandler<FileCloseProgressEventArgs>>();
		/// <summary>
		/// Raised once per removed page while a file closes; see DoCloseFile for how Progress is
		/// computed.
		/// </summary>
		public event EventHandler<FileCloseProgressEventArgs> OnFileCloseProgressChanged
		{
			add { weakOnFileCloseProgressChanged.Add(value); }
			remove { weakOnFileCloseProgressChanged.Remove(value); }
		}
		//文件关闭完成
		private WeakEvent<EventHandler<FileCloseEventArgs>> weakOnFileCloseCompeleted = new WeakEvent<EventHandler<FileCloseEventArgs>>();
		/// <summary>
		/// Raised after the file is out of the list and its held stream is closed, but before the
		/// current file is switched away from it.
		/// </summary>
		public event EventHandler<FileCloseEventArgs> OnFileCloseCompeleted
		{
			add { weakOnFileCloseCompeleted.Add(value); }
			remove { weakOnFileCloseCompeleted.Remove(value); }
		}
		//文件导入开始
		private WeakEvent<EventHandler<FileImportStartEventArgs>> weakOnFileImportStart = new WeakEvent<EventHandler<FileImportStartEventArgs>>();
		public event EventHandler<FileImportStartEventArgs> OnFileImportStart
		{
			add { weakOnFileImportStart.Add(value); }
			remove { weakOnFileImportStart.Remove(value); }
		}
		//文件导入进度改变
		private WeakEvent<EventHandler<FileImportProgressChangedEventArgs>> weakOnFileImportProgressChanged = new WeakEvent<EventHandler<FileImportProgressChangedEventArgs>>();
		public event EventHandler<FileImportProgressChangedEventArgs> OnFileImportProgressChanged
		{
			add { weakOnFileImportProgressChanged.Add(value); }
			remove { weakOnFileImportProgressChanged.Remove(value); }
		}
		//文件导入成功或失败
		private WeakEvent<EventHandler<FileImportCompeletedEventArgs>> weakOnFileImportCompeleted = new WeakEvent<EventHandler<FileImportCompeletedEventArgs>>();
		public event EventHandler<FileImportCompeletedEventArgs> OnFileImportCompeleted
		{
			add { weakOnFileImportCompeleted.Add(value); }
			remove { weakOnFileImportCompeleted.Remove(value); }
		}
		//导出文件开始
		private WeakEvent<EventHandler<FileExportStartEventArgs>> weakOnFileExportStart = new WeakEvent<EventHandler<FileExportStartEventArgs>>();
		public event EventHandler<FileExportStartEventArgs> OnFileExportStart
		{
			add { weakOnFileExportStart.Add(value); }
			remove { weakOnFileExportStart.Remove(value); }
		}
		//导出文件进度改变
		private WeakEvent<EventHandler<FileExportProgressChangedEventArgs>> weakOnFileExportProgressChanged = new WeakEvent<EventHandler<FileExportProgressChangedEventArgs>>();
		public event EventHandler<FileExportProgressChangedEventArgs> OnFileExportProgressChanged
		{
			add { weakOnFileExportProgressChanged.Add(value); }
			remove { weakOnFileExportProgressChanged.Remove(value); }
		}
		//导出文件成功或失败
		private WeakEvent<EventHandler<FileExportCompeletedEventArgs>> weakOnFileExportCompeleted = new WeakEvent<EventHandler<FileExportCompeletedEventArgs>>();
		public event EventHandler<FileExportCompeletedEventArgs> OnFileExportCompeleted
		{
			add { weakOnFileExportCompeleted.Add(value); }
			remove { weakOnFileExportCompeleted.Remove(value); }
		}
		//文件切换开始
		private WeakEvent<EventHandler<FileSwitchEventArgs>> weakOnFileSwitchStart = new WeakEvent<EventHandler<FileSwitchEventArgs>>();
		/// <summary>
		/// At this point CurrentFile still returns the old file; the same args object is then
		/// passed to the completed event.
		/// </summary>
		public event EventHandler<FileSwitchEventArgs> OnFileSwitchStart
		{
			add { weakOnFileSwitchStart.Add(value); }
			remove { weakOnFileSwitchStart.Remove(value); }
		}
		//文件切换完成
		private WeakEvent<EventHandler<FileSwitchEventArgs>> weakOnFileSwitchCompeleted = new WeakEvent<EventHandler<FileSwitchEventArgs>>();
		public event EventHandler<FileSwitchEventArgs> OnFileSwitchCompeleted
		{
			add { weakOnFileSwitchCompeleted.Add(value); }
			remove { weakOnFileSwitchCompeleted.Remove(value); }
		}
		//文件状态改变
		private WeakEvent<EventHandler<FileStatusChangedEventArgs>> weakOnFileStatusChanged = new WeakEvent<EventHandler<FileStatusChangedEventArgs>>();
		/// <summary>
		/// Raised only when the stored dirty state actually changes, not on every SetFileIsDirty
		/// call.
		/// </summary>
		public event EventHandler<FileStatusChangedEventArgs> OnFileStatusChanged
		{
			add { weakOnFileStatusChanged.Add(value); }
			remove { weakOnFileStatusChanged.Remove(value); }
		}
		//文件页面插入事件
		private WeakEvent<EventHandler<PageAddEventArgs>> weakOnPageAdded = new WeakEvent<EventHandler<PageAddEventArgs>>();
		/// <summary>
		/// Raised before the adapter builds the page objects; OnPageCreated follows once the
		/// adapter callback has set the page's Root.
		/// </summary>
		public event EventHandler<PageAddEventArgs> OnPageAdded
		{
			add { weakOnPageAdded.Add(value); }
			remove { weakOnPageAdded.Remove(value); }
		}
		//文件页面移除事件
		private WeakEvent<EventHandler<PageRemoveEventArgs>> weakOnPageRemoved = new WeakEvent<EventHandler<PageRemoveEventArgs>>();
		public event EventHandler<PageRemoveEventArgs> OnPageRemoved
		{
			add { weakOnPageRemoved.Add(value); }
			remove { weakOnPageRemoved.Remove(value); }
		}
		//页面创建完成
		private WeakEvent<EventHandler<PageCreatedEventArgs>> weakOnPageCreated = new WeakEvent<EventHandler<PageCreatedEventArgs>>();
		public event EventHandler<PageCreatedEventArgs> OnPageCreated
		{
			add { weakOnPageCreated.Add(value); }
			remove { weakOnPageCreated.Remove(value); }
		}
		//切换页面
		private WeakEvent<EventHandler<PageSwitchEventArgs>> weakOnSwitchPage = new WeakEvent<EventHandler<PageSwitchEventArgs>>();
		public event EventHandler<PageSwitchEventArgs> OnSwitchPage
		{
			add { weakOnSwitchPage.Add(value); }
			remove { weakOnSwitchPage.Remove(value); }
		}
		//开始切换页面
		private WeakEvent<EventHandler<PageSwitchEventArgs>> weakOnSwitchPageStart = new WeakEvent<EventHandler<PageSwitchEventArgs>>();
		public event EventHandler<PageSwitchEventArgs> OnSwitchPageStart
		{
			add { weakOnSwitchPageStart.Add(value); }
			remove { weakOnSwitchPageStart.Remove(value); }
		}

		//页面移动完成
		private WeakEvent<EventHandler<PageMoveEventArgs>> weakOnPageMoved = new WeakEvent<EventHandler<PageMoveEventArgs>>();
		public event EventHandler<PageMoveEventArgs> OnPageMoved
		{
			add { weakOnPageMoved.Add(value); }
			remove { weakOnPageMoved.Remove(value); }
		}

		//item插入事件
		private WeakEvent<EventHandler<ItemAddEventArgs>> weakOnItemAdded = new WeakEvent<EventHandler<ItemAddEventArgs>>();
		public event EventHandler<ItemAddEventArgs> OnItemAdded
		{
			add { weakOnItemAdded.Add(value); }
			remove { weakOnItemAdded.Remove(value); }
		}
		//item移除事件
		private WeakEvent<EventHandler<ItemRemoveEventArgs>> weakOnItemRemoved = new WeakEvent<EventHandler<ItemRemoveEventArgs>>();
		public event EventHandler<ItemRemoveEventArgs> OnItemRemoved
		{
			add { weakOnItemRemoved.Add(value); }
			remove { weakOnItemRemoved.Remove(value); }
		}
		//item移除开始事件
		private WeakEvent<EventHandler<ItemRemoveEventArgs>> weakOnItemRemoveStart = new WeakEvent<EventHandler<ItemRemoveEventArgs>>();
		public event EventHandler<ItemRemoveEventArgs> OnItemRemoveStart
		{
			add { weakOnItemRemoveStart.Add(value); }
			remove { weakOnItemRemoveStart.Remove(value); }
		}
		//item创建完成
		private WeakEvent<EventHandler<ItemCreatedEventArgs>> weakOnItemCreated = new WeakEvent<EventHandler<ItemCreatedEventArgs>>();
		public event EventHandler<ItemCreatedEventArgs> OnItemCreated
		{
			add { weakOnItemCreated.Add(value); }
			remove { weakOnItemCreated.Remove(value); }
		}

		//动作插入
		private WeakEvent<EventHandler<ActionAddEventArgs>> weakOnActionAdded = new WeakEvent<EventHandler<ActionAddEventArgs>>();
		public event EventHandler<ActionAddEventArgs> OnActionAdded
		{
			add { weakOnActionAdded.Add(value); }
			remove { weakOnActionAdded.Remove(value); }
		}
		//动作移除
		private WeakEvent<EventHandler<ActionRemovedEventArgs>> weakOnActionRemoved = new WeakEvent<EventHandler<ActionRemovedEventArgs>>();
		public event EventHandler<ActionRemovedEventArgs> OnActionRemoved
		{
			add { weakOnActionRemoved.Add(value); }
			remove { weakOnActionRemoved.Remove(value); }
		}
		//动作移除开始
		private WeakEvent<EventHandler<ActionRemovedEventArgs>> weakOnActionRemoveStart = new WeakEvent<EventHandler<ActionRemovedEventArgs>>();
		public event EventHandler<ActionRemovedEventArgs> OnActionRemoveStart
		{
			add { weakOnActionRemoveStart.Add(value); }
			remove { weakOnActionRemoveStart.Remove(value); }
		}
		//动作移动完成
		private WeakEvent<EventHandler<ActionMoveEventArgs>> weakOnActionMoved = new WeakEvent<EventHandler<ActionMoveEventArgs>>();
		public event EventHandler<ActionMoveEventArgs> OnActionMoved
		{
			add { weakOnActionMoved.Add(value); }
			remove { weakOnActionMoved.Remove(value); }
		}
		//动作启动方式改变
		private WeakEvent<EventHandler<ActionStartTypeChangeEventArgs>> weakOnActionStartTypeChanged = new WeakEvent<EventHandler<ActionStartTypeChangeEventArgs>>();
		public event EventHandler<ActionStartTypeChangeEventArgs> OnActionStartTypeChanged
		{
			add { weakOnActionStartTypeChanged.Add(value); }
			remove { weakOnActionStartTypeChanged.Remove(value); }
		}
		//动作速度改变
		private WeakEvent<EventHandler<ActionSpeedTypeChangeEventArgs>> weakOnActionSpeedTypeChanged = new WeakEvent<EventHandler<ActionSpeedTypeChangeEventArgs>>();
		public event EventHandler<ActionSpeedTypeChangeEventArgs> OnActionSpeedTypeChanged
		{
			add { weakOnActionSpeedTypeChanged.Add(value); }
			remove { weakOnActionSpeedTypeChanged.Remove(value); }
		}
		//动作声音改变
		private WeakEvent<EventHandler<ActionSoundTypeChangeEventArgs>> weakOnActionSoundTypeChanged = new WeakEvent<EventHandler<ActionSoundTypeChangeEventArgs>>();
		public event EventHandler<ActionSoundTypeChangeEventArgs> OnActionSoundTypeChanged
		{
			add { weakOnActionSoundTypeChanged.Add(value); }
			remove { weakOnActionSoundTypeChanged.Remove(value); }
		}

		//动作触发进入3D场景
		private WeakEvent<EventHandler<LoadSceneEventArgs>> weakLoadSceneEvent = new WeakEvent<EventHandler<LoadSceneEventArgs>>();
		/// <summary>
		/// Raised with the adapter as sender, since OnStartLoadSceneEvent passes its own sender
		/// through.
		/// </summary>
		public event EventHandler<LoadSceneEventArgs> LoadSceneEventHandler
		{
			add { weakLoadSceneEvent.Add(value); }
			remove { weakLoadSceneEvent.Remove(value); }
		}
		#endregion



		#region 单例
		/// <summary>
		/// Double-checked locking: the unlocked null test skips the lock once the instance exists,
		/// and the second test inside the lock stops two threads that both saw null from each
		/// creating an instance.
		/// </summary>
		public static FileManager Instance
		{
			get
			{
				if (instance == null)
                {
					lock (locker)
                    {
						if (instance == null)
                        {
							instance = new FileManager();
						}
					}
				}

				return instance;
			}
		}
		/// <summary>
		/// InvokeFileSaveCompeleted compares a lower-cased extension against this, so a save keeps
		/// its path and held stream only for this extension, in any letter case.
		/// </summary>
		public const string File_3DPX_Extension = ".3dpx";

		private static FileManager instance = null;
		private static object locker = new object();
		#endregion


		/// <summary>
		/// Each adapter event is mapped onto a private handler that converts it into this class's
		/// own state changes and events; the subscriptions are never removed here.
		/// </summary>
		private FileManager()
        {
			Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().FileOpenProgressChanged += FileManager_FileOpenProgressChanged;
			Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().FileOpenCompeleted += FileManager_FileOpenCompeleted;
			Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().FileSaveCompeleted += FileManager_FileSaveCompeleted;
			Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().FileSaveProgress += FileManager_FileSaveProgress;
            Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().FileLoadCompeleted += FileManager_FileLoadCompeleted;
            Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().PageLoadStart += FileManager_PageLoadStart;
            Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().PageLoadCompeleted += FileManager_PageLoadCompeleted;
            Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().ItemLoadCompeleted += FileManager_ItemLoadCompeleted;
			Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().StartLoadSceneHandler += OnStartLoadSceneEvent;
		}

		/// <summary>
		/// Sets up, in order, the resource cache folder, the container, the panorama manager and
		/// the file-operation listener; failures in the cache part are only logged.
		/// </summary>
		public void Initialize(string resCasheDirctory)
		{
			try
			{
				float fTime = Time.realtimeSinceStartup;
				//解包图片，视频到此路径缓存
				if (!string.IsNullOrEmpty(resCasheDirctory))
				{
					if (!Directory.Exists(resCasheDirctory))
					{
						Directory.CreateDirectory(resCasheDirctory);
					}
					// The folder is passed with a trailing backslash appended, both to Init and to
					// ResetCachePath.
					ResFactory.Instance.Init(resCasheDirctory + "\\", true, "ResManagerCache", 0);
					ResFactory.Instance.ResetCachePath(resCasheDirctory + "\\");
				}
				else
				{
					LogHelper.Log(string.Format("FileModule Initialize res direcoty empty"));
				}
                //清除缓存
                ResFactory.Instance.CleanCacheFiles(CachePath.Cache);
				LogHelper.Log(string.Format("ResFactory Init {0}", Time.realtimeSinceStartup - fTime));
			}catch(Exception ex)
            {
				// The exception is logged and swallowed, so container initialization, panorama
				// setup and listener registration still run after a cache failure.
				LogHelper.LogError(ex);
            }

			//以此文件为入口文件加载依赖的dll
			Autofac.DependencyInjection.Init();

			SceneThemePanoramaMgr.radius = 499f;
			SceneThemePanoramaMgr.trackOffset = 897f;
			SceneThemePanoramaMgr.originPosition = new Vector3(0f, 5000f, -897f);
			// The panorama manager is configured through static fields, which are set before
			// Initialize reads the asset bundle from the streaming assets folder.
			SceneThemePanoramaMgr.Initialize(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Panorama/panorama.ab"));

			// Paired with RemoveFileOperateListener in Release.
			FileOeration.Instance.AddFileOperateListener();
		}
		/// <summary>
		/// Undoes Initialize in order: listener, adapter, cache. All three share one try block, so
		/// an exception in an early step skips the later ones and is only logged.
		/// </summary>
		public void Release()
         {
           try
			 {
				 FileOeration.Instance.RemoveFileOperateListener();
				Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().Release();
                //清除缓存
                float fTime = Time.realtimeSinceStartup;
                ResFactory.Instance.CleanCacheFiles(CachePath.Cache);
                LogHelper.Log(string.Format("ResFactory Clear {0}" , Time.realtimeSinceStartup - fTime));
			}catch(Exception ex)
            {
				LogHelper.LogError(ex);
            }
		}


		#region 文件文件
		//创建文件
		public void Create(bool hasDefaultBlankPage = true)
		{
			// Order matters for listeners: create start, then OnFileAdd from AddFile, then create
			// completed, then the switch events, and last the page events from CreateBlankPage,
			// which needs the file to be current when it switches the page.
			weakOnFileCreateStart.Raise(this, EventArgs.Empty);
			FileInstance file = new FileInstance();
			file.FileName = "演示文稿";
			AddFile(file);
			FileCreateEventArgs args = new FileCreateEventArgs();
			args.File = file;
			weakOnFileCreateCompeleted.Raise(this, args);
			SwitchCurrentFile(file);
            if (hasDefaultBlankPage)
            {
				// CreateBlankPage appends at index PageCount, which is 0 for a new file, and makes
				// that page current.
				CreateBlankPage(file);
            }

            
		}
		//添加一个文件
		public FileInstance AddNewFile()
        {
			// Adds the file to the list (raising OnFileAdd) but does not make it current and
			// raises no create events.
			FileInstance fileInstance = new FileInstance();
			fileInstance.FileName = "演示文稿";
			AddFile(fileInstance);

            // The adapter calls back with the built root object and an id; Root and Data.Id stay
            // unset until that callback runs, so the returned instance may not have them yet.
            Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().AddFile(fileInstance, (instance,id) => {
                fileInstance.Root = instance;
                fileInstance.Data.Id = id;
            });

            return fileInstance;
		}
		//打开文件
		public void Open(string filePath)
		{
			// An empty or non-existent path does nothing and raises no event at all.
			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				try
				{
					FileInstance file = null;
					lock (listFiles)
					{
						// Looks for an already open file with the same path; only a match that is
						// not the current file is switched to, any other outcome goes on to the
						// adapter load path below.
						for (int i = 0; i < listFiles.Count; i++)
						{
							if (listFiles[i].FilePath == filePath)
							{
								if (listFiles[i] != CurrentFile)
								{
									file = listFiles[i];
								}
								break;
							}
						}
					}
					if (file != null)
					{
						SwitchCurrentFile(file);
					}
					else
					{
						InvokeFileOpenStart(filePath);
						LogHelper.Log(string.Format("Open start load {0}", filePath));
						// The result comes back through the adapter events subscribed in the
						// constructor: FileLoadCompeleted, PageLoadStart/Compeleted,
						// ItemLoadCompeleted and FileOpenCompeleted.
						Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().Load(filePath);
					}
				}
				catch (Exception e)
				{
					LogHelper.LogError(e);

					// Exceptions thrown while starting the load are reported as a completed open
					// with only FilePath set, so listeners waiting on the open still get a
					// completion.
					FileOpenedEventArgs arg = new FileOpenedEventArgs();
					arg.FilePath = filePath;
					weakOnFileOpenCompeleted.Raise(this, arg);

				}
			}
		}

		//打开进度回调
		private void FileManager_FileOpenProgressChanged(object sender, FileOpenProgeressEventArgs e)
		{
			InvokeFileOpenProgressChanged(e.FilePath, e.Progress);
		}
		//文件打开完成事件
		private void FileManager_FileOpenCompeleted(object sender, FileOpenCompeletedEventArgs e)
		{
			// A zero-length file counts as success whatever the adapter reported; for example a
			// 0-byte file with e.Result false is reported as opened. If FileInfo throws, the
			// adapter's result is kept.
			bool result = e.Result;
			try
			{
				if (new FileInfo(e.FilePath).Length <= 0)
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex);
			}

			FileInstance file = e.FileInstance as FileInstance;
			// When the adapter supplies no instance, one is built here and registered the same way
			// AddNewFile does, then added and made current.
			if (file == null)
			{
				file = new FileInstance();
				file.FileName = Path.GetFileNameWithoutExtension(e.FilePath);
				file.FilePath = e.FilePath;

                //保存文件句柄关系
                try
                {
                    if (!string.IsNullOrEmpty(e.FilePath))
                    {
                        // FileShare.Read lets other handles read the file but makes any other open
                        // that asks for write access fail while this stream is held.
                        FileStream fileStream = File.Open(e.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                        SetFileRelation(file, fileStream);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }

				Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().AddFile(file, (instance, id) => {
                    file.Root = instance;
                    file.Data.Id = id;
                });
                AddFile(file);
				SwitchCurrentFile(file);
			}
			// Fills a missing name from the path, for example "C:\decks\Lesson.3dpx" gives
			// "Lesson"; InvokeFileOpenCompeleted then sets the name from the path again.
			if (string.IsNullOrEmpty(file.FileName))
			{
				file.FileName = Path.GetFileNameWithoutExtension(e.FilePath);
			}
			InvokeFileOpenCompeleted(file, e.FilePath, result);
		}

		/// <summary>
		/// Adds loaded items to their page and raises item created; items the page already contains
		/// are dropped first, and nothing happens if file, page or item list is missing or empty.
		/// </summary>
		private void FileManager_ItemLoadCompeleted(object sender, ItemLoadCompeletedEventArgs e)
        {
            FileInstance file = e.FileInstance as FileInstance;
				PageInstance page = e.PageInstance as PageInstance;
                List<BaseInstance> items = e.Items;
			if(file != null && page != null && items != null && items.Count > 0)
            {
                if (items.Count > 0)
                {
                    List<BaseInstance> listItem = new List<BaseInstance>();
                    for(int i = 0; i < items.Count; i++)
                    {
                        if (page.ContainItem(items[i])==false)
                        {
                            listItem.Add(items[i]);
                        }
                    }
                    if (listItem.Count > 0)
                    {
                        // AddCreatedItem raises OnItemAdded with no actions, and only then is
                        // OnItemCreated raised, so listeners see added before created.
                        AddCreatedItem(file, page, listItem);
                        InvokeItemCreated(file, page, listItem);
                    }
                }
            }
        }
        /// <summary>
        /// Only successful page loads whose page is not already in the file are inserted; a failed
        /// load raises nothing.
        /// </summary>
        private void FileManager_PageLoadCompeleted(object sender, PageLoadCompeletedEventArgs e)
        {
			if (e.Result == true)
			{
				FileInstance file = e.FileInstance as FileInstance;
				PageInstance page = e.PageInstance as PageInstance;
				if (file != null && page != null && file.ContainPage(page) == false)
				{
					page.Data.BackwardAdapt();
					page.pageData.ItemDatas.Clear();
					// Inserting goes through InvokePageAdd, which raises OnPageAdded and asks the
					// adapter to build the page object.
					InsertCreatedPage(file, new List<PageInstance> { page }, new List<int> { e.PageIndex });
					// The first page to land in the file becomes current: with pages arriving as
					// 0, 1, 2, the count is 1 after page 0, so it is selected, and later pages
					// leave the selection alone.
					if (file.PageCount == 1)
					{
						SwitchCurrentPage(file, 0);
					}
					InvokeFileOpenPagePrepared(file, page, e.PageIndex);
					// Only the page that is current is activated; every other loaded page is
					// deactivated.
					page.SetActive(page == file.CurrentPage);

					InvokePageCreated(file, new List<PageInstance> { page });
				}
			}
		}

        private void FileManager_PageLoadStart(object sender, PageLoadStartEventArgs e)
        {
			FileInstance file = e.FileInstance as FileInstance;
			if (file == null)
            {
				LogHelper.Log(string.Format("Page Load file is null"));
				
            }
        }
        /// <summary>
        /// Builds the FileInstance when the adapter did not supply one and hands it back through
        /// the args, then names it from the path, holds a stream on the file, adds it and makes it
        /// current.
        /// </summary>
        private void FileManager_FileLoadCompeleted(object sender, FileLoadCompeletedEventArgs e)
        {
			FileInstance file = e.FileInstance as FileInstance;
			if (file == null)
			{
				file = new FileInstance();
				e.FileInstance = file;
			}
			// Data is adapted backward right after load; BeforeSave applies ForwardAdapt before
			// data goes back to the adapter.
			file.Data.BackwardAdapt();
			file.FileName = Path.GetFileNameWithoutExtension(e.FilePath);
			file.FilePath = e.FilePath;
            //保存文件句柄关系
            try
			{
				if (!string.IsNullOrEmpty(e.FilePath))
				{
					FileStream fileStream = File.Open(e.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
					SetFileRelation(file, fileStream);
				}
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex);
			}   
			// AddFile ignores a file already in the list, so a repeated load event does not
			// duplicate it or raise OnFileAdd twice.
			AddFile(file);
			SwitchCurrentFile(file);
		}

        #region 文件打开

        //文件开始打开
        public void InvokeFileOpenStart(string filePath)
		{
			FileOpenStartEventArgs e = new FileOpenStartEventArgs();
			e.FilePath = filePath;
			weakOnFileOpenStart.Raise(this, e);
		}
		/// <summary>
		/// Same as the path-only overload but also fills File, for callers that already have the
		/// instance.
		/// </summary>
		public void InvokeFileOpenStart(FileInstance file,string filePath)
		{
			FileOpenStartEventArgs e = new FileOpenStartEventArgs();
			e.FilePath = filePath;
			e.File = file;
			weakOnFileOpenStart.Raise(this, e);
		}

		//打开文件进度改变
		public void InvokeFileOpenProgressChanged(string filePath, float progress)
		{
			FileOpenProgressEventArgs e = new FileOpenProgressEventArgs();
			e.FilePath = filePath;
			e.Progress = progress;
			weakOnFileOpenProgressChanged.Raise(this, e);
		}

		//文件打开过程中一页准备好了
		public void InvokeFileOpenPagePrepared(FileInstance file,PageInstance page,int pageIndex)
        { 
			FileOpenPagePreparedEventArgs args = new FileOpenPagePreparedEventArgs();
			args.File = file;
			args.PageIndex = pageIndex;
			args.Page = page;
			weakOnFileOpenPagePrepared.Raise(this,args);
		}
		//文件打开完成
		public void InvokeFileOpenCompeleted(FileInstance file, string filePath, bool success)
		{
			LogHelper.Log(string.Format("Open compeleted {0}", filePath));

			FileOpenedEventArgs e = new FileOpenedEventArgs();
			e.File = file;
			e.File.FileName = Path.GetFileNameWithoutExtension(filePath);
			e.FilePath = filePath;
			e.Result = success;
			weakOnFileOpenCompeleted.Raise(this, e);
		}
        #endregion

        #region 文件保存

        //文件保存
        public void Save(FileInstance file, string filePath)
		{
			bool bGowrong = false;
			if (file != null && !string.IsNullOrEmpty(filePath))
			{
				try
				{
					InvokeFileSaveStart(file, filePath);

					// When writing to the path this class holds open, the held stream is closed
					// first; with FileShare.Read in force the adapter could not open that file for
					// writing.
					if (file.FilePath.CompareTo(filePath) == 0)
                    {
						RemoveFileRelation(file);
                    }

					List<BaseInstance> instances = BeforeSave(file);

					// The null tag marks a normal save; the save callbacks read a true tag as a
					// backup and route it to the backup events instead.
					Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().Save(file, instances, file.SceneThemeId, filePath, null);
				}
				catch (Exception ex)
				{
					bGowrong = true;
					LogHelper.LogError(ex);
				}
			}
			else
			{
				bGowrong = true;
			}
			// A failure is reported here only when it happened on this side; a save that reached
			// the adapter reports through the adapter callbacks.
			if (bGowrong)
			{
				InvokeFileSaveCompeleted(file, filePath, false);
			}
		}

		//开始保存文件后
		private List<BaseInstance> BeforeSave(FileInstance file)
		{
			file.Data.ForwardAdapt();
			List<BaseInstance> instances = new List<BaseInstance>();
			for (int i = 0; i < file.PageCount; i++)
			{
				PageInstance page = file.GetPage(i);
				page.SyncData();
				page.Data.ForwardAdapt();
				instances.Add(page);
			}
			return instances;
		}

		/// <summary>
		/// Routes adapter save completion: a true tag means backup and only raises the backup
		/// event; otherwise a successful save renames the file, moves FilePath to the new path and
		/// reopens the held stream before the save completed event.
		/// </summary>
		private void FileManager_FileSaveCompeleted(object sender, FileSaveCompeletedEventArgs e)
		{
			if (e.FileInstance != null && e.FileInstance is FileInstance)
			{
				FileInstance file = e.FileInstance as FileInstance;
				bool bBackup = false;
				if (e.Tag != null && e.Tag is bool)
				{
					bBackup = (bool)e.Tag;
				}
				if (bBackup)
				{
					InvokeFileBackupCompleted(file,e.FilePath,e.Result);
				}
				else
				{


					if (e.Result)
					{
						file.FileName = Path.GetFileNameWithoutExtension(e.FilePath);
						file.FilePath = e.FilePath;
                        //保存文件句柄关系
                        try
                        {
	                        if (!string.IsNullOrEmpty(e.FilePath))
	                        {
		                        RemoveFileRelation(file);
		                        FileStream fileStream =
			                        File.Open(e.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		                        SetFileRelation(file, fileStream);
	                        }
						}
                        catch (Exception ex)
                        {
	                        LogHelper.LogError(ex);
                        }
                    }

					// InvokeFileSaveCompeleted closes the stream just opened and reopens it only
					// for the 3dpx extension; saving to "x.pdf" leaves FilePath as that path with
					// no stream held, while "x.3dpx" ends with a fresh stream.
					InvokeFileSaveCompeleted(file, e.FilePath, e.Result);
				}
			}
		}

		/// <summary>
		/// Same tag routing as the completion handler: a true tag sends progress to the backup
		/// event, anything else to the save progress event.
		/// </summary>
		private void FileManager_FileSaveProgress(object sender, ObleRo.FileSaveProgressEventArgs e)
		{
			if (e.FileInstance != null && e.FileInstance is FileInstance)
			{
				FileInstance file = e.FileInstance as FileInstance;
				bool bBackup = false;
				if (e.Tag != null && e.Tag is bool)
				{
					bBackup = (bool)e.Tag;
				}
				if (bBackup)
				{
					InvokeFileBackupProgress(file,e.FilePath,e.Progress);
				}
					else
				{
					InvokeFileSaveProgressChange(file, e.FilePath, e.Progress);
				}

			}
		}

		//文件备份
		public void Backup(FileInstance file, string filePath)
		{
			bool bgowrong = false;
			if (file != null && !string.IsNullOrEmpty(filePath))
			{
				try
				{
					List<BaseInstance> instances = BeforeSave(file);
					InvokeFileBackupStart(file, filePath);
					Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().Save(file, instances, file.SceneThemeId, filePath, true);
				}
				catch (Exception ex)
				{
					bgowrong = true;
					LogHelper.LogError(ex);
				}
			}
			else
			{
				bgowrong = true;
			}
			if(bgowrong == true)
			{
				InvokeFileBackupCompleted(file, filePath, false);
			}
		}

		//文件保存开始
		public void InvokeFileSaveStart(FileInstance file, string filePath)
		{
			LogHelper.Log(string.Format("Save start {0}", filePath));
			FileSaveStartEventArgs e = new FileSaveStartEventArgs(); 
			e.File = file;
			e.FilePath = filePath;
			weakOnFileSaveStart.Raise(this, e);
		}

		//文件保存中
		public void InvokeFileSaveProgressChange(FileInstance file, string filePath, float progress)
		{
			FileSaveProgressEventArgs e = new FileSaveProgressEventArgs();
			e.FilePath = filePath;
			e.File = file;
			e.Progress = progress;
			weakOnFileSaveProgressChanged.Raise(this, e);
		}

		//文件保存完成
		public void InvokeFileSaveCompeleted(FileInstance file, string filePath, bool bSuccess)
		{
			if (bSuccess)
			{
				file.FileName = Path.GetFileNameWithoutExtension(filePath);
				RemoveFileRelation(file);
				if (!string.IsNullOrEmpty(filePath) && Path.GetExtension(filePath).ToLower() == File_3DPX_Extension)
				{
					file.FilePath = filePath;
                    //保存文件句柄关系
                    try
                    {
                        if (!string.IsNullOrEmpty(filePath))
						{
                            FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                            SetFileRelation(file, fileStream);
                        }
					}
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex);
                    }
				}
			}
			LogHelper.Log(string.Format("Save Compelte result {0} path {1}", bSuccess, filePath));
			FileSavedEventArgs e = new FileSavedEventArgs();
			e.File = file;
			e.FilePath = filePath;
			e.Result = bSuccess;
			weakOnFileSaveCompeleted.Raise(this, e);
		}

		//备份开始
		public void InvokeFileBackupStart(FileInstance file, string filePath)
		{
			FileBackupStartEventArgs e = new FileBackupStartEventArgs();
			e.File = file;
			e.FilePath = filePath;
			weakOnFileBackupStart.Raise(this, e);
		}
		//备份进度
		public void InvokeFileBackupProgress(FileInstance file, string filePath, float progress)
		{
			FileBackupProgressEventArgs e = new FileBackupProgressEventArgs ();
            e.File =file;
            e.FilePath = filePath;
            e.Progress = progress;
			weakOnFileBackupProgressChanged.Raise(this, e);
		}
		//备份完成
		public void InvokeFileBackupCompleted(FileInstance file, string filePath,bool result)
        {
			FileBackupedEventArgs e = new FileBackupedEventArgs();
			e.File = file;
			e.FilePath = filePath;
			e.Result = result;
			weakOnFileBackupCompeleted.Raise(this,e);
        }

        #endregion

        #region 文件关闭

        //关闭制定的文件
        public void CloseFile(string filePath)
		{
			if (!string.IsNullOrEmpty(filePath))
			{
				FileInstance file = GetFile(filePath);
				if (file != null)
				{
					CloseFile(file);
				}
				else
				{
					Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().StopLoad(filePath);
				}
			}
		}
		//关闭制定的文件
		public void CloseFile(FileInstance fileInstance)
		{
			if (fileInstance != null)
			{
				// The list position is taken before removal, and only for the current file,
				// because it picks the neighbour to switch to afterwards.
				int index = -1;
				if (fileInstance == CurrentFile)
				{
					lock (listFiles)
					{
						index = listFiles.IndexOf(fileInstance);
					}
				}

				// The same args object goes to both the close start and close completed events.
				FileCloseEventArgs e = new FileCloseEventArgs();
				e.File = fileInstance;

				//开始关闭文件
				weakOnFileCloseStart.Raise(this, e);

				//关闭文件
				DoCloseFile(fileInstance);

				//移除文件
				RemoveFile(fileInstance);
				RemoveFileRelation(fileInstance);
				//移除通知
				weakOnFileCloseCompeleted.Raise(this, e);
				//取消加载
				Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().StopLoad(fileInstance.FilePath);
				//文件切换
				if (fileInstance == CurrentFile)
				{
					FileInstance switchFile = null;

					lock (listFiles)
					{
						// Picks the file that moved into the closed slot, else the one before it.
						// For [A,B,C] closing B at 1 leaves [A,C] and selects C; closing C at 2
						// leaves [A,B] and selects B; closing the only file leaves the list empty
						// and switches to null.
						if (listFiles.Count > 0 && index >= 0)
						{
							if (index < listFiles.Count)
							{
								switchFile = listFiles[index];
							}
							else if (index - 1 < listFiles.Count)
							{
								switchFile = listFiles[index - 1];
							}
						}
					}

					SwitchCurrentFile(switchFile);
				}
			}
		}

		//销毁文件数据
		private void DoCloseFile(FileInstance fileInstance)
		{
			//销毁静态数据
			int pageCount = fileInstance.PageCount;
			int count = 0;

            // Removes pages from last to first so the indexes of pages not yet removed stay the
            // same; removing the current page switches the page to none first.
            for(int i = pageCount - 1; i >= 0; i--)
            {
                PageInstance tmp = fileInstance.GetPage(i);
                RemovePage(fileInstance, new List<PageInstance> { tmp });

                //移除进度通知
                FileCloseProgressEventArgs e3 = new FileCloseProgressEventArgs();
                e3.File = fileInstance;
				count++;
                // Progress is the share of pages removed so far: with 4 pages the events carry
                // 0.25, 0.5, 0.75 and 1.0. A file with no pages raises no progress events and
                // never divides.
                e3.Progress = count / (float)pageCount;
                weakOnFileCloseProgressChanged.Raise(this, e3);
            }

			fileInstance.Destroy();
		}
		#endregion

        //文件切换
		public void SwitchCurrentFile(FileInstance fileInstance)
		{ 
			// No events when the file is already current; null is accepted and clears the current
			// file. Start listeners see the old CurrentFile, completed listeners the new one.
			if (CurrentFile != fileInstance)
			{
				FileSwitchEventArgs e = new FileSwitchEventArgs();
				e.CurrentFile = fileInstance;
				e.OldFile = CurrentFile;
				weakOnFileSwitchStart.Raise(this, e);

				CurrentFile = fileInstance;

				weakOnFileSwitchCompeleted.Raise(this, e);
			}
		}

		//插入一个文件
		private void AddFile(FileInstance fileInstance)
		{
			bool bAdd = false;
			lock (listFiles)
			{
				// A file already in the list is ignored and raises no event.
				if (listFiles.Contains(fileInstance) == false)
				{
					listFiles.Add(fileInstance);
					bAdd = true;
				}
			}
			// The add event is raised after the lock is released, so handlers run without holding
			// the file list lock.
			if (bAdd)
			{
				FileAddEventArgs e = new FileAddEventArgs();
				e.File = fileInstance;
				weakOnFileAdd.Raise(this, e);
			}
		}
		//移除一个文件
		private void RemoveFile(FileInstance fileInstance)
        {
			lock (listFiles)
            {
				if (listFiles.Contains(fileInstance))
				{
					listFiles.Remove(fileInstance);
				}
			}
		}

		//保存文件的句柄
		private void SetFileRelation(FileInstance fileInstance, FileStream fileStream = null)
        {
			if (fileInstance != null)
            {
				lock (dicFileRelation) 
				{
					dicFileRelation[fileInstance] = fileStream;
                }
			}
        }
		//移除文件关联
		private void RemoveFileRelation(FileInstance fileInstance)
		{
			if (fileInstance != null)
			{
				lock (dicFileRelation)
				{
					// Closing the stream releases the handle on the file; an exception from Close
					// is logged and the entry is still removed. A file with no entry is left as
					// is.
					if (dicFileRelation.ContainsKey(fileInstance))
					{
						try
                        {
							dicFileRelation[fileInstance].Close();
						}catch (Exception e)
                        {
							LogHelper.LogError(e);
                        }
						dicFileRelation.Remove(fileInstance);
					}
				}
			}
		}
		//获取制定索引位置的文件
		public FileInstance GetFile(int index)
        {
			FileInstance result = null;
			lock (listFiles)
			{
				// Out-of-range indexes, negative ones included, return null.
				if (index >= 0 && index < listFiles.Count)
				{
					result = listFiles[index];
				}
			}
			return result;
		}
		//获取制定路径的文件
		public FileInstance GetFile(string filePath)
		{
			FileInstance file = null;
			if (!string.IsNullOrEmpty(filePath))
			{
				lock (listFiles)
				{
					// Returns the first file in list order whose FilePath compares equal to
					// filePath; empty or null input returns null without searching.
					for (int i = 0; i < listFiles.Count; i++)
					{
						if (listFiles[i].FilePath.CompareTo(filePath) == 0)
						{
							file = listFiles[i];
							break;
						}
					}
				}
			}
			return file;
		}   
		//获取制定文件ID的文件
		public FileInstance GetFileById(string fileId)
		{
			FileInstance file = null;
			if (!string.IsNullOrEmpty(fileId))
			{
				lock (listFiles)
				{
					for (int i = 0; i < listFiles.Count; i++)
					{
						if (listFiles[i].fileData.Id.CompareTo(fileId) == 0)
						{
							file = listFiles[i];
							break;
						}
					}
				}
			}
			return file;
		}

		//通过文件实例索引该文件的序号
		public int GetFileIndex(FileInstance file)
		{
			int index = -1;
			lock (listFiles)
			{
				if (listFiles.Contains(file))
				{
					index = listFiles.IndexOf(file);
				}
			}

			return index;
		}
		//获取制定页面对应的文件
		public FileInstance GetFileByPage(PageInstance page)
		{
			FileInstance file = null;
			if (page != null)
			{
				lock (listFiles)
				{
					for (int i = 0; i < listFiles.Count; i++)
					{
						if (listFiles[i].ContainPage(page))
						{
							file = listFiles[i];
							break;
						}
					}
				}
			}
			return file;
		}
		//获取制定动画元素对应的文件
		public FileInstance GetFileByItem(BaseInstance item)
		{
			FileInstance file = null;
			if (item != null)
			{
				lock (listFiles)
				{
					// The flag carries the inner break out to the outer loop, so the first file
					// holding the item in list and page order is returned.
					bool getItem = false;
					for (int i = 0; i < listFiles.Count; i++)
					{
						for (int j = 0; j < listFiles[i].PageCount; j++)
						{
							PageInstance tmp = listFiles[i].GetPage(j);
							if (tmp != null)
							{
								if (tmp.ContainItem(item))
								{
									file = listFiles[i];
									getItem = true;
									break;
								}
							}
						}
						if (getItem)
						{
							break;
						}
					}
				}
			}
			return file;
		}

		//设置文件的脏状态
		public void SetFileIsDirty(FileInstance file, bool isDirty)
		{
			if (file != null)
			{
				bool bSend = false;
				lock (dicFileStatus)
				{
					if (isDirty)
					{
						if (dicFileStatus.ContainsKey(file) == false || dicFileStatus[file] != isDirty)
						{
							bSend = true;
							dicFileStatus[file] = isDirty;
						}
					}
					else
					{
						if (dicFileStatus.ContainsKey(file))
						{
							dicFileStatus.Remove(file);
							bSend = true;
						}
					}
				}
				// The status event is raised after the dirty map lock is released.
				if (bSend)
				{
					FileStatusChangedEventArgs e = new FileStatusChangedEventArgs();
					e.File = file;
					e.IsDirty = isDirty;
					weakOnFileStatusChanged.Raise(this, e);
				}
			}
		}
		//获取文件的脏状态
		public bool GetFileIsDirty(FileInstance file)
		{
			bool isDirty = false;
			if (file != null)
			{
				lock (dicFileStatus)
				{
					if (dicFileStatus.ContainsKey(file))
					{
						isDirty = dicFileStatus[file];
					}
				}
			}
			return isDirty;
		}
		//获取所有被改变的文件
		public List<FileInstance> GetDirtyFiles()
		{
			List<FileInstance> result = null;
			lock (listFiles)
			{
				for (int i = 0; i < listFiles.Count; i++)
				{
					if (GetFileIsDirty(listFiles[i]))
					{
						if (result == null)
						{
							result = new List<FileInstance>();
						}
						result.Add(listFiles[i]);
					}
				}
			}
			return result;
		}
		#endregion

		#region 文件页面
		//创建页
		public PageInstance CreateBlankPage(FileInstance file)
		{ 
			PageInstance page = null;
			if (file != null)
			{
				page = CreateBlankPage(file, file.PageCount);
			}
			return page;
		}
		//创建页
		public PageInstance CreateBlankPage(FileInstance file, int index)
		{
			PageInstance page = null;
			// index may equal PageCount to append: with 3 pages, index 3 appends and index 4
			// returns null without raising anything. The new page becomes current right after the
			// page added event.
			if (file != null && index >= 0 && index <= file.PageCount)
			{
				page = file.CreateBlankPage(index);
				InvokePageAdd(file, new List<PageInstance> { page }, new List<int> { index });
				SwitchCurrentPage(file, page);
			}
			return page;
		}

		//插入一个已有的页面
		public void InsertPage(FileInstance  file, List<PageInstance> listPage, List<int> listPageIndex)
		{
			if (file != null && listPage != null && listPage.Count > 0 && listPageIndex != null && listPageIndex.Count > 0)
			{
				List<PageInstance> listCreatedPage = new List<PageInstance>();
				List<int> listCreatedPageIndex = new List<int>();
				if (listPage.Count == listPageIndex.Count)
				{
					for (int i = 0; i < listPage.Count; i++)
					{
						PageInstance page = listPage[i];
						int pageIndex = listPageIndex[i];
						if (file.InsertPage(page, pageIndex) == true)
						{
							listCreatedPage.Add(page);
							listCreatedPageIndex.Add(pageIndex);
						}
					}
				}
				if (listCreatedPage.Count > 0)
				{
					InvokePageAdd(file, listCreatedPage, listCreatedPageIndex);
				}
			}
		}
		//插入一个已有的页面
		public void InsertCreatedPage(FileInstance file, List<PageInstance> listPage, List<int> listPageIndex)
		{
			if (file != null && listPage != null && listPage.Count > 0 && listPageIndex != null && listPageIndex.Count > 0 && listPage.Count == listPageIndex.Count)
			{
				List<PageInstance> listCreatedPage = new List<PageInstance>();
				List<int> listCreatedPageIndex = new List<int>();
				for (int i = 0; i < listPage.Count; i++)
				{
					PageInstance page = listPage[i];
					int pageIndex = listPageIndex[i];
					if (file.InsertPage(page, pageIndex) == true)
					{
						listCreatedPage.Add(page);
						listCreatedPageIndex.Add(pageIndex);
					}
				}
				if (listCreatedPage.Count > 0)
				{
					InvokePageAdd(file, listCreatedPage, listCreatedPageIndex);
				}
			}
		}

		//插入一个页面
		public void InsertPage(FileInstance file, int index)
		{
            PageInstance page = new PageInstance();
			
			List<PageInstance> pages = new List<PageInstance>{page};
			List<int> indexs = new List<int>{index};
			InsertPage(file, pages, indexs);
		}
		//移除制定页面实例的页
		public void RemovePage(FileInstance file, List<PageInstance> listPages)
		{
			if (file != null && listPages != null && listPages.Count > 0)
			{
				List<int> listPageIndexs = new List<int>();
				for (int i = 0; i < listPages.Count; i++)
				{
					if (ContainPage(file,listPages[i]))
					{
						int index = GetPageIndex(file,listPages[i]);
						listPageIndexs.Add(index);
					}
				}
				if (listPageIndexs.Count >= 0)
				{
					RemovePage(file, listPageIndexs);
				}
			}
		}
		//移除制定序号的页
		public void RemovePage(FileInstance file, List<int> listPageIndexs)
		{
			if (file != null && listPageIndexs != null && listPageIndexs.Count > 0)
			{
				// If the current page is among those removed, the page is switched to none first,
				// so switch listeners run while the page still exists.
				if (listPageIndexs.Contains(file.CurrentPageIndex))
				{
					SwitchCurrentPage(file, -1);
				}
				List<PageInstance> listPages = new List<PageInstance>();
				List<int> indexs = new List<int>();
				// The file fills the two ref lists with the pages it actually removed and their
				// indexes; the removed event is raised only when it removed something.
				file.RemovePage(listPageIndexs, ref listPages, ref indexs);
				if (listPages.Count > 0 && indexs.Count > 0)
				{
					PageRemoveEventArgs e = new PageRemoveEventArgs();
					e.File = file;
					e.Pages = listPages;
					e.Indexs = indexs;
					weakOnPageRemoved.Raise(this, e);
				}
			}
		}

		//调整页顺序
		public bool MovePage(FileInstance file, List<PageInstance> listPages, List<int> listPreIndexs, List<int> listTargetIndexs)
		{
			bool result = false;
			if (file != null && listPages != null && listPages.Count > 0 && listTargetIndexs != null && listTargetIndexs.Count > 0 && listPreIndexs != null && listPreIndexs.Count > 0 && listPages.Count == listTargetIndexs.Count && listTargetIndexs.Count == listPreIndexs.Count)
			{
				List<PageMoveInfo> pageMoveInfos = new List<PageMoveInfo>();
				for (int i = 0; i < listPages.Count; i++)
				{
					PageInstance page = listPages[i];
					int preIndex = listPreIndexs[i];
					int targetIndex = listTargetIndexs[i];
					PageMoveInfo info = new PageMoveInfo();
					info.Page = page;
					info.PreIndex = preIndex;
					info.TargetIndex = targetIndex;
					pageMoveInfos.Add(info);
				}

				if (file.MovePage(listPages, listTargetIndexs))
				{
					result = true;
					PageMoveEventArgs e = new PageMoveEventArgs();
					e.File = file;
					e.PageMoveInfos = pageMoveInfos;
					weakOnPageMoved.Raise(this, e);
				}
			}
			return result;
		}

		//文件中通过索引获取页对应的索引位置
		public int GetPageIndex(FileInstance file, PageInstance page)
		{
			int pageIndex = -1;
			if (page != null && ContainPage(file,page))
			{
				pageIndex = file.GetPageIndex(page);
			}
			return pageIndex;
		}
		//获取制定索引的页
		public PageInstance GetPage(FileInstance file, int pageIndex)
		{
			PageInstance page = null;
			if (file != null)
			{
				page = file.GetPage(pageIndex);
			}
			return page;
		}
		//获取制定ID的页
		public PageInstance GetPage(FileInstance file, string pageId)
		{
			PageInstance page = null;
			if (file != null)
			{
				page = file.GetPageById(pageId);
			}
			return page;
		}
		//通过动画元素获取页
		public PageInstance GetPage(BaseInstance item)
		{
			PageInstance page = null;
			if (item != null)
			{
				lock (listFiles)
				{
					bool getItem = false;
					for (int i = 0; i < listFiles.Count; i++)
					{
						for (int j = 0; j < listFiles[i].PageCount; j++)
						{
							PageInstance tmp = listFiles[i].GetPage(j);
							if (tmp != null)
							{
								if (tmp.ContainItem(item))
								{
									page = tmp;
									getItem = true;
									break;
								}
							}
						}
						if (getItem)
						{
							break;
						}
					}
				}
			}
			return page;
		}
		//通过GameObject获取页
		public PageInstance GetPage(GameObject pageObj)
		{
			PageInstance page = null;
			if (pageObj != null)
			{
				lock (listFiles)
				{
					bool getItem = false;
					for (int i = 0; i < listFiles.Count; i++)
					{
						for (int j = 0; j < listFiles[i].PageCount; j++)
						{
							var tmp = listFiles[i].GetPage(j);
							if (tmp != null&&tmp.Root!=null)
							{
								if (tmp.Root == pageObj)
								{
									page = tmp;
									getItem = true;
									break;
								}
							}
						}
						if (getItem)
						{
							break;
						}
					}
				}
			}
			return page;
		}

		public bool ContainPage(FileInstance file, PageInstance page)
        {
			bool contain = false;
			if (file != null && page != null)
			{
				contain = file.ContainPage(page);
			}
			return contain;
        }

		//切换当前页面
		public void SwitchCurrentPage(FileInstance file, int pageIndex)
		{ 
			if (file != null)
			{
				PageInstance page = GetPage(file, pageIndex);
				SwitchCurrentPage(file, page);
			}
		}
		public void SwitchCurrentPage(FileInstance file, PageInstance page)
		{
			if (file != null)
			{
				if (page != null)
				{
					// Nothing is raised for a page outside the file or one already current.
					// Switching from the page at 2 to the page at 0 raises start and done with
					// LastIndex 2 and CurrentIndex 0.
					if (ContainPage(file, page) && file.CurrentPage != page)
					{
						int lastIndex = file.CurrentPageIndex;
						int currentIndex = file.GetPageIndex(page);

						PageSwitchEventArgs e = new PageSwitchEventArgs();
						e.File = file;
						e.CurrentIndex = currentIndex;
						e.LastIndex = lastIndex;

						weakOnSwitchPageStart.Raise(this, e);

						file.CurrentPage = page;

						weakOnSwitchPage.Raise(this, e);
					}
				}
                else
                {
					// Clearing raises events only if a page was current, with CurrentIndex -1.
					if(file.CurrentPage != null)
                    {
						int lastIndex = file.CurrentPageIndex;
						PageSwitchEventArgs e = new PageSwitchEventArgs();
						e.File = file;
						e.CurrentIndex = -1;
						e.LastIndex = lastIndex;

						weakOnSwitchPageStart.Raise(this, e);

						file.CurrentPage = null;

						weakOnSwitchPage.Raise(this, e);
					}

                }
			}
		}

		//文件添加页
		private void InvokePageAdd(FileInstance file, List<PageInstance> listInsertPages, List<int> listInsertPageIndexs)
		{
			PageAddEventArgs e = new PageAddEventArgs();
			e.File = file;
			e.Pages = listInsertPages;
			e.Indexs = listInsertPageIndexs;
			weakOnPageAdded.Raise(this, e);

			for (int i = 0; i < listInsertPages.Count; i++)
			{
				var page = listInsertPages[i];
				// Declared inside the loop body, so each adapter callback captures its own index
				// rather than the last one.
				int pageIndex = listInsertPageIndexs[i];
				if (page != null)
				{
					Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().AddPage(file, page, (instance, id) =>
					{
						page.Root = instance;
						page.Data.Id = id;
						page.PageID = id;
						page.SetActive(page == file.CurrentPage);

						InvokePageCreated(file, new List<PageInstance> { page });

						// A page inserted at index 0 while the file has no current page becomes
						// current once its object exists.
						if (file.CurrentPageIndex < 0 && pageIndex == 0)
						{
							SwitchCurrentPage(file, page);
						}

						// Items a page already holds when it is inserted are reported as added,
						// with the page's own actions.
						if (page.ListItems != null && page.ListItems.Count > 0)
						{
							InvokeItemAdded(file, page, page.ListItems, page.Actions);
						}
					});
				}

			}
		}

		//创建完成
		public void InvokePageCreated(FileInstance file, List<PageInstance> listPages)
		{
			if (file != null && listPages != null && listPages.Count > 0)
			{
				PageCreatedEventArgs e = new PageCreatedEventArgs();
				e.File = file;
				e.Pages = listPages;
				weakOnPageCreated.Raise(this, e);
			}
		}
		#endregion

		#region 动画元素
		//页面是否包含item
		public bool ContainItem(PageInstance page, BaseInstance item)
        {
			bool contain = false;
			if (page != null && item != null)
			{
				contain = page.ContainItem(item);
			}
			return contain;
        }
		//页面是否包含itemData
		public bool ContainItem(PageInstance page, BaseData itemData)
		{
			bool contain = false;
			if (page != null && itemData != null)
			{
				contain = page.ContainItem(itemData);
			}
			return contain;
		}

		//插入一个item
		public void AddItem(FileInstance file, PageInstance page, BaseInstance item, List<ActionData> listActions = null)
		{
			if (file != null && page != null && item != null)
			{

				AddItem(file, page, new List<BaseInstance> { item }, listActions);
			}
		}
		//插入动画元素
		public void AddItem(FileInstance file, PageInstance page, List<BaseInstance> listItems, List<ActionData> listActions = null)
		{
			// Only items not already on the page are added, and the page must belong to the file.
			// listActions is not added to the page here; it is only carried in the item added
			// event.
			if (file != null && page != null && listItems != null && listItems.Count > 0 && ContainPage(file, page))
			{
				List<BaseInstance> listCreatedItems = new List<BaseInstance>();
				for (int i = 0; i < listItems.Count; i++)
				{
					if (ContainItem(page, listItems[i]) == false)
					{
						listCreatedItems.Add(listItems[i]);
					}
				}
				if (listCreatedItems.Count > 0)
				{
					for (int i = 0; i < listCreatedItems.Count; i++)
					{
						page.AddItem(listCreatedItems[i], "");
					}
					InvokeItemAdded(file, page, listCreatedItems, listActions);
				}
			}

		}
		//创建完成插入一个item
		public void AddCreatedItem(FileInstance file, PageInstance page, List<BaseInstance> listItems)
		{
			if (file != null && page != null && listItems != null && listItems.Count > 0 && ContainPage(file, page))
			{
				List<BaseInstance> listCreatedItems = new List<BaseInstance>();
				for (int i = 0; i < listItems.Count; i++)
				{
					if (ContainItem(page, listItems[i]) == false)
					{
						listCreatedItems.Add(listItems[i]);
					}
				}
				if (listCreatedItems.Count > 0)
				{
					for (int i = 0; i < listCreatedItems.Count; i++)
					{
						page.AddItem(listCreatedItems[i], "");
					}
					InvokeItemAdded(file, page, listCreatedItems, null);
				}
			}

		}

		//移除一个item
		public void RemoveItem(FileInstance file, PageInstance page, BaseInstance item)
		{
			if (file != null && page != null && item != null)
			{
				RemoveItem(file, page, new List<BaseInstance> { item });
			}
		}
		//移除item
		public void RemoveItem(FileInstance file, PageInstance page, List<BaseInstance> listItems)
		{
			// Only items the page contains are removed. The start event is raised before removal
			// and the removed event after, with the same args. Actions tied to the items are left
			// alone; RemoveAction with the item list removes those.
			if (file != null && page != null && listItems != null && listItems.Count > 0 && ContainPage(file, page))
			{
				List<BaseInstance> listRemovedItems = new List<BaseInstance>();
				for (int i = 0; i < listItems.Count; i++)
				{
					if (ContainItem(page, listItems[i]))
					{
						listRemovedItems.Add(listItems[i]);
					}
				}
				if (listRemovedItems.Count > 0)
				{
					ItemRemoveEventArgs e = new ItemRemoveEventArgs();
					e.File = file;
					e.Page = page;
					e.Items = listRemovedItems;
					weakOnItemRemoveStart.Raise(this, e);
					for (int i = 0; i < listRemovedItems.Count; i++)
					{
						page.RemoveItem(listRemovedItems[i]);
					}
					weakOnItemRemoved.Raise(this, e);
				}
			}
		}

		//通过Unity的GameObject获取BaseInstance
		public BaseInstance GetItem(GameObject objItem)
		{
			BaseInstance result = null;
			if (objItem != null)
			{
				lock (listFiles)
				{
					bool getItem = false;
					for (int i = 0; i < listFiles.Count; i++)
					{
						for (int j = 0; j < listFiles[i].PageCount; j++)
						{
							PageInstance page = listFiles[i].GetPage(j);
							if (page != null)
							{
								for (int k = 0; k < page.ListItems.Count; k++)
								{
									BaseInstance item = page.GetItem(k);
									if (item != null)
									{
										if (ContainGameObject(item.Root, objItem))
										{
											result = item;
											getItem = true;
											break;
										}
									}
								}
							}
							if (getItem)
							{
								break;
							}
						}
						if (getItem)
						{
							break;
						}
					}
				}
			}
			return result;
		}
		//通过item的Id获取页面中的item实例
		public BaseInstance GetItem(FileInstance file, PageInstance page, string itemId)
		{
			BaseInstance item = null;
			if (file != null && page != null && !string.IsNullOrEmpty(itemId) && ContainPage(file, page))
			{
				item = page.GetItemByID(itemId);
			}
			return item;
		}
		//通过item的Id获取item实例
		public BaseInstance GetItem(FileInstance file, string itemId)
		{
			BaseInstance result = null;
			if (file != null && !string.IsNullOrEmpty(itemId))
			{
				for (int i = 0; i < file.PageCount; i++)
				{
					PageInstance page = file.GetPage(i);
					if (page != null && page.ContainItem(itemId))
					{
						result = page.GetItemByID(itemId);
						break;
					}
				}
			}
			return result;
		}

		//获取页面的item列表
		public List<BaseInstance> GetItems(FileInstance file, PageInstance page)
		{ 
			List<BaseInstance> listItems = null;
			if (file != null && page != null && ContainPage(file, page) && page.ListItems != null && page.ListItems.Count > 0)
			{
				listItems = new List<BaseInstance>();
				for (int i = 0; i < page.ListItems.Count; i++)
				{
					var tmp = page.GetItem(i);
					if (tmp != null)
					{
						listItems.Add(tmp);
					}
				}
			}
			return listItems;
		}

		//对象是否包含另一个对象
		private bool ContainGameObject(GameObject goA, GameObject goB)
        {
			bool contain = false;
			if (goA != null && goB != null)
            {
                if (goA == goB)
                {
					contain = true;
                }
                else
                {
					for(int i = 0, size = goA.transform.childCount; i < size; i++)
                    {
						contain = ContainGameObject(goA.transform.GetChild(i).gameObject,goB);
						if (contain)
                        {
							break;
                        }
                    }
                }
            }
			return contain;
        }

		//插入item完成
		public void InvokeItemAdded(FileInstance file, PageInstance page, List<BaseInstance> listItems,List<ActionData> listActions = null)
		{
			ItemAddEventArgs e = new ItemAddEventArgs();
			e.File = file;
			e.Page = page;
			e.Items = listItems;
			e.Actions = listActions;
			weakOnItemAdded.Raise(this, e);
		}

		//item创建完成
		public void InvokeItemCreated(FileInstance file, PageInstance page, List<BaseInstance> listItems)
		{
			if (file != null && page != null && listItems != null && listItems.Count > 0 && ContainPage(file, page))
			{
				ItemCreatedEventArgs e = new ItemCreatedEventArgs();
				e.File = file;
				e.Page = page;
				e.Items = listItems;
				weakOnItemCreated.Raise(this, e);
			}
		}
		#endregion

		#region 动作
		//为item添加一个默认动作
		public List<ActionData> AddAction(FileInstance file, PageInstance page, List<BaseInstance> listItems, ActionTypeID actionTypeID)
		{
			List<ActionData> listInActions = null;
			List<ActionData> listActions = new List<ActionData>();
			if (file != null && page != null && listItems != null && listItems.Count > 0 && actionTypeID != ActionTypeID.None && ContainPage(file, page))
			{
				for (int i = 0; i < listItems.Count; i++)
				{
					if (ContainItem(page, listItems[i]))
					{
						ActionData action = ActionModule.Instance.CreateAction(listItems[i].Data.Id, actionTypeID);
						action.startType = i == 0 ? ActionStartType.Mouse : ActionStartType.MultiMouse;
						listActions.Add(action);
					}
				}
			}
			if (listActions.Count > 0)
			{
				listInActions = AddAction(file, page, listActions);
			}

			return listInActions;
		}
		//页面插入动作
		public List<ActionData> AddAction(FileInstance file, PageInstance page, List<ActionData> listActions)
		{
			List<ActionData> listInActions = null;
			if (file != null && page != null && listActions != null && listActions.Count > 0 && ContainPage(file, page))
			{
				// The page returns the actions it actually took; their indexes are read after
				// insertion, so they are final positions.
				listInActions = page.AddAction(listActions);
				if (listInActions != null && listInActions.Count > 0)
				{
					List<int> listActionIndexs = new List<int>();
					for (int i = 0; i < listInActions.Count; i++)
					{
						int actionIndex = page.GetActionIndex(listInActions[i]);
						listActionIndexs.Add(actionIndex);
					}
					InvokeActionAdd(file, page, listActions, listActionIndexs);
				}
			}
			return listInActions;
		}
		//页面插入动作
		public List<ActionData> AddAction(FileInstance file, PageInstance page, List<ActionData> listActions, List<int> listAddActionIndexs)
		{
			List<ActionData> listInActions = null;
			if (file != null && page != null && listActions != null && listActions.Count > 0 && listAddActionIndexs != null && listAddActionIndexs.Count > 0 && ContainPage(file, page))
			{
				// Same as the overload without positions, except the page places the actions at
				// the given indexes.
				listInActions = page.AddAction(listActions, listAddActionIndexs);
				if (listInActions != null && listInActions.Count > 0)
				{
					List<int> listActionIndexs = new List<int>();
					for (int i = 0; i < listInActions.Count; i++)
					{
						int actionIndex = page.GetActionIndex(listInActions[i]);
						listActionIndexs.Add(actionIndex);
					}
					InvokeActionAdd(file, page, listActions, listActionIndexs);
				}
			}
			return listInActions;
		}
		//移除与item相关联的动作
		public List<ActionData> RemoveAction(FileInstance file, PageInstance page, List<BaseInstance> listItems)
		{
			List<ActionData> listRemovedActions = null;
			if (file != null && page != null && listItems != null && listItems.Count > 0 && ContainPage(file, page))
			{
				// Returns null when the guards fail but an empty list when they pass and the items
				// have no actions; removal and both events happen only when something was found.
				listRemovedActions = new List<ActionData>();
				for (int i = 0; i < listItems.Count; i++)
				{
					List<ActionData> listActions = page.GetActions(listItems[i]);
					if (listActions != null && listActions.Count > 0)
					{
						listRemovedActions.AddRange(listActions);
					}
				}
				if (listRemovedActions != null && listRemovedActions.Count > 0)
				{
					InvokeActionRemoveStart(file, page, listRemovedActions);
					page.RemoveAction(listRemovedActions);
					InvokeActionRemoved(file, page, listRemovedActions);
				}
			}
			return listRemovedActions;
		}
		//移除动作
		public List<ActionData> RemoveAction(FileInstance file, PageInstance page, List<ActionData> listActions)
		{
			List<ActionData> listRemovedActions = null;
			// Only actions the page contains are removed, with the start event before and the
			// removed event after.
			if (file != null && page != null && listActions != null && listActions.Count > 0 && ContainPage(file, page))
			{
				listRemovedActions = new List<ActionData>();
				for (int i = 0; i < listActions.Count; i++)
				{
					if (page.ContainAction(listActions[i]))
					{
						listRemovedActions.Add(listActions[i]);
					}
				}
				if (listRemovedActions != null && listRemovedActions.Count > 0)
				{
					InvokeActionRemoveStart(file, page, listRemovedActions);
					page.RemoveAction(listRemovedActions);
					InvokeActionRemoved(file, page, listRemovedActions);
				}
			}
			return listRemovedActions;
		}
		//改变声音类型
		public bool SetActionSoundType(FileInstance file, PageInstance page, Dictionary<ActionData,KeyValuePair<ActionSoundType, KeyValuePair<string, string>>> dicActionSoundTypes)
		{
			bool result = false;
			if (file != null && page != null && dicActionSoundTypes != null && dicActionSoundTypes.Count > 0 && ContainPage(file, page))
			{
				List<ActionData> listActions = new List<ActionData>();
				foreach (ActionData item in dicActionSoundTypes.Keys)
				{
					if (page.ContainAction(item))
					{
						listActions.Add(item);
					}
				}
				if (listActions != null && listActions.Count > 0)
				{
					List<ActionData> listDealActions = new List<ActionData>();
					for (int i = 0; i < listActions.Count; i++)
					{
						ActionData action = listActions[i];
						if (action != null)
						{
							var pair = dicActionSoundTypes[action];
							if (action.soundType != pair.Key)
							{
								action.soundType = pair.Key;

								// The old sound resource is released from the page before the new
								// one is added; both calls skip silently when the page has no Root
								// or the id is empty, while the action fields still change.
								RemoveRes(page, action.soundId);

								var idPair = pair.Value;
								action.soundId = idPair.Key;
								action.soundPath = idPair.Value;

								AddRes(page, action.soundId);

								listDealActions.Add(action);

							}
						}
					}
					if (listDealActions.Count > 0)
					{
						// Actions lists every requested action found on the page, DealActions only
						// those that changed; true is returned only when at least one changed.
						result = true;
						ActionSoundTypeChangeEventArgs e = new ActionSoundTypeChangeEventArgs();
						e.Actions = listActions;
						e.DealActions = listDealActions;
						e.File = file;
						e.Page = page;
						weakOnActionSoundTypeChanged.Raise(this, e);
					}
				}
			}
			return result;
		}
		//改变速度类型
		public bool SetActionSpeedType(FileInstance file, PageInstance page, Dictionary<ActionData,ActionSpeedType> dicActionSpeedTypes)
		{
			bool result = false;
			if (file != null && page != null && dicActionSpeedTypes != null && dicActionSpeedTypes.Count > 0 && ContainPage(file, page))
			{
				List<ActionData> listActions = new List<ActionData>();
				foreach (ActionData item in dicActionSpeedTypes.Keys)
				{
					if (page.ContainAction(item))
					{
						listActions.Add(item);
					}
				}
				if (listActions != null && listActions.Count > 0)
				{
					List<ActionData> listDealActions = new List<ActionData>();
					for (int i = 0; i < listActions.Count; i++)
					{
						ActionData action = listActions[i];
						if (action != null)
						{
							if (action.speedType != dicActionSpeedTypes[action])
							{
								action.speedType = dicActionSpeedTypes[action];
								listDealActions.Add(action);
							}
						}
					}
					if (listDealActions.Count > 0)
					{
						result = true;
						ActionSpeedTypeChangeEventArgs e = new ActionSpeedTypeChangeEventArgs();
						e.Actions = listActions;
						e.DealActions = listDealActions;
						e.File = file;
						e.Page = page;
						weakOnActionSpeedTypeChanged.Raise(this, e);
					}
				}
			}
			return result;
		}
		//改变启动方式
		public bool SetActionStartType(FileInstance file, PageInstance page, Dictionary<ActionData,ActionStartType> dicActionStartTypes)
		{
			bool result = false;
			if (file != null && page != null && dicActionStartTypes != null && dicActionStartTypes.Count > 0 && ContainPage(file, page))
			{
				List<ActionData> listActions = new List<ActionData>();
				foreach (ActionData item in dicActionStartTypes.Keys)
				{
					if (page.ContainAction(item))
					{
						listActions.Add(item);
					}
				}
				if (listActions != null && listActions.Count > 0)
				{
					List<ActionData> listDealActions = new List<ActionData>();
					for (int i = 0; i < listActions.Count; i++)
					{
						ActionData action = listActions[i];
						if (action != null)
						{
							if (dicActionStartTypes[action] != action.startType)
							{
								action.startType = dicActionStartTypes[action];
								listDealActions.Add(action);
							}
						}
					}
					if (listDealActions.Count > 0)
					{
						result = true;
						ActionStartTypeChangeEventArgs e = new ActionStartTypeChangeEventArgs();
						e.Actions = listActions;
						e.DealActions = listDealActions;
						e.File = file;
						e.Page = page;
						weakOnActionStartTypeChanged.Raise(this, e);
					}
				}
			}
			return result;
		}

		//获取page中制定某个索引的ActionData
		public ActionData GetAction(FileInstance file, PageInstance page, int index)
		{
			ActionData action = null;
			// The index is checked against the page's action list, so an out-of-range value gives
			// null rather than throwing.
			if (file != null && page != null && index >= 0 && ContainPage(file, page) && page.pageData != null && page.pageData.ActionDatas != null && page.pageData.ActionDatas.Count > index)
			{
				action = page.pageData.ActionDatas[index];
			}
			return action;
		}
		//获取页面中的动作列表
		public List<ActionData> GetActions(FileInstance file, PageInstance page)
		{
			// Returns the page's own list object, not a copy, so changes made through it bypass
			// the action events.
			List<ActionData> listActions = null;
			if (file != null && page != null && ContainPage(file, page) && page.pageData != null)
			{
				listActions = page.pageData.ActionDatas;
			}
			return listActions;
		}
		//获取与item相关的动作
		public List<ActionData> GetActions(FileInstance file, PageInstance page, List<BaseInstance> listItems)
		{
			// Gathers actions for each item without duplicates, in first-seen order; returns an
			// empty list, never null.
			List<ActionData> result = new List<ActionData>();
			if (file != null && page != null && listItems != null && listItems.Count > 0 && ContainPage(file, page))
			{
				for (int i = 0; i < listItems.Count; i++)
				{
					BaseInstance item = listItems[i];
					if (item != null)
					{
						List<ActionData> listActions = page.GetActions(item);
						if (listActions != null && listActions.Count > 0)
						{
							for (int j = 0; j < listActions.Count; j++)
							{
								if (result.Contains(listActions[j]) == false)
								{
									result.Add(listActions[j]);
								}
							}
						}
					}
				}
			}
			return result;
		}
		//获取与item相关的动作
		public List<ActionData> GetActions(FileInstance file, PageInstance page, BaseInstance item)
		{
			List<ActionData> result = new List<ActionData>();
			if (file != null && page != null && item != null && ContainPage(file, page))
			{

				List<ActionData> listActions = page.GetActions(item);
				if (listActions != null && listActions.Count > 0)
				{
					for (int j = 0; j < listActions.Count; j++)
					{
						if (result.Contains(listActions[j]) == false)
						{
							result.Add(listActions[j]);
						}
					}
				}
			}
			return result;
		}
		//获取动作序号
		public int GetActionIndex(FileInstance file, PageInstance page, ActionData action)
		{
			int index = -1;
			if (file != null && page != null && action != null && ContainPage(file, page))
			{
				index = page.GetActionIndex(action);
			}
			return index;
		}

		//调整动作顺序
		public bool MoveAction(FileInstance file, PageInstance page, List<ActionData> listActons, List<int> listPreIndexs, List<int> listTargetIndexs)
		{
			bool result = false;
			// Same shape as MovePage: the earlier indexes only go into the event, the page moves
			// by targets, and the event is raised only when the page reports success.
			if (file != null && page != null && listActons != null && listActons.Count > 0 && listTargetIndexs != null && listTargetIndexs.Count > 0 && listPreIndexs != null && listPreIndexs.Count > 0 && file.ContainPage(page) && listActons.Count == listTargetIndexs.Count && listTargetIndexs.Count == listPreIndexs.Count)
			{
				List<ActionMoveInfo> actionMoveInfos = new List<ActionMoveInfo>();
				for (int i = 0; i < listActons.Count; i++)
				{
					ActionData action = listActons[i];
					int preIndex = listPreIndexs[i];
					int targetIndex = listTargetIndexs[i];
					ActionMoveInfo info = new ActionMoveInfo();
					info.ActionData = action;
					info.PreIndex = preIndex;
					info.TargetIndex = targetIndex;
					actionMoveInfos.Add(info);
				}

				if (page.MoveAction(listActons, listTargetIndexs))
				{
					result = true;
					ActionMoveEventArgs e = new ActionMoveEventArgs();
					e.File = file;
					e.Page = page;
					e.ActionMoveInfos = actionMoveInfos;
					weakOnActionMoved.Raise(this, e);
				}
			}
			return result;
		}

		//插入动作后触发事件
		public void InvokeActionAdd(FileInstance file, PageInstance page, List<ActionData> listActions, List<int> listActionIndexs)
		{
			if (file != null && page != null && listActions != null && listActions.Count > 0 && listActionIndexs != null && listActionIndexs.Count > 0 && ContainPage(file, page))
			{
				ActionAddEventArgs e = new ActionAddEventArgs();
				e.File = file;
				e.Page = page;
				e.Actions = listActions;
				e.ActionIndexs = listActionIndexs;
				weakOnActionAdded.Raise(this, e);
			}
		}
		//移除动作前触发事件
		public void InvokeActionRemoveStart(FileInstance file, PageInstance page, List<ActionData> listActions)
		{
			if (file != null && page != null && listActions != null && listActions.Count > 0 && ContainPage(file, page))
			{
				ActionRemovedEventArgs e = new ActionRemovedEventArgs();
				e.File = file;
				e.Page = page;
				e.Actions = listActions;
				weakOnActionRemoveStart.Raise(this, e);
			}
		}
		//移除动作后触发事件
		public void InvokeActionRemoved(FileInstance file, PageInstance page, List<ActionData> listActions)
		{
			if (file != null && page != null && listActions != null && listActions.Count > 0 && ContainPage(file, page))
			{
				ActionRemovedEventArgs e = new ActionRemovedEventArgs();
				e.File = file;
				e.Page = page;
				e.Actions = listActions;
				weakOnActionRemoved.Raise(this, e);
			}
		}
		#endregion
       
        #region 文件导入

        //文件导入开始
        public void InvokeFileImportStart(FileInstance file, string filePath)
		{
			FileImportStartEventArgs e = new FileImportStartEventArgs();
			e.TargetFile = file;
			e.FilePath = filePath;
			weakOnFileImportStart.Raise(this, e);
		}

		//文件导入进度改变
		public void InvokeFileImportProgressChanged(FileInstance file, float progress)
		{
			FileImportProgressChangedEventArgs e = new FileImportProgressChangedEventArgs();
			// Progress carries an empty path and only the target file.
			e.FilePath = string.Empty;
			e.TargetFile = file;
			e.Progress = progress;
			weakOnFileImportProgressChanged.Raise(this, e);
		}
		//文件导入完成
		public void InvokeFileImportCompeleted(FileInstance file, string filePath, bool success)
		{
			FileImportCompeletedEventArgs e = new FileImportCompeletedEventArgs();
			e.TargetFile = file;
			e.FilePath = filePath;
			e.Result = success;
			weakOnFileImportCompeleted.Raise(this, e);
		}

		#endregion

		
		//移除资源
		public void RemoveRes(BaseInstance instance)
		{
			// Instances without a Root are skipped, so resource bookkeeping happens only for
			// objects the adapter has built.
			if (instance != null && instance.Root != null)
            {
				Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().RemoveRes(instance);
            }
		}
		//移除资源
		public void RemoveRes(BaseInstance instance, string resId)
		{
			if (instance != null && instance.Root != null && string.IsNullOrEmpty(resId) == false)
			{
				Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().RemoveRes(instance, resId);
			}
		}
		//移除资源
		public void RemoveRes(BaseInstance instance, List<string> listResId)
		{
			if (instance != null && instance.Root != null && listResId != null)
			{
				for (int i = 0; i < listResId.Count; i++)
				{
					RemoveRes(instance, listResId[i]);
				}
			}
		}

		//添加资源
		public void AddRes(BaseInstance instance, string resId)
		{
			if (instance != null && instance.Root != null && string.IsNullOrEmpty(resId) == false)
			{
				Autofac.DependencyInjection.Container.Resolve<IFileAdapter>().AddRes(instance, resId);
			}
		}
		//添加资源
		public void AddRes(BaseInstance instance, List<string> listResId)
		{
			if (instance != null && instance.Root != null && listResId != null)
			{
				for (int i = 0; i < listResId.Count; i++)
				{
					AddRes(instance, listResId[i]);
				}
			}
		}




		#region 动画触发动作传值场景
		/// <summary>
		/// Copies the resource id, scene id and build parameter into this class's own args and
		/// re-raises with the adapter's sender, logging each value on the way.
		/// </summary>
		public void OnStartLoadSceneEvent(object sender, StartLoadSceneEventArgs e)
        {
			UnityEngine.Debug.Log("## Uni Outpu ## module:GalroRo Plugin cls:FileManager func:RegisterStartLoadSceneEvent info: register load scene evt !! ");
			LoadSceneEventArgs args = new LoadSceneEventArgs();
			UnityEngine.Debug.Log("## Uni Outpu ## module:GalroRo Plugin cls:FileManager func:OnStartLoadSceneEvent info: arg resID " + e.ResID);
			args.ResID = e.ResID;
			UnityEngine.Debug.Log("## Uni Outpu ## module:GalroRo Plugin cls:FileManager func:OnStartLoadSceneEvent info: arg sceneID " + e.SceneID);
			args.SceneID = e.SceneID;
			UnityEngine.Debug.Log("## Uni Outpu ## module:GalroRo Plugin cls:FileManager func:OnStartLoadSceneEvent info: arg scene BuildParam " + e.BuildParam);
			args.BuildParam = e.BuildParam;
			weakLoadSceneEvent.Raise(sender, args);
		}
		#endregion
	}
}
