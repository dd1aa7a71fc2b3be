/*
 * Three event-argument carriers: the apply and clear variants each hold a file instance and its
 * page list, and the default variant holds one template info that stays null until assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.PPTFile;
using PriviZo.PPTPage;

namespace EltaTix
{
    class DisplayTemplateApplyEventArgs : EventArgs
    {
        FileInstance file;
        List<PageInstance> listPages;

        /// <summary>
        /// The properties pass the stored references straight through, so handlers share the
        /// caller's list rather than a copy.
        /// </summary>
        public FileInstance File { get => file; set => file = value; }
        public List<PageInstance> Pages { get => listPages; set => listPages = value; }

    }

    class DisplayTemplateClearEventArgs : EventArgs
    {
        FileInstance file;
        List<PageInstance> listPages;

        public FileInstance File { get => file; set => file = value; }
        public List<PageInstance> Pages { get => listPages; set => listPages = value; }
    }

    class DefaultDisplayTemplateEventArgs : EventArgs
    {
        DisplayTemplateInfo defaultTemplateInfo = null;

        internal DisplayTemplateInfo DefaultTemplateInfo { get => defaultTemplateInfo; set => defaultTemplateInfo = value; }
    }
}
