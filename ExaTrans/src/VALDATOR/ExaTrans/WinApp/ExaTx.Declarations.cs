/*
 * Declares the types and shared static data for the ExaTx form: private delegate signatures, a
 * flag set of HID device commands, a voice-command vocabulary with its leading words, and a
 * PlayerResponse class whose public properties carry a player's state. Everything here is
 * declaration; no method bodies run.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Forms;
using TXTextControl;
using MetroFramework.Forms;
using VALDATOR.ExaTrans.WinApp.Common;
using System.Web;
using System.Drawing.Imaging;
using WebSocketSharp;
using TXTextControl.DocumentServer;
using RestSharp;
using System.Net.Http;
using System.Net.NetworkInformation;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;
using FDLink;


namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : Form
    {
        /// <summary>
        /// These delegate signatures return their results through out parameters instead of a
        /// return value, so one call can hand back several values, such as a selection's start and
        /// length or a rectangle's x, y, width and height.
        /// </summary>
        private delegate void GetTextDelegate(int length, out string text);
        private delegate void GetTextLengthDelegate(out int length);
        private delegate void GetContextDelegate(int wordCount, out string context);

        private delegate void GetSelectedTextDelegate(out string selectedText);
        private delegate void GetSelectionDelegate(out int selectionStart, out int selectionLength);
        private delegate void GetTextInsertionRectangleDelegate(out int x, out int y, out int width, out int height);

        private delegate void InsertTextDelegate(string text);
        private delegate void SetSelectionDelegate(int selectionStart, int selectionLength);
        private delegate void DeleteSelectionDelegate();
        private delegate void ClipboardOperationDelegate();
        private delegate void UndoDelegate();

        private delegate void PauseStopDelegate();

        private delegate void ScrollDelegate();
        private delegate void GetApproveEvent();
        private delegate void GetApproveNextEvent();
        private delegate void GetStopEvent();

        private delegate void StopTimeoutDelegate(CancellationToken? cancellationToken);

        private delegate void GetToggleMicEvent();

        private static readonly ILogger logger = Program.Logger;

        public static string transVersionSupportMsg = "This Exatrans version does not support this version of ExaWeb";

        /// <summary>
        /// Each member is a single distinct bit, so members can be OR-combined into one value and
        /// tested with bitwise AND. For example, HC_PLAY | HC_RELEASE gives 0x0101. HC_NONE is
        /// zero, so it has no bit to test and only means no bits are set.
        /// </summary>
        [Flags]
        public enum HIDCOMMAND
        {
            HC_NOTCONNECTED = 0x0800,
            HC_UNSUPPORTED = 0x0400,
            HC_EVALUATE = 0x0200,
            HC_NONE = 0x0000,
            HC_PLAY = 0x0001,
            HC_RECORD = 0x0002,
            HC_SEEKBACK = 0x0004,
            HC_SEEKFWD = 0x0008,
            HC_PAUSE = 0x0010,
            HC_STOP = 0x0020,
            HC_SEEKBEGIN = 0x0040,
            HC_SEEKEND = 0x0080,
            HC_RELEASE = 0x0100/*keyup*/,
        };

        /// <summary>
        /// This collection is static and public, so every ExaTx instance and any outside code share
        /// and can change it. A NameValueCollection can hold several values under one key. It
        /// starts empty.
        /// </summary>
        public static NameValueCollection myCommands = new NameValueCollection();
        static readonly string[] voiceCommands = new string[] { "next field", "previous field", "scratch that", "delete that", "undo", "bold that", "underline that" };
        /// <summary>
        /// Each entry is the first word of a multi-word phrase in voiceCommands. The one-word
        /// "undo" has no prefix here, which is why there are six prefixes for seven commands.
        /// </summary>
        static readonly string[] voicePrefixes = new string[] { "next", "previous", "scratch", "delete", "bold", "underline" };
    }

    /// <summary>
    /// The properties are plain public read/write properties with lowercase names. The flag-like
    /// ones (enabled, canrecord, dirty) are ints rather than bools, so they keep any integer they
    /// are given.
    /// </summary>
    public class PlayerResponse
    {
        public string status { get; set; }
        public string id { get; set; }
        public int position { get; set; }
        public int total { get; set; }
        public int enabled { get; set; }
        public int canrecord { get; set; }
        public int dirty { get; set; }
        public int playspeed { get; set; }
        public int monkeychatter { get; set; }
    }
}
