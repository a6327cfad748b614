/*
 * Fills a WAVEFORMATEX for PCM. Its sequential layout lets it be passed straight to waveInOpen and
 * waveOutOpen.
 */
using System.Runtime.InteropServices;

namespace DORDANOR.speech.ZgywaczOnline
{
    /// <summary>
    /// PCM format of a sound device (WAVEFORMATEX).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class WaveFormat
    {
        public short wFormatTag;
        public short nChannels;
        public int nSamplesPerSec;
        public int nAvgBytesPerSec;
        public short nBlockAlign;
        public short wBitsPerSample;
        public short cbSize;

        public WaveFormat(int rate, int bits, int channels)
        {
            wFormatTag = 1; // PCM
            nChannels = (short)channels;
            nSamplesPerSec = rate;
            wBitsPerSample = (short)bits;
            // Bytes per frame of all channels: 16 bits mono gives 2, so 22050 Hz gives 44100 bytes
            // a second.
            nBlockAlign = (short)(channels * bits / 8);
            nAvgBytesPerSec = rate * nBlockAlign;
            cbSize = 0;
        }
    }
}
