/*
 * Shows and moves the cursor image for dragging a table's dividing lines, through one lazily
 * created shared instance. OnMourseEnter fetches or creates the image for a line type, attaches it
 * under a parent and places it; OnDrag moves it; OnEndDrag clears IsDragging, hides it and runs
 * onEndDragAction. FormItemDrag reads IsDragging to keep cell selection out of a line drag.
 */
using PriviZo.Form;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.Form.Drag
{
    public class TableCursorDrag
    {
        private static TableCursorDrag _instance;

        /// <summary>
        /// Cache of one instantiated cursor object per line type, filled on first use by GetCursor.
        /// </summary>
        private readonly Dictionary<PartingLineType, GameObject> _allcursorDictionary;
        public Action onEndDragAction;
        /// <summary>
        /// Asset names looked up in the form asset bundle; only Row and Column have an entry, so
        /// any other type throws in GetCursor.
        /// </summary>
        private readonly Dictionary<PartingLineType, string> _allcursorDictionarypath;

        private GameObject _currentGameObject;

        public static TableCursorDrag Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TableCursorDrag();
                }

                return _instance;
            }
        }

        /// <summary>
        /// éæ¾åé©
        /// </summary>
        public bool IsDragging
        {
            get { return _isDragging; }
            set { _isDragging = value; }
        }

        private bool _isDragging = false;

        private TableCursorDrag()
        {
            _allcursorDictionary = new Dictionary<PartingLineType, GameObject>();

            _allcursorDictionarypath = new Dictionary<PartingLineType, string>
            {
                { PartingLineType.Row, "Cursor_vertical" },
                { PartingLineType.Column, "Cursor_horizontal" },
            };
        }

        private void Ondeleteitem()
        {
        }

        private void EndDrag(PartingLineType arg1)
        {
        }

        /// <summary>
        /// The first request for a type loads and instantiates its asset; later requests reuse that
        /// instance while it still exists.
        /// </summary>
        private void GetCursor(PartingLineType type)
        {
            // A cached object that Unity has destroyed compares equal to null, so it is loaded and
            // instantiated again instead of being reused.
            if (_allcursorDictionary.ContainsKey(type) && _allcursorDictionary[type] != null)
            {
                _currentGameObject = _allcursorDictionary[type];
            }
            else
            {
                if (_allcursorDictionarypath.ContainsKey(type))
                {
                    var source = FormUtility.GetAssetFromAssetBundle<GameObject>(FormModule.Instance.AssetBundlePath,
                        _allcursorDictionarypath[type]);

                    _currentGameObject = GameObject.Instantiate(source);
                    _currentGameObject.name = type.ToString();

                    // The new instance replaces any destroyed entry for this type and is named
                    // after the type.
                    _allcursorDictionary[type] = _currentGameObject;
                }
                else
                {
                    throw new Exception("Not Contain CursorGameobject :" + type);
                }
            }
        }

        public void OnMourseEnter(PartingLineType type, Vector3 rotation, Vector3 pos, Transform parent)
        {
            GetCursor(type);

            // Attaching under the caller's parent without keeping world position, then moving it
            // last among its siblings, draws the cursor above the parent's other children.
            _currentGameObject.transform.SetParent(parent, false);
            _currentGameObject.transform.localPosition = new Vector3();
            _currentGameObject.transform.SetAsLastSibling();

            var rawImage = _currentGameObject.GetComponent<RawImage>();
            rawImage.SetNativeSize();
            // Native size gives the image its texture's pixel size, and turning raycast targeting
            // off keeps the cursor from catching the pointer events the drag relies on.
            rawImage.raycastTarget = false;
            _currentGameObject.gameObject.SetActive(true);
            _currentGameObject.transform.eulerAngles = rotation;
            _currentGameObject.transform.localPosition = pos;

            float z = (FormDisplayManager.Instance.MainCamera.transform.position - _currentGameObject.transform.position)
                .z;
        }

        public void OnDrag(Vector3 pos)
        {
            // Needs a prior OnMourseEnter, because only that sets the current cursor object; the
            // position is local to the parent given there.
            _currentGameObject.transform.localPosition = pos;
        }

        public void OnEndDrag(PartingLineType type)
        {
            // Cleared before hiding, so FormItemDrag accepts cell drags again even if no cursor
            // was ever shown.
            IsDragging = false;
            if (_currentGameObject != null)
            {
                _currentGameObject.gameObject.SetActive(false);
            }

            // The callback runs after the cursor is hidden and the flag is cleared, and is skipped
            // when none is set.
            if (onEndDragAction != null)
            {
                onEndDragAction();
            }
        }
    }
}
