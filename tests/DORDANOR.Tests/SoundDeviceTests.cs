/*
 * Passes a known sample sequence through WaveInOutWrapper's recording and playback, with the
 * WAVEIN_FILE environment variable naming the WAV that the recorder takes as its microphone input.
 * Dispose clears the variable and deletes that file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DORDANOR.speech;
using DORDANOR.speech.ZgywaczOnline;
using Xunit;

namespace DORDANOR.Tests
{
    // The pronunciation trainer's microphone and loudspeaker (winmm through the win32 stand-in).
    public class SoundDeviceTests : IDisposable
    {
        readonly string wav = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid() + ".wav");
        readonly short[] voice = new short[8000];  // half a second at 16 kHz

        public SoundDeviceTests()
        {
            for (int i = 0; i < voice.Length; i++)
                voice[i] = (short)(i * 7 - 20000);
            new WaveSound(new WaveFormat(16000, 16, 1), voice).SaveToFile(wav);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WAVEIN_FILE", null);
            File.Delete(wav);
        }

        [Fact]
        public void RecordsTheMicrophoneThenPlaysItBackAtItsPace()
        {
            Environment.SetEnvironmentVariable("WAVEIN_FILE", wav);
            WaveInOutWrapper wr = new WaveInOutWrapper();
            ManualResetEvent recorded = new ManualResetEvent(false), played = new ManualResetEvent(false);
            wr.AfterRecordMethod = () => recorded.Set();
            wr.AfterPlayMethod = () => played.Set();
            int percent = 0;
            wr.RecordProgressMethod += p => percent = p;

            // 50 buffers of 512 bytes are 25600 bytes, that is 12800 16-bit samples: the first
            // 8000 must equal the file and the remaining 4800 be zeros once the file is used up.
            wr.Record(400); // 50 buffers of 512 bytes: 0.8 s
            Assert.True(recorded.WaitOne(5000));
            Assert.Equal(100, percent);
            short[] got = wr.RecordedShorts;
            Assert.Equal(12800, got.Length);
            Assert.Equal(voice, new ArraySegment<short>(got, 0, voice.Length));
            Assert.All(new ArraySegment<short>(got, voice.Length, got.Length - voice.Length), s => Assert.Equal(0, s));

            Stopwatch sw = Stopwatch.StartNew();
            wr.Play(new WaveFormat(16000, 16, 1), voice);
            Assert.True(played.WaitOne(5000));
            // The half-second voice must take 450 ms to 1.5 s, so playback has to be paced by the
            // device rather than end at once.
            Assert.InRange(sw.ElapsedMilliseconds, 450, 1500);
        }

        [Fact]
        public void NoMicrophoneIsErrorTwo()
        {
            Environment.SetEnvironmentVariable("WAVEIN_FILE", null);
            // Without the variable there is no input device; the constructor throws a plain
            // Exception whose message is the code 2.
            Exception e = Assert.Throws<Exception>(() => new WaveInRecorder(10, 150, 1, -1, new WaveFormat(16000, 16, 1), 512, 32, (d, s) => { }, null));
            Assert.Equal("2", e.Message);
        }
    }
}
