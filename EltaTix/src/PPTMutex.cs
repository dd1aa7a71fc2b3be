/*
 * Wraps mutex handles from WindowsAPI. Create() opens the fixed-name mutex and keeps its handle in
 * shared static state for Close. Create(lpName) returns its handle without storing it, so that
 * handle can only be freed by passing it to ReleaseMutex.
 */
using System;
using SylaTec;
using UnityEngine;

namespace EltaTix
{
    public static class PPTMutex
    {
        private static IntPtr _mutexInstance;

        public static IntPtr MutexInstance
        {
            get { return _mutexInstance; }
        }

        public static IntPtr Create()
        {
            _mutexInstance = WindowsAPI.CreateMutex(IntPtr.Zero, true, "3dppt_appmutex");
            return _mutexInstance;
        }

        public static IntPtr Create(string lpName)
        {
            // This handle is not stored in _mutexInstance, so Close never touches it.
            IntPtr mutex = WindowsAPI.CreateMutex(IntPtr.Zero, true, lpName);

            long lastError =  WindowsAPI.GetLastError();

            return mutex;
        }

        public static void Close()
        {
            // Skipped on Android. Close only closes the handle and does not call
            // WindowsAPI.ReleaseMutex.
            if (!PlatformUtility.IsAndroid)
            {
                if (_mutexInstance != IntPtr.Zero)
                {
                    WindowsAPI.CloseHandle(_mutexInstance);
                }
            }
        }

        public static void ReleaseMutex(IntPtr mutex)
        {
            if (!PlatformUtility.IsAndroid)
            {
                if (mutex != IntPtr.Zero)
                {
                    WindowsAPI.ReleaseMutex(mutex);
                    WindowsAPI.CloseHandle(mutex);
                    mutex = IntPtr.Zero;
                }
            }
        }
    }
}
