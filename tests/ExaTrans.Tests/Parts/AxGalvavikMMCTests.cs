/*
 * Checks that the multicaster forwards each call to the control's event of the same name.
 * Parameterless calls raise that event with the control as sender. Load returns the handler's
 * short result and passes the ref changes back to the caller. OnUploadLoose hands its argument
 * through as bNewDictation.
 */
using System;
using AxLordeTro;
using Xunit;

namespace ExaTrans.Tests.Parts
{
    public class AxGalvavikMMCTests
    {
        /// <summary>
        /// Each name is looked up by reflection, both as an event on the control and as a method on
        /// the multicaster, so the two must keep exactly the same name; if either is missing, the
        /// lookup gives null and the test fails.
        /// </summary>
        [Theory]
        [InlineData("OnPlay")]
        [InlineData("OnStop")]
        [InlineData("OnRecord")]
        [InlineData("OnPause")]
        [InlineData("OnForward")]
        [InlineData("OnReverse")]
        [InlineData("OnAccelerate")]
        [InlineData("OnDecelerate")]
        [InlineData("OnPlayPauseStop")]
        [InlineData("OnShutdown")]
        [InlineData("OnUpload")]
        public void MulticasterRaisesEventWithControlAsSender(string name)
        {
            var control = new AxGalvavikMMC();
            object sender = null;
            typeof(AxGalvavikMMC).GetEvent(name).AddEventHandler(control, new EventHandler((s, e) => sender = s));
            typeof(AxGalvavikMMCEventMulticaster).GetMethod(name).Invoke(new AxGalvavikMMCEventMulticaster(control), null);
            Assert.Same(control, sender);
        }

        [Fact]
        public void LoadReturnsHandlerResultAndChangedValues()
        {
            var control = new AxGalvavikMMC();
            // The handler checks the values it was given and then overwrites both ref fields; the
            // asserts after the call prove those writes reach the caller's variables.
            control.LoadEvent += (s, e) =>
            {
                Assert.True(e.bRecord);
                Assert.Equal((sbyte)'s', e.cServerAddress);
                e.cServerAddress = (sbyte)'S';
                e.cFileName = (sbyte)'F';
                return 7;
            };
            sbyte server = (sbyte)'s', file = (sbyte)'f';
            short result = new AxGalvavikMMCEventMulticaster(control).Load(true, ref server, ref file);
            Assert.Equal(7, result);
            Assert.Equal((sbyte)'S', server);
            Assert.Equal((sbyte)'F', file);
        }

        [Fact]
        public void OnUploadLooseHandsOverTheFlag()
        {
            var control = new AxGalvavikMMC();
            short flag = 0;
            control.OnUploadLoose += (s, e) => flag = e.bNewDictation;
            new AxGalvavikMMCEventMulticaster(control).OnUploadLoose(1);
            Assert.Equal(1, flag);
        }
    }
}
