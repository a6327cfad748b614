/*
 * Decodes an audio file into 16 kHz, 16-bit mono samples held in result, which ReadFile replaces
 * on each call.
 */
namespace DORDANOR.speech.MP3Konwerter {
    using System;
    using DORDANOR.speech.ZgywaczOnline;


    public class DecompressMP3 {
        /// <summary>
        /// Gets uncompressed audio as linear data
        /// </summary>
        public short[] result;

        public void ReadFile(string filePath) {
            var wfx = new WaveFormat(16000, 16, 1);
            using (var wmaStream = new WmaStream(filePath, wfx)) {
                // The stream length is in bytes; halving it gives the sample count, dropping an
                // odd trailing byte.
                int length = (int)(wmaStream.Length / 2);
                result = new short[length];
                byte[] abBuffer = new byte[wmaStream.Length];
                wmaStream.Read(abBuffer, 0, length * 2);
                for (int i = 0; i < length; i++) {
                    // i << 1 is the byte offset 2i of sample i.
                    result[i] = BitConverter.ToInt16(abBuffer, i << 1);
                }
                wmaStream.Close();
            }
        }

    }
}
