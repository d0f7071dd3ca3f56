// Stand-in for the NAudio audio library (NAudio.Wave): the PCM wave format.
namespace NAudio.Wave
{
    // 16-bit PCM format.
    public class WaveFormat
    {
        internal readonly int SampleRate;
        internal readonly int Channels;
        internal readonly int BitsPerSample = 16;

        public WaveFormat(int rate, int channels)
        {
            SampleRate = rate;
            Channels = channels;
        }

        internal int BlockAlign
        {
            get { return Channels * (BitsPerSample / 8); }
        }

        public int AverageBytesPerSecond
        {
            get { return SampleRate * BlockAlign; }
        }
    }
}
