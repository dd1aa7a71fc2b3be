/*
 * Carries pasted rich text as a list of Paragraph objects through the ClipboardData type; the
 * constructor stores the caller's list reference, and Paragraphs returns that same reference.
 */
using PriviZo.Clipboard;
using PriviZo.FlyingText3D;
using System.Collections.Generic;

namespace EltaTix
{
    class ClipboardPasteTextRichData : ClipboardData
    {
        private List<Paragraph> _paragraphs;
        public List<Paragraph> Paragraphs
        {
            get
            {
                return _paragraphs;
            }
        }

        public ClipboardPasteTextRichData(List<Paragraph> paragraphs)
        {
            _paragraphs = paragraphs;
        }
    }

}
