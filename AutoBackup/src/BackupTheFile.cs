/*
 * Collects zip operations and hands them to an AutoBackupThread, which writes the archive in the
 * background. While that thread runs, every method that changes the queue returns false, and Save
 * does nothing. ExitSave acts only while a save runs. The queue is not emptied after a save, so
 * the next Save repeats it unless Clear is called first. onBackupEnd fires when the thread reports
 * its result, whether or not the save succeeded.
 */
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using NDThreading;

using UnityEngine;
using Debug = UnityEngine.Debug;

using UnityEngine.Events;

namespace AutoBackup{
	public class BackupTheFile {

		private AutoBackupThread automaticBackup;
		/// <summary>
		/// This same list object is handed to the thread, which is why it must not change while a
		/// save runs.
		/// </summary>
		private List<IZipEntry> entrys = new List<IZipEntry>();

		/// <summary>
		///  备份完成事件
		/// </summary>
		public UnityEvent onBackupEnd = new UnityEvent();

		public string autoBackupTempDir{
			get ;set;
		}
			
		public BackupTheFile(){
		}

		public BackupTheFile(string tempDir){
            autoBackupTempDir = tempDir;
        }

		public bool whetherItisBeingSaved{
			get {
                if (automaticBackup != null)
                    return automaticBackup.IsRunning();
				return false;
			}
		}

		public bool Clear(){
			if (whetherItisBeingSaved)
				return false;

			entrys.Clear ();
			return true;
		}

		public bool AddEntry(string filePath, string entryName){
			if (whetherItisBeingSaved)
				return false;

			entrys.Add (new FileZipEntry(filePath,entryName));
			return true;
		}

		public bool AddEntry(byte[] data, string entryName){
			if (whetherItisBeingSaved)
				return false;

			entrys.Add (new StaticDataZipEntry(data,entryName));
			return true;
		}

		public bool DeleteEntry(string entryName){
			if (whetherItisBeingSaved)
				return false;

			// A delete is queued like an add, so it is applied in order with the other entries
			// when the archive is built.
			entrys.Add (new DeleteZipEntry(entryName));
			return true;
		}
			
		public void Save(string zipFilePath){
			if (whetherItisBeingSaved)
				return;
			
			Debug.Log ("执行自动备份--------------------");

			string zipFileName = Path.GetFileName(zipFilePath);
			automaticBackup = new AutoBackupThread ("3DPPT_AutoBackup_"+zipFileName,entrys,zipFilePath,autoBackupTempDir);
			automaticBackup.SaveResult = OnAutoBackupResult;
			automaticBackup.Run ();

			// This is logged as soon as the thread starts; completion is signalled by onBackupEnd
			// instead.
			Debug.Log ("自动备份结束--------------------");
        }

		private void OnAutoBackupResult(object arg){
			onBackupEnd.Invoke ();
		}

		public void ExitSave(){
			if (!whetherItisBeingSaved)
				return;
			
			if (automaticBackup != null) {
				automaticBackup.Abort ();
			}
		}
	}
}
