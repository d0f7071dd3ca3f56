using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    public static class AsyncHelper
    {
        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            TResult result = default(TResult);
            // Task.Run moves the work off the calling thread, so a UI caller blocked on WaitOne
            // does not deadlock; the finally sets the signal even when res.Result throws.
            AutoResetEvent signal = new AutoResetEvent(false);
            Task.Run(func).ContinueWith(res =>
            {
                try
                {
                    result = res.Result;
                }
                finally
                {
                    signal.Set();
                }
            });

            signal.WaitOne();

            return result;
        }

        public static void RunSync(Func<Task> func)
        {
            AutoResetEvent signal = new AutoResetEvent(false);
            Task.Run(func).ContinueWith(res => signal.Set());
            signal.WaitOne();
        }
    }
}
