/*
 * Splits find-and-replace into view, model and presenter contracts. The view raises button and
 * search-text events and exposes the input text and button-enabled flags. The model holds the
 * search text, raises an event when that text changes, and searches and replaces. The presenter's
 * Initialize receives both the view and the model to connect them.
 */
using System;

namespace EltaTix.ResReplacer
{
    public interface ITextReplacerModel
    {
        string SearchContent { get; set; }
        event Action<string> OnSearchContentChangedEvent;
        void Replace(string replaceContent);
        void ReplaceAll(string originContent, string replaceContent);
        void SearchNext(string searchContent);
    }

    public interface ITextReplacerPresenter
    {
        void Initialize(ITextReplacerView view, ITextReplacerModel model);
    }

    public interface ITextReplacerView
    {
        event Action OnReplaceAllButtonClickEvent;
        event Action OnReplaceButtonClickEvent;
        event Action OnCloseButtonClickEvent;
        event Action OnSearchButtonClickEvent;
        event Action<string> OnSearchValueChangedEvent;
        string SearchContent { get; set; }
        string ReplaceContent { get; set; }
        bool SearchButtonEnabled { get; set; }
        bool ReplaceAllButtonEnabled { get; set; }
        bool ReplaceButtonEnabled { get; set; }
        void Close();
    }

    public interface ITextSearcher
    {
        /// <summary>
        /// Takes a start index so that repeated calls can resume searching from a chosen position;
        /// the bool reports the result.
        /// </summary>
        bool Search(string searchContent, int startIndex);
    }
}
