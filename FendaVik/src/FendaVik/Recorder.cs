/*
 * Turns notifications from a native recorder into managed .NET events. Each callback copies its
 * handler field to a local, skips the call when no handler is attached, and otherwise raises the
 * event with this instance as sender. State and quality values are converted from the native enums
 * through UnmanagedToManagedMapper, while data, length, level and error values are wrapped as they
 * arrive. Adding a handler to any event first calls InitNotifySink. Dispose(true) is followed by
 * GC.SuppressFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using Nuance.Capture.Internal;

namespace FendaVik
{
    public partial class Recorder : IDisposable
    {
		/// <summary>
		/// There is one delegate field per event. A field stays null until a handler is added,
		/// which is why each callback tests for null and each raise_ method can throw.
		/// </summary>
		private DataEventHandler privateOnDataEventHandler;
		private PositionEventHandler privateOnPositionEventHandler;
		private LengthEventHandler privateOnLengthEventHandler;
		private LevelEventHandler privateOnLevelEventHandler;
		private ErrorEventHandler privateOnErrorEventHandler;
		private QualityEventHandler privateOnQualityEventHandler;
		private StateEventHandler privateOnStateHandler;
		private EOSEventHandler privateEOSEventHandler;
		/// <summary>
		/// These are raw native pointers, reachable only from unsafe code. The Dispose paths hand
		/// their release to ReleaseManaged and ReleaseUnmanaged, not to this class directly.
		/// </summary>
		private unsafe Nuance.Capture.Internal.IRecorder* recorder;
		private unsafe NotifySink* notifySink;
		private unsafe Logger* _internalLogger;
		private ExceptionMapper exceptionMapper;

		/// <summary>
		/// Same handler shape as Player, but Recorder has no block-played event.
		/// </summary>
		public void OnDataCallback(byte[] data, int sizeMs)

        {
            // The local copy keeps the null check and the invocation on the same delegate even if
            // a handler is removed concurrently.
            var onDataHandler = privateOnDataEventHandler;
            if (onDataHandler != null)
			    onDataHandler(this, new DataEventArgs(data, sizeMs));
		}

		public void OnPositionCallback(long position)
		{
			var onPositionHandler = privateOnPositionEventHandler;
			// The native position is a long but is cast to int for PositionEventArgs. In an
			// unchecked context, values above int.MaxValue wrap; for example, 2147483648 becomes
			// -2147483648.
			if (onPositionHandler != null)
				onPositionHandler(this, new PositionEventArgs((int)position));
		}

		public void OnLengthCallback(long length)
		{
			// Length reaches LengthEventArgs as a long with no cast, unlike position.
			var onLengthHandler = privateOnLengthEventHandler;
			if (onLengthHandler != null)
				onLengthHandler(this, new LengthEventArgs(length));
		}

		public void OnLevelCallback(long level)
		{
			var onLevelHandler = privateOnLevelEventHandler;
			if (onLevelHandler != null)
				onLevelHandler(this, new LevelEventArgs(level));
		}

		public void OnErrorCallback(long error)
		{
			var onErrorHandler = privateOnErrorEventHandler;
			if (onErrorHandler != null)
				onErrorHandler(this, new ErrorEventArgs(error));
		}

		public void OnStateCallback(Nuance.Capture.Internal.State state)
		{
			var onStateHandler = privateOnStateHandler;
			// UnmanagedToManagedMapper.GetState runs only when a handler is attached, so native
			// state changes with no subscriber are dropped without any mapping.
			if (onStateHandler != null)
				onStateHandler(this, new StateEventArgs(UnmanagedToManagedMapper.GetState(state)));
		}

		public void OnQualityCallback(Nuance.Capture.Internal.Quality quality)
		{
			var onQualityHandler = privateOnQualityEventHandler;
			if (onQualityHandler != null)
				onQualityHandler(this, new QualityEventArgs(UnmanagedToManagedMapper.GetQuality(quality)));
		}

		/// <summary>
		/// End of stream carries no payload; each call creates a new EOSEventArgs for the handlers.
		/// </summary>
		public void OnEOSCallback()
		{
			var onEOSHandler = privateEOSEventHandler;
			if (onEOSHandler != null)
				onEOSHandler(this, new EOSEventArgs());
		}

		public virtual event DataEventHandler OnData
		{
			// The sink is initialised on every add, so it exists before the first handler can be
			// raised.
			add
			{
				InitNotifySink();
				privateOnDataEventHandler += value;
			}
			remove
			{
				privateOnDataEventHandler -= value;
			}
		}

		/// <summary>
		/// The raise_ methods have no null check and throw when no handler is attached.
		/// </summary>
		public virtual void raise_OnData(object sender, DataEventArgs e)
		{
			privateOnDataEventHandler(sender, e);
		}

		public virtual event PositionEventHandler OnPosition
		{
			add
			{
				InitNotifySink();
				privateOnPositionEventHandler += value;
			}
			remove
			{
				privateOnPositionEventHandler -= value;
			}
		}

		public virtual void raise_OnPosition(object sender, PositionEventArgs e)
		{
			privateOnPositionEventHandler(sender, e);
		}

		public virtual event LengthEventHandler OnLength
		{
			add
			{
				InitNotifySink();
				privateOnLengthEventHandler += value;
			}
			remove
			{
				privateOnLengthEventHandler -= value;
			}
		}

		public virtual void raise_OnLength(object sender, LengthEventArgs e)
		{
			privateOnLengthEventHandler(sender, e);
		}

		public virtual event LevelEventHandler OnLevel
		{
			add
			{
				InitNotifySink();
				privateOnLevelEventHandler += value;
			}
			remove
			{
				privateOnLevelEventHandler -= value;
			}
		}

		public virtual void raise_OnLevel(object sender, LevelEventArgs e)
		{
			privateOnLevelEventHandler(sender, e);
		}

		public virtual event ErrorEventHandler OnError
		{
			add
			{
				InitNotifySink();
				privateOnErrorEventHandler += value;
			}
			remove
			{
				privateOnErrorEventHandler -= value;
			}
		}

		public virtual void raise_OnError(object sender, ErrorEventArgs e)
		{
			privateOnErrorEventHandler(sender, e);
		}

		public virtual event QualityEventHandler OnQuality
		{
			add
			{
				InitNotifySink();
				privateOnQualityEventHandler += value;
			}
			remove
			{
				privateOnQualityEventHandler -= value;
			}
		}

		public virtual void raise_OnQuality(object sender, QualityEventArgs e)
		{
			privateOnQualityEventHandler(sender, e);
		}

		public virtual event EOSEventHandler OnEOS
		{
			add
			{
				InitNotifySink();
				privateEOSEventHandler += value;
			}
			remove
			{
				privateEOSEventHandler -= value;
			}
		}

		public virtual void raise_OnEOS(object sender, EOSEventArgs e)
		{
			privateEOSEventHandler(sender, e);
		}

		/// <summary>
		/// The state event shares the same add path as the others, so subscribing only to state
		/// changes still sets up the notify sink.
		/// </summary>
		public virtual event StateEventHandler OnState
		{
			add
			{
				InitNotifySink();
				privateOnStateHandler += value;
			}
			remove
			{
				privateOnStateHandler -= value;
			}
		}

		public virtual void raise_OnState(object sender, StateEventArgs e)
		{
			privateOnStateHandler(sender, e);
		}

		/// <summary>
		/// Corrupted-state exceptions from native release code can be caught inside this method
		/// because of this attribute.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Explicit disposal releases through ReleaseManaged, which also runs ReleaseUnmanaged;
			// when disposing is false only ReleaseUnmanaged runs.
			if (disposing)
			{
				ReleaseManaged();
			}
			else
			{
				ReleaseUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// GC.SuppressFinalize comes after Dispose(true). If release throws, the call is never
			// reached and the object stays registered for finalization.
			GC.SuppressFinalize(this);
		}

    }
}
