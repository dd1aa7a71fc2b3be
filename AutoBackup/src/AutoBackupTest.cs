/*
 * A Unity component for trying the backup watcher by hand. It builds the watcher in Awake and, in
 * Start, points it at folders under the user's application-data directory, named after the
 * product. It then exposes cleanup, count limiting, name parsing and a folder timestamp check as
 * Inspector context-menu commands.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using System.IO;

using Debug = UnityEngine.Debug;

namespace AutoBackup{
    public class AutoBackupTest : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// The backup root and the temp folder are siblings under the product folder, so the
        /// recursive backup scans never reach temp files.
        /// </summary>
        public static string appRootDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Application.productName);
        public static string autoBackupRootDir = Path.Combine(appRootDir, "AutoBackup");
        public static string autoBackupTempDir = Path.Combine(appRootDir, "AutoBackupTemp");

        public float autoBackupTimeInterval = 1f;

        /// <summary>
        /// Seconds; 6000 is 100 minutes.
        /// </summary>
        public float autoDeleteFileTime = 6000f;

        public string currentDirectory = "ABCD";
        /// <summary>
        /// How many backups LimitFileCount keeps in the current folder.
        /// </summary>
        public int currentDirectoryFileCount = 5;

        private float autoBackupTime = 0f;

        public string fileName = "test";

        IAutoBackup autoBackup;

        void Awake()
        {
            autoBackup = new AutoBackup();
        }

        void Start()
        {
            Init();
        }

        /// <summary>
        /// Sets the paths through the properties and creates the folders itself. Reading
        /// backupFiles at the end scans the root once, creating it if needed.
        /// </summary>
        private void Init()
        {
            autoBackup.autoBackupTempDir = autoBackupTempDir;
            autoBackup.autoBackupRootDirectory = autoBackupRootDir;
            autoBackup.currentDirectory = currentDirectory;

            if (!System.IO.Directory.Exists(autoBackup.currentAbsoluteDirectory))
                System.IO.Directory.CreateDirectory(autoBackup.currentAbsoluteDirectory);
            if (!System.IO.Directory.Exists(autoBackup.autoBackupTempDir))
                System.IO.Directory.CreateDirectory(autoBackup.autoBackupTempDir);

			List<BackFile> files = autoBackup.backupFiles;
        }

        void OnDestroy()
        {

        }

        void OnBackupResult()
        {
            autoBackup.LimitFileCount(currentDirectoryFileCount);
        }

        void UpdateBackup()
        {
            autoBackupTime += Time.deltaTime;
            // Uses the same accumulate-and-reset timer as the watcher's poll, driven by
            // autoBackupTimeInterval.
            if (autoBackupTime > autoBackupTimeInterval)
            {
                autoBackupTime = 0f;
                OnBackup();
            }
        }

        [ContextMenu("OnAutoDelete")]
        private void OnAutoDelete()
        {
            autoBackup.AutoDelete(autoDeleteFileTime);
        }

        [ContextMenu("OnBackup")]
        private void OnBackup()
        {
        }

        [ContextMenu("OnLimitFileCount")]
        private void OnLimitFileCount()
        {
            autoBackup.LimitFileCount(currentDirectoryFileCount);
        }

        [ContextMenu("BackupFileSaveName")]
        private void BackupFileSaveName()
        {
        }

        /// <summary>
        /// The name passed to BackupFileOriginName. A backup-style name such as a{suffix}.3dpx
        /// prints with its suffix removed; anything else prints unchanged.
        /// </summary>
        public string saveName = "";
        [ContextMenu("BackupFileOriginName")]
        private void BackupFileOriginName()
        {
            Debug.Log(AutoBackupUtils.BackupFileOriginName(saveName));
        }
        
        DirectoryInfo testDir;

        [ContextMenu("TestDir")]
        private void TestDir()
        {
            if (testDir == null)
                testDir = new DirectoryInfo(autoBackupRootDir);
            Debug.Log(testDir.LastWriteTime);
        }
    }
}
