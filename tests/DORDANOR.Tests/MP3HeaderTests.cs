using System;
using System.Collections.Generic;
using System.IO;
using DORDANOR.data.files.helpers;
using Xunit;

namespace DORDANOR.Tests
{
    public class MP3HeaderTests : IDisposable
    {
        readonly string file = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid() + ".mp3");

        public void Dispose()
        {
            File.Delete(file);
        }

        // One frame: header, then silence up to the frame's length.
        internal static void Frame(List<byte> b, byte h1, byte h2, int length)
        {
            b.AddRange(new byte[] { 0xFF, h1, h2, 0 });
            b.AddRange(new byte[length - 4]);
        }

        [Fact]
        public void LengthIsSummedOverFramesOfEveryBitRate()
        {
            List<byte> b = new List<byte>();
            // ID3v2 tag of 20 bytes (sizes 7 bits a byte) holding a false sync
            b.AddRange(new byte[] { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, 0, 0, 0, 20 });
            b.AddRange(new byte[] { 0xFF, 0xFB, 0x90, 0 });
            b.AddRange(new byte[16]);
            // MPEG 1 layer III 44.1 kHz: 50 frames of 128 kbit/s (417 bytes), one padded (418), 30 of 64 kbit/s (208)
            for (int i = 0; i < 49; i++) Frame(b, 0xFB, 0x90, 417);
            Frame(b, 0xFB, 0x92, 418);
            for (int i = 0; i < 30; i++) Frame(b, 0xFB, 0x50, 208);
            // MPEG 2 layer III 16 kHz, 32 kbit/s: 576 samples, 144 bytes
            for (int i = 0; i < 20; i++) Frame(b, 0xF3, 0x48, 144);
            File.WriteAllBytes(file, b.ToArray());

            MP3Header header = new MP3Header();
            Assert.True(header.ReadMP3Information(file));
            Assert.Equal(80 * 1152 / 44100.0 + 20 * 576 / 16000.0, header.intLength, 3);
            Assert.Equal(header.intLength, MP3Helper.GetMp3FileDuration(file));
        }

        [Fact]
        public void FileWithoutFramesIsRefused()
        {
            File.WriteAllBytes(file, new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F', 0, 0, 0, 0 });
            Assert.False(new MP3Header().ReadMP3Information(file));
            Assert.Equal(-1, MP3Helper.GetMp3FileDuration(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp3")));
        }
    }
}
