/*
 * Checks that AsyncHelper.RunSync, in both its generic and its non-generic form, rethrows the
 * work's own exception with its message unchanged.
 */
using System;
using System.Threading.Tasks;
using VALDATOR.ExaTrans.WinApp.Common;
using Xunit;

namespace ExaTrans.Tests.EditorTypes
{
    public class AsyncHelperTests
    {
        private static async Task<int> Fails()
        {
            // The yield makes the throw happen after the first await, so the failure reaches
            // RunSync through the task rather than from the call itself.
            await Task.Yield();
            throw new InvalidOperationException("server down");
        }

        [Fact]
        public void RunSyncGivesTheCallerTheWorksFailure()
        {
            Assert.Equal("server down", Assert.Throws<InvalidOperationException>(() => AsyncHelper.RunSync(Fails)).Message);
            Assert.Equal("server down", Assert.Throws<InvalidOperationException>(() => AsyncHelper.RunSync(() => (Task)Fails())).Message);
        }
    }
}
