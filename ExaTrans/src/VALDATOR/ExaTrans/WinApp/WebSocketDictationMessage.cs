/*
 * Defines one message shape for dictation over a WebSocket, with nested types for its parts.
 * Beside Method and Id, Params carries a job request with authorization, audio format, microphone
 * and context. Data carries text with a substituted form and markers, and Error carries a reason
 * and message. ApiVersion starts as "1.0", so a new message carries it unless changed.
 */
using System.Collections.Generic;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    public class WebSocketDictationMessage
    {
        public string ApiVersion { get; set; } = "1.0";
        public string Method { get; set; }
        public string Id { get; set; }
        public JobParams Params { get; set; }
        public JobData Data { get; set; }
        public MessageError Error { get; set; }

        public class AudioFormat
        {
            public string Encoding { get; set; }
            public int SampleRate { get; set; }
        }

        public class MessageError
        {
            public string Reason { get; set; }
            public string Message { get; set; }
        }

        public class SNSContext
        {
            public string DictationContextText { get; set; }
            public int SelectionOffset { get; set; }
            public int SelectionEndIndex { get; set; }
        }

        public class JobParams
        {
            public string Id { get; set; }
            public string Authorization { get; set; }
            public string ExternalId { get; set; }
            public object AdditionalParams { get; set; }
            public string Metadata { get; set; }
            public string Microphone { get; set; }
            public int MaxNBest { get; set; }
            public AudioFormat AudioFormat { get; set; }
            public string TimeStamp { get; set; }
            public SNSContext SnsContext { get; set; }
            /// <summary>
            /// Forces Json.NET to write this property even when false, which settings that ignore
            /// default values would otherwise drop; it starts as true.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
            public bool BuiltinSubstitutions { get; set; } = true;
            public bool HandsFree { get; set; }
            public string[] ReturnSubscriptions { get; set; }
            public double RequestedBoundaryTime { get; set; }
        }

        public class JobData
        {
            public string Kind { get; set; }
            public string Id { get; set; }
            public string Updated { get; set; }
            public bool TextDone { get; set; }
            public string Text { get; set; }
            public string SubstitutedText { get; set; }
            public List<Markers> Markers { get; set; }
        }

        /// <summary>
        /// Each marker pairs an audio span, with start and length as decimals, with a text span
        /// given by int start and length plus its text.
        /// </summary>
        public class Markers
        {
            public decimal AudioStart { get; set; }
            public decimal AudioLength { get; set; }
            public int TextStart { get; set; }
            public int TextLength { get; set; }
            public string Text { get; set; }
        }
    }
}
