/*
 * Builds a zip archive on a background thread from a list of entry operations. The archive is
 * written first into a temp folder and moved to its final path only after a successful commit.
 * Each IZipEntry applies one operation to the open archive, in list order: add a file, add
 * in-memory bytes, or delete an entry. An exit request raises UserCancelSave, which routes the run
 * into the failure branch, and SaveResult is sent through Loom whatever the outcome.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using NDThreading;

namespace AutoBackup{

	/// <summary>
	/// Thrown by CheckExit so that a requested stop unwinds through the same catch and cleanup as
	/// any other failure.
	/// </summary>
	public class UserCancelSave : System.ApplicationException
	{
		public UserCancelSave(string message) : base(message)
		{
		
		}
	}

    class AutoBackupThread : BaseThread
    {
        public ThreadDispatchDelegateArg SaveResult;

		private ICSharpCode.SharpZipLib.Zip.ZipFile zipFile;

        private List<IZipEntry> files;
        private string zipFileDir;
        private string zipFilePath;

        private string zipFileTempDir;
        private string zipFileTempPath;

        private string zipFileName;

        public AutoBackupThread(string threadID,List<IZipEntry> files, string zipFilePath,string zipFileTempDir) : base(threadID)
        {
            this.zipFilePath = zipFilePath;
            this.zipFileTempDir = zipFileTempDir;
            this.files = files;

            zipFileDir = Path.GetDirectoryName(zipFilePath);
            zipFileName = Path.GetFileName(zipFilePath);

            // The temp file keeps the final file name, so only the folder differs: a target
            // D/x.zip with temp folder T is built as T/x.zip.
            zipFileTempPath = Path.Combine(zipFileTempDir, zipFileName);		
		}

		protected override void Main()
        {
            bool bSuccess = false;
			try {
                Loom.SendToUnity(() => UnityEngine.Debug.Log("开始保存:" + zipFilePath), true);

                if (zipFilePath == null)
					throw new System.ArgumentNullException("zipfile path");

                if (!Directory.Exists (zipFileTempDir))
                    Directory.CreateDirectory (zipFileTempDir);

				zipFile = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(zipFileTempPath);
				// Between BeginUpdate and CommitUpdate, the Add and Delete calls made by the
				// entries are only queued; CommitUpdate writes them all.
				zipFile.BeginUpdate();

                Updates (zipFile,files);

				Loom.SleepOrAbortIfUnityInactive();

				// The served SharpZipLib's commit takes no exit check, so an exit request is checked just before the write.
				UdpatesCheckExit();
				zipFile.CommitUpdate();
                bSuccess = true;
			}catch(Exception e){
                Loom.SendToUnity(() => UnityEngine.Debug.LogError (this.GetType() + " Error:" + e.Message + e.StackTrace),true);
            }finally{
				// zipFile stays null when Create failed; then no temp file is moved or deleted,
				// but EndCommit still runs.
				if(zipFile!=null){
					// Close comes first so the temp file is no longer held open when it is moved
					// or deleted.
					zipFile.Close ();             

                    if (bSuccess)
                    {
                        if (!Directory.Exists(zipFileDir))
                            Directory.CreateDirectory(zipFileDir);

                        // File.Move needs the target folder to exist, hence the check above, and
                        // no file already at zipFilePath.
                        File.Move (zipFileTempPath, zipFilePath);
                        Loom.SendToUnity(() => UnityEngine.Debug.Log("o(∩_∩)o~~ 保存成功"), true);
                    }else{
                        File.Delete(zipFileTempPath);
                        Loom.SendToUnity(() => UnityEngine.Debug.LogError("/(ㄒoㄒ)/~~ 保存失败"), true);
                    }
				}
                // SaveResult gets a null argument; the success flag is not passed on.
                EndCommit(bSuccess);
            }
		}

		private void UdpatesCheckExit(){
			CheckExit ();
		}

		/// <summary>
		/// Returns normally only when no exit was requested; otherwise it throws.
		/// </summary>
		protected override bool CheckExit ()
		{
			bool exit = base.CheckExit ();
			if (exit) {
				throw new UserCancelSave ("User Exit Manual");
			}
			return exit;
		}

        private void Updates(ICSharpCode.SharpZipLib.Zip.ZipFile zipFile, List<IZipEntry> files)
        {
            if (files == null || files.Count==0)
                return;

            for (int i = 0; i < files.Count; i++)
            {
                // Each entry's Pack runs on the one open archive in list order.
                files[i].Pack(zipFile);
            }
        }

		private void EndCommit(bool success){
            NDThreading.Loom.SendToUnity(SaveResult, null, true);
        }
    }

	internal class FileZipEntry : IZipEntry
	{
		private string filePath;
		private string entryName;

		public FileZipEntry(string filePath,string entryName){
			this.filePath = filePath;
            // CleanName normalises the name into zip form (forward slashes, no drive or leading
            // slash), so an added and a deleted name are compared in the same form.
            this.entryName = ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName (entryName);
        }

        public void Pack(ZipFile zip)
        {
            // The file is read from filePath when the update is committed, not here, so it must
            // still exist then.
            zip.Add (filePath,entryName);
        }
    }

	internal class DeleteZipEntry : IZipEntry
	{
		private string entryName;
		public DeleteZipEntry(string entryName){
            this.entryName = ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(entryName);
        }

        public void Pack(ZipFile zip)
        {
            zip.Delete(entryName);
        }
    }

    public class StaticDataZipEntry: IZipEntry
    {
        private byte[] data;
        private string entryName;

        public StaticDataZipEntry(byte[] data,string entryName)
        {
            // The array itself is stored, not a copy.
            this.data = data;
            this.entryName = ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(entryName);
        }

        public void Pack(ZipFile zip)
        {
            zip.Add(new StaticMemoryDataSource(data), entryName);
        }
    }

}
