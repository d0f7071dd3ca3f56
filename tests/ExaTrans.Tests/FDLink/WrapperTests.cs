/*
 * Checks that the FDLink wrapper classes pass every call, property and event through to the client
 * objects they wrap. FakeFdObjects implements all the client interfaces on a single object, so
 * every getter returns that same object. It logs each call into Calls and keeps event handlers and
 * callback properties as plain members; RaiseAll fires every event once. The first test builds an
 * ApplicationServer over it, walks each wrapper the server hands out, and then compares the logged
 * calls and the events the wrappers raised again. The second test checks the option bits the
 * Application's IObjectSafety reports and accepts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FDLink;
using Xunit;

namespace ExaTrans.Tests.FDLink
{
    // The client's own objects, standing behind every FDLink wrapper; each records what reaches it.
    public class FakeFdObjects : IApplicationServer, ILoginManager, ISpecialtyManager, IControlBar, IFluencyForm,
        IFluencyFormFactory, IDictationControl, IDictationSpinner, ISpeechMikeHandler, ISpeechMikeDeviceInfo
    {
        /// <summary>
        /// Every forwarded method appends its name and some of its arguments. Login records the
        /// password, while the other login calls leave it out, which is why only the first expected
        /// entry shows it.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Returned unchanged by GetTextControlServer, so the test can check that the wrapper hands
        /// back this same instance.
        /// </summary>
        public ITextControlServer TextControlServer;

        public event ExitingEventHandler Exiting;
        public event CurrentProfileChangedEventHandler CurrentProfileChanged;
        public event ShownEventHandler Shown;
        public event ClosedEventHandler Closed;
        public event StateChangedEventHandler StateChanged;
        public event FormShownEventHandler FormShown;
        public event FormClosedEventHandler FormClosed;
        public event ButtonPressedEventHandler ButtonPressed;
        public event BarcodeScannedHandler BarcodeScanned;

        /// <summary>
        /// Fires each event with fixed arguments. Invoking an event with no handler throws
        /// NullReferenceException, so every event must have a subscriber before this is called.
        /// </summary>
        public void RaiseAll()
        {
            Exiting(); CurrentProfileChanged("rec", "um", "us"); Shown(); Closed(); StateChanged();
            FormShown(FormIdentifier.SignIn); FormClosed(FormIdentifier.MicSelect);
            ButtonPressed(SpeechMikeButton.Record, true, "mic"); BarcodeScanned(7, "ACC123");
        }

        /// <summary>
        /// The callback properties are plain storage, so the test can read back what a wrapper's
        /// setter passed through.
        /// </summary>
        public object OnExiting { get; set; }
        public object OnCurrentProfileChanged { get; set; }
        public object OnShown { get; set; }
        public object OnClosed { get; set; }
        public object OnStateChanged { get; set; }
        public object OnFormShown { get; set; }
        public object OnFormClosed { get; set; }
        public object OnButtonPressed { get; set; }
        public object OnBarcodeScanned { get; set; }

        public ApplicationState GetApplicationState() { Calls.Add("GetApplicationState"); return ApplicationState.Available; }
        /// <summary>
        /// Every manager getter returns this object, so all wrappers share one call log and one set
        /// of events.
        /// </summary>
        public IControlBar GetControlBar() { return this; }
        public ILoginManager GetLoginManager() { return this; }
        public ISpecialtyManager GetSpecialtyManager() { return this; }
        public IFluencyFormFactory GetFormFactory() { return this; }
        public IDictationControl GetDictationControl() { return this; }
        public IDictationSpinner GetDictationSpinner() { return this; }
        public ISpeechMikeHandler GetSpeechMikeHandler() { return this; }
        public void Exit() { Calls.Add("Exit"); }

        public void Login(string u, string p) { Calls.Add("Login " + u + " " + p); }
        public void LoginAdvanced(string u, string p, string a, string e, string c) { Calls.Add("LoginAdvanced " + u + " " + a + " " + e + " " + c); }
        public void LoginForSpeaker(string u, string p, string o) { Calls.Add("LoginForSpeaker " + u + " " + o); }
        public void LoginForSpeakerAdvanced(string u, string p, string a, string e, string c, string o) { Calls.Add("LoginForSpeakerAdvanced " + u + " " + o); }
        public void Logout() { Calls.Add("Logout"); }
        /// <summary>
        /// These fixed values let the test confirm that object-returning calls come back unchanged.
        /// </summary>
        public object GetRecognizer() { return "recognizer"; }
        public object GetUserManager() { return "userManager"; }
        public object GetUserSettings() { return "userSettings"; }

        public string GetCurrentSpecialty() { return "Radiology"; }
        public void SetCurrentSpecialty(string id) { Calls.Add("SetCurrentSpecialty " + id); }
        public bool IsRecognizerAvailable(string id) { return id == "Radiology"; }

        public void Show() { Calls.Add("Show"); }
        public void Hide() { Calls.Add("Hide"); }
        public void ShowWithoutActivating() { Calls.Add("ShowWithoutActivating"); }
        public IFluencyForm GetForm() { return this; }
        public FormIdentifier GetId() { return FormIdentifier.SpeechBox; }
        public void Close() { Calls.Add("Close"); }
        /// <summary>
        /// Positions are kept in fields so that a value set through the form wrapper can be read
        /// back.
        /// </summary>
        private int _left, _top;
        public void SetLeftPosition(int left) { _left = left; }
        public void SetTopPosition(int top) { _top = top; }
        public int GetLeftPosition() { return _left; }
        public int GetTopPosition() { return _top; }
        public IFluencyForm GetForm(FormIdentifier id) { Calls.Add("GetForm " + id); return this; }
        public IFluencyForm ShowForm(FormIdentifier id) { Calls.Add("ShowForm " + id); return this; }

        public void SetEnabled(bool enabled) { Calls.Add("SetEnabled " + enabled); }
        public void SetTargetWindow(int hwnd) { Calls.Add("SetTargetWindow " + hwnd); }
        public void SetTargetWindow2(int hwnd, string controlId) { Calls.Add("SetTargetWindow2 " + hwnd + " " + controlId); }
        public void ClearTargetWindow() { Calls.Add("ClearTargetWindow"); }
        public void ShowCorrectionDialog() { Calls.Add("ShowCorrectionDialog"); }
        public ITextControlServer GetTextControlServer() { return TextControlServer; }

        public void SetLed(int i, SpeechMikeLedColor c, SpeechMikeLedState s) { Calls.Add("SetLed " + i + " " + c + " " + s); }
        public void SetButtonPressLedState(SpeechMikeButton b, bool t, int i, SpeechMikeLedColor c, SpeechMikeLedState s) { Calls.Add("SetButtonPressLedState " + b + " " + t + " " + i + " " + c + " " + s); }
        public ISpeechMikeDeviceInfo GetDeviceInfo() { Calls.Add("GetDeviceInfo"); return this; }
        public ISpeechMikeDeviceInfo GetDeviceInfo2(bool cached) { Calls.Add("GetDeviceInfo2 " + cached); return this; }
        /// <summary>
        /// The device info members are auto-properties, so a write through the info wrapper lands
        /// here and can be checked.
        /// </summary>
        public bool Connected { get; set; }
        public string SerialNumber { get; set; }
        public int ModelNumber { get; set; }
        public string FirmwareVersion { get; set; }
    }

    public class WrapperTests
    {
        [Fact]
        public void WrappersForwardCallsAndEventsToTheClientObjects()
        {
            var fake = new FakeFdObjects { TextControlServer = new TextControlServer(), SerialNumber = "SN1" };
            // Application.Connect builds this wrapper over the client's server; its constructor is internal.
            var server = (ApplicationServer)Activator.CreateInstance(typeof(ApplicationServer),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { fake }, null);
            var events = new List<string>();

            Assert.Equal(ApplicationState.Available, server.GetApplicationState());
            // The wrapper's setter writes straight through to the client object's property.
            server.OnExiting = "cb";
            Assert.Equal("cb", fake.OnExiting);
            server.Exiting += () => events.Add("Exiting");

            // The casts to concrete wrapper types expose their events, which the returned
            // interfaces may not declare.
            var login = (LoginManager)server.GetLoginManager();
            login.CurrentProfileChanged += (r, m, s) => events.Add("Profile " + r + m + s);
            login.Login("drsmith", "pw");
            login.LoginAdvanced("drsmith", "pw", "acme", "https://sp.example", "cds");
            login.LoginForSpeaker("drsmith", "pw", "oid9");
            login.LoginForSpeakerAdvanced("drsmith", "pw", "acme", "https://sp.example", "cds", "oid9");
            login.Logout();
            // Object-returning calls hand back the client's values unchanged.
            Assert.Equal(new object[] { "recognizer", "userManager", "userSettings" }, new[] { login.GetRecognizer(), login.GetUserManager(), login.GetUserSettings() });

            var dictation = (DictationControl)server.GetDictationControl();
            dictation.SetTargetWindow2(42, "textControl1");
            dictation.SetTargetWindow(43);
            dictation.SetEnabled(true);
            dictation.ClearTargetWindow();
            dictation.ShowCorrectionDialog();
            // Same reference, not a new wrapper around the server.
            Assert.Same(fake.TextControlServer, dictation.GetTextControlServer());
            // The spinner logs "SetEnabled False" right after the dictation control's "SetEnabled
            // True", because both write to the one log.
            server.GetDictationSpinner().SetEnabled(false);

            var specialties = server.GetSpecialtyManager();
            specialties.SetCurrentSpecialty("Radiology");
            Assert.Equal("Radiology", specialties.GetCurrentSpecialty());
            Assert.True(specialties.IsRecognizerAvailable("Radiology"));

            var bar = server.GetControlBar();
            bar.ShowWithoutActivating();
            // The form's events are subscribed on the form wrapper; RaiseAll later fires Shown,
            // Closed and StateChanged through it.
            var form = (FluencyForm)bar.GetForm();
            form.Shown += () => events.Add("Shown");
            form.Closed += () => events.Add("Closed");
            form.StateChanged += () => events.Add("StateChanged");
            form.SetLeftPosition(10);
            form.SetTopPosition(20);
            // Positions set through the wrapper round-trip through the client object's fields.
            Assert.Equal(new[] { 10, 20 }, new[] { form.GetLeftPosition(), form.GetTopPosition() });
            Assert.Equal(FormIdentifier.SpeechBox, form.GetId());
            form.Close();
            var factory = (FluencyFormFactory)server.GetFormFactory();
            factory.FormShown += id => events.Add("FormShown " + id);
            factory.FormClosed += id => events.Add("FormClosed " + id);
            factory.ShowForm(FormIdentifier.MicSelect);

            var mike = (SpeechMikeHandler)server.GetSpeechMikeHandler();
            mike.ButtonPressed += (k, released, dev) => events.Add("Button " + k + " " + released + " " + dev);
            mike.BarcodeScanned += (dev, code) => events.Add("Barcode " + dev + " " + code);
            mike.SetLed(1, SpeechMikeLedColor.Red, SpeechMikeLedState.BlinkFast);
            mike.SetButtonPressLedState(SpeechMikeButton.Record, true, 0, SpeechMikeLedColor.Green, SpeechMikeLedState.On);
            // GetDeviceInfo2 logs its cached flag, and the info it returns reads the SerialNumber
            // SN1 set on the object at construction.
            var info = mike.GetDeviceInfo2(true);
            Assert.Equal("SN1", info.SerialNumber);
            info.FirmwareVersion = "2.1";
            Assert.Equal("2.1", fake.FirmwareVersion);
            server.Exit();

            fake.RaiseAll();
            // The expected calls are in the order they were made. Getters, GetForm without an id
            // and the position calls are absent because those members do not log.
            Assert.Equal(new[] { "GetApplicationState", "Login drsmith pw", "LoginAdvanced drsmith acme https://sp.example cds",
                "LoginForSpeaker drsmith oid9", "LoginForSpeakerAdvanced drsmith oid9", "Logout",
                "SetTargetWindow2 42 textControl1", "SetTargetWindow 43", "SetEnabled True", "ClearTargetWindow", "ShowCorrectionDialog",
                "SetEnabled False", "SetCurrentSpecialty Radiology", "ShowWithoutActivating", "Close", "ShowForm MicSelect",
                "SetLed 1 Red BlinkFast", "SetButtonPressLedState Record True 0 Green On", "GetDeviceInfo2 True", "Exit" }, fake.Calls);
            // "Profile recumus" is the three profile arguments rec, um and us joined without
            // separators.
            Assert.Equal(new[] { "Exiting", "Profile recumus", "Shown", "Closed", "StateChanged", "FormShown SignIn", "FormClosed MicSelect",
                "Button Record True mic", "Barcode 7 ACC123" }, events);

            // removing a handler through the wrapper removes it from the client object
            ExitingEventHandler h = () => events.Add("again");
            server.Exiting += h;
            server.Exiting -= h;
            // Cleared so the check below sees only the events from the second raise.
            events.Clear();
            fake.RaiseAll();
            Assert.DoesNotContain("again", events);
        }

        [Fact]
        public void SafetyOptionsAreTheOnesTheScriptHostSets()
        {
            // The Application object is used through its IObjectSafety interface, queried for
            // IApplication's interface id.
            IObjectSafety safety = new Application();
            Guid iid = typeof(IApplication).GUID;
            int supported, enabled;
            safety.GetInterfaceSafetyOptions(ref iid, out supported, out enabled);
            // offers safe for untrusted callers and data, but claims nothing until the host sets it
            Assert.Equal(new[] { 3, 0 }, new[] { supported, enabled });

            // Enabling option 1 inside the supported mask returns 0, and the enabled mask then
            // reads 1.
            Assert.Equal(0L, safety.SetInterfaceSafetyOptions(ref iid, 1, 1));
            safety.GetInterfaceSafetyOptions(ref iid, out supported, out enabled);
            Assert.Equal(1, enabled);

            // an option it does not support (uses IDispatchEx) is refused and changes nothing
            Assert.NotEqual(0L, safety.SetInterfaceSafetyOptions(ref iid, 4, 4));
            safety.GetInterfaceSafetyOptions(ref iid, out supported, out enabled);
            // The enabled mask is still 1 after the refused request.
            Assert.Equal(1, enabled);
        }
    }
}
