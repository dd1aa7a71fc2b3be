using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using AutoBackup;
using GalroRo;
using PriviZo.PPTFile;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 自动备份：while enabled, every interval each unsaved file is backed up into the backup
    /// directory as "name{document key-time}.3dpx".
    /// </summary>
    public class AutoBackupSystem : MonoBehaviour
    {
        private AutoBackupConfig _config = AutoBackupConfig.GetDefaultConfig();
        private float _elapsed;

        public AutoBackupConfig AutoBackupConfig
        {
            get { return _config; }
            set
            {
                _config = value ?? AutoBackupConfig.GetDefaultConfig();
                _elapsed = 0f;
            }
        }

        public string autoBackupRootDirectory
        {
            get { return PublicSettingManager.Instance.AutoBackupPath; }
        }

        void Update()
        {
            if (!_config.isSysEnable || _config.autoBackupTimeInterval <= 0)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            if (_elapsed >= _config.autoBackupTimeInterval)
            {
                _elapsed = 0f;
                BackupDirtyFiles();
            }
        }

        private void BackupDirtyFiles()
        {
            var files = FileManager.Instance.GetDirtyFiles();
            if (files == null)
            {
                return;
            }
            Directory.CreateDirectory(autoBackupRootDirectory);
            foreach (FileInstance file in files)
            {
                string saveName = AutoBackupUtils.BackupFileSaveName(Path.GetFileNameWithoutExtension(file.FileName ?? "") + AutoBackupUtils.appExtension, DocumentKey(file), DateTime.Now.ToString("yyyyMMddHHmmss"));
                FileManager.Instance.Backup(file, Path.Combine(autoBackupRootDirectory, saveName));
            }
        }

        private static string DocumentKey(FileInstance file)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(file.FilePath ?? file.FileName ?? string.Empty));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
