using System;
using System.IO;

namespace DORDANOR.data.files.helpers
{
    /// <summary>
    /// The length of an MP3 file, summed over its frames (so variable bit rates are measured too).
    /// </summary>
    public class MP3Header
    {
        /// <summary> Length in seconds, e.g. 2.5 </summary>
        public float intLength;

        // kbit/s by bit rate index 1..14: MPEG 1 layers I, II, III, MPEG 2/2.5 layer I, layers II and III
        private static readonly int[,] bitRates = {
            { 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },
            { 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },
            { 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
            { 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },
            { 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 } };
        private static readonly int[] sampleRates = { 44100, 48000, 32000 };

        /// <summary>
        /// Reads the frames of the file; false when it holds none.
        /// </summary>
        public bool ReadMP3Information(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            int i = 0;
            // An ID3v2 tag is skipped by its size (7 bits a byte).
            if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
                i = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);

            double seconds = 0;
            int frames = 0;
            while (i + 4 <= b.Length)
            {
                int version = (b[i + 1] >> 3) & 3;         // 3: MPEG 1, 2: MPEG 2, 0: MPEG 2.5
                int layer = 4 - ((b[i + 1] >> 1) & 3);
                int bitRateIndex = b[i + 2] >> 4;
                int rateIndex = (b[i + 2] >> 2) & 3;
                int padding = (b[i + 2] >> 1) & 1;
                if (b[i] != 0xFF || (b[i + 1] & 0xE0) != 0xE0 || version == 1 || layer == 4
                    || bitRateIndex == 0 || bitRateIndex == 15 || rateIndex == 3)
                {
                    // not a frame header: look for the next sync
                    i++;
                    continue;
                }
                bool mpeg1 = version == 3;
                int bitRate = 1000 * bitRates[mpeg1 ? layer - 1 : (layer == 1 ? 3 : 4), bitRateIndex - 1];
                int sampleRate = sampleRates[rateIndex] >> (mpeg1 ? 0 : (version == 2 ? 1 : 2));
                int samples = layer == 1 ? 384 : (layer == 3 && !mpeg1 ? 576 : 1152);
                int frameLength = layer == 1
                    ? (12 * bitRate / sampleRate + padding) * 4
                    : samples / 8 * bitRate / sampleRate + padding;
                seconds += (double)samples / sampleRate;
                frames++;
                i += frameLength;
            }
            intLength = (float)seconds;
            return frames > 0;
        }
    }
}
