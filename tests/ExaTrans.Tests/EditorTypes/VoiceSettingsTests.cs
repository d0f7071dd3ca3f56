/*
 * Checks where the editor's voice settings come from. The editor's internal UserSettings is loaded
 * by reflection to test the order of sources: server first, then the local VoiceSettingsStore
 * file, then the defaults. ExaClient is also checked against an expired session.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using ExaTrans.Tests.Editor;
using Microsoft.Extensions.Logging.Abstractions;
using VALDATOR.ExaTrans.WinApp;
using VALDATOR.ExaTrans.WinApp.Exa;
using VALDATOR.ExaTrans.WinApp.Models;
using Xunit;

namespace ExaTrans.Tests.EditorTypes
{
    [Collection("Editor")]
    public class VoiceSettingsTests : IClassFixture<ExaServerFixture>
    {
        private readonly ExaServerFixture exa;
        private readonly string host;

        public VoiceSettingsTests(ExaServerFixture exa)
        {
            this.exa = exa;
            host = $"http://127.0.0.1:{exa.Port}";
        }

        /// <summary>
        /// The default session id is one the fixture server accepts; any other id acts as an
        /// expired session.
        /// </summary>
        private ExaClient Client(string sessionId = "exat-5d2f9c41") => new ExaClient(host, sessionId, "csrf-tk-3f8a21", "csrf-ck-91c4d7");

        /// <summary>
        /// Runs the editor's UserSettings.LoadAsync (an internal type) and returns the loaded object.
        /// </summary>
        private static async Task<object> Load(ExaClient client, string host, long userId)
        {
            var type = typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.UserSettings.UserSettings");
            // Passing true lets Activator call a non-public constructor.
            var settings = Activator.CreateInstance(type, true);
            // Invoke returns LoadAsync's task boxed as object, so it is cast to Task and awaited
            // before the loaded object is read.
            await (Task)type.GetMethod("LoadAsync").Invoke(settings, new object[] { client, host, userId });
            return settings;
        }

        private static T Get<T>(object settings, string name) => (T)settings.GetType().GetProperty(name).GetValue(settings);

        [Fact]
        public async Task EachSettingComesFromTheServerThenTheLocalStoreThenTheDefault()
        {
            // A random id keeps this test's local file and server settings apart from other runs.
            long userId = 900000 + new Random().Next(99999);
            try
            {
                // The local store and the server disagree: Theme comes from the server (Dark),
                // KeepDelimiters from the server (false), HoldToRecord only from the local file
                // (true), and PinHypothesis and the microphone maps from neither, so they take
                // their defaults.
                VoiceSettingsStore.Save(host, userId, new VoiceSettings { HoldToRecord = true, Theme = "Light", KeepDelimiters = true });
                Assert.True(await Client().SaveUserSettingsAsync(userId, new VoiceSettings { Theme = "Dark", KeepDelimiters = false }));

                var settings = await Load(Client(), host, userId);

                Assert.Equal("Dark", Get<string>(settings, "Theme"));
                Assert.False(Get<bool>(settings, "KeepDelimiters"));
                Assert.True(Get<bool>(settings, "HoldToRecord"));
                Assert.True(Get<bool>(settings, "PinHypothesis"));
                Assert.Equal("Generic", Get<ButtonMapSet[]>(settings, "MicrophoneButtonMaps")[0].MicrophoneFamilyName);
            }
            finally
            {
                File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ExaTrans", "VoiceSettings",
                    $"http___127.0.0.1_{exa.Port}_{userId}.json"));
            }
        }

        [Fact]
        public async Task AnExpiredSessionFailsThePingAndLeavesOnlyTheLocalSettings()
        {
            var expired = Client("no-such-session");
            // The valid session's ping must succeed, so that the failures below come from the
            // session and not from the server being down.
            Assert.True(Client().Ping(NullLogger.Instance));
            Assert.False(expired.Ping(NullLogger.Instance));
            Assert.Null(await expired.GetUserSettingsAsync(11));
            Assert.False(await expired.SaveUserSettingsAsync(11, new VoiceSettings()));
            // With no file stored for user -1, Read gives null, which is all an expired session
            // would have to fall back on.
            Assert.Null(VoiceSettingsStore.Read(host, -1));
        }
    }
}
