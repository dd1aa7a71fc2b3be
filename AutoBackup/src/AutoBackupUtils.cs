/*
 * Static helpers for finding and aging .3dpx files and for building and parsing backup file names.
 * A backup name is an original name with a brace suffix inserted before the extension, e.g.
 * report{<32 letters or digits>-<14 digits>}.3dpx. BackupFileSaveName builds it, IsBackupFile
 * recognises it, and BackupFileOriginName and BackupFileLinkFileName split it again. GetFileInfos
 * is the shared directory scan that AutoBackup and DeleteFiles filter and age by last write time.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace AutoBackup{

    public static class AutoBackupUtils
    {
        public static string appExtension = ".3dpx";

        #region Path

        /// <summary>
        /// This is only ever set to empty here, so Path.Combine leaves a relative rootDir as it is,
        /// and it then resolves against the process working directory.
        /// </summary>
        private static string autoBackupRootDirectory { get; set; }
        
        #endregion

        #region FileInfos

        /// <summary>
        /// 获取目录下的文件或文件夹信息
        /// </summary>
        /// <param name="attri">指定查询文件或目录菜单</param>
        /// <param name="recursive">是否进行递归查询</param>
        public static void GetFileInfos(string rootDir, List<BackFile> fileInfos,
            FileAttributes attri = FileAttributes.Archive | FileAttributes.Directory, bool recursive = false)
        {
            if (autoBackupRootDirectory == null)
                autoBackupRootDirectory = string.Empty;

            if (!Path.IsPathRooted(rootDir))
                rootDir = Path.Combine(autoBackupRootDirectory, rootDir);

            if (!Directory.Exists(rootDir))
                Directory.CreateDirectory(rootDir);

            DirectoryInfo dir = new DirectoryInfo(rootDir);

            FileSystemInfo[] diskS = dir.GetFileSystemInfos();
            // Each child is visited once. With Archive requested, a .3dpx entry counts, judged by
            // name alone and not by its real attributes; otherwise, with Directory requested, a
            // folder counts.
            for (int i=0;i< diskS.Length;i++)
            {
                FileSystemInfo fileS= diskS[i];
                if ((attri & FileAttributes.Archive) != 0 && IsAppFile(fileS.FullName))
                    fileInfos.Add(new BackFile(fileS));

                else if ((attri & FileAttributes.Directory) != 0 && (fileS.Attributes & FileAttributes.Directory) != 0)
                    fileInfos.Add(new BackFile(fileS));

                // Recursion enters every subfolder whether or not it was added, so a recursive
                // Directory scan lists the whole folder tree.
                if (recursive && (fileS.Attributes & FileAttributes.Directory) != 0)
                {
                    GetFileInfos(fileS.FullName, fileInfos, attri, recursive);
                }
            }

        }

        public static bool IsAppFile(string filePath)
        {
            string extension = Path.GetExtension(filePath);
            // The comparison is case-insensitive, so .3dpx and .3DPX both match; a name without an
            // extension gives an empty string and fails.
            return extension.Equals(appExtension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes each scanned entry whose last write is more than autoDeleteFileTime seconds old;
        /// with 0 this means every entry written before the call.
        /// </summary>
        public static void DeleteFiles(string rootDir, float autoDeleteFileTime, FileAttributes attri, bool recursive)
        {
            List<BackFile> fileInfos = new List<BackFile>();
            GetFileInfos (rootDir, fileInfos,attri:attri,recursive:recursive);
            DateTime time=DateTime.Now;
            for (int i = 0; i < fileInfos.Count; i++)
            {
                double sec = (time - fileInfos[i].lastOperationTime).TotalSeconds;
                if (sec > autoDeleteFileTime)
                {
                    fileInfos[i].Delete();
                }
            }

        }

        /// <summary>
        /// Both overloads sort in descending order, newest first.
        /// </summary>
        public static int FileInfoCompare(FileSystemInfo fileA, FileSystemInfo fileB)
        {
            return fileB.LastWriteTime.CompareTo(fileA.LastWriteTime);
        }


        public static int FileInfoCompare(BackFile fileA, BackFile fileB)
        {
            return fileB.lastOperationTime.CompareTo(fileA.lastOperationTime);
        }

        #endregion

        #region FileNames

        /// <summary>
        /// The suffix pattern matches {, 32 letters, digits or '?', a dash, 14 digits or '?', then
        /// }. The link pattern is the 32-character part alone. Neither pattern is anchored, so each
        /// finds the first match anywhere in the string.
        /// </summary>
        private static string backupFileNameSuffixPattern = "[{][?a-zA-Z0-9]{32}-[?0-9]{14}[}]";
        private static string backupFileLinkNameSuffixPattern= "[?a-zA-Z0-9]{32}";

        private static string backupFileNormalSaveFlag = "1";
        private static string backupFileExceptionSaveFlag = "0";


        public static string BackupFileSaveName(string orginName, string bigType, string smallType)
        {
            // For example, report.3dpx with X and Y gives report{X-Y}.3dpx; IsBackupFile accepts
            // the result only when X is 32 letters or digits and Y is 14 digits.
            string saveName = Path.GetFileNameWithoutExtension(orginName) + "{" + bigType + "-" + smallType + "}" + Path.GetExtension(orginName);
            return saveName;
        }

        /// <summary>
        /// Returns the first suffix match anywhere in saveName, or an empty string when there is
        /// none.
        /// </summary>
        private static string MatchSuffixAtFileNameEnd(string saveName)
        {
            string matchPattern = backupFileNameSuffixPattern;
            Match match = Regex.Match(saveName, matchPattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            string saveNameSuffix = match.Value.ToString();
            return saveNameSuffix;
        }

        /// <summary>
        /// Returns the first 32-character run in the string, or an empty string; AutoBackup uses
        /// this to pick folders by name.
        /// </summary>
        public static string MatchLinkFileName(string strMatch)
        {
            Match match = Regex.Match(strMatch, backupFileLinkNameSuffixPattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            strMatch = match.Value.ToString ();
            return strMatch;
        }


        /// <summary>
        /// Removes the last occurrence of the matched suffix, so report{suffix}.3dpx becomes
        /// report.3dpx; names that are not backups come back unchanged.
        /// </summary>
        public static string BackupFileOriginName(string saveName)
        {
            if (AutoBackupUtils.IsBackupFile(saveName))
            {
                string saveNameSuffix = MatchSuffixAtFileNameEnd(saveName);
                if (!string.IsNullOrEmpty(saveNameSuffix))
                {
                    int delIndex = saveName.LastIndexOf(saveNameSuffix);
                    saveName = saveName.Remove(delIndex, saveNameSuffix.Length);
                }
            }
            return saveName;
        }

        /// <summary>
        /// Returns only the 32-character part of the suffix, or an empty string when saveName is
        /// not a backup name.
        /// </summary>
        public static string BackupFileLinkFileName(string saveName)
        {
            if (AutoBackupUtils.IsBackupFile(saveName))
            {
                string saveNameSuffix = MatchSuffixAtFileNameEnd(saveName);
                if (!string.IsNullOrEmpty(saveNameSuffix))
                {
                    Match match = Regex.Match(saveNameSuffix, backupFileLinkNameSuffixPattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                    saveNameSuffix = match.Value.ToString();
                    return saveNameSuffix;
                }
            }
            return string.Empty;
        }

        public static bool IsBackupFile(string saveName)
        {
            // {Linkname-timestemp}.3dpx
            string saveNameSuffix = MatchSuffixAtFileNameEnd(saveName);
            // The name passes only when the matched suffix is followed directly by a dot and at
            // least one more character, with no further dot. So a{S}.3dpx passes, while
            // a{S}.tar.gz, a{S}. and a{S}x.3dpx do not. The extension itself is not checked.
            if (!string.IsNullOrEmpty(saveNameSuffix))
            {
                int startIndex = saveName.LastIndexOf(saveNameSuffix);
                if (startIndex != -1)
                {
                    int index = startIndex + saveNameSuffix.Length;
                    if (saveName.Length > index + 1)
                    {
                        string extentFg = saveName.Substring(index, 1);
                        string filetail = saveName.Substring(index + 1);
                        if (extentFg.Equals(".") && !filetail.Contains("."))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        [Obsolete]
        public static bool IsFileNormalSave(string saveName)
        {
            if (!IsBackupFile(saveName))
                return false;

            string saveNameSuffix = MatchSuffixAtFileNameEnd(saveName);
            if (!string.IsNullOrEmpty(saveNameSuffix))
            {
                // Takes the character just before the closing brace, the last of the 14 digits,
                // and compares it with the normal-save flag.
                string normalFlag = saveNameSuffix.Substring(saveNameSuffix.Length - 2, 1);
                return normalFlag.Equals(backupFileNormalSaveFlag);
            }
            return false;
        }


        [Obsolete]
        public static string BackupFileNormalSaveName(string saveName)
        {
            if (!IsBackupFile(saveName))
                return saveName;

            string saveNameSuffix = MatchSuffixAtFileNameEnd(saveName);
            if (!string.IsNullOrEmpty(saveNameSuffix))
            {
                string normalFlag = saveNameSuffix.Substring(saveNameSuffix.Length - 2, 1);
                // A name is rewritten only when its flag character equals the exception flag; any
                // other name is returned unchanged.
                if (normalFlag.Equals(backupFileExceptionSaveFlag))
                {
                    saveName = saveName.Remove(saveName.Length - 2, 1);
                    saveName = saveName.Insert(saveName.Length - 1, backupFileNormalSaveFlag);
                    return saveName;
                }
            }

            return saveName;
        }

        #endregion

        /// <summary>
        /// Returns free space in whole MiB for the drive whose lower-cased name contains the given
        /// text, so 5 GiB free gives 5120. With several matches the last one wins; with none the
        /// result is 0.
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long freeSpace = 0;
            str_HardDiskName = str_HardDiskName.ToLower();
            DriveInfo[] drives = DriveInfo.GetDrives();//获取目录下所有盘符  
            foreach (DriveInfo drive in drives)
            {
                string drivestr = drive.Name.ToLower();
                if (drivestr.Contains(str_HardDiskName))
                {
                    freeSpace = drive.TotalFreeSpace / (1024 * 1024);
                }
            }
            return freeSpace;
        }

    }
}
