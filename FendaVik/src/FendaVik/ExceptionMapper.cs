using System;
using System.Collections.Generic;

namespace FendaVik
{
    /// <summary>
    /// Maps a native (Win32) exception to a matching audioController exception. 
    /// </summary>
    public class ExceptionMapper : IDisposable
    {
        private Dictionary<int, AudioControllerCLIException> exceptionMap;

        /// <summary>
        /// Creates a new ExceptionMapper instance.
        /// </summary>
        public ExceptionMapper()
        {
            CreateMap();
        }

        /// <summary>
        /// Maps the error code to a controller exception.
        /// </summary>
        /// <param name="errorCode">Native Error code</param>
        /// <returns>audioController exception</returns>
        public AudioControllerCLIException GetException(int errorCode)
        {
            // Codes outside 1 to 18, including 0 and negatives, are not in the map, so the indexer
            // throws KeyNotFoundException instead of returning null.
            return exceptionMap[errorCode];
        }

        /// <summary>
        /// Initializes the exception map by mapping nativce error codes to
        /// proper exception instances.
        /// </summary>
        private void CreateMap()
        {
            exceptionMap = new Dictionary<int, AudioControllerCLIException>();

            // Each instance is created once here, so every call with the same code returns the
            // same object.
            exceptionMap[(int)RetError.UnspecifiedError] = new UnspecifiedErrorException();
            exceptionMap[(int)RetError.InvalidArgument] = new InvalidArgumentException();
            // This entry, like those for FileNotFound and NotSupported, must resolve to a type
            // derived from AudioControllerCLIException rather than the System exception of the
            // same name, or the assignment would not compile.
            exceptionMap[(int)RetError.OutOfMemory] = new OutOfMemoryException();
            exceptionMap[(int)RetError.OutOfDiskspace] = new OutOfDiskspaceException();
            exceptionMap[(int)RetError.DeviceNotOpen] = new DeviceNotOpenException();
            exceptionMap[(int)RetError.DeviceNotClosed] = new DeviceNotClosedException();
            exceptionMap[(int)RetError.RealTimeViolation] = new RealTimeViolationException();
            exceptionMap[(int)RetError.InternalAudioError] = new InternalAudioErrorException();
            exceptionMap[(int)RetError.InternalMixerError] = new InternalMixerErrorException();
            exceptionMap[(int)RetError.FileNotFound] = new FileNotFoundException();
            exceptionMap[(int)RetError.ConversionError] = new ConversionErrorException();
            exceptionMap[(int)RetError.NotSupported] = new NotSupportedException();
            exceptionMap[(int)RetError.ProcedureNotFound] = new ProcedureNotFoundException();
            exceptionMap[(int)RetError.FailureActionStopped] = new FailureActionStoppedException();
            exceptionMap[(int)RetError.RecordingDeviceInUse] = new RecordingDeviceInUseException();
            exceptionMap[(int)RetError.PlaybackDeviceInUse] = new PlaybackDeviceInUseException();
            exceptionMap[(int)RetError.NotSupportedByAudioDevice] = new NotSupportedByAudioDeviceException();
            exceptionMap[(int)RetError.AudioDeviceNotAvailable] = new AudioDeviceNotAvailableException();
        }

        /// <summary>
        /// Disposes the object and releases the memory of the unused object.
        /// </summary>
        /// <param name="disposing">True, if fields will be disposed</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Disposes the object and releases the memory of the unused object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
