/*
 * Wraps a native player object held through raw pointers and republishes its notifications as .NET
 * events. Native code calls the public On...Callback methods. Each one copies the matching private
 * delegate into a local and, if a handler is attached, raises it with this Player as sender and a
 * new args object. State and Quality values are converted through UnmanagedToManagedMapper first.
 * Subscribing to any of the nine events calls InitNotifySink before the handler is stored, and
 * Dispose(true) releases the native side and suppresses finalization.
 */
using System;
using System.Runtime.ExceptionServices;
using Nuance.Capture.Internal;
using System.Diagnostics;

namespace FendaVik
{
    public partial class Player : IDisposable
    {
		/// <summary>
		/// Backing delegates for the nine events; null means nobody is subscribed, and each
		/// callback tests for that before invoking.
		/// </summary>
		private DataEventHandler privateOnDataEventHandler;
		private PositionEventHandler privateOnPositionEventHandler;
		private LengthEventHandler privateOnLengthEventHandler;
		private LevelEventHandler privateOnLevelEventHandler;
		private ErrorEventHandler privateOnErrorEventHandler;
		private QualityEventHandler privateOnQualityEventHandler;
		private StateEventHandler privateOnStateHandler;
		private EOSEventHandler privateEOSEventHandler;
		private BlockPlayedEventHandler privateOnBlockPlayedHandler;
		/// <summary>
		/// Raw native pointers that the garbage collector does not track; Dispose routes their
		/// release through ReleaseManaged or ReleaseUnmanaged.
		/// </summary>
		private unsafe Nuance.Capture.Internal.IPlayer* player;
		private unsafe NotifySink* notifySink;
		private unsafe Logger* _internalLogger;
		private ExceptionMapper exceptionMapper;

		public void OnDataCallback(byte[] data, int sizeMs)
		{
			// Reading the field once into a local means a handler removed on another thread
			// between the null test and the call cannot turn the call into a null invocation;
			// every callback below follows the same pattern.
			var onDataHandler = privateOnDataEventHandler;
			if (onDataHandler != null)
				onDataHandler(this, new DataEventArgs(data, sizeMs));
		}

		public void OnPositionCallback(long position)
		{
			var onPositionHandler = privateOnPositionEventHandler;
			// In an unchecked context the (int) cast keeps only the low 32 bits of the native
			// position, so 4294967301 (2^32 + 5) reaches subscribers as 5.
			if (onPositionHandler != null)
				onPositionHandler(this, new PositionEventArgs((int)position));
		}

		public void OnLengthCallback(long length)
		{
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

		/// <summary>
		/// The native error code is passed on as a raw long, without conversion to RetError.
		/// </summary>
		public void OnErrorCallback(long error)
		{
			var onErrorHandler = privateOnErrorEventHandler;
			if (onErrorHandler != null)
				onErrorHandler(this, new ErrorEventArgs(error));
		}

		public void OnStateCallback(Nuance.Capture.Internal.State state)
		{
			var onStateHandler = privateOnStateHandler;
			// The native State is converted to the public State enum before subscribers see it.
			if (onStateHandler != null)
				onStateHandler(this, new StateEventArgs(UnmanagedToManagedMapper.GetState(state)));
		}

		public void OnQualityCallback(Nuance.Capture.Internal.Quality quality)
		{
			var onQualityHandler = privateOnQualityEventHandler;
			// The native Quality is converted to the public Quality enum in the same way.
			if (onQualityHandler != null)
				onQualityHandler(this, new QualityEventArgs(UnmanagedToManagedMapper.GetQuality(quality)));
		}

		public void OnEOSCallback()
		{
			var onEOSHandler = privateEOSEventHandler;
			// End of stream carries no payload, but a fresh EOSEventArgs is still built for each
			// notification.
			if (onEOSHandler != null)
				onEOSHandler(this, new EOSEventArgs());
		}

		public void OnBlockPlayedCallback(long id)
		{
			var onBlockPlayedHandler = privateOnBlockPlayedHandler;
			if (onBlockPlayedHandler != null)
				onBlockPlayedHandler(this, new BlockPlayedEventArgs(id));
		}

		public virtual event DataEventHandler OnData
		{
			add
			{
				// InitNotifySink runs on every subscription, not only the first, and before the
				// handler is added.
				InitNotifySink();
				privateOnDataEventHandler += value;
			}
			remove
			{
				// Removing a handler only detaches the delegate; nothing here undoes
				// InitNotifySink, even when the last subscriber leaves.
				privateOnDataEventHandler -= value;
			}
		}

		/// <summary>
		/// Unlike OnDataCallback, this invokes the field without a null test, so callers must know
		/// at least one handler is attached; the other raise_ methods behave the same way.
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

		public virtual event BlockPlayedEventHandler OnBlockPlayed
		{
			add
			{
				InitNotifySink();
				privateOnBlockPlayedHandler += value;
			}
			remove
			{
				privateOnBlockPlayedHandler -= value;
			}
		}

		public virtual void raise_OnBlockPlayed(object sender, BlockPlayedEventArgs e)
		{
			privateOnBlockPlayedHandler(sender, e);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Only one path runs: an explicit Dispose releases through ReleaseManaged, which ends
			// with ReleaseUnmanaged; the false path releases only the native side.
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
			// Suppressing finalization only after the release means that if Dispose(true) throws,
			// the finalizer can still run later.
			GC.SuppressFinalize(this);
		}

    }
    /// <summary>
    /// Ordered from most severe at 0 down to None at 4.
    /// </summary>
    public enum LogLevel : int
    {
		Error = 0,
		Warning = 1,
		Info = 2,
		Trace = 3,
		None = 4
	}

	/// <summary>
	/// OnStateCallback produces these values from the native State type through
	/// UnmanagedToManagedMapper.GetState.
	/// </summary>
	public enum State : int
    {
		Closed = 0,
		Stopped = 1,
		Playing = 2,
		Recording = 3,
		Rewinding = 4,
		Winding = 5,
		VAStopped = 6,
		Pause = 7
	}
	/// <summary>
	/// OnQualityCallback produces these values through UnmanagedToManagedMapper.GetQuality.
	/// </summary>
	public enum Quality : int
    {
		OK = 0,
		TooNoisy = 1,
		TooSoft = 2,
		TooLoud = 3
	}

	public enum AudioFormat : int
    {
		AudioFormatSpeex16kHz16bitMono = 0,
		AudioFormatPCM16kHz16bitMono = 1,
		AudioFormatPCM22KHz16bitMono = 2
	}

	public enum DeviceParam : int
    {
		VadAlwaysOff = 0
	}
	/// <summary>
	/// Status codes with NoError at 0 and every failure nonzero.
	/// </summary>
	public enum RetError : int
    {
		NoError = 0,
		UnspecifiedError = 1,
		InvalidArgument = 2,
		OutOfMemory = 3,
		OutOfDiskspace = 4,
		DeviceNotOpen = 5,
		DeviceNotClosed = 6,
		RealTimeViolation = 7,
		InternalAudioError = 8,
		InternalMixerError = 9,
		FileNotFound = 10,
		ConversionError = 11,
		NotSupported = 12,
		ProcedureNotFound = 13,
		FailureActionStopped = 14,
		RecordingDeviceInUse = 15,
		PlaybackDeviceInUse = 16,
		NotSupportedByAudioDevice = 17,
		AudioDeviceNotAvailable = 18
	}

	public enum Environment : int
    {
		Local = 0,
		Citrix = 1,
		RDS = 2,
		VMware = 3
	}

	/// <summary>
	/// All nine event delegates share the sender-plus-args shape, and each callback passes the
	/// Player itself as sender.
	/// </summary>
	public delegate void BlockPlayedEventHandler(object sender, BlockPlayedEventArgs e);

	public delegate void DataEventHandler(object sender, DataEventArgs e);

	public delegate void EOSEventHandler(object sender, EOSEventArgs e);

	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	public delegate void LengthEventHandler(object sender, LengthEventArgs e);

	public delegate void LevelEventHandler(object sender, LevelEventArgs e);

	public delegate void PositionEventHandler(object sender, PositionEventArgs e);

	public delegate void QualityEventHandler(object sender, QualityEventArgs e);

	public delegate void StateEventHandler(object sender, StateEventArgs e);

}
