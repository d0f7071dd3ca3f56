// Stand-in for the NAudio audio library (NAudio.Wave): the microphone recorder WaveInEvent, fed from the WAV file named by STUB_MIC_WAV.
using System;
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveInEventArgs : EventArgs
    {
        public WaveInEventArgs(byte[] buffer, int bytes)
        {
            Buffer = buffer;
            BytesRecorded = bytes;
        }

        public byte[] Buffer { get; }

        public int BytesRecorded { get; }
    }

    public class StoppedEventArgs : EventArgs
    {
        public StoppedEventArgs(Exception exception = null)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    // Records from the stand-in microphone: the samples of the STUB_MIC_WAV file, converted to
    // WaveFormat, then silence. One buffer of BufferMilliseconds is delivered at a time, at
    // real-time pace, on a background thread. RecordingStopped is raised on the synchronization
    // context the recorder was created on.
    public class WaveInEvent : IDisposable
    {
        private readonly SynchronizationContext syncContext;
        private readonly object sync = new object();
        private Thread captureThread;
        private volatile bool stopRequested;

        public WaveInEvent()
        {
            syncContext = SynchronizationContext.Current;
            WaveFormat = new WaveFormat(8000, 1);
            BufferMilliseconds = 100;
            // NumberOfBuffers is only stored in this stub and nothing reads it, unlike NAudio,
            // where it sets how many buffers are queued to the capture device.
            NumberOfBuffers = 2;
        }

        public event EventHandler<WaveInEventArgs> DataAvailable;

        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public WaveFormat WaveFormat { get; set; }

        public int BufferMilliseconds { get; set; }

        public int NumberOfBuffers { get; set; }

        public void StartRecording()
        {
            lock (sync)
            {
                if (captureThread != null)
                    throw new InvalidOperationException("Already recording");
                if (BufferMilliseconds <= 0)
                    throw new InvalidOperationException("BufferMilliseconds must be positive");
                stopRequested = false;
                captureThread = new Thread(CaptureThread);
                captureThread.IsBackground = true;
                captureThread.Name = "WaveInEvent capture";
                captureThread.Start();
            }
        }

        public void StopRecording()
        {
            stopRequested = true;
        }

        public void Dispose()
        {
            StopRecording();
        }

        private void CaptureThread()
        {
            Exception error = null;
            try
            {
                Capture();
            }
            catch (Exception e)
            {
                error = e;
            }
            finally
            {
                lock (sync) captureThread = null;
                RaiseRecordingStopped(error);
            }
        }

        private void Capture()
        {
            WaveFormat format = WaveFormat;
            // This stub takes its sound from the WAV file named by STUB_MIC_WAV instead of an
            // audio device, as NAudio does. Once that file is used up, every buffer it delivers is
            // silence.
            byte[] source = MicrophoneFile.Read(Environment.GetEnvironmentVariable("STUB_MIC_WAV"), format);
            int bytesPerBuffer = format.AverageBytesPerSecond * BufferMilliseconds / 1000;
            bytesPerBuffer -= bytesPerBuffer % format.BlockAlign;
            if (bytesPerBuffer <= 0)
                bytesPerBuffer = format.BlockAlign;

            Stopwatch clock = Stopwatch.StartNew();
            long delivered = 0;
            int position = 0;
            while (!stopRequested)
            {
                // Each buffer is handed over once the time it covers has passed.
                long due = (delivered + 1) * BufferMilliseconds;
                int wait = (int)(due - clock.ElapsedMilliseconds);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                    if (stopRequested)
                        break;
                }

                byte[] buffer = new byte[bytesPerBuffer];
                int fromFile = Math.Min(bytesPerBuffer, source.Length - position);
                if (fromFile > 0)
                {
                    Buffer.BlockCopy(source, position, buffer, 0, fromFile);
                    position += fromFile;
                }
                DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, bytesPerBuffer));
                delivered++;
            }
        }

        private void RaiseRecordingStopped(Exception e)
        {
            EventHandler<StoppedEventArgs> handler = RecordingStopped;
            if (handler == null)
                return;
            if (syncContext == null)
                handler(this, new StoppedEventArgs(e));
            else
                syncContext.Post(state => handler(this, new StoppedEventArgs(e)), null);
        }
    }
}
