using System;

namespace FendaVik
{
    public partial class Player
    {
		~Player()
		{
			Dispose(false);
		}

		/// <summary>
		/// Creates the native notify sink on the first event add; later adds find it in place.
		/// </summary>
		private unsafe void InitNotifySink()
		{
			if (notifySink == null)
			{
				notifySink = NotifySink.Create(this);
			}
		}

		/// <summary>
		/// Releases the managed parts, then the native ones, as a C++/CLI destructor runs the
		/// finalizer.
		/// </summary>
		private void ReleaseManaged()
		{
			if (exceptionMapper != null)
			{
				exceptionMapper.Dispose();
				exceptionMapper = null;
			}
			ReleaseUnmanaged();
		}

		/// <summary>
		/// Deletes the engine, the notify sink and the logger; each pointer is cleared, so a
		/// second call deletes nothing.
		/// </summary>
		private unsafe void ReleaseUnmanaged()
		{
			NativeHeap.Delete(player);
			player = null;
			NotifySink.Delete(notifySink);
			notifySink = null;
			Logger.Delete(_internalLogger);
			_internalLogger = null;
		}
    }
}
