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
            exceptionMap[1] = new UnspecifiedErrorException();
            exceptionMap[2] = new InvalidArgumentException();
            // This entry, like those for 10 and 12, must resolve to a type derived from
            // AudioControllerCLIException rather than the System exception of the same name, or
            // the assignment would not compile.
            exceptionMap[3] = new OutOfMemoryException();
            exceptionMap[4] = new OutOfDiskspaceException();
            exceptionMap[5] = new DeviceNotOpenException();
            exceptionMap[6] = new DeviceNotClosedException();
            exceptionMap[7] = new RealTimeViolationException();
            exceptionMap[8] = new InternalAudioErrorException();
            exceptionMap[9] = new InternalMixerErrorException();
            exceptionMap[10] = new FileNotFoundException();
            exceptionMap[11] = new ConversionErrorException();
            exceptionMap[12] = new NotSupportedException();
            exceptionMap[13] = new ProcedureNotFoundException();
            exceptionMap[14] = new FailureActionStoppedException();
            exceptionMap[15] = new RecordingDeviceInUseException();
            exceptionMap[16] = new PlaybackDeviceInUseException();
            exceptionMap[17] = new NotSupportedByAudioDeviceException();
            exceptionMap[18] = new AudioDeviceNotAvailableException();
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
