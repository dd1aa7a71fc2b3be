/*
 * Wraps a FileSystemInfo found by a backup scan. It exposes the display name and extension with
 * any backup suffix removed, the last write time for age checks, and a Delete that handles both
 * files and folders.
 */
using UnityEngine;
using System.IO;
using System;

namespace AutoBackup{
	public class BackFile{

		public FileSystemInfo fileSystemInfo{
			get;
			set;
		}

		public string FullName{
			get{
				return fileSystemInfo.FullName;
			}
		}

		/// <summary>
		/// For example, report{suffix}.3dpx reads as report.3dpx, and Extension then gives .3dpx.
		/// </summary>
		public string Name{
			get {
                string fileName = fileSystemInfo.Name;
                return AutoBackupUtils.BackupFileOriginName(fileName);
			}
		}

		public string Extension{
			get {
                // 返回原始扩展名
                string fileName = fileSystemInfo.Name;
                string fileNameWithOutExtension= AutoBackupUtils.BackupFileOriginName(fileName);
                return Path.GetExtension(fileNameWithOutExtension);
            }
        }

		public DateTime lastOperationTime {
			get {
				// The wrapped info caches its timestamps once read, so a BackFile kept for a long
				// time returns the time seen at its first read.
				return fileSystemInfo.LastWriteTime;
			}
		}

		public BackFile(FileSystemInfo fileSystemInfo){
			this.fileSystemInfo = fileSystemInfo;
		}

		public void Delete(){
			if (fileSystemInfo == null)
				return;
			// Folders are deleted together with all their contents; a null info makes Delete do
			// nothing.
			if ((fileSystemInfo.Attributes & FileAttributes.Directory) != 0) {
				DirectoryInfo dirInfo=new DirectoryInfo (fileSystemInfo.FullName);
				dirInfo.Delete (true);
				Debug.Log ("删除文件夹:" + fileSystemInfo.FullName);
			} else {
				File.Delete (fileSystemInfo.FullName);
				Debug.Log ("删除文件:" + fileSystemInfo.FullName);
			}
		}
	}
}
