// Stand-in for the sound device behind the media players: nothing is played, a clock runs at the
// player's rate over the media's real length (read from a WAV header or by walking MP3 frames).
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MediaStandIns
{
    internal enum PlaybackState { Stopped, Paused, Playing }

    internal class Playback
    {
        private readonly Stopwatch clock = new Stopwatch();
        private double start;   // seconds at the last Play or seek
        private double rate = 1.0;

        public string File { get; private set; }
        public double Duration { get; private set; }

        public void Open(string file)
        {
            Stop();
            start = 0;
            File = file;
            Duration = 0;
            if (string.IsNullOrEmpty(file)) return;
            if (!System.IO.File.Exists(file)) throw new FileNotFoundException(file, file);
            // For any file that is neither WAV nor MP3, Duration stays 0, so Play starts a clock
            // that State stops on its next read, where the real players would play formats such as
            // WMA or MIDI.
            Duration = Length(file);
        }

        public PlaybackState State
        {
            get
            {
                if (clock.IsRunning && Position >= Duration) Stop();
                return clock.IsRunning ? PlaybackState.Playing : (paused ? PlaybackState.Paused : PlaybackState.Stopped);
            }
        }
        private bool paused;

        public double Position
        {
            get { return Math.Min(Duration, start + clock.Elapsed.TotalSeconds * rate); }
            set { start = Math.Max(0, Math.Min(Duration, value)); if (clock.IsRunning) clock.Restart(); else clock.Reset(); }
        }

        public double Rate
        {
            get { return rate; }
            set { start = Position; if (clock.IsRunning) clock.Restart(); else clock.Reset(); rate = value; }
        }

        public void Play()
        {
            if (File == null) return;
            if (Position >= Duration) Position = 0;
            paused = false;
            clock.Start();
        }

        public void Pause()
        {
            start = Position;
            clock.Reset();
            paused = true;
        }

        public void Stop()
        {
            start = Position;
            clock.Reset();
            paused = false;
        }

        /// <summary>Seconds of sound in a WAV or MP3 file; 0 for other media.</summary>
        internal static double Length(string file)
        {
            using (BinaryReader r = new BinaryReader(System.IO.File.OpenRead(file)))
            {
                byte[] head = r.ReadBytes(12);
                if (head.Length == 12 && Encoding.ASCII.GetString(head, 0, 4) == "RIFF" && Encoding.ASCII.GetString(head, 8, 4) == "WAVE")
                    return WaveLength(r);
                r.BaseStream.Position = 0;
                return Mp3Length(r.BaseStream);
            }
        }

        private static double WaveLength(BinaryReader r)
        {
            int byteRate = 0;
            while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
            {
                string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                uint size = r.ReadUInt32();
                if (id == "fmt ")
                {
                    r.ReadBytes(8);
                    byteRate = r.ReadInt32();
                    r.BaseStream.Position += size - 12;
                }
                else if (id == "data")
                    return byteRate > 0 ? (double)Math.Min(size, r.BaseStream.Length - r.BaseStream.Position) / byteRate : 0;
                else
                    r.BaseStream.Position += size + (size & 1);
            }
            return 0;
        }

        private static readonly int[,] bitrates = {
            { 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },   // MPEG 1 layer I
            { 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },      // MPEG 1 layer II
            { 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },       // MPEG 1 layer III
            { 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },      // MPEG 2 layer I
            { 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 } };         // MPEG 2 layers II, III
        private static readonly int[] sampleRates = { 44100, 48000, 32000 };

        private static double Mp3Length(Stream s)
        {
            byte[] b = new byte[s.Length];
            s.Read(b, 0, b.Length);
            int i = 0;
            if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
                i = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);
            double seconds = 0;
            while (i + 4 <= b.Length)
            {
                int version = (b[i + 1] >> 3) & 3, layer = 4 - ((b[i + 1] >> 1) & 3);
                int bitrateIndex = b[i + 2] >> 4, rateIndex = (b[i + 2] >> 2) & 3, padding = (b[i + 2] >> 1) & 1;
                if (b[i] != 0xFF || (b[i + 1] & 0xE0) != 0xE0 || version == 1 || layer == 4
                    || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
                {
                    i++;
                    continue;
                }
                bool mpeg1 = version == 3;
                int bitrate = 1000 * bitrates[mpeg1 ? layer - 1 : (layer == 1 ? 3 : 4), bitrateIndex - 1];
                int sampleRate = sampleRates[rateIndex] >> (mpeg1 ? 0 : (version == 2 ? 1 : 2));
                int samples = layer == 1 ? 384 : (layer == 3 && !mpeg1 ? 576 : 1152);
                int length = layer == 1 ? (12 * bitrate / sampleRate + padding) * 4 : samples / 8 * bitrate / sampleRate + padding;
                seconds += (double)samples / sampleRate;
                i += length;
            }
            return seconds;
        }
    }
}
