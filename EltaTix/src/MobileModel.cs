/*
 * Bridges the desktop presentation app and a connected phone controller. Once Init runs, a lazily
 * created singleton subscribes to file, page, state, scene and snapshot events and pushes file
 * name, page count, current page and window info to MobileControlMgr. Phone commands come in
 * through MobileSdkMgr, are queued onto the main thread and are routed by their tool string to
 * parsers that page, play, open files, insert images, send files, type text, toggle the brush or
 * return thumbnails. Pages are 0-based on the desktop and 1-based toward the phone, so indexes are
 * shifted by one at every crossing.
 */
using UnityEngine;
using PriviZo.MobileControl;
using PriviZo.Snapshot;
using SylaTec;
using GalroRo;
using Autofac;
using System;
using System.Collections;
using System.IO;
using PriviZo.PPTPage;
using System.Text;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider;
using Newtonsoft.Json;
using System.Collections.Generic;
using PRIRAVEXCommon;

namespace EltaTix
{
  /// <summary>
  /// Process-wide singleton reached only through Instance, since the constructor is private; it
  /// does nothing until Init wires its handlers.
  /// </summary>
  public class MobileModel
  {
    private static MobileModel _instance;
    /// <summary>
    /// Guards creation of _instance inside Instance so two threads cannot both build a MobileModel.
    /// </summary>
    private static object locker = new object();

    /// <summary>
    /// Makes Init and UnInit idempotent: a second Init without an UnInit in between returns early,
    /// so handlers are never subscribed twice.
    /// </summary>
    private bool _init;

    private bool _connected;

    /// <summary>
    /// The single pending thumbnail request: ProceThumb sets it before starting a snapshot and
    /// OnSnapshotCompeleted reads it to reply, then clears it; a newer request overwrites an older
    /// one still pending.
    /// </summary>
    private MoRecvCmdOper _tempOper;

    /// <summary>
    /// Path of the last opened file. It is set when an open completes, cleared when a save
    /// completes, and used by the send-current-file command when the current file has no FilePath.
    /// </summary>
    private string _openFilePath = string.Empty;

    /// <summary>
    /// Last brush state reported by the phone through ParseBrush; HideBrush and ShowBrush include
    /// it in their log lines.
    /// </summary>
    private bool isOpenBrush = false;

    private PRIRAVEXCommon.WeakEvent<EventHandler<BrushEventArgs>> onBrushMsgReceived =
      new PRIRAVEXCommon.WeakEvent<EventHandler<BrushEventArgs>>();

    public static MobileModel Instance
    {
      get
      {
        // Double-checked locking: the outer test skips the lock once the instance exists, and the
        // inner test stops a second thread that waited on the lock from creating another one.
        if (_instance == null)
        {
          lock (locker)
          {
            if (_instance == null)
            {
              _instance = new MobileModel();
            }
          }
        }

        return _instance;
      }
    }

    /// <summary>
    /// Subscriptions are held in the onBrushMsgReceived WeakEvent, and ParseBrush raises through
    /// that same object when the phone opens or closes the brush.
    /// </summary>
    public event EventHandler<BrushEventArgs> OnBrushMsgReceived
    {
      add { this.onBrushMsgReceived.Add(value); }
      remove { this.onBrushMsgReceived.Remove(value); }
    }


    private MobileModel()
    {
    }

    /// <summary>
    /// Starts the phone link and seeds it with the current file's name and page count (empty and 0
    /// when no file is open) and a full-screen size and rect. It then subscribes every handler;
    /// UnInit removes the same set.
    /// </summary>
    public void Init()
    {
      if (_init)
      {
        return;
      }

      this._init = true;
      MobileControlMgr.Instance.Init(AppManager.MainWindowHandle, EltaTixEnviroment.Instance.RoamingDirectory);
      MobileControlMgr.Instance.SetPPTInfo(FileManager.Instance.CurrentFile?.FileName ?? string.Empty,
        FileManager.Instance.CurrentFile?.PageCount ?? 0,
        new PPTInfoObject.Size() { width = Screen.width, height = Screen.height },
        new PPTInfoObject.Rect() { left = 0, top = 0, right = Screen.width, bottom = Screen.height });

      FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;
      FileManager.Instance.OnPageCreated += Instance_OnPageCreated;
      FileManager.Instance.OnPageMoved += Instance_OnPageMoved;
      FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
      FileManager.Instance.OnFileBackupCompeleted += Instance_OnFileBackupCompeleted;
      FileManager.Instance.OnFileSaveCompeleted += Instance_OnFileSaveCompeleted;
      FileManager.Instance.OnFileOpenStart += Instance_OnFileOpenStart;
      FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileOpenCompeleted;
      FileManager.Instance.OnFileSwitchStart += Instance_OnFileSwitchStart;
      FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
      
      MobileSdkMgr.Instance.OnCtrlerStatusAction += this.OnCtrlerStatus;
      MobileSdkMgr.Instance.OnRecvOperAction += this.OnRecvOper;
      MobileSdkMgr.Instance.OnRecvUnRecogPacketAction += this.OnRecvUnRecongPacket;

      PPTStateManager.Instance.OnStateTransitionChanged += this.OnStateTransition;
      PPTSceneController.Instance.OnSceneLoadCompleted += this.OnPPTSceneLoadCompleted;
      SnapshotManager.Instance.OnSnapshotCompeleted += OnSnapshotCompeleted;
      
      // Routes 3D resource messages from Parse3DPPT to ModelController through the
      // OnReceiveModelEvent delegate field.
      Instance.OnReceiveModelEvent += ModelController.Instance.OnReceiveModel;
    }

    /// <summary>
    /// Undoes Init in the same order and shuts down MobileControlMgr last, after no handler can
    /// call into it any more.
    /// </summary>
    public void UnInit()
    {
      if (!_init)
      {
        return;
      }

      this._init = false;
      FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
      FileManager.Instance.OnPageCreated -= Instance_OnPageCreated;
      FileManager.Instance.OnPageMoved -= Instance_OnPageMoved;
      FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
      FileManager.Instance.OnFileBackupCompeleted -= Instance_OnFileBackupCompeleted;
      FileManager.Instance.OnFileSaveCompeleted -= Instance_OnFileSaveCompeleted;
      FileManager.Instance.OnFileOpenStart -= Instance_OnFileOpenStart;
      FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileOpenCompeleted;
      FileManager.Instance.OnFileSwitchStart -= Instance_OnFileSwitchStart;
      FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
      
      MobileSdkMgr.Instance.OnCtrlerStatusAction -= this.OnCtrlerStatus;
      MobileSdkMgr.Instance.OnRecvOperAction -= this.OnRecvOper;
      MobileSdkMgr.Instance.OnRecvUnRecogPacketAction -= this.OnRecvUnRecongPacket;

      PPTStateManager.Instance.OnStateTransitionChanged -= this.OnStateTransition;
      PPTSceneController.Instance.OnSceneLoadCompleted -= this.OnPPTSceneLoadCompleted;
      SnapshotManager.Instance.OnSnapshotCompeleted -= OnSnapshotCompeleted;
      Instance.OnReceiveModelEvent -= ModelController.Instance.OnReceiveModel;
      MobileControlMgr.Instance.UnInit();
    }
    

    private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
    {
      // Page events for a file other than the current one are ignored, so the phone only ever sees
      // the active file.
      if (e.File == FileManager.Instance.CurrentFile)
      {
        // FileManager's CurrentIndex is 0-based while the phone counts from 1; index 0 is sent as
        // page 1.
        MobileControlMgr.Instance.PageChanaged(e.CurrentIndex + 1);
      }
    }

    /// <summary>
    /// Removals, moves, creations, backups and saves of the current file all re-send the page
    /// count, so the phone's page range follows structural edits.
    /// </summary>
    private void Instance_OnPageRemoved(object sender, PageRemoveEventArgs e)
    {
      if (e.File == FileManager.Instance.CurrentFile)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
      }
    }

    private void Instance_OnPageMoved(object sender, PageMoveEventArgs e)
    {
      if (e.File == FileManager.Instance.CurrentFile)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
      }
    }

    private void Instance_OnPageCreated(object sender, PageCreatedEventArgs e)
    {
      if (e.File == FileManager.Instance.CurrentFile)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
      }
    }

    private void Instance_OnFileBackupCompeleted(object sender, FileBackupedEventArgs e)
    {
      if (e.File == FileManager.Instance.CurrentFile)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
        MobileControlMgr.Instance.SetPPTName(FileManager.Instance.CurrentFile.FileName);
      }
    }

    private void Instance_OnFileSaveCompeleted(object sender, FileSavedEventArgs e)
    {
      if (e.File == FileManager.Instance.CurrentFile)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
        MobileControlMgr.Instance.SetPPTName(FileManager.Instance.CurrentFile.FileName);
      }

      // Cleared on every completed save, whichever file it was for, so a later send-current-file
      // falls back to CurrentFile.FilePath or to the new-document toast.
      _openFilePath = string.Empty;
    }

    private void Instance_OnFileOpenStart(object sender, FileOpenStartEventArgs e)
    {
    }

    /// <summary>
    /// Records the opened path, pushes name and page info with no uid, and starts a coroutine that
    /// sends the page count again two seconds later.
    /// </summary>
    private void Instance_OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
    {
      _openFilePath = e.FilePath;
      SyncInfo("");
      Task.CreateTask(DelaySetPageCount(), true);
    }

    private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
    {
      // When a file is still current after the switch, its count, name and 1-based current page
      // are sent. Otherwise the phone is reset to zero pages and an empty name.
      if (e.CurrentFile != null)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
        MobileControlMgr.Instance.SetPPTName(FileManager.Instance.CurrentFile.FileName);
        MobileControlMgr.Instance.PageChanaged(FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
      }
      else
      {
        MobileControlMgr.Instance.SetPageCount(0);
        MobileControlMgr.Instance.SetPPTName(string.Empty);
      }
    }

    private void Instance_OnFileSwitchStart(object sender, FileSwitchEventArgs e)
    {
    }

    private void OnPPTSceneLoadCompleted(string folder, bool isSuccess)
    {
      if (FileManager.Instance.CurrentFile == null) return;
      MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
    }

    /// <summary>
    /// Coroutine started by Instance_OnFileOpenCompeleted; it re-checks CurrentFile after the wait
    /// because the file may have been closed during those two seconds.
    /// </summary>
    private IEnumerator DelaySetPageCount()
    {
      yield return new WaitForSeconds(2.0f);
      if (FileManager.Instance.CurrentFile != null)
      {
        MobileControlMgr.Instance.SetPageCount(FileManager.Instance.CurrentFile.PageCount);
      }
    }


    /// <summary>
    /// Handles connect and disconnect notices from the SDK. The body is queued to the main thread
    /// because it opens toasts and closes dialogs.
    /// </summary>
    private void OnCtrlerStatus(MobileState state)
    {
      Loom.QueueOnMainThread(() =>
      {
        if (state.state == "online")
        {
          this._connected = true;
          DlgToast.ShowToast("手机连接成功");
          // Tells the newly connected phone whether the app is playing and sends the current file
          // info to that phone's uid. It then closes the QR code panel and the connect UI on the
          // main and play-mode dialogs.
          MobileControlMgr.Instance.SwitchState(PPTStateManager.Instance.CurState == FSMStateEnum.State_Play, state.uid);
          SyncInfo(state.uid);
          UIManager.Instance.Close<UIDlgMobileQRCodePanel>();
          DlgMain dm = UIManager.Instance.GetExistDlg<DlgMain>();
          if (dm != null)
          {
            dm.OnBtnCloseConnectPannelClick();
          }

          DlgPlayMode dp = UIManager.Instance.GetExistDlg<DlgPlayMode>();
          if (dp != null)
          {
            dp.SetMobileConnectIsOn(false);
          }
        }
        else if (state.state == "offline")
        {
          DlgToast.ShowToast("手机断开连接");
        }
      });
    }

    /// <summary>
    /// Entry point for every phone command. After a main-thread hop and a log line, the tool string
    /// picks the parser; unknown tools are dropped without a reply.
    /// </summary>
    private void OnRecvOper(MoRecvCmdOper oper)
    {
      Loom.QueueOnMainThread(() =>
      {
        LogHelper.Log("MobileModel.onRecvOper--tool:" + oper.tool + ",oper:" + oper.oper + ",value:" + oper.value +
                      ",session:" + oper.session);

        switch (oper.tool)
        {
          case "ppt":
            this.ParseCommon(oper);
            break;
          case "thumb":
            this.ProceThumb(oper);
            break;
          case "3dppt":
            this.Parse3DPPT(oper);
            break;
          case "image_view":
            this.ParseImageView(oper);
            break;
          case "file_transfer":
            this.ParseFiletransfer(oper);
            break;
          case "keyboard":
            this.ParseKeyboard(oper);
            break;
            case "brush":
            this.ParseBrush(oper);
            break;
          default:
            break;
        }
      });
    }

    /// <summary>
    /// Only the exact operations "close" and "open" do anything: each updates isOpenBrush and
    /// raises OnBrushMsgReceived with DoClose or DoOpen set. Other values, and a null oper, change
    /// nothing.
    /// </summary>
    private void ParseBrush(MoRecvCmdOper oper)  {
      if(oper != null)
      {
        if(String.Compare(oper.oper,"close") == 0){
           this.isOpenBrush = false;
           BrushEventArgs args = new BrushEventArgs();
           args.DoClose = true;
           this.onBrushMsgReceived.Raise(this,args);
        }
        else if(String.Compare(oper.oper,"open") == 0){
           this.isOpenBrush = true;
           BrushEventArgs args = new BrushEventArgs();
           args.DoOpen = true;
           this.onBrushMsgReceived.Raise(this,args);
        }
      }
    }


    private void OnRecvUnRecongPacket(string session, string pData)
    {
    }

    /// <summary>
    /// Presentation commands. They need an open file and no active alert box; otherwise they are
    /// dropped, and PrimitOperation has already sent the refusal toast when an alert box is
    /// showing.
    /// </summary>
    private void ParseCommon(MoRecvCmdOper oper)
    {
      if (FileManager.Instance.CurrentFile == null||
          !this.PrimitOperation(oper.session)) return;

      switch (oper.oper)
      {
        case "play":
          bool play =FileManager.Instance.CurrentFile != null &&
                               FileManager.Instance.CurrentFile.PageCount > 0;
          if (play)
          {
             // The value must be a decimal integer; a value of 1 restarts from the first page
             // (index 0) before entering play state, and any other number plays from the current
             // page.
             int index = int.Parse(oper.value);
             if(index == 1)
              FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile,0);
            PPTStateManager.Instance.Transite(FSMStateEnum.State_Play);
          }
          break;
        case "stop":
          PPTStateManager.Instance.Transite(FSMStateEnum.State_Stop);
          break;

                //下一页
        case "next":
                     LogHelper.Log(string.Format("总页数pageCount:{0} 当前页数CurrentPageIndex：{1}", FileManager.Instance.CurrentFile.PageCount, FileManager.Instance.CurrentFile.CurrentPageIndex));  
          if (PPTStateManager.Instance.CurState == FSMStateEnum.State_Play)
          {
            // At the last page, for example PageCount 5 and CurrentPageIndex 4 (4 + 1 >= 5), the
            // phone gets an end-of-deck toast. In play mode the step still goes ahead when
            // PlayControl reports remaining actions before switching to the next page.
            if (FileManager.Instance.CurrentFile.CurrentPageIndex + 1 >= FileManager.Instance.CurrentFile.PageCount &&
                !PlayControl.Instance.CheckHasActionBeforeSwitchNextPage())
            {
              string args = "已至最后一页";
              MobileControlMgr.Instance.SendToast(oper.session, args);
              break;
            }

            PlayControl.Instance.SwitchNextPage();
          }
          else
          {
            // Outside play mode, paging is a direct page switch in FileManager, bounded by the
            // page count with no PlayControl involvement.
            if (FileManager.Instance.CurrentFile.CurrentPageIndex + 1 >= FileManager.Instance.CurrentFile.PageCount)
            {
              string args = "已至最后一页";
              MobileControlMgr.Instance.SendToast(oper.session, args);
              break;
            }

            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
          }

          break;

                //上一页
        case "prev":
                     LogHelper.Log(string.Format("总页数pageCount:{0} 当前页数CurrentPageIndex：{1}", FileManager.Instance.CurrentFile.PageCount, FileManager.Instance.CurrentFile.CurrentPageIndex));  
          if (PPTStateManager.Instance.CurState == FSMStateEnum.State_Play)
          {
            // Mirror of "next": at index 0 a first-page toast is sent, unless in play mode
            // PlayControl reports actions still pending before the previous-page switch.
            if (FileManager.Instance.CurrentFile.CurrentPageIndex == 0 &&
                !PlayControl.Instance.CheckHasActionBeforeSwitchLastPage())
            {
              string args = "已至第一页";
              MobileControlMgr.Instance.SendToast(oper.session, args);
              break;
            }

            PlayControl.Instance.SwitchLastPage();
          }
          else
          {
            if (FileManager.Instance.CurrentFile.CurrentPageIndex == 0)
            {
              string args = "已至第一页";
              MobileControlMgr.Instance.SendToast(oper.session, args);
              break;
            }

            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex - 1);
          }

          break;

        case "goto":
          // The phone sends a 1-based page number, so page 3 becomes index 2. Both play and edit
          // modes switch FileManager's current page directly.
          int pageIndex = int.Parse(oper.value);
          if (PPTStateManager.Instance.CurState == FSMStateEnum.State_Play)
          {
            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, pageIndex - 1);
          }
          else
          {
                        FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, pageIndex - 1);
          }
          break;

        case "open":
          {
             var opentext = oper.value;
            // The extension test is case-insensitive because it compares after ToUpper; ndpx files
            // are refused with a toast, and any other path goes to OpenFile.Open.
            string extensionStr = Path.GetExtension(opentext);
           LogHelper.Log("extensionStr" + extensionStr);
            if (extensionStr.ToUpper().Equals(".NDPX"))
            {
              DlgToast.ShowToast("暂不支持打开ndpx格式的课件");
              break;
            }

                        OpenFile.Open(opentext);
                        break;
          }

        default:
          break;
      }
    }

    /// <summary>
    /// The only operation handled is "3d_resource", whose value is forwarded with code 1 to
    /// OnReceiveModelEvent. It is not gated by PrimitOperation or by having an open file.
    /// </summary>
    private void Parse3DPPT(MoRecvCmdOper oper)
    {
      switch (oper.oper)
      {
        case "3d_resource":
          LogHelper.Log("mobilemodel 3d_resource:"+oper.value);
          OnReceiveModelEvent?.Invoke(1, oper.value);
          break;
        
      }
    }

    /// <summary>
    /// Image insertion works only while editing. It is dropped when no file is open, an alert box
    /// is active, or the app is in play state.
    /// </summary>
    private void ParseImageView(MoRecvCmdOper oper)
    {
      if (FileManager.Instance.CurrentFile == null
          || !this.PrimitOperation(oper.session))
        return;

      FSMStateEnum curState = PPTStateManager.Instance.CurState;
      if (curState == FSMStateEnum.State_Play)
      {
        return;
      }

      LogHelper.Log("## Uni image ## image local path2: ");
      switch (oper.oper)
      {
        case "open":
        {
          LogHelper.Log("## Uni image ## image local path2: "+oper.value);
          // The value is JSON for a RootImageListObject; each entry's file path is inserted in
          // list order through an InsertItemImage resolved from the Autofac container.
          RootImageListObject rootImageRootList = JsonConvert.DeserializeObject<RootImageListObject>(oper.value);
          List<ImageTransferObject> list = rootImageRootList.images;
            for (int i = 0; i < list.Count;i++)
            {
                ImageTransferObject item = list[i];
                string imageLocalPath = item.file;

                LogHelper.Log("## Uni image ## image local path: "+imageLocalPath);
                DependencyInjection.Container.Resolve<InsertItemImage>().Insert(imageLocalPath, null);
            }
          
          break;
        }
      }
    }

    /// <summary>
    /// File transfer commands are gated only by PrimitOperation, so they are accepted even with no
    /// file open.
    /// </summary>
    private void ParseFiletransfer(MoRecvCmdOper oper)
    {
      if (!this.PrimitOperation(oper.session)) return;

      switch (oper.oper)
      {
        case "request_menu_pos":
        {
          DlgMain dm = UIManager.Instance.GetExistDlg<DlgMain>();
          // Passes the phone-supplied value straight to DlgMain to show the transfer notification.
          dm.OpenFiletransferNoti(oper.value);
        }
          break;
        case "request_send_current_file":
        {
          // hasModify stays true unless the current file is dirty, in which case the user is asked
          // to save and nothing is sent.
          var hasModify = true;
          if (FileManager.Instance.CurrentFile != null)
          {
            if (FileManager.Instance.GetFileIsDirty(FileManager.Instance.CurrentFile))
            {
              hasModify = false;
              DlgToast.ShowToast("请先保存当前文件");
            }
          }

          if (hasModify)
          {
            // Path choice for sending: the current file's non-empty FilePath first, then
            // _openFilePath from the last completed open. Failing both, the document is treated as
            // new and a toast is shown.
            if (FileManager.Instance.CurrentFile != null &&
                FileManager.Instance.CurrentFile.FilePath != null &&
                FileManager.Instance.CurrentFile.FilePath.Length > 0)
            {
              MobileControlMgr.Instance.PPTFiletransferCurrenFile(FileManager.Instance.CurrentFile.FilePath);            
            }
            else if (!string.IsNullOrEmpty(_openFilePath))
            {
              MobileControlMgr.Instance.PPTFiletransferCurrenFile(_openFilePath);
            }
            else
            {
              DlgToast.ShowToast("当前是新建文档，请编辑后再进行保存");
            }
          }
        }
          break;
      }
    }

    /// <summary>
    /// Typing from the phone goes only into a focused 3D text input, and the command is ignored
    /// otherwise. "text" appends the decoded value, and "delete" acts like one backspace.
    /// </summary>
    private void ParseKeyboard(MoRecvCmdOper oper)
    {
      if (!this.PrimitOperation(oper.session)
          || !Text3DInputUtility.Instance.isFocus
      ) return;

      switch (oper.oper)
      {
        case "text":
          LogHelper.Log("接收到移动端文本的消息：" + oper.value);
          string textString = UnicodeToString(oper.value);
          LogHelper.Log("解析后的文本：" + textString);
          Text3DInputUtility.Instance.input.Append(textString);
          break;
        case "delete":
          LogHelper.Log("接收到移动端删除的消息");
          Text3DInputUtility.Instance.input.DoBackspaceDelete();
          break;
      }
    }

    /// <summary>
    /// First half of the thumbnail round trip. The value is a 1-based page number that must be a
    /// decimal integer, and it must not exceed PageCount; the request is kept in _tempOper and a
    /// snapshot of page pageNo - 1 is started.
    /// </summary>
    private void ProceThumb(MoRecvCmdOper oper)
    {
      int pageNo = int.Parse(oper.value);
      if (FileManager.Instance.CurrentFile != null)
      {
        if (FileManager.Instance.CurrentFile.PageCount >= pageNo)
        {
          this._tempOper = oper;
          var page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile,pageNo - 1);
          if(page!= null){
              SnapshotHandler.SnapshotPageImmediately(page);
          }else{
            LogHelper.Log(String.Format("MobileModel ProceThumb CurrentFile not contain page {0}",(pageNo - 1)));  
          }
        }
        else
        {
           LogHelper.Log(String.Format("MobileModel ProceThumb CurrentFile pagecount less request number {0}",pageNo));  
        }
      }
      else
      {
        LogHelper.Log(String.Format("MobileModel ProceThumb CurrentFile is null"));
      }
    }

    /// <summary>
    /// Every state change tells the phone whether the app is now playing. On entering play the file
    /// info is re-sent, and the window info always reports the main window handle as both the edit
    /// and the play window.
    /// </summary>
    private void OnStateTransition(object sender, StateTransitionEventArgs e)
    {
      bool isPlay = e.CurState == FSMStateEnum.State_Play;
      MobileControlMgr.Instance.SwitchState(isPlay, "");
      if (isPlay)
      {
        SyncInfo();
      }

      MobileControlMgr.Instance.SetPPTInfoWnd(new PPTInfoObject.wndInfo()
        { edit_wnd = AppManager.MainWindowHandle.ToInt32(), play_wnd = AppManager.MainWindowHandle.ToInt32() });
    }

    /// <summary>
    /// Gate for phone commands: it returns false and sends a refusal toast to that session while a
    /// DlgAlertBox exists and is active in the hierarchy. It returns true when no such dialog
    /// exists or it is inactive.
    /// </summary>
    private bool PrimitOperation(string session)
    {
      bool rst = true;
      var dlg = UIManager.Instance.GetExistDlg<DlgAlertBox>();
      rst &= dlg == null || !dlg.gameObject.activeInHierarchy;
      if (!rst)
      {
        string reason = "pc端当前状态不允许操作！";
        LogHelper.Log(reason);
        MobileControlMgr.Instance.SendToast(session, reason);
      }

      return rst;
    }

    /// <summary>
    /// Pushes name, page count and the 1-based current page to the phone; uid is a connected
    /// phone's id from OnCtrlerStatus, or empty when called from elsewhere. Nothing is sent when no
    /// file is open.
    /// </summary>
    private void SyncInfo(string uid = "")
    {
      if (FileManager.Instance.CurrentFile != null)
      {
        MobileControlMgr.Instance.SetPPTInfo(FileManager.Instance.CurrentFile.FileName,
          FileManager.Instance.CurrentFile.PageCount, uid);
        MobileControlMgr.Instance.PageChanaged(FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
        LogHelper.Log("SyncInfo当前页数：" + (FileManager.Instance.CurrentFile.CurrentPageIndex + 1));
      }
    }

    /// <summary>
    /// These brush methods forward desktop brush actions to the phone through MobileControlMgr and
    /// log each call.
    /// </summary>
    public void OpenBrush(bool showLeft)
    {
       MobileControlMgr.Instance.SetPPTBrushOpen(showLeft);
        LogHelper.Log(String.Format("Mobile OpenBrush showLeft is {0}",showLeft));
    }

    public void ClearBrush(){
        MobileControlMgr.Instance.SetPPTBrushClear();
        LogHelper.Log(String.Format("Mobile ClearBrush",""));
    }

    public void CloseBrush(){
        MobileControlMgr.Instance.SetPPTBrushClose();
        LogHelper.Log(String.Format("Mobile CloseBrush",""));
    }

    public void HideBrush(){
        MobileControlMgr.Instance.SetPPTBrushHide();
        LogHelper.Log(String.Format("Mobile HideBrush isOpenBrush is {0}",this.isOpenBrush));
    }

    public void ShowBrush(){
        MobileControlMgr.Instance.SetPPTBrushShow();
        LogHelper.Log(String.Format("Mobile ShowBrush isOpenBrush is {0}",this.isOpenBrush));
    }


    /// <summary>
    /// Second half of the thumbnail round trip. It fires for every completed snapshot, but replies
    /// only when a request is pending and the texture and page are both found. Page 2 becomes
    /// thumb2.jpg in the temp directory and is sent with its 0-based index.
    /// </summary>
    private void OnSnapshotCompeleted(object sender,SnapshotEventArgs e){
      PageInstance page = FileManager.Instance.GetPage(e.Target as GameObject);
      var texture = e.Texture;
      if(texture != null && page != null){
        if(_tempOper != null){
          int pageNo = FileManager.Instance.GetPageIndex(FileManager.Instance.CurrentFile,page);
          if(pageNo >= 0){
            string thumbPath = Path.Combine(EltaTixEnviroment.Instance.TempDirectory, $"thumb{pageNo}.jpg");
            File.WriteAllBytes(thumbPath,texture.EncodeToJPG());
            MobileControlMgr.Instance.SendThumbFile(this._tempOper, thumbPath, pageNo);
            LogHelper.Log(
                "OnSnapshotCompeleted--tool:" + this._tempOper.tool + ",oper:" + this._tempOper.oper + ",value:" +
                this._tempOper.value + ",session:" + this._tempOper.session);
          }else{
            LogHelper.Log(String.Format("MobileModel OnSnapshotCompeleted current file not contain page")); 
          }
        }
      }else{
        LogHelper.Log(String.Format("MobileModel OnSnapshotCompeleted page or texture is null"));
      }

      // Runs on every path, so any completed snapshot consumes the pending request whether or not
      // a thumbnail was sent.
      this._tempOper = null;
    }

    public delegate void OnReceiveModelDelegate(int code,string content);
    public OnReceiveModelDelegate OnReceiveModelEvent;

    public static string UnicodeToString(string srcText)
    {
      var dst = string.Empty;
      var src = srcText;
      int len = srcText.Length / 6;
      for (int i = 0; i <= len - 1; i++)
      {
        string str = String.Empty;
        str = src.Substring(0, 6).Substring(2);
        src = src.Substring(6);
        byte[] bytes = new byte[2];
        bytes[1] = byte.Parse(int.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
        bytes[0] = byte.Parse(int.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
        dst += Encoding.Unicode.GetString(bytes);
      }

      return dst;
    }
  }
}
