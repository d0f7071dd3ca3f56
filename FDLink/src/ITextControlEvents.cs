/*
 * Dispatch callbacks for a client's text control. They read text, length, context, selection and
 * caret rectangle, and they insert, format, select, delete, cut, copy, paste, undo and scroll.
 * Each reader returns its values through out parameters, which dispatch callers receive by
 * reference.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("D8E4FAFD-2D9A-44D4-9E4C-3384A26E2FD2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITextControlEvents
    {
        [DispId(1)]
        void DoGetText(int length, out string text);

        [DispId(2)]
        void DoGetTextLength(out int length);

        /// <summary>
        /// Context is measured in words, not characters, matching the word count the context
        /// delegate takes.
        /// </summary>
        [DispId(3)]
        void DoGetLeftContext(int wordCount, out string leftContext);

        [DispId(4)]
        void DoGetRightContext(int wordCount, out string rightContext);

        [DispId(5)]
        void DoGetSelectedText(out string selectedText);

        [DispId(6)]
        void DoInsertText(string text);

        /// <summary>
        /// format may combine several flags, for example Bold and Underline together give 5.
        /// </summary>
        [DispId(7)]
        void DoFormatText(TextFormat format);

        [DispId(8)]
        void DoGetSelection(out int selectionStart, out int selectionLength);

        [DispId(9)]
        void DoSetSelection(int selectionStart, int selectionLength);

        [DispId(10)]
        void DoDeleteSelection();

        [DispId(11)]
        void DoCut();

        [DispId(12)]
        void DoCopy();

        [DispId(13)]
        void DoPaste();

        [DispId(14)]
        void DoUndo();

        [DispId(15)]
        void DoScrollUp();

        [DispId(16)]
        void DoScrollDown();

        [DispId(17)]
        void DoScrollCaret();

        [DispId(18)]
        void DoGetTextInsertionRectangle(out int x, out int y, out int width, out int height);
    }
}
