using System;
using System.Runtime.InteropServices;

/// <summary>
/// C++ new and delete for the wrapper's own native objects, on the process heap.
/// </summary>
internal static unsafe class NativeHeap
{
	public static void* New(int size)
	{
		return Marshal.AllocHGlobal(size).ToPointer();
	}

	/// <summary>
	/// Like delete, a null pointer is ignored.
	/// </summary>
	public static void Delete(void* p)
	{
		if (p != null)
		{
			Marshal.FreeHGlobal((IntPtr)p);
		}
	}
}
