using System;
using Microsoft.Win32;

namespace EltaTix
{
    /// <summary>
    /// 默认打开程序：whether a file type is associated with the given program id (HKCR\.ext's
    /// default value, or the user's choice in HKCU).
    /// </summary>
    public class DefaultOpenExe
    {
        private static DefaultOpenExe _instance = null;

        public static DefaultOpenExe Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DefaultOpenExe();
                }
                return _instance;
            }
        }

        public bool IsAssocFileTypeEx(string progId, string extension)
        {
            try
            {
                using (RegistryKey choice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + extension + @"\UserChoice"))
                {
                    if (choice != null)
                    {
                        return string.Equals(choice.GetValue("ProgId") as string, progId, StringComparison.OrdinalIgnoreCase);
                    }
                }
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                {
                    return key != null && string.Equals(key.GetValue(string.Empty) as string, progId, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
                return false;
            }
        }
    }
}
