using System;
using System.Runtime.InteropServices;

namespace FendaVik
{
	/// <summary>
	/// Native logger handed to the engine; it holds the managed ILogger that receives the
	/// engine's log lines.
	/// </summary>
	internal unsafe struct Logger
	{
		private IntPtr target;

		public static void Delete(Logger* logger)
		{
			if (logger != null)
			{
				if (logger->target != IntPtr.Zero)
				{
					GCHandle.FromIntPtr(logger->target).Free();
				}
				NativeHeap.Delete(logger);
			}
		}
	}
}
