using Xunit;

namespace ExaTrans.Tests.Parts
{
    public class MicControllerTests
    {
        [Fact]
        public unsafe void ControllerHandleReleasesNativeInstanceOnce()
        {
            var native = new exa.mic_controller();
            var controller = new CLI.mic_controller(&native);
            controller.Dispose();
            // The stand-in throws if the instance is destroyed a second time.
            controller.Dispose();
            Assert.True(native.destroyed);
        }
    }
}
