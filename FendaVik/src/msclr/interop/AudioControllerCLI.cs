/*
 * Provides the managed side of a bridge to an unmanaged audio capture wrapper. The msclr.interop
 * types own native buffers and free them when disposed. A family of exceptions has one class per
 * non-success error code. Two stateless mapper classes translate each enum between the managed and
 * the Nuance.Capture.Internal sets with switch statements, falling back to a fixed default for
 * unlisted values. Event-argument classes carry recorder and player notifications, and an abstract
 * logger defines the logging callback contract.
 */
using System;
using System.Runtime;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices; // need to reference to access Marshal class
using Nuance.Capture.Internal; // unmanaged wrapper

namespace msclr.interop
{
	using System;

	/// <summary>
	/// Common base for the marshaling nodes below; it holds no per-instance state.
	/// </summary>
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		/// <summary>
		/// A static flag shared by every node type and set to true when the type initializes; no
		/// shown code changes it.
		/// </summary>
		public static bool _Needs_Context = true;
	}

	/// <summary>
	/// Collects the objects created while marshaling one call so they can all be released together.
	/// Disposing it disposes each IDisposable entry in the list.
	/// </summary>
	internal class marshal_context : IDisposable
	{
		/// <summary>
		/// Entries are disposed in list order, first to last; whoever adds a node here hands over
		/// responsibility for releasing it.
		/// </summary>
		internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new System.Collections.Generic.LinkedList<object>();

		/// <summary>
		/// Items that are not IDisposable are skipped silently. The list is not cleared afterwards,
		/// so a second Dispose walks the same entries again.
		/// </summary>
		private void Cleanup()
		{
			foreach (object item in _clean_up_list)
			{
				IDisposable disposable = item as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// With disposing false nothing is released, because the list holds managed objects that
		/// may already have been finalized.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Owns one native char buffer and releases it through NativeHeap.Delete on disposal.
	/// </summary>
	internal class char_buffer_context_node : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		private unsafe void ForceCleanup()
		{
			NativeHeap.Delete(_ptr);
		}

		/// <summary>
		/// Both branches release the same pointer; the non-disposing branch goes through
		/// ForceCleanup.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (disposing)
			{
				NativeHeap.Delete(_ptr);
			}
			else
			{
				ForceCleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Owns one unmanaged UTF-16 copy of a managed string, and it exposes that copy to native code
	/// through a caller-supplied pointer slot.
	/// </summary>
	internal class hglobal_string_context_node : context_node_base, IDisposable
	{
		/// <summary>
		/// Holds the HGLOBAL handle from StringToHGlobalUni and is reset to zero once freed.
		/// </summary>
		private IntPtr _ip;

		/// <summary>
		/// Copies the string into a null-terminated Unicode buffer and stores its address in
		/// *_to_object. The caller's pointer is only valid until this node is disposed. A null
		/// string yields IntPtr.Zero, so the caller gets a null pointer and Cleanup has nothing to
		/// free.
		/// </summary>
		public unsafe hglobal_string_context_node(char** _to_object, string _from_object)
		{
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		/// <summary>
		/// The zero check covers a buffer that was never allocated or is already freed; the handle
		/// is reset afterwards, so a second Dispose frees nothing.
		/// </summary>
		private void Cleanup()
		{
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
				_ip = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Both paths call the same Cleanup, because an HGLOBAL buffer has to be freed whether or
		/// not disposal was explicit.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
			else
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace FendaVik
{
	/// <summary>
	/// Root of every error this bridge raises. Catching this type catches all of the specific
	/// subclasses declared below.
	/// </summary>
	public class AudioControllerCLIException : System.Exception
	{
		public AudioControllerCLIException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Used when no specific error code applies.
		/// </summary>
		public AudioControllerCLIException()
			: base("AudioController generic exception")
		{
		}
	}

	/// <summary>
	/// Each subclass below takes its message from the matching RetError member name, so the message
	/// text identifies the code, for example DeviceNotOpen gives "DeviceNotOpen". There is one
	/// class for every RetError member except NoError.
	/// </summary>
	public class UnspecifiedErrorException : AudioControllerCLIException
	{
		public UnspecifiedErrorException()
			: base("UnspecifiedError")
		{
		}
	}

	public class InvalidArgumentException : AudioControllerCLIException
	{
		public InvalidArgumentException()
			: base("InvalidArgument")
		{
		}
	}

	/// <summary>
	/// Inside the FendaVik namespace this name takes precedence over System.OutOfMemoryException.
	/// It derives from AudioControllerCLIException, so catch (System.OutOfMemoryException) does not
	/// catch it.
	/// </summary>
	public class OutOfMemoryException : AudioControllerCLIException
	{
		public OutOfMemoryException()
			: base("OutOfMemory")
		{
		}
	}

	public class OutOfDiskspaceException : AudioControllerCLIException
	{
		public OutOfDiskspaceException()
			: base("OutOfDiskspace")
		{
		}
	}

	public class DeviceNotOpenException : AudioControllerCLIException
	{
		public DeviceNotOpenException()
			: base("DeviceNotOpen")
		{
		}
	}

	public class DeviceNotClosedException : AudioControllerCLIException
	{
		public DeviceNotClosedException()
			: base("DeviceNotClosed")
		{
		}
	}

	public class RealTimeViolationException : AudioControllerCLIException
	{
		public RealTimeViolationException()
			: base("RealTimeViolation")
		{
		}
	}

	public class InternalAudioErrorException : AudioControllerCLIException
	{
		public InternalAudioErrorException()
			: base("InternalAudioError")
		{
		}
	}

	public class InternalMixerErrorException : AudioControllerCLIException
	{
		public InternalMixerErrorException()
			: base("InternalMixerError")
		{
		}
	}

	/// <summary>
	/// Takes precedence over System.IO.FileNotFoundException inside this namespace, even though
	/// System.IO is imported. It is not an IOException.
	/// </summary>
	public class FileNotFoundException : AudioControllerCLIException
	{
		public FileNotFoundException()
			: base("FileNotFound")
		{
		}
	}

	public class ConversionErrorException : AudioControllerCLIException
	{
		public ConversionErrorException()
			: base("ConversionError")
		{
		}
	}

	/// <summary>
	/// Takes precedence over System.NotSupportedException inside this namespace and is unrelated to
	/// it by inheritance.
	/// </summary>
	public class NotSupportedException : AudioControllerCLIException
	{
		public NotSupportedException()
			: base("NotSupported")
		{
		}
	}

	public class ProcedureNotFoundException : AudioControllerCLIException
	{
		public ProcedureNotFoundException()
			: base("ProcedureNotFound")
		{
		}
	}

	public class FailureActionStoppedException : AudioControllerCLIException
	{
		public FailureActionStoppedException()
			: base("FailureActionStopped")
		{
		}
	}

	public class RecordingDeviceInUseException : AudioControllerCLIException
	{
		public RecordingDeviceInUseException()
			: base("RecordingDeviceInUse")
		{
		}
	}

	public class PlaybackDeviceInUseException : AudioControllerCLIException
	{
		public PlaybackDeviceInUseException()
			: base("PlaybackDeviceInUse")
		{
		}
	}

	public class NotSupportedByAudioDeviceException : AudioControllerCLIException
	{
		public NotSupportedByAudioDeviceException()
			: base("NotSupportedByAudioDevice")
		{
		}
	}

	public class AudioDeviceNotAvailableException : AudioControllerCLIException
	{
		public AudioDeviceNotAvailableException()
			: base("AudioDeviceNotAvailable")
		{
		}
	}

	/// <summary>
	/// Converts managed enum values to their Nuance.Capture.Internal equivalents. Every conversion
	/// is static and the instance holds nothing, so Dispose has no effect.
	/// </summary>
	public class ManagedToUnmanagedMapper : IDisposable
	{
		public ManagedToUnmanagedMapper()
		{
		}

		private void Cleanup()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
			else
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the two 16 kHz formats map by name. Every other managed format, including
		/// AudioFormatPCM22KHz16bitMono, becomes AudioFormatPCM. A round trip therefore takes
		/// PCM22KHz to AudioFormatPCM and back to PCM22KHz.
		/// </summary>
		public static Nuance.Capture.Internal.AudioFormat GetAudioFormat(AudioFormat managedAudioFormat)
		{
			switch (managedAudioFormat)
			{
			case AudioFormat.AudioFormatSpeex16kHz16bitMono:
				return Nuance.Capture.Internal.AudioFormat.AudioFormatSpeex16kHz16bitMono;

			case AudioFormat.AudioFormatPCM16kHz16bitMono:
				return Nuance.Capture.Internal.AudioFormat.AudioFormatPCM16kHz16bitMono;

			default:
				return Nuance.Capture.Internal.AudioFormat.AudioFormatPCM;
			}
		}

		/// <summary>
		/// Each of the eight named states maps one to one, and any unlisted value becomes Stopped
		/// rather than raising an error.
		/// </summary>
		public static Nuance.Capture.Internal.State GetState(State managedState)
		{
			switch (managedState)
			{
			case State.Closed:
				return Nuance.Capture.Internal.State.Closed;

			case State.Stopped:
				return Nuance.Capture.Internal.State.Stopped;

			case State.Playing:
				return Nuance.Capture.Internal.State.Playing;

			case State.Recording:
				return Nuance.Capture.Internal.State.Recording;

			case State.Rewinding:
				return Nuance.Capture.Internal.State.Rewinding;

			case State.Winding:
				return Nuance.Capture.Internal.State.Winding;

			case State.VAStopped:
				return Nuance.Capture.Internal.State.VAStopped;
			case State.Pause:
				return Nuance.Capture.Internal.State.Pause;
			default:
				return Nuance.Capture.Internal.State.Stopped;
			}
		}

		/// <summary>
		/// Environment here is the managed enum with Local, Citrix, RDS and VMware members, not
		/// System.Environment. Unlisted values fall back to Local.
		/// </summary>
		public static Nuance.Capture.Internal.Environment GetEnvironment(Environment managedEnvironment)
		{
			switch (managedEnvironment)
			{
			case Environment.Local:
				return Nuance.Capture.Internal.Environment.Local;

			case Environment.Citrix:
				return Nuance.Capture.Internal.Environment.Citrix;

			case Environment.RDS:
				return Nuance.Capture.Internal.Environment.RDS;
			case Environment.VMware:
				return Nuance.Capture.Internal.Environment.VMware;

			default:
				return Nuance.Capture.Internal.Environment.Local;
			}
		}

		/// <summary>
		/// Unlisted values are reported as OK.
		/// </summary>
		public static Nuance.Capture.Internal.Quality GetQuality(Quality managedQuality)
		{
			switch (managedQuality)
			{
			case Quality.OK:
				return Nuance.Capture.Internal.Quality.OK;

			case Quality.TooNoisy:
				return Nuance.Capture.Internal.Quality.TooNoisy;

			case Quality.TooSoft:
				return Nuance.Capture.Internal.Quality.TooSoft;
			case Quality.TooLoud:
				return Nuance.Capture.Internal.Quality.TooLoud;

			default:
				return Nuance.Capture.Internal.Quality.OK;
			}
		}

		/// <summary>
		/// The explicit None case and the default give the same result, so any unlisted level turns
		/// logging off rather than failing.
		/// </summary>
		public static Nuance.Capture.Internal.LogLevel GetLogLevel(LogLevel managedLogLevel)
		{
			switch (managedLogLevel)
			{
			case LogLevel.Error:
				return Nuance.Capture.Internal.LogLevel.Error;

			case LogLevel.Warning:
				return Nuance.Capture.Internal.LogLevel.Warning;

			case LogLevel.Info:
				return Nuance.Capture.Internal.LogLevel.Info;
			case LogLevel.Trace:
				return Nuance.Capture.Internal.LogLevel.Trace;
			case LogLevel.None:
				return Nuance.Capture.Internal.LogLevel.None;

			default:
				return Nuance.Capture.Internal.LogLevel.None;
			}
		}

		/// <summary>
		/// All nineteen codes map by name. An unlisted value becomes NoError, so callers that check
		/// for NoError treat it as success.
		/// </summary>
		public static Nuance.Capture.Internal.RetError GetRetError(RetError managedError)
		{
			switch (managedError)
			{
			case RetError.NoError:
				return Nuance.Capture.Internal.RetError.NoError;

			case RetError.UnspecifiedError:
				return Nuance.Capture.Internal.RetError.UnspecifiedError;

			case RetError.InvalidArgument:
				return Nuance.Capture.Internal.RetError.InvalidArgument;

			case RetError.OutOfMemory:
				return Nuance.Capture.Internal.RetError.OutOfMemory;
			case RetError.OutOfDiskspace:
				return Nuance.Capture.Internal.RetError.OutOfDiskspace;
			case RetError.DeviceNotOpen:
				return Nuance.Capture.Internal.RetError.DeviceNotOpen;
			case RetError.DeviceNotClosed:
				return Nuance.Capture.Internal.RetError.DeviceNotClosed;
			case RetError.RealTimeViolation:
				return Nuance.Capture.Internal.RetError.RealTimeViolation;
			case RetError.InternalAudioError:
				return Nuance.Capture.Internal.RetError.InternalAudioError;
			case RetError.InternalMixerError:
				return Nuance.Capture.Internal.RetError.InternalMixerError;

			case RetError.FileNotFound:
				return Nuance.Capture.Internal.RetError.FileNotFound;

			case RetError.ConversionError:
				return Nuance.Capture.Internal.RetError.ConversionError;

			case RetError.NotSupported:
				return Nuance.Capture.Internal.RetError.NotSupported;
			case RetError.ProcedureNotFound:
				return Nuance.Capture.Internal.RetError.ProcedureNotFound;
			case RetError.FailureActionStopped:
				return Nuance.Capture.Internal.RetError.FailureActionStopped;
			case RetError.RecordingDeviceInUse:
				return Nuance.Capture.Internal.RetError.RecordingDeviceInUse;
			case RetError.PlaybackDeviceInUse:
				return Nuance.Capture.Internal.RetError.PlaybackDeviceInUse;
			case RetError.NotSupportedByAudioDevice:
				return Nuance.Capture.Internal.RetError.NotSupportedByAudioDevice;
			case RetError.AudioDeviceNotAvailable:
				return Nuance.Capture.Internal.RetError.AudioDeviceNotAvailable;
			default:
				return Nuance.Capture.Internal.RetError.NoError;
			}
		}

		/// <summary>
		/// The enum has a single member here, and every input yields VadAlwaysOff.
		/// </summary>
		public static Nuance.Capture.Internal.DeviceParam GetDeviceParam(DeviceParam managedDeviceParam)
		{
			switch (managedDeviceParam)
			{
			case DeviceParam.VadAlwaysOff:
				return Nuance.Capture.Internal.DeviceParam.VadAlwaysOff;
			default:
				return Nuance.Capture.Internal.DeviceParam.VadAlwaysOff;
			}
		}
	}

	/// <summary>
	/// Reverse of ManagedToUnmanagedMapper for values coming back from the wrapper. It is also
	/// stateless, with an empty Dispose.
	/// </summary>
	public class UnmanagedToManagedMapper : IDisposable
	{
		public UnmanagedToManagedMapper()
		{
		}

		private void Cleanup()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
			else
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Native AudioFormatPCM comes back as the 22 kHz managed format. The fallback is Speex,
		/// unlike the PCM fallback in the managed-to-native direction, so the default depends on
		/// which way the value travels.
		/// </summary>
		public static AudioFormat GetAudioFormat(Nuance.Capture.Internal.AudioFormat unmanagedAudioFormat)
		{
			switch (unmanagedAudioFormat)
			{
			case Nuance.Capture.Internal.AudioFormat.AudioFormatSpeex16kHz16bitMono:
				return AudioFormat.AudioFormatSpeex16kHz16bitMono;

			case Nuance.Capture.Internal.AudioFormat.AudioFormatPCM16kHz16bitMono:
				return AudioFormat.AudioFormatPCM16kHz16bitMono;

			case Nuance.Capture.Internal.AudioFormat.AudioFormatPCM:
				return AudioFormat.AudioFormatPCM22KHz16bitMono;

			default:
				return AudioFormat.AudioFormatSpeex16kHz16bitMono;
			}
		}

		/// <summary>
		/// Same one-to-one table as the forward mapping, with Stopped as the fallback.
		/// </summary>
		public static State GetState(Nuance.Capture.Internal.State unmanagedState)
		{
			switch (unmanagedState)
			{
			case Nuance.Capture.Internal.State.Closed:
				return State.Closed;

			case Nuance.Capture.Internal.State.Stopped:
				return State.Stopped;

			case Nuance.Capture.Internal.State.Playing:
				return State.Playing;

			case Nuance.Capture.Internal.State.Recording:
				return State.Recording;

			case Nuance.Capture.Internal.State.Rewinding:
				return State.Rewinding;

			case Nuance.Capture.Internal.State.Winding:
				return State.Winding;

			case Nuance.Capture.Internal.State.VAStopped:
				return State.VAStopped;
			case Nuance.Capture.Internal.State.Pause:
				return State.Pause;
			default:
				return State.Stopped;
			}
		}

		/// <summary>
		/// Unlisted native environments are reported as Local.
		/// </summary>
		public static Environment GetEnvironment(Nuance.Capture.Internal.Environment unmanagedEnvironment)
		{
			switch (unmanagedEnvironment)
			{
			case Nuance.Capture.Internal.Environment.Local:
				return Environment.Local;

			case Nuance.Capture.Internal.Environment.Citrix:
				return Environment.Citrix;

			case Nuance.Capture.Internal.Environment.RDS:
				return Environment.RDS;
			case Nuance.Capture.Internal.Environment.VMware:
				return Environment.VMware;

			default:
				return Environment.Local;
			}
		}

		/// <summary>
		/// Unlisted native quality values are reported as OK.
		/// </summary>
		public static Quality GetQuality(Nuance.Capture.Internal.Quality unmanagedQuality)
		{
			switch (unmanagedQuality)
			{
			case Nuance.Capture.Internal.Quality.OK:
				return Quality.OK;

			case Nuance.Capture.Internal.Quality.TooNoisy:
				return Quality.TooNoisy;

			case Nuance.Capture.Internal.Quality.TooSoft:
				return Quality.TooSoft;
			case Nuance.Capture.Internal.Quality.TooLoud:
				return Quality.TooLoud;

			default:
				return Quality.OK;
			}
		}

		/// <summary>
		/// Unlisted native levels become None.
		/// </summary>
		public static LogLevel GetLogLevel(Nuance.Capture.Internal.LogLevel unmanagedLogLevel)
		{
			switch (unmanagedLogLevel)
			{
			case Nuance.Capture.Internal.LogLevel.Error:
				return LogLevel.Error;

			case Nuance.Capture.Internal.LogLevel.Warning:
				return LogLevel.Warning;

			case Nuance.Capture.Internal.LogLevel.Info:
				return LogLevel.Info;
			case Nuance.Capture.Internal.LogLevel.Trace:
				return LogLevel.Trace;
			case Nuance.Capture.Internal.LogLevel.None:
				return LogLevel.None;

			default:
				return LogLevel.None;
			}
		}

		/// <summary>
		/// Mirrors the forward table. An unlisted native code becomes NoError, so an unknown
		/// failure would not be turned into one of the exception classes above.
		/// </summary>
		public static RetError GetRetError(Nuance.Capture.Internal.RetError unmanagedRetError)
		{
			switch (unmanagedRetError)
			{
			case Nuance.Capture.Internal.RetError.NoError:
				return RetError.NoError;

			case Nuance.Capture.Internal.RetError.UnspecifiedError:
				return RetError.UnspecifiedError;

			case Nuance.Capture.Internal.RetError.InvalidArgument:
				return RetError.InvalidArgument;

			case Nuance.Capture.Internal.RetError.OutOfMemory:
				return RetError.OutOfMemory;
			case Nuance.Capture.Internal.RetError.OutOfDiskspace:
				return RetError.OutOfDiskspace;
			case Nuance.Capture.Internal.RetError.DeviceNotOpen:
				return RetError.DeviceNotOpen;
			case Nuance.Capture.Internal.RetError.DeviceNotClosed:
				return RetError.DeviceNotClosed;
			case Nuance.Capture.Internal.RetError.RealTimeViolation:
				return RetError.RealTimeViolation;
			case Nuance.Capture.Internal.RetError.InternalAudioError:
				return RetError.InternalAudioError;
			case Nuance.Capture.Internal.RetError.InternalMixerError:
				return RetError.InternalMixerError;

			case Nuance.Capture.Internal.RetError.FileNotFound:
				return RetError.FileNotFound;

			case Nuance.Capture.Internal.RetError.ConversionError:
				return RetError.ConversionError;

			case Nuance.Capture.Internal.RetError.NotSupported:
				return RetError.NotSupported;
			case Nuance.Capture.Internal.RetError.ProcedureNotFound:
				return RetError.ProcedureNotFound;
			case Nuance.Capture.Internal.RetError.FailureActionStopped:
				return RetError.FailureActionStopped;
			case Nuance.Capture.Internal.RetError.RecordingDeviceInUse:
				return RetError.RecordingDeviceInUse;
			case Nuance.Capture.Internal.RetError.PlaybackDeviceInUse:
				return RetError.PlaybackDeviceInUse;
			case Nuance.Capture.Internal.RetError.NotSupportedByAudioDevice:
				return RetError.NotSupportedByAudioDevice;
			case Nuance.Capture.Internal.RetError.AudioDeviceNotAvailable:
				return RetError.AudioDeviceNotAvailable;
			default:
				return RetError.NoError;
			}
		}

		/// <summary>
		/// Always returns VadAlwaysOff, whatever the native value.
		/// </summary>
		public static DeviceParam GetDeviceParam(Nuance.Capture.Internal.DeviceParam unmanagedDeviceParam)
		{
			switch (unmanagedDeviceParam)
			{
			case Nuance.Capture.Internal.DeviceParam.VadAlwaysOff:
				return DeviceParam.VadAlwaysOff;
			default:
				return DeviceParam.VadAlwaysOff;
			}
		}
	}

	/// <summary>
	/// Carries one block of audio bytes together with its stated duration.
	/// </summary>
	public class DataEventArgs : System.EventArgs
	{
		private int sizeMs;
		/// <summary>
		/// Stored by reference, not copied, so any later change to the array by the raiser or a
		/// handler is visible through Data.
		/// </summary>
		private byte[] data;

		/// <summary>
		/// Neither argument is checked: data may be null, and sizeMs is not compared with the
		/// array's length.
		/// </summary>
		public DataEventArgs(byte[] data, int sizeMs)
		{
			this.sizeMs = sizeMs;
			this.data = data;
		}

		public byte[] Data
		{
			get
			{
				return data;
			}
		}

		public int SizeMs
		{
			get
			{
				return sizeMs;
			}
		}
	}

	/// <summary>
	/// Carries a position as a 32-bit int, unlike LengthEventArgs, which uses a long.
	/// </summary>
	public class PositionEventArgs : System.EventArgs
	{
		private int position;

		public PositionEventArgs(int position)
		{
			this.position = position;
		}

		public int Position
		{
			get
			{
				return position;
			}
		}
	}

	/// <summary>
	/// Carries a length as a long, so lengths beyond the int range of PositionEventArgs still fit.
	/// </summary>
	public class LengthEventArgs : System.EventArgs
	{
		private long length;

		public LengthEventArgs(long length)
		{
			this.length = length;
		}

		public long Length
		{
			get
			{
				return length;
			}
		}
	}

	/// <summary>
	/// Carries a level reading as a raw long, stored unchanged.
	/// </summary>
	public class LevelEventArgs : System.EventArgs
	{
		private long level;

		public LevelEventArgs(long level)
		{
			this.level = level;
		}

		public long Level
		{
			get
			{
				return level;
			}
		}
	}

	/// <summary>
	/// Carries the error as a raw long rather than a RetError. Inside this namespace the name takes
	/// precedence over System.IO.ErrorEventArgs.
	/// </summary>
	public class ErrorEventArgs : System.EventArgs
	{
		private long error;

		public ErrorEventArgs(long error)
		{
			this.error = error;
		}

		public long Error
		{
			get
			{
				return error;
			}
		}
	}

	/// <summary>
	/// Carries a state that is already in managed form, for example one produced by
	/// UnmanagedToManagedMapper.GetState.
	/// </summary>
	public class StateEventArgs : System.EventArgs
	{
		private State state;

		public StateEventArgs(State state)
		{
			this.state = state;
		}

		public State CurrentState
		{
			get
			{
				return state;
			}
		}
	}

	/// <summary>
	/// Carries a managed Quality value, as produced by UnmanagedToManagedMapper.GetQuality.
	/// </summary>
	public class QualityEventArgs : System.EventArgs
	{
		private Quality quality;

		public QualityEventArgs(Quality quality)
		{
			this.quality = quality;
		}

		public Quality CurrentQuality
		{
			get
			{
				return quality;
			}
		}
	}

	/// <summary>
	/// Has no payload; raising the event is itself the signal.
	/// </summary>
	public class EOSEventArgs : System.EventArgs
	{
		public EOSEventArgs()
		{
		}
	}

	/// <summary>
	/// Carries the identifier of the block that finished playing, as a long.
	/// </summary>
	public class BlockPlayedEventArgs : System.EventArgs
	{
		private long id;

		public BlockPlayedEventArgs(long id)
		{
			this.id = id;
		}

		public long Id
		{
			get
			{
				return id;
			}
		}
	}

	/// <summary>
	/// Abstract base that logging sinks derive from, even though its name begins with I.
	/// Implementers must supply both the write method and the level query.
	/// </summary>
	public abstract class ILogger
	{
		/// <summary>
		/// Receives the source location as separate strings and a line number, so an implementation
		/// can format or filter them itself.
		/// </summary>
		public abstract void Log(LogLevel logLevel, string module, string message, string className, string methodName, int lineNumber);

		/// <summary>
		/// The method shares its name with the LogLevel enum; in type positions such as Log's first
		/// parameter, the name still refers to the enum.
		/// </summary>
		public abstract LogLevel LogLevel();

		public ILogger()
		{
		}
	}
}
