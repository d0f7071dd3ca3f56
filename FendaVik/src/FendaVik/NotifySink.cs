using System;
using System.Runtime.InteropServices;

namespace FendaVik
{
	/// <summary>
	/// Native notify sink handed to the engine: it holds the managed Player or Recorder whose
	/// On...Callback methods receive the engine's notifications. The handle is weak, so the sink
	/// does not keep its owner alive and the owner's finalizer can still release it.
	/// </summary>
	internal unsafe struct NotifySink
	{
		private IntPtr owner;

		public static NotifySink* Create(object owner)
		{
			NotifySink* sink = (NotifySink*)NativeHeap.New(sizeof(NotifySink));
			sink->owner = GCHandle.ToIntPtr(GCHandle.Alloc(owner, GCHandleType.Weak));
			return sink;
		}

		public static void Delete(NotifySink* sink)
		{
			if (sink != null)
			{
				GCHandle.FromIntPtr(sink->owner).Free();
				NativeHeap.Delete(sink);
			}
		}
	}
}
