using System;
using System.IO;
using System.Linq;
using System.Text;
using AutoBackup;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Backup
{
    public class AutoBackupTests
    {
        private const string Link = "0123456789abcdef0123456789ABCDEF";

        private static string NewRoot()
        {
            EngineLoop.Reset();
            // The program's start creates the main-thread dispatcher before any worker needs it.
            var loom = LordeMex.Loom.Current;
            return Path.Combine(Path.GetTempPath(), "autobackup-" + Guid.NewGuid().ToString("N"));
        }

        private static string BackupName(string stamp)
        {
            return AutoBackupUtils.BackupFileSaveName("lesson.3dpx", Link, stamp);
        }

        private static bool Save(BackupTheFile backup, string zipPath)
        {
            bool ended = false;
            backup.onBackupEnd.AddListener(() => ended = true);
            backup.Save(zipPath);
            return EngineLoop.RunUntil(() => ended, 10f);
        }

        [Fact]
        public void SaveZipsTheQueuedEntriesAndTheFolderWatchSeesTheNewBackup()
        {
            string root = NewRoot();
            var autoBackup = new AutoBackup.AutoBackup();
            int updates = 0;
            autoBackup.onFilesUpdate.AddListener(() => updates++);
            autoBackup.Init(Path.Combine(root, "backups"), Path.Combine(root, "temp"), Link, false, null);
            Assert.Equal(1, updates);

            string page = Path.Combine(root, "page1.json");
            File.WriteAllText(page, "{\"title\":\"Volcanoes\"}");
            var backup = new BackupTheFile(autoBackup.autoBackupTempDir);
            backup.AddEntry(page, "pages/page1.json");
            backup.AddEntry(Encoding.UTF8.GetBytes("cover"), "cover.txt");
            backup.AddEntry(Encoding.UTF8.GetBytes("draft"), "draft.txt");
            backup.DeleteEntry("draft.txt");
            string zipPath = Path.Combine(autoBackup.currentAbsoluteDirectory, BackupName("20260101120000"));
            Assert.True(Save(backup, zipPath));

            using (var zip = new ZipFile(zipPath))
            {
                Assert.Equal(new[] { "cover.txt", "pages/page1.json" }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
                using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("pages/page1.json"))))
                    Assert.Equal("{\"title\":\"Volcanoes\"}", reader.ReadToEnd());
            }
            Assert.Empty(Directory.GetFiles(autoBackup.autoBackupTempDir));
            Assert.Equal("lesson.3dpx", autoBackup.backupFiles.Single().Name);

            // Init saw the folder once; the next check a second later sees the backup written into it.
            Directory.SetLastWriteTime(autoBackup.currentAbsoluteDirectory, DateTime.Now.AddMinutes(1));
            EngineLoop.FixedStep = 0.25f;
            for (int i = 0; i < 5; i++)
            {
                EngineLoop.Frame();
                autoBackup.Update();
            }
            EngineLoop.FixedStep = 0f;
            Assert.Equal(2, updates);
        }

        [Fact]
        public void AMissingFileFailsTheSaveAndLeavesNoZip()
        {
            string root = NewRoot();
            string temp = Path.Combine(root, "temp");
            var backup = new BackupTheFile(temp);
            backup.AddEntry(Path.Combine(root, "gone.json"), "gone.json");
            string zipPath = Path.Combine(root, "backups", BackupName("20260101120000"));

            Assert.True(Save(backup, zipPath));
            Assert.False(File.Exists(zipPath));
            Assert.Empty(Directory.GetFiles(temp));
        }

        [Fact]
        public void LimitFileCountKeepsTheNewestBackupsAndTheUsersOwnFiles()
        {
            string root = NewRoot();
            var autoBackup = new AutoBackup.AutoBackup();
            autoBackup.Init(Path.Combine(root, "backups"), Path.Combine(root, "temp"), Link, false, null);
            string dir = autoBackup.currentAbsoluteDirectory;
            for (int i = 1; i <= 4; i++)
            {
                string file = Path.Combine(dir, BackupName("2026010112000" + i));
                File.WriteAllText(file, "backup " + i);
                File.SetLastWriteTime(file, DateTime.Now.AddMinutes(i - 10));
            }
            File.WriteAllText(Path.Combine(dir, "lesson.3dpx"), "the user's own document");
            File.SetLastWriteTime(Path.Combine(dir, "lesson.3dpx"), DateTime.Now.AddDays(-1));

            autoBackup.LimitFileCount(2);

            Assert.Equal(new[] { "lesson.3dpx", BackupName("20260101120003"), BackupName("20260101120004") },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void AutoDeleteRemovesExpiredBackupsAndFoldersButKeepsTheCrashRecovery()
        {
            string root = NewRoot();
            string backups = Path.Combine(root, "backups");
            const string crash = "fedcba9876543210fedcba9876543210";
            var autoBackup = new AutoBackup.AutoBackup();
            autoBackup.Init(backups, Path.Combine(root, "temp"), Link, true, crash);
            string fresh = Path.Combine(autoBackup.currentAbsoluteDirectory, BackupName("20260101120001"));
            string stale = Path.Combine(autoBackup.currentAbsoluteDirectory, BackupName("20260101120002"));
            File.WriteAllText(fresh, "fresh");
            File.WriteAllText(stale, "stale");
            File.SetLastWriteTime(stale, DateTime.Now.AddHours(-3));
            string oldDoc = Path.Combine(backups, "99999999999999999999999999999999");
            Directory.CreateDirectory(oldDoc);
            Directory.SetLastWriteTime(oldDoc, DateTime.Now.AddHours(-3));
            string crashFile = Path.Combine(backups, crash, AutoBackupUtils.BackupFileSaveName("lost.3dpx", crash, "20260101120000"));
            File.WriteAllText(crashFile, "unsaved work");
            File.SetLastWriteTime(crashFile, DateTime.Now.AddHours(-3));
            Directory.SetLastWriteTime(Path.Combine(backups, crash), DateTime.Now.AddHours(-3));
            Directory.SetLastWriteTime(autoBackup.currentAbsoluteDirectory, DateTime.Now);
            string tempFile = Path.Combine(autoBackup.autoBackupTempDir, "half.3dpx");
            File.WriteAllText(tempFile, "half written");
            File.SetLastWriteTime(tempFile, DateTime.Now.AddSeconds(-5));

            autoBackup.AutoDelete(3600f);

            Assert.True(File.Exists(fresh));
            Assert.False(File.Exists(stale));
            Assert.False(Directory.Exists(oldDoc));
            Assert.True(File.Exists(crashFile));
            Assert.False(File.Exists(tempFile));
        }
    }
}
