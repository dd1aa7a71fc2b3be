using System;
using System.IO;
using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class AutoBackupTests
    {
        // The setting dialog's OK with auto backup on or off, every interval seconds.
        private static void ApplyAutoBackup(bool on, int interval)
        {
            PublicSettingModel model = PublicSettingManager.Instance.PublicSettingModel;
            model.autoBackupConfig.isSysEnable = on;
            model.autoBackupConfig.autoBackupTimeInterval = interval;
            PublicSettingManager.Instance.SaveConfig();
        }

        private static string[] Backups(string dir, FileInstance file)
        {
            return Directory.GetFiles(dir, file.FileName + "*.3dpx");
        }

        private static void BackUpAnUnsavedFile()
        {
            string dir = PublicSettingManager.Instance.AutoBackupPath;
            MonoBehaviour startBar = StartMenuBar();
            FileInstance file = FileManager.Instance.CurrentFile;
            foreach (string old in Backups(dir, file))
                File.Delete(old);
            CreatePage(startBar);

            ApplyAutoBackup(false, 1);
            EngineLoop.RunFor(1.5f);
            Set("whileOff", Backups(dir, file).Length);

            ApplyAutoBackup(true, 1);
            EngineLoop.RunFor(1.5f);
            string[] backups = Backups(dir, file);
            Set("whileOn", backups.Length);
            // The backup is a document of the file's two pages.
            FileManager.Instance.Open(backups[0]);
            bool opened = EngineLoop.RunUntil(() => FileManager.Instance.CurrentFile.FilePath == backups[0] && !FileOpeningCache.Instance.Contains(backups[0]), 5f);
            Set("backupPages", opened ? FileManager.Instance.CurrentFile.PageCount : -1);
        }

        [Fact]
        public void TheSettingTurnsOnTheBackupOfAnUnsavedFileEveryInterval()
        {
            Run(BackUpAnUnsavedFile, domain =>
            {
                Assert.Equal(0, (int)domain.GetData("whileOff"));
                Assert.Equal(1, (int)domain.GetData("whileOn"));
                Assert.Equal(2, (int)domain.GetData("backupPages"));
            });
        }
    }
}
