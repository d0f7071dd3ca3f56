/*
 * Covers three parts of the audio wrapper. The exception mapper must turn every return code except
 * NoError into an exception whose type and message are named after the code. The managed and
 * native enum mappers must round-trip every member. The Player and Recorder callback methods must
 * each raise exactly one event, with the object as sender and the callback's value carried
 * through.
 */
using System;
using System.Collections.Generic;
using FendaVik;
using Xunit;
using Native = Nuance.Capture.Internal;

namespace ExaTrans.Tests.Parts
{
    public class FendaVikTests
    {
        [Fact]
        public void ExceptionMapperGivesTheExceptionOfEachCode()
        {
            var mapper = new ExceptionMapper();
            foreach (RetError code in Enum.GetValues(typeof(RetError)))
            {
                // NoError has no entry in the mapper, so asking for it throws KeyNotFoundException
                // and gives no exception object.
                if (code == RetError.NoError)
                {
                    Assert.Throws<KeyNotFoundException>(() => mapper.GetException((int)code));
                    continue;
                }
                AudioControllerCLIException ex = mapper.GetException((int)code);
                // The expected type name is built as FendaVik.<code>Exception, so every new
                // RetError member needs a matching exception class in that namespace.
                Assert.Equal("FendaVik." + code + "Exception", ex.GetType().FullName);
                Assert.Equal(code.ToString(), ex.Message);
            }
        }

        [Fact]
        public void MappersRoundTripEveryMember()
        {
            // Mapping managed to native and back must return the same member. If two managed
            // values mapped to one native value, all but one of them would fail here.
            foreach (AudioFormat v in Enum.GetValues(typeof(AudioFormat)))
                Assert.Equal(v, UnmanagedToManagedMapper.GetAudioFormat(ManagedToUnmanagedMapper.GetAudioFormat(v)));
            foreach (State v in Enum.GetValues(typeof(State)))
                Assert.Equal(v, UnmanagedToManagedMapper.GetState(ManagedToUnmanagedMapper.GetState(v)));
            foreach (FendaVik.Environment v in Enum.GetValues(typeof(FendaVik.Environment)))
                Assert.Equal(v, UnmanagedToManagedMapper.GetEnvironment(ManagedToUnmanagedMapper.GetEnvironment(v)));
            foreach (Quality v in Enum.GetValues(typeof(Quality)))
                Assert.Equal(v, UnmanagedToManagedMapper.GetQuality(ManagedToUnmanagedMapper.GetQuality(v)));
            foreach (LogLevel v in Enum.GetValues(typeof(LogLevel)))
                Assert.Equal(v, UnmanagedToManagedMapper.GetLogLevel(ManagedToUnmanagedMapper.GetLogLevel(v)));
            foreach (RetError v in Enum.GetValues(typeof(RetError)))
                Assert.Equal(v, UnmanagedToManagedMapper.GetRetError(ManagedToUnmanagedMapper.GetRetError(v)));
            // The 22 kHz 16-bit mono format maps to the native plain PCM value; together with the
            // round trip above, that native value must map back to this member.
            Assert.Equal(Native.AudioFormat.AudioFormatPCM, ManagedToUnmanagedMapper.GetAudioFormat(AudioFormat.AudioFormatPCM22KHz16bitMono));
        }

        [Fact]
        public void PlayerCallbacksRaiseEvents()
        {
            var seen = new List<string>();
            var data = new byte[] { 1, 2 };
            // The callbacks are invoked directly and each handler records one line, so the final
            // list checks both the values and that every callback raises only its own event, in
            // call order.
            using (var player = new Player())
            {
                // e.Data == data compares references, so the expected "True" requires the event to
                // carry the very array passed to the callback.
                player.OnData += (s, e) => { Assert.Same(player, s); seen.Add("data " + e.SizeMs + " " + (e.Data == data)); };
                player.OnPosition += (s, e) => seen.Add("position " + e.Position);
                player.OnLength += (s, e) => seen.Add("length " + e.Length);
                player.OnLevel += (s, e) => seen.Add("level " + e.Level);
                player.OnError += (s, e) => seen.Add("error " + e.Error);
                player.OnState += (s, e) => seen.Add("state " + e.CurrentState);
                player.OnQuality += (s, e) => seen.Add("quality " + e.CurrentQuality);
                player.OnEOS += (s, e) => seen.Add("eos");
                player.OnBlockPlayed += (s, e) => seen.Add("block " + e.Id);

                player.OnDataCallback(data, 20);
                player.OnPositionCallback(300);
                // 5000000000 is above Int32.MaxValue, so the length must stay a 64-bit value from
                // callback to event; any narrowing on the way would change the printed number.
                player.OnLengthCallback(5000000000);
                player.OnLevelCallback(42);
                player.OnErrorCallback(8);
                // State and quality arrive as native enum values but are printed by their managed
                // member names, so the mapping runs between the callback and the event.
                player.OnStateCallback(Native.State.Playing);
                player.OnQualityCallback(Native.Quality.TooLoud);
                player.OnEOSCallback();
                player.OnBlockPlayedCallback(9);
            }
            Assert.Equal(new[] { "data 20 True", "position 300", "length 5000000000", "level 42", "error 8",
                "state Playing", "quality TooLoud", "eos", "block 9" }, seen);
        }

        [Fact]
        public void RecorderCallbacksRaiseEvents()
        {
            var seen = new List<string>();
            using (var recorder = new Recorder())
            {
                recorder.OnData += (s, e) => { Assert.Same(recorder, s); seen.Add("data " + e.Data.Length + " " + e.SizeMs); };
                recorder.OnPosition += (s, e) => seen.Add("position " + e.Position);
                recorder.OnLength += (s, e) => seen.Add("length " + e.Length);
                recorder.OnLevel += (s, e) => seen.Add("level " + e.Level);
                recorder.OnError += (s, e) => seen.Add("error " + e.Error);
                recorder.OnState += (s, e) => seen.Add("state " + e.CurrentState);
                recorder.OnQuality += (s, e) => seen.Add("quality " + e.CurrentQuality);
                recorder.OnEOS += (s, e) => seen.Add("eos");

                // The recorder check reads only the array length and SizeMs, and the recorder has
                // no block-played event to test.
                recorder.OnDataCallback(new byte[3], 10);
                recorder.OnPositionCallback(100);
                recorder.OnLengthCallback(200);
                recorder.OnLevelCallback(7);
                recorder.OnErrorCallback(15);
                recorder.OnStateCallback(Native.State.Recording);
                recorder.OnQualityCallback(Native.Quality.TooSoft);
                recorder.OnEOSCallback();
            }
            Assert.Equal(new[] { "data 3 10", "position 100", "length 200", "level 7", "error 15",
                "state Recording", "quality TooSoft", "eos" }, seen);
        }
    }
}
