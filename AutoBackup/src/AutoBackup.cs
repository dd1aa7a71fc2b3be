/*
 * Keeps a backup root folder, a current subfolder under it and a separate temp folder, and prunes
 * the backup files in them. Init creates the folders and arms the object. After that the owner
 * must call Update regularly, which about once a second compares the current folder's last write
 * time with the stored one and raises onFilesUpdate when it differs. AutoDelete removes expired
 * folders whose names hold a 32-character run, expired backup files and every .3dpx entry in the
 * temp folder. LimitFileCount keeps only the newest backups in the current folder. When
 * abnormalExit is set, whatever is tied to abnormalExitFile is spared from age-based cleanup.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using System.IO;

using UnityEngine.Events;

using Debug = UnityEngine.Debug;

namespace AutoBackup{
	public interface IAutoBackup
	{
		UnityEvent onFilesUpdate{ get; }

		string autoBackupRootDirectory { get; set; }
		string autoBackupTempDir { get; set; }
		string currentDirectory { get; set; }
		string currentAbsoluteDirectory{ get; }

		List<BackFile> backupFiles { get; }

		void Init (string autoBackupRootDirectory, string autoBackupTempDir, string currentDirectory, 
            bool abnormalExit, string abnormalExitFile);
		void AutoDelete(float autoDeleteFileTime);
		void LimitFileCount(int currentDirectoryFileCount);
	}

	public class AutoBackup : IAutoBackup {

        public UnityEvent onFilesUpdate { get { return m_onFilesUpdate; } }
        private UnityEvent m_onFilesUpdate = new UnityEvent();

        public string autoBackupRootDirectory{ get; set; }
		public string autoBackupTempDir{ get; set; }

        private string m_CurrentDirectory = null;
		/// <summary>
		/// Assigning a different value also advances the poll timer by one frame, so it can trigger
		/// a write-time check only after Init and once the interval has run out; assigning the same
		/// value does nothing.
		/// </summary>
		public string currentDirectory {
			get{
				return m_CurrentDirectory;
			}
			set {
				if (m_CurrentDirectory != value) {
					m_CurrentDirectory = value;
					UpdateFileInfos ();
				}
			}
		}

		/// <summary>
		/// Path.Combine returns currentDirectory unchanged when it is rooted, so an absolute
		/// current folder ignores the root; a null root or current folder makes Path.Combine throw.
		/// </summary>
		public string currentAbsoluteDirectory {
			get {
				return Path.Combine (autoBackupRootDirectory, currentDirectory);
			}
		}

		/// <summary>
		/// Builds a new list on every read by recursively scanning the whole root, which is created
		/// if missing, so callers should keep the result rather than read the property in a loop.
		/// </summary>
		public List<BackFile> backupFiles{
			get {
				List<BackFile> files = new List<BackFile> ();
				GetFileInfos (autoBackupRootDirectory,files);
				return files;
			}
		}

		public List<BackFile> abnormalBackupFiles{
			get {
				List<BackFile> files = new List<BackFile> ();
				if (abnormalExit) {
					string dir=System.IO.Path.Combine (autoBackupRootDirectory, abnormalExitFile);
					GetFileInfos (dir,files);
				}
				return files;
			}
		}

		private void GetFileInfos(string dir,List<BackFile> files){
			if (!System.IO.Directory.Exists (dir))
				System.IO.Directory.CreateDirectory (dir);

			AutoBackupUtils.GetFileInfos(dir,files,attri:FileAttributes.Archive,recursive:true);
			// The index advances only when an item is kept, because RemoveAt shifts the next item
			// into the current slot.
			for(int i=0;i<files.Count;){
				BackFile file=files [i];
				if (!AutoBackupUtils.IsBackupFile (file.FullName)) {
					files.RemoveAt (i);
				} else {
					i++;
				}
			}
		}

        private bool m_initialization = false;
        /// <summary>
        /// True only after Init and while currentDirectory is non-empty; Update, the write-time
        /// poll and LimitFileCount all test this.
        /// </summary>
        public bool initialization{
			get {
				return m_initialization && !string.IsNullOrEmpty(currentDirectory);
			}
		}


		public bool abnormalExit {
			get;
			set;
		}

		public string abnormalExitFile {
			get;
			set;
		}

		/// <summary>
		/// The paths are stored first because currentAbsoluteDirectory reads them. The current
		/// folder is assigned while m_initialization is still false, so its setter cannot raise
		/// onFilesUpdate; the single check at the end does that instead.
		/// </summary>
		public void Init (string autoBackupRootDirectory, string autoBackupTempDir, string currentDirectory,
				bool abnormalExit, string abnormalExitFile) {
			this.autoBackupRootDirectory = autoBackupRootDirectory;
			this.autoBackupTempDir = autoBackupTempDir;
			this.currentDirectory = currentDirectory;
			if (abnormalExit) {
				string absoluteDir = System.IO.Path.Combine (autoBackupRootDirectory,
					abnormalExitFile);
				if (!System.IO.Directory.Exists (absoluteDir))
					System.IO.Directory.CreateDirectory (absoluteDir);
			}

			if (!System.IO.Directory.Exists (currentAbsoluteDirectory))
				System.IO.Directory.CreateDirectory (currentAbsoluteDirectory);
			if (!System.IO.Directory.Exists (autoBackupTempDir))
				System.IO.Directory.CreateDirectory (autoBackupTempDir);

			this.abnormalExit = abnormalExit;
			this.abnormalExitFile = abnormalExitFile;

			m_initialization = true;

			OnUpdateFileInfos ();
		}

		private float checkFileInfosTimeInterval=1f;
		private  float updateFileInfosTime=0f;
		public void Update () {
			if (!initialization)
				return;

			UpdateFileInfos ();
		}

		void UpdateFileInfos(){
			updateFileInfosTime += Time.deltaTime;
			if (updateFileInfosTime > checkFileInfosTimeInterval) {
				// Resetting to zero drops the overshoot: at 60 frames per second the sum first
				// exceeds 1 after about 61 frames, then counting restarts from 0.
				updateFileInfosTime = 0f;
				OnUpdateFileInfos ();
			}
		}

		private DateTime workDirectoryLastWriteTime;

        private void OnUpdateFileInfos(){
			if (!initialization)
				return;

			// Any exception while reading the time is discarded, and the stored time stays as it
			// was, so the next poll simply tries again.
			try{
				// A new DirectoryInfo is made on every poll because a FileSystemInfo caches its
				// timestamps after the first read. The stored time starts at DateTime.MinValue, so
				// the first successful read after Init counts as a change.
				DirectoryInfo dirInfo=new DirectoryInfo(currentAbsoluteDirectory);
				if(!(DateTime.Equals(workDirectoryLastWriteTime,dirInfo.LastWriteTime))){
					workDirectoryLastWriteTime = dirInfo.LastWriteTime;
					onFilesUpdate.Invoke ();
				}
			}catch(System.Exception){
				
			}
		}

        /// <summary>
        /// 自动清理过期文件
        /// </summary>
        public void AutoDelete(float autoDeleteFileTime){
			// Tests m_initialization rather than initialization, so cleanup still runs after Init
			// even if currentDirectory has since been emptied.
			if (!m_initialization)
				return;
			
			Debug.Log ("执行自动清理--------------------");

            // Folders go first, so backup files inside a removed folder are already gone when the
            // file pass scans. The temp pass uses a zero age, which removes every .3dpx entry
            // there written before now.
            AutoDeleteDir(autoDeleteFileTime);
            AutoDeleteFile(autoDeleteFileTime);
            AutoDeleteTemp(autoDeleteFileTime:0);

			Debug.Log("自动清理结束--------------------");
		}

        /// <summary>
        /// 清理备份文件
        /// </summary>
        /// <param name="autoDeleteFileTime">文件过期时间（单位秒）</param>
        private void AutoDeleteFile(float autoDeleteFileTime)
        {
            List<BackFile> fileInfos = new List<BackFile>();
            AutoBackupUtils.GetFileInfos(autoBackupRootDirectory, fileInfos, attri:FileAttributes.Archive,recursive:true);
            for (int i = 0; i < fileInfos.Count;)
            {
                BackFile fileInfo = fileInfos[i];
                if (!AutoBackupUtils.IsBackupFile(fileInfo.FullName))
                {
                    fileInfos.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            DateTime time = DateTime.Now;
            for (int i = 0; i < fileInfos.Count; i++)
            {
                BackFile fileInfo = fileInfos[i];
                if (!AutoBackupUtils.IsBackupFile(fileInfo.FullName))
                    continue;

                //排除异常文件
                string filelinkName = AutoBackupUtils.BackupFileLinkFileName(fileInfo.FullName);
                // A file is spared when abnormalExit is set and the 32-character link part of its
                // suffix equals abnormalExitFile exactly; the comparison is ordinal and
                // case-sensitive.
                if (abnormalExit && !string.IsNullOrEmpty(filelinkName)
                    && abnormalExitFile.Equals(filelinkName))
                    continue;

                // Age runs from the last write time: with a limit of 6000 s, a file written two
                // hours ago is 7200 s old and is deleted, while one written 90 minutes ago (5400
                // s) stays.
                double sec = (time - fileInfos[i].lastOperationTime).TotalSeconds;
                if (sec > autoDeleteFileTime)
                {
                    fileInfos[i].Delete();
                }
            }

        }

        /// <summary>
        /// 清理过期文件夹
        /// </summary>
        /// <param name="autoDeleteFileTime">文件过期时间（单位秒）</param>
        private void AutoDeleteDir(float autoDeleteFileTime)
        {
            List<BackFile> fileInfos = new List<BackFile>();
            AutoBackupUtils.GetFileInfos(autoBackupRootDirectory, fileInfos,attri:FileAttributes.Directory,recursive:false);
            for (int i = 0; i < fileInfos.Count;)
            {
                BackFile fileInfo = fileInfos[i];
                // Only direct subfolders of the root are listed. A folder is kept as a candidate
                // only if its name contains a run of 32 letters, digits or '?' anywhere.
                string filelinkName = AutoBackupUtils.MatchLinkFileName(fileInfo.fileSystemInfo.Name);
                if (string.IsNullOrEmpty(filelinkName))
                {
                    fileInfos.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            DateTime time = DateTime.Now;
            for (int i = 0; i < fileInfos.Count; i++)
            {
                BackFile fileInfo = fileInfos[i];

                //排除异常文件
                if (abnormalExit && abnormalExitFile.Equals(fileInfo.fileSystemInfo.Name))
                    continue;

                double sec = (time - fileInfos[i].lastOperationTime).TotalSeconds;
                if (sec > autoDeleteFileTime)
                {
                    fileInfos[i].Delete();
                }
            }
        }

        /// <summary>
        /// 删除临时文件
        /// </summary>
        public void AutoDeleteTemp(float autoDeleteFileTime)
        {
            if (!m_initialization)
                return;
            // This pass is recursive and limited to .3dpx entries; no backup-suffix or
            // abnormal-exit check is applied.
            AutoBackupUtils.DeleteFiles (autoBackupTempDir, autoDeleteFileTime, attri: FileAttributes.Archive, recursive: true);
        }


        /// <summary>
        /// 限制指定文件夹自动文件个数
        /// </summary>
        public void LimitFileCount(int currentDirectoryFileCount){
			if (!initialization)
				return;
			
			Debug.Log ("执行文件数量限制清理--------------------");
			Debug.Log ("目录：" + currentAbsoluteDirectory);

			List<BackFile> fileInfos = new List<BackFile> ();
			// Only direct children of the current folder are counted; backups in its subfolders or
			// in other folders are unaffected.
			AutoBackupUtils.GetFileInfos (currentAbsoluteDirectory, fileInfos, attri: FileAttributes.Archive, recursive:false);
			Debug.Log ("files:" + fileInfos.Count);

			for (int i = 0; i < fileInfos.Count;) {
				BackFile fileInfo = fileInfos [i];
				if (!AutoBackupUtils.IsBackupFile (fileInfo.FullName)) {
					fileInfos.RemoveAt (i);
				} else {
					i++;
				}
			}

			fileInfos.Sort (LimitFileCountFileCompare);

			for(int i=0;i<fileInfos.Count;i++)
			{
				Debug.Log ("File:" + fileInfos[i].FullName);
			}

			// The list is sorted oldest first. With 8 backups and a limit of 5, deleteLen is 3 and
			// the three oldest go; with 3 backups the difference is negative and Max clamps it to
			// 0.
			int deleteLen = Mathf.Max (0,fileInfos.Count - currentDirectoryFileCount);
			for (int i = 0; i < deleteLen; i++) {
				fileInfos [i].Delete ();
			}

			Debug.Log("执行文件数量限制清理结束--------------------");
		}

		private static int LimitFileCountFileCompare (BackFile fileA, BackFile fileB) {
			return fileA.lastOperationTime.CompareTo(fileB.lastOperationTime);
		}
	}
}
