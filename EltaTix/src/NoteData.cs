/*
 * Holds the display state of a note (text, position, size, pivot, visibility) and which of two
 * panels shows it. The current panel is tracked mainly through a type: setting a Transform records
 * a type from its name, and reading the panel re-resolves it from that type's static panel root.
 */
using LordeMex;
using UnityEngine;

namespace EltaTix
{
    public class NoteData
    {
        private string _textContent = string.Empty;
        private Vector2 _anchoredPos = new Vector2(-30f, 40f);
        private Vector2 _sizeDelta = new Vector2(334f, 230f);
        /// <summary>
        /// Pivot (1, 0) is the bottom-right corner, so the default offset of (-30, 40) is measured
        /// from that corner.
        /// </summary>
        private Vector2 _pivot = new Vector2(1f, 0f);
        private bool _isShow = false;
        private Transform _curNotePanel;
        private System.Type _curNoteType;
        
        public string TextContent
        {
            get { return _textContent; }
            set { _textContent = value; }
        }

        public Vector2 AnchoredPos
        {
            get { return _anchoredPos; }
            set { _anchoredPos = value; }
        }

        public Vector2 SizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public bool IsShow
        {
            get { return _isShow; }
            set { _isShow = value; }
        }

        public Transform CurNotePanel
        {
            get
            {
                // Any non-null type other than NoteModel, including one set through CurNoteType,
                // resolves to the narrow panel.
                if (_curNoteType != null)
                {
                    if (_curNoteType == typeof(NoteModel))
                    {
                        _curNotePanel = NoteModel.NotePanel.Root;
                    }
                    else
                    {
                        _curNotePanel = NoteNarrowModel.NoteNarrowPanel.Root;
                    }
                }
                return _curNotePanel;
            }
            set
            {
                _curNotePanel = value;
                // Only the exact name "DlgNotePanel" selects NoteModel; every other name selects
                // NoteNarrowModel.
                if (_curNotePanel.name == "DlgNotePanel")
                {
                    _curNoteType = typeof(NoteModel);
                }
                else
                {
                    _curNoteType = typeof(NoteNarrowModel);
                }
            }
        }

        public System.Type CurNoteType
        {
            // Setting null makes the getter return the last stored Transform instead of a static
            // root.
            set { _curNoteType = value; }
        }

        public Vector2 Pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }
    }
}
