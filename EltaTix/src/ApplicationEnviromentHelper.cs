using System;
using System.IO;
using UnityEngine;

namespace EltaTix
{
    public static class ApplicationEnviromentHelper
    {
        // The root of the ready fixed drive with the most free space (e.g. "D:\\") that the user can write
        // to, where large temporary and downloaded files go; the persistent data folder when there is none.
        public static string GetMaxHardDiskFreeSpace()
        {
            string root = null;
            long maxFree = -1;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.IsReady && drive.DriveType == DriveType.Fixed && drive.AvailableFreeSpace > maxFree && IsWritable(drive.RootDirectory.FullName))
                    {
                        maxFree = drive.AvailableFreeSpace;
                        root = drive.RootDirectory.FullName;
                    }
                }
                catch (System.Exception)
                {
                }
            }
            return root ?? Application.persistentDataPath;
        }

        // Whether the user can create a file in the folder. The superuser of a Unix host writes past every
        // folder's permissions, so a Unix root there tells nothing of what the drive grants a user: none is
        // taken.
        private static bool IsWritable(string dir)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && Environment.UserName == "root")
                return false;
            try
            {
                using (File.Create(Path.Combine(dir, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
