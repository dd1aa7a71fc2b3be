/*
 * Holds per-page note text to restore on undo and on redo. Callers fill the two dictionaries
 * through UndoNoteContent and RedoNoteContent, keyed by page. Undo and Redo walk every page of the
 * current file and assign the stored text to each page found in the matching dictionary. They then
 * pass the current page's note text to NoteManager.
 */
using PriviZo.Form;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using GalroRo;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    public class UndoRedoNoteContent : UndoRedoOperation
    {
        private Dictionary<PageInstance, string> _undoContentDiy = new Dictionary<PageInstance, string>();

        private Dictionary<PageInstance, string> _redoContentDiy = new Dictionary<PageInstance, string>();

        /// <summary>
        /// Stores the text a page should show after undo; calling it twice for the same page keeps
        /// only the second text.
        /// </summary>
        public void UndoNoteContent(PageInstance page, string UndoContent)
        {
            if (_undoContentDiy != null)
            {
                if (!_undoContentDiy.ContainsKey(page))
                {
                    _undoContentDiy.Add(page, UndoContent);
                }
                else
                {
                    _undoContentDiy[page] = UndoContent;
                }
            }
        }

        public void RedoNoteContent(PageInstance page, string RedoContent)
        {
            if (_undoContentDiy != null)
            {
                if (!_redoContentDiy.ContainsKey(page))
                {
                    _redoContentDiy.Add(page, RedoContent);
                }
                else
                {
                    _redoContentDiy[page] = RedoContent;
                }
            }
        }

        /// <summary>
        /// Pages that were not recorded keep their note text. When no undo text was recorded,
        /// nothing happens, and NoteManager is not called either.
        /// </summary>
        public override void Undo()
        {
            base.Undo();

            if (_undoContentDiy != null && _undoContentDiy.Count > 0)
            {
                for (int i = 0; i < _undoContentDiy.Count; i++)
                {
                    // Pages are fetched from the current file at undo time, so a recorded page
                    // that is no longer among them gets no text.
                    for (int j = 0; j < FileManager.Instance.CurrentFile.PageCount; j++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, j);

                        if (_undoContentDiy.ContainsKey(page))
                        {
                            page.NoteContent = _undoContentDiy[page];
                        }
                    }
                }
                // NoteManager receives the current page's text only after all pages are updated,
                // so it sees the restored value whenever the current page was recorded.
                NoteManager.Instance.Undo(FileManager.Instance.CurrentFile.CurrentPage.NoteContent);
            }
        }

        /// <summary>
        /// Mirrors Undo, using the redo texts and NoteManager.Redo.
        /// </summary>
        public override void Redo()
        {
            base.Redo();

            if (_redoContentDiy != null && _redoContentDiy.Count > 0)
            {
                for (int i = 0; i < _redoContentDiy.Count; i++)
                {
                    for (int j = 0; j < FileManager.Instance.CurrentFile.PageCount; j++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, j);

                        if (_redoContentDiy.ContainsKey(page))
                        {
                            page.NoteContent = _redoContentDiy[page];
                        }
                    }
                }
                NoteManager.Instance.Redo(FileManager.Instance.CurrentFile.CurrentPage.NoteContent);
            }
        }
    }
}
