using System.IO;
using UnityEngine;

namespace EltaTix
{
    public static class ApplicationEnviromentHelper
    {
        // The root of the ready fixed drive with the most free space (e.g. "D:\"), where large temporary
        // and downloaded files go; the persistent data folder when there is none.
        public static string GetMaxHardDiskFreeSpace()
        {
            string root = null;
            long maxFree = -1;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.IsReady && drive.DriveType == DriveType.Fixed && drive.AvailableFreeSpace > maxFree)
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
    }
}
