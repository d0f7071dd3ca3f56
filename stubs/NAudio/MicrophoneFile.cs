// Stand-in for the NAudio audio library (NAudio.Wave): reads the WAV file that stands in for the microphone's sound.
using System;
using System.IO;
using System.Text;

namespace NAudio.Wave
{
    /// <summary>
    /// Reads a WAV file's chunks in order, taking the format from the fmt chunk (the real subtype
    /// of an extensible one), and returns the first data chunk unchanged when it is already 16-bit
    /// PCM at the target rate and channel count. Otherwise it converts the data: samples of 8, 16,
    /// 24 or 32-bit PCM or 32-bit float are averaged to mono, resampled linearly, and written as
    /// 16-bit little-endian values copied into every target channel.
    /// </summary>
    internal static class MicrophoneFile
    {
        private const int FormatPcm = 1;
        private const int FormatIeeeFloat = 3;
        private const int FormatExtensible = 0xFFFE;

        // The audio of the WAV file at path, as 16-bit PCM in the given format. No file gives no
        // audio (the recorder then delivers silence).
        internal static byte[] Read(string path, WaveFormat target)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new byte[0];

            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                if (Tag(reader) != "RIFF")
                    throw new InvalidDataException("Not a RIFF file: " + path);
                reader.ReadInt32();
                if (Tag(reader) != "WAVE")
                    throw new InvalidDataException("Not a WAVE file: " + path);

                int formatTag = 0, channels = 0, rate = 0, bits = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = Tag(reader);
                    int size = reader.ReadInt32();
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        formatTag = reader.ReadUInt16();
                        channels = reader.ReadUInt16();
                        rate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadUInt16();
                        bits = reader.ReadUInt16();
                        if (formatTag == FormatExtensible && size >= 26)
                        {
                            reader.ReadUInt16();
                            reader.ReadUInt16();
                            reader.ReadInt32();
                            formatTag = reader.ReadUInt16();
                        }
                    }
                    else if (id == "data")
                    {
                        if (channels == 0)
                            throw new InvalidDataException("WAVE data before its format: " + path);
                        int length = (int)Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position);
                        byte[] data = reader.ReadBytes(length);
                        if (formatTag == FormatPcm && bits == 16 && channels == target.Channels && rate == target.SampleRate)
                            return data;
                        return Convert(data, formatTag, channels, rate, bits, target);
                    }
                    reader.BaseStream.Position = next;
                }
                throw new InvalidDataException("No WAVE data chunk: " + path);
            }
        }

        private static string Tag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        // Mixes the source down to mono and resamples it linearly to the target rate and channels.
        private static byte[] Convert(byte[] data, int formatTag, int channels, int rate, int bits, WaveFormat target)
        {
            int bytesPerSample = bits / 8;
            bool supported = (formatTag == FormatPcm && (bits == 8 || bits == 16 || bits == 24 || bits == 32))
                || (formatTag == FormatIeeeFloat && bits == 32);
            if (!supported)
                throw new InvalidDataException("Unsupported WAVE format " + formatTag + " with " + bits + " bits");

            int frames = data.Length / (bytesPerSample * channels);
            float[] mono = new float[frames];
            for (int f = 0; f < frames; f++)
            {
                float sum = 0;
                for (int c = 0; c < channels; c++)
                    sum += Sample(data, (f * channels + c) * bytesPerSample, formatTag, bits);
                mono[f] = sum / channels;
            }

            long outFrames = frames == 0 ? 0 : (long)frames * target.SampleRate / rate;
            byte[] result = new byte[outFrames * target.BlockAlign];
            for (long i = 0; i < outFrames; i++)
            {
                double at = (double)i * rate / target.SampleRate;
                int left = (int)at;
                int right = Math.Min(left + 1, frames - 1);
                double value = mono[left] + (mono[right] - mono[left]) * (at - left);
                short pcm = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(value * 32767.0)));
                for (int c = 0; c < target.Channels; c++)
                {
                    long offset = (i * target.Channels + c) * 2;
                    result[offset] = (byte)pcm;
                    result[offset + 1] = (byte)(pcm >> 8);
                }
            }
            return result;
        }

        private static float Sample(byte[] data, int offset, int formatTag, int bits)
        {
            if (formatTag == FormatIeeeFloat)
                return BitConverter.ToSingle(data, offset);
            switch (bits)
            {
                case 8:
                    return (data[offset] - 128) / 128f;
                case 16:
                    return BitConverter.ToInt16(data, offset) / 32768f;
                case 24:
                    return ((data[offset] << 8 | data[offset + 1] << 16 | data[offset + 2] << 24) >> 8) / 8388608f;
                default:
                    return BitConverter.ToInt32(data, offset) / 2147483648f;
            }
        }
    }
}
