/*
 * Loads the samples of a RIFF WAV file into memory. Read checks the RIFF tag, then walks the
 * chunks until it finds the data chunk, and wraps its 16-bit samples in a WaveData, which gives
 * them out by index along with their count. The format chunk is skipped, not read, so channels
 * stay interleaved as stored. Data stays null until Read succeeds.
 */
using System;
using System.IO;
using System.Text;

namespace WaveLib
{
    /// <summary>
    /// A PCM WAV file of 16-bit samples, read whole.
    /// </summary>
    public class WaveFile
    {
        private readonly string path;
        public WaveData Data;

        public WaveFile(string path)
        {
            this.path = path;
        }

        public void Read()
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "RIFF")
                    throw new InvalidDataException(path);
                r.ReadBytes(8);     // size, "WAVE"
                // Each chunk starts with an 8-byte header (id, size); a file with no data chunk
                // leaves the loop and throws.
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                    int size = r.ReadInt32();
                    if (id == "data")
                    {
                        // A truncated chunk is cut to the bytes left: size 1000 with 600 bytes
                        // remaining gives 300 samples.
                        short[] samples = new short[Math.Min(size, r.BaseStream.Length - r.BaseStream.Position) / 2];
                        for (int i = 0; i < samples.Length; i++)
                            samples[i] = r.ReadInt16();
                        Data = new WaveData(samples);
                        return;
                    }
                    // Odd-sized chunks carry one pad byte, so a size of 1001 skips 1002 bytes.
                    r.BaseStream.Position += size + (size & 1);
                }
            }
            throw new InvalidDataException(path);
        }
    }

    public class WaveData
    {
        private readonly short[] samples;

        public WaveData(short[] samples)
        {
            this.samples = samples;
        }

        public int NumSamples
        {
            get { return samples.Length; }
        }

        public short this[int index]
        {
            get { return samples[index]; }
        }
    }
}
