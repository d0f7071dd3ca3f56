/*
 * Tests the TextControl that a TextControlServer registers for a host name. Each method a client
 * calls is passed to the matching Do... event the host subscribes to, and the out values the
 * handler sets flow back as the call's result. The second test covers calls with no subscriber,
 * which return empty and zero results. It also covers two subscribers, where only the first is
 * called, and checks that a call resets the control's inactivity span after MakeIdle has aged it.
 */
using System.Collections.Generic;
using FDLink;
using Xunit;

namespace ExaTrans.Tests.FDLink
{
    public class TextControlTests
    {
        [Fact]
        public void EachClientCallReachesTheHostHandler()
        {
            var calls = new List<string>();
            var tc = (TextControl)new TextControlServer().RegisterTextControl("host");
            // Each handler records the call with its argument and sets the out value that the
            // client call returns.
            tc.DoGetText += (int length, out string text) => { calls.Add("GetText " + length); text = "Hello world"; };
            tc.DoGetTextLength += (out int length) => { calls.Add("GetTextLength"); length = 11; };
            tc.DoGetLeftContext += (int wordCount, out string context) => { calls.Add("Left " + wordCount); context = "Hello"; };
            tc.DoGetRightContext += (int wordCount, out string context) => { calls.Add("Right " + wordCount); context = "world"; };
            tc.DoGetSelectedText += (out string selectedText) => { calls.Add("GetSelectedText"); selectedText = "lo w"; };
            tc.DoInsertText += text => calls.Add("Insert " + text);
            tc.DoFormatText += format => calls.Add("Format " + format);
            tc.DoGetSelection += (out int start, out int length) => { calls.Add("GetSelection"); start = 3; length = 4; };
            tc.DoSetSelection += (start, length) => calls.Add("SetSelection " + start + "," + length);
            tc.DoDeleteSelection += () => calls.Add("DeleteSelection");
            tc.DoCut += () => calls.Add("Cut");
            tc.DoCopy += () => calls.Add("Copy");
            tc.DoPaste += () => calls.Add("Paste");
            tc.DoUndo += () => calls.Add("Undo");
            tc.DoScrollUp += () => calls.Add("ScrollUp");
            tc.DoScrollDown += () => calls.Add("ScrollDown");
            tc.DoScrollCaret += () => calls.Add("ScrollCaret");
            tc.DoGetTextInsertionRectangle += (out int x, out int y, out int w, out int h) => { calls.Add("Rect"); x = 1; y = 2; w = 30; h = 40; };

            Assert.Equal("Hello world", tc.GetText(100));
            Assert.Equal(11, tc.GetTextLength());
            Assert.Equal("Hello", tc.GetLeftContext(2));
            Assert.Equal("world", tc.GetRightContext(3));
            Assert.Equal("lo w", tc.GetSelectedText());
            tc.InsertText("new text");
            // Combining two flags makes the recorded call read "Format Bold, Underline", the
            // enum's flags formatting.
            tc.FormatText(TextFormat.Bold | TextFormat.Underline);
            int s, l;
            tc.GetSelection(out s, out l);
            Assert.Equal(new[] { 3, 4 }, new[] { s, l });
            tc.SetSelection(5, 2);
            tc.DeleteSelection();
            tc.Cut(); tc.Copy(); tc.Paste(); tc.Undo();
            tc.ScrollUp(); tc.ScrollDown(); tc.ScrollCaret();
            int x, y, w, h;
            tc.GetTextInsertionRectangle(out x, out y, out w, out h);
            Assert.Equal(new[] { 1, 2, 30, 40 }, new[] { x, y, w, h });

            // The recorded list follows the call order above, so each client call reached exactly
            // one handler, once.
            Assert.Equal(new[] { "GetText 100", "GetTextLength", "Left 2", "Right 3", "GetSelectedText", "Insert new text",
                "Format Bold, Underline", "GetSelection", "SetSelection 5,2", "DeleteSelection", "Cut", "Copy", "Paste", "Undo",
                "ScrollUp", "ScrollDown", "ScrollCaret", "Rect" }, calls);
        }

        [Fact]
        public void WithoutHandlerDefaults_OnlyFirstSubscriberAnswers_CallsCountAsActivity()
        {
            var tc = (TextControl)new TextControlServer().RegisterTextControl("host");
            int s, l, x, y, w, h;
            tc.GetSelection(out s, out l);
            tc.GetTextInsertionRectangle(out x, out y, out w, out h);
            // With no GetText handler the result is an empty string rather than null.
            Assert.Equal("", tc.GetText(5));
            Assert.Equal(0, tc.GetTextLength());
            // Without handlers, every out value comes back as zero.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { s, l, x, y, w, h });

            var inserted = new List<string>();
            tc.DoInsertText += t => inserted.Add("first " + t);
            tc.DoInsertText += t => inserted.Add("second " + t);
            tc.DoGetText += (int n, out string t) => t = "first";
            tc.DoGetText += (int n, out string t) => t = "second";
            // Aging the control by 61 before the call lets the final check show that InsertText
            // resets the inactive span.
            TextControlServerTests.MakeIdle(tc, 61);
            tc.InsertText("a");
            // Only the first subscriber runs; the second never receives "a", and GetText likewise
            // answers with the first handler's value.
            Assert.Equal(new[] { "first a" }, inserted);
            Assert.Equal("first", tc.GetText(5));
            Assert.True(tc.GetInactiveTimeSpan().TotalMinutes < 1);
        }
    }
}
