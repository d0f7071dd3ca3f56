using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    public static class AsyncHelper
    {
        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            TResult result = default(TResult);
            ExceptionDispatchInfo error = null;
            // Task.Run moves the work off the calling thread, so a UI caller blocked on WaitOne
            // does not deadlock; the finally sets the signal even when res.Result throws, and
            // that exception is thrown again to the caller after the wait.
            using AutoResetEvent signal = new AutoResetEvent(false);
            Task.Run(func).ContinueWith(res =>
            {
                try
                {
                    result = res.Result;
                }
                catch (AggregateException ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex.InnerException);
                }
                finally
                {
                    signal.Set();
                }
            });

            signal.WaitOne();
            error?.Throw();

            return result;
        }

        public static void RunSync(Func<Task> func)
        {
            using AutoResetEvent signal = new AutoResetEvent(false);
            Task task = Task.Run(func);
            task.ContinueWith(res => signal.Set());
            signal.WaitOne();
            // Throws the work's own exception, if it failed, to the caller.
            task.GetAwaiter().GetResult();
        }
    }
}
