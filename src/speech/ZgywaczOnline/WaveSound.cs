/*
 * Writes samples with their format as a WAV file with a 44-byte header: the RIFF header, a 16-byte
 * fmt chunk copied from the WaveFormat fields, and then the data chunk.
 */
using System;
using System.IO;

namespace DORDANOR.speech.ZgywaczOnline
{
    /// <summary>
    /// Samples in a format, saved as a PCM WAV file.
    /// </summary>
    public class WaveSound
    {
        private readonly WaveFormat format;
        private readonly short[] samples;

        public WaveSound(WaveFormat format, short[] samples)
        {
            this.format = format;
            this.samples = samples;
        }

        public void SaveToFile(string path)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // Each sample takes 2 bytes, whatever wBitsPerSample says.
                int dataSize = samples.Length * 2;
                // BinaryWriter writes these ASCII chars one byte each.
                w.Write(new char[] { 'R', 'I', 'F', 'F' });
                // The RIFF size counts all bytes after this field: 4 (WAVE) + 24 (fmt chunk) + 8
                // (data header) = 36, plus the data.
                w.Write(36 + dataSize);
                w.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                w.Write(16);
                w.Write(format.wFormatTag);
                w.Write(format.nChannels);
                w.Write(format.nSamplesPerSec);
                w.Write(format.nAvgBytesPerSec);
                w.Write(format.nBlockAlign);
                w.Write(format.wBitsPerSample);
                w.Write(new char[] { 'd', 'a', 't', 'a' });
                w.Write(dataSize);
                foreach (short s in samples)
                    w.Write(s);
            }
        }
    }
}
