/*
 * Loads cursor images from a native plugin and applies them as Unity's hardware cursor through a
 * lazily created singleton component. SetCursor and SetCursorOffset go through Instance to
 * _SetCursor. _SetCursor asks GetHardCursor for raw RGBA pixels only when the requested ID
 * changes, rebuilds a Texture2D from them and passes it to Cursor.SetCursor. ConvertCursorID maps
 * a caller's cursor number through a table that is filled only when Instance creates the object.
 * OnDestroy calls the native Release, and OnApplicationQuit sets applicationIsQuitting, which
 * Instance checks.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace EvvoTix.MicroBlog
{
    class HardCursor : MonoBehaviour
    {
        /// <summary>
        /// GetHardCursor returns a pointer to pixel data and reports the image size through its out
        /// parameters, which _SetCursor writes straight into its fields.
        /// </summary>
        [DllImport("HardCursor", CharSet = CharSet.Auto)]
        private static extern IntPtr GetHardCursor(int cursorID, out int width, out int height);

        [DllImport("HardCursor", CharSet = CharSet.Auto)]
        static extern void Release();

        private Texture2D cursorTexture;


        /// <summary>
        /// Holds the last ID requested and starts at 0. A call with the same ID skips the native
        /// load and reuses cursorTexture, so a first call with ID 0 loads nothing.
        /// </summary>
        private int currentCursorID;

        private int currentCursorWidth;

        private int currentCursorHeight;
        private static HardCursor _instance;

        public static void SetCursor(int cursorID)
        {
            Instance._SetCursor(cursorID);
        }

        public static void SetCursorOffset(int cursorID)
        {
            Instance._SetCursor(cursorID, true);
        }

        public static int ConvertCursorID(int cursorID)
        {
            // This is the default for any ID not in dictCursorsMap. An instance found in the scene
            // rather than created by Instance never runs InitCursorsMap, so it returns this value
            // for every ID.
            int output = 32512;
            if (Instance.dictCursorsMap.ContainsKey(cursorID))
            {
                output = Instance.dictCursorsMap[cursorID];
            }
            return output;
        }

        void _SetCursor(int cursorID, bool offsetMiddle = false)
        {
            if (currentCursorID != cursorID)
            {
                // The ID is stored before the native call, so if the load fails the previous
                // texture stays in use and the same ID is not retried on the next call.
                currentCursorID = cursorID;
                IntPtr ptrCursor = GetHardCursor(cursorID, out currentCursorWidth, out currentCursorHeight);
                if (ptrCursor != System.IntPtr.Zero && currentCursorWidth > 0 && currentCursorHeight > 0)
                {
                    if (cursorTexture != null)
                    {
                        DestroyImmediate(cursorTexture);
                        cursorTexture = null;
                    }
                    cursorTexture = new Texture2D(currentCursorWidth, currentCursorHeight, TextureFormat.RGBA32, false, false);
                    // RGBA32 uses four bytes per pixel, so a 32 by 32 cursor copies 4096 bytes
                    // from the native pointer. Apply then uploads them to the GPU.
                    cursorTexture.LoadRawTextureData(ptrCursor, currentCursorWidth * currentCursorHeight * 4);
                    cursorTexture.Apply();
                }
            }

            if (cursorTexture != null)
            {
                // With offsetMiddle the hotspot sits at the middle of the top edge, so a 32 pixel
                // wide cursor gets (16, 0). Otherwise it is the top-left corner.
                Vector2 vMiddle = offsetMiddle ? new Vector2(currentCursorWidth * 0.5f, 0f) : Vector2.zero;
                Cursor.SetCursor(cursorTexture, vMiddle, CursorMode.Auto);
            }
        }

        Dictionary<int, int> dictCursorsMap = new Dictionary<int, int>();

        void InitCursorsMap()
        {
            // Several source IDs share one target, such as 9 and 11, so the map is many-to-one.
            // Add throws on a repeated key, so this may run only once per object.
            dictCursorsMap.Add(0, 32512);
            dictCursorsMap.Add(4, 32514);
            dictCursorsMap.Add(1, 32515);
            dictCursorsMap.Add(9, 32642);
            dictCursorsMap.Add(11, 32642);
            dictCursorsMap.Add(8, 32643);
            dictCursorsMap.Add(12, 32643);
            dictCursorsMap.Add(15, 32644);
            dictCursorsMap.Add(14, 32645);
            dictCursorsMap.Add(16, 32646);
            dictCursorsMap.Add(17, 32646);
            dictCursorsMap.Add(38, 32648);
            dictCursorsMap.Add(37, 32648);
            dictCursorsMap.Add(2, 32649);
            dictCursorsMap.Add(5, 32651);
        }


        public static HardCursor Instance
        {
            get
            {
                // After OnApplicationQuit sets the quitting flag, callers get null, so every static
                // method that uses Instance throws from then on.
                if (Application.isPlaying && applicationIsQuitting)
                {
                    Debug.LogWarning("[Singleton] Instance '" + typeof(HardCursor) + "' already destroyed on application quit." + " Won't create again - returning null.");
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (HardCursor)FindObjectOfType(typeof(HardCursor));

                        // When more than one component exists, the first one found is returned
                        // after the error, and its map is not filled.
                        if (FindObjectsOfType(typeof(HardCursor)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                " - there should never be more than 1 singleton!" +
                                " Reopening the scene might fix it.");
                            return _instance;
                        }

                        if (_instance == null)
                        {
                            GameObject singleton = new GameObject();
                            _instance = singleton.AddComponent<HardCursor>();
                            _instance.InitCursorsMap();
                            singleton.name = "(singleton) " + typeof(HardCursor).ToString();

                            if (Application.isPlaying)
                            {
                                DontDestroyOnLoad(singleton);
                            }

                            Debug.Log("[Singleton] An instance of " + typeof(HardCursor) +
                                " is needed in the scene, so '" + singleton +
                                "' was created with DontDestroyOnLoad.");
                        }
                        else
                        {
                            Debug.Log("[Singleton] Using instance already created: " +
                                _instance.gameObject.name);
                        }
                    }

                    return _instance;
                }
            }
        }

        public void OnDestroy()
        {
            // Native resources are released; the quitting flag is set only on application quit so
            // a scene change does not stop Instance from building a new object.
            Release();
        }

        private void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }

        private static object _lock = new object();

        public static bool applicationIsQuitting = false;
    }
}
