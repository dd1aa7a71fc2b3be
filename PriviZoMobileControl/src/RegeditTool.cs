using UnityEngine;
using System;
using Microsoft.Win32;

namespace PriviZo.MobileControl
{
    /// <summary>
    /// Every method maps RegistryKeyRoot to its hive the same way. Any value outside the enum falls
    /// back to CurrentUser.
    /// </summary>
    public static class RegeditTool
    {
        /// <summary>
        /// 注册表根目录
        /// </summary>
        public enum RegistryKeyRoot
        {
            ClassesRoot = 0,
            CurrentConfig = 1,
            CurrentUser = 2,
            LocalMachine = 3,
            Users = 4,
        }

        /// <summary>
        /// Returns the value as text. Returns null when either the subkey or the value is missing.
        /// </summary>
        public static string GetRegisterValue(string path, string key, RegistryKeyRoot rootType)
        {
            RegistryKey root;
            switch (rootType)
            {
                case RegistryKeyRoot.ClassesRoot:
                    root = Registry.ClassesRoot;
                    break;
                case RegistryKeyRoot.CurrentConfig:
                    root = Registry.CurrentConfig;
                    break;
                case RegistryKeyRoot.CurrentUser:
                    root = Registry.CurrentUser;
                    break;
                case RegistryKeyRoot.LocalMachine:
                    root = Registry.LocalMachine;
                    break;
                case RegistryKeyRoot.Users:
                    root = Registry.Users;
                    break;
                default:
                    root = Registry.CurrentUser;
                    break;
            }

            // OpenSubKey returns null for a missing path rather than throwing, which the check
            // below relies on.
            RegistryKey keys = root.OpenSubKey(path);

            if (keys != null && keys.GetValue(key) != null)
            {
                return keys.GetValue(key).ToString();
            }
            else
                return null;
        }
        /// <summary>
        /// Opens the subkey for writing. Returns null when the path does not exist, so callers must
        /// check before use.
        /// </summary>
        public static RegistryKey GetRegisterKey(string path, RegistryKeyRoot rootType)
        {
            RegistryKey root;
            switch (rootType)
            {
                case RegistryKeyRoot.ClassesRoot:
                    root = Registry.ClassesRoot;
                    break;
                case RegistryKeyRoot.CurrentConfig:
                    root = Registry.CurrentConfig;
                    break;
                case RegistryKeyRoot.CurrentUser:
                    root = Registry.CurrentUser;
                    break;
                case RegistryKeyRoot.LocalMachine:
                    root = Registry.LocalMachine;
                    break;
                case RegistryKeyRoot.Users:
                    root = Registry.Users;
                    break;
                default:
                    root = Registry.CurrentUser;
                    break;
            }

            return root.OpenSubKey(path, true);
        }

        /// <summary>
        /// CreateSubKey opens the key if it already exists, so repeated calls return the same
        /// writable key instead of failing.
        /// </summary>
        public static RegistryKey SetRegisterKey(string path, RegistryKeyRoot rootType)
        {
            RegistryKey root;
            switch (rootType)
            {
                case RegistryKeyRoot.ClassesRoot:
                    root = Registry.ClassesRoot;
                    break;
                case RegistryKeyRoot.CurrentConfig:
                    root = Registry.CurrentConfig;
                    break;
                case RegistryKeyRoot.CurrentUser:
                    root = Registry.CurrentUser;
                    break;
                case RegistryKeyRoot.LocalMachine:
                    root = Registry.LocalMachine;
                    break;
                case RegistryKeyRoot.Users:
                    root = Registry.Users;
                    break;
                default:
                    root = Registry.CurrentUser;
                    break;
            }

            return root.CreateSubKey(path);
        }
        /// <summary>
        /// Removes the whole subkey at path. Passing false ignores a missing subkey, but
        /// DeleteSubKey still throws if the subkey has child keys.
        /// </summary>
        public static void DeleteRegisterKey(string path, string key, RegistryKeyRoot rootType)
        {
            RegistryKey root;
            switch (rootType)
            {
                case RegistryKeyRoot.ClassesRoot:
                    root = Registry.ClassesRoot;
                    break;
                case RegistryKeyRoot.CurrentConfig:
                    root = Registry.CurrentConfig;
                    break;
                case RegistryKeyRoot.CurrentUser:
                    root = Registry.CurrentUser;
                    break;
                case RegistryKeyRoot.LocalMachine:
                    root = Registry.LocalMachine;
                    break;
                case RegistryKeyRoot.Users:
                    root = Registry.Users;
                    break;
                default:
                    root = Registry.CurrentUser;
                    break;
            }
            root.DeleteSubKey(path, false);
        }
        /// <summary>
        /// Creates path if needed, then writes name as a string value. An existing value with the
        /// same name is overwritten.
        /// </summary>
        public static void CreateRegisterKey(string name, string keyValue, string path, RegistryKeyRoot rootType)
        {
            RegistryKey root;
            switch (rootType)
            {
                case RegistryKeyRoot.ClassesRoot:
                    root = Registry.ClassesRoot;
                    break;
                case RegistryKeyRoot.CurrentConfig:
                    root = Registry.CurrentConfig;
                    break;
                case RegistryKeyRoot.CurrentUser:
                    root = Registry.CurrentUser;
                    break;
                case RegistryKeyRoot.LocalMachine:
                    root = Registry.LocalMachine;
                    break;
                case RegistryKeyRoot.Users:
                    root = Registry.Users;
                    break;
                default:
                    root = Registry.CurrentUser;
                    break;
            }

            RegistryKey keys = root.CreateSubKey(path);

            if (keys != null)
                keys.SetValue(name, keyValue, RegistryValueKind.String);
            else
                return;
        }
    }
}
