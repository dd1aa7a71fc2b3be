/*
 * Lists the direct children of a folder, files and subfolders alike, as plain BFile records
 * holding name, last write time and creation time. Unlike AutoBackupUtils.GetFileInfos, it neither
 * creates a missing folder nor filters by extension or backup name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace AutoBackup{
    public class BFile
    {
        public string Name { get; set; }

        public DateTime lastOperationTime { get; set; }

        public DateTime CreationTime { get; set; }
    }

    public interface IBackupIO
    {
        List<BFile> GetDirectoryFilesInfo(string path);
    }

    public class BackupFileIO : IBackupIO
    {
        public List<BFile> GetDirectoryFilesInfo(string path)
        {

            List<BFile> list = new List<BFile>();

            DirectoryInfo dir = new DirectoryInfo(path);

            // Throws DirectoryNotFoundException when the folder does not exist.
            FileSystemInfo[] diskS = dir.GetFileSystemInfos();
            for (int i = 0; i < diskS.Length; i++)
            {
                FileSystemInfo fileS = diskS[i];

                list.Add(new BFile ()
                {
                    Name = fileS.Name,
                    lastOperationTime = fileS.LastWriteTime,
                    CreationTime = fileS.CreationTime
                });
            }

            return list;
        }
    }
}
