/*
 * Records PCM audio from an input device into a growing byte list. It plays back that recording, a
 * byte slice of it, or caller-supplied bytes or 16-bit samples. Each start method stops any active
 * recorder and player first and resets the shared cursor and percentages. It then builds a
 * WaveInRecorder or WaveOutPlayer whose per-buffer callbacks (DataArrived, Filler, FillerSlice)
 * copy data between unmanaged buffers and the managed arrays. Progress is raised as a 0–100
 * percentage after each buffer. Because recording and playback share these fields, only one of
 * them runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DORDANOR.speech.ZgywaczOnline;
using DORDANOR.data;

namespace DORDANOR.speech
{
    class WaveInOutWrapper
    {
        /// <summary>
        /// Bytes per device buffer; also the unit used for maxRecLength and for the buffer counts
        /// handed to the player.
        /// </summary>
        private const int BUFF_SIZE = 512;
        private const int BUFF_COUNT = 32;
        /// <summary>
        /// Cached all-zero block reused by ZeroMemory, grown only when a larger buffer is
        /// requested.
        /// </summary>
        private byte[] zeros;
        private playProgressCallback playProgressHandlers;
        private recordProgressCallback recordProgressHandlers;
        public delegate void playProgressCallback(int done);
        public delegate void recordProgressCallback(int done);
        public WaveOutPlayer.playFinishCallback AfterPlayMethod;
        public WaveInRecorder.recordFinishCallback AfterRecordMethod;
        /// <summary>
        /// Also acts as an end marker: once it reaches exactly 100, the fill callbacks stop
        /// writing.
        /// </summary>
        private int percentPlayed;
        private int percentRecorded;
        private WaveFormat format;
        private WaveInRecorder recorder;
        private WaveOutPlayer player;
        private List<byte> recBytes;
        private byte[] playBytes;
        /// <summary>
        /// Expected recording size in bytes and the denominator of percentRecorded; zero until
        /// Record runs.
        /// </summary>
        private int maxRecLength;
        /// <summary>
        /// Read position in playBytes, advanced by the fill callbacks.
        /// </summary>
        private int idx;
        #region strcuture
        /// <summary>
        /// Defaults to 16 kHz, 16-bit, mono.
        /// </summary>
        public WaveInOutWrapper()
            : this(16000, 16, 1)
        { }

        public WaveInOutWrapper(int rate, int bits, int channels)
            : this(new WaveFormat(rate, bits, channels))
        { }

        public WaveInOutWrapper(WaveFormat format)
        {
            this.format = format;
            recBytes = new List<byte>();
            Reset();
        }

        /// <summary>
        /// Finalizer stops any device still running; it executes on the finalizer thread.
        /// </summary>
        ~WaveInOutWrapper()
        {
            StopPlay();
            StopRecord();
        }

        /// <summary>
        /// Clears recorded and playback data but leaves any running recorder or player untouched.
        /// </summary>
        public void Reset()
        {
            idx = 0;
            percentPlayed = 0;
            percentRecorded = 0;
            maxRecLength = 0;
            playBytes = null;
            recBytes.Clear();
        }

        /// <summary>
        /// Nulling the field makes repeated calls harmless.
        /// </summary>
        public void StopRecord()
        {
            if (recorder != null)
            {
                recorder.StopRecording();
                recorder = null;
            }
        }

        public void StopPlay()
        {
            if (player != null)
            {
                player.StopPlaying();
                player = null;
            }
        }
        #endregion
        #region play & record
        /// <summary>
        /// length is shifted right by 3 to get the buffer count. For example, 80 becomes 10 buffers
        /// and maxRecLength becomes 5120 bytes.
        /// </summary>
        public void Record(int length)
        {
            if (length <= 0) return;
            StopPlay();
            StopRecord();
            length >>= 3;
            playBytes = null;
            recBytes.Clear();
            percentRecorded = 0;
            maxRecLength = length * BUFF_SIZE;

            try
            {
                recorder = new WaveInRecorder(10, 150, length, -1,
                    format, BUFF_SIZE, BUFF_COUNT,
                    new BufferDoneEventHandler(DataArrived), AfterRecordMethod);
            }
            catch (Exception ex)
            {
                StopRecord();
                // An exception whose message is "2" is shown to the user as a missing recording
                // device. Any other failure is rethrown with its stack intact.
                if (ex.Message == "2")
                    Txt.MessageError(Txt.get("learn.speech.no-recording-device"));
                else
                    throw;
            }
        }

        /// <summary>
        /// Plays the whole recording from a snapshot array, so data arriving later does not affect
        /// this playback.
        /// </summary>
        public void Play()
        {
            if (recBytes.Count == 0) return;
            StopRecord();
            StopPlay();
            playBytes = recBytes.ToArray();
            idx = 0;
            percentPlayed = 0;

            try
            {
                // The buffer count uses integer division. For example, 5300 bytes gives 10.
                player = new WaveOutPlayer(playBytes.Length / BUFF_SIZE, -1,
                    format, BUFF_SIZE, BUFF_COUNT,
                    new BufferFillEventHandler(Filler), AfterPlayMethod);
            }
            catch
            {
                StopPlay();
                throw;
            }
        }

        /// <summary>
        /// Offsets are byte positions within the recording; the stop position is exclusive.
        /// </summary>
        public void Play(int offsetStart, int offsetStop)
        {
            if (recBytes.Count == 0 || offsetStart >= offsetStop) return;
            StopRecord();
            StopPlay();
            // Rounds the start down to an even byte so 16-bit samples stay aligned. For example, 7
            // becomes 6, and -3 becomes -4 before being clamped to 0.
            if ((offsetStart & 1) == 1) offsetStart--;	//bytes to shorts offset
            offsetStart = Math.Max(0, offsetStart);
            offsetStop = Math.Min(offsetStop, recBytes.Count);
            playBytes = new byte[offsetStop - offsetStart];
            recBytes.CopyTo(offsetStart, playBytes, 0, playBytes.Length);
            idx = 0;
            percentPlayed = 0;

            try
            {
                player = new WaveOutPlayer(playBytes.Length / BUFF_SIZE, -1,
                    format, BUFF_SIZE, BUFF_COUNT,
                    new BufferFillEventHandler(FillerSlice), AfterPlayMethod);
            }
            catch
            {
                StopPlay();
                throw;
            }
        }

        /// <summary>
        /// The format argument hides the field: the player uses it, but the Format property keeps
        /// returning the recording format.
        /// </summary>
        public void Play(WaveFormat format, byte[] data)
        {
            if (format == null || data == null || data.Length == 0) return;
            StopRecord();
            StopPlay();
            idx = 0;
            percentPlayed = 0;
            playBytes = data;

            try
            {
                player = new WaveOutPlayer(playBytes.Length / BUFF_SIZE, -1,
                    format, BUFF_SIZE, BUFF_COUNT,
                    new BufferFillEventHandler(FillerSlice), AfterPlayMethod);
            }
            catch
            {
                StopPlay();
                throw;
            }
        }

        public void Play(WaveFormat format, short[] data)
        {
            if (format == null || data == null || data.Length == 0) return;
            StopRecord();
            StopPlay();
            idx = 0;
            percentPlayed = 0;
            // Samples become bytes in machine byte order, two bytes each.
            playBytes = ShortToBytes(data, 0, data.Length);

            try
            {
                player = new WaveOutPlayer(playBytes.Length / BUFF_SIZE, -1,
                    format, BUFF_SIZE, BUFF_COUNT,
                    new BufferFillEventHandler(FillerSlice), AfterPlayMethod);
            }
            catch
            {
                StopPlay();
                throw;
            }
        }
        /// <summary>
        /// Offsets here count samples, not bytes. For example, 100..200 plays 100 samples, which is
        /// 200 bytes.
        /// </summary>
        public void Play(WaveFormat format, short[] data, int offsetStart, int offsetStop)
        {
            if (format == null || data == null || data.Length == 0) return;
            if (offsetStart >= offsetStop) return;
            StopRecord();
            StopPlay();
            offsetStart = Math.Max(0, offsetStart);
            offsetStop = Math.Min(offsetStop, data.Length);
            idx = 0;
            percentPlayed = 0;
            playBytes = ShortToBytes(data, offsetStart, offsetStop - offsetStart);

            try
            {
                player = new WaveOutPlayer(playBytes.Length / BUFF_SIZE, -1,
                    format, BUFF_SIZE, BUFF_COUNT,
                    new BufferFillEventHandler(FillerSlice), AfterPlayMethod);
            }
            catch
            {
                StopPlay();
                throw;
            }
        }
        #endregion
        #region fill & fetch
        /// <summary>
        /// Runs once per filled input buffer. It appends a managed copy of the buffer and reports
        /// progress; for example, 2560 of 5120 bytes reports 50. Once the value is exactly 100,
        /// further buffers are ignored.
        /// </summary>
        private void DataArrived(IntPtr data, int size)
        {
            if (percentRecorded == 100) return;
            byte[] byteData = new byte[size];
            Marshal.Copy(data, byteData, 0, size);
            recBytes.AddRange(byteData);
            percentRecorded = (int)(recBytes.Count * 100.0 / maxRecLength);
            if (recordProgressHandlers != null) recordProgressHandlers(percentRecorded);
        }

        /// <summary>
        /// Zeroing first keeps the unused tail of the final partial buffer silent. For example,
        /// with 1000 bytes, idx 512 and size 512, size is cut to 488, idx reaches 1000 and 100 is
        /// reported. After that, buffers are left as they are.
        /// </summary>
        private void Filler(IntPtr data, int size)
        {
            if (percentPlayed == 100 || playBytes == null) return;
            ZeroMemory(data, size);
            if (idx + size > playBytes.Length)
                size -= idx + size - playBytes.Length;
            Marshal.Copy(playBytes, idx, data, size);
            idx += size;
            percentPlayed = (int)(idx * 100.0 / playBytes.Length);
            if (playProgressHandlers != null) playProgressHandlers(percentPlayed);
        }

        /// <summary>
        /// Same steps as Filler; this is the callback used by the slice and caller-data overloads.
        /// </summary>
        private void FillerSlice(IntPtr data, int size)
        {
            if (percentPlayed == 100 || playBytes == null) return;
            ZeroMemory(data, size);
            if (idx + size > playBytes.Length)
                size -= idx + size - playBytes.Length;
            Marshal.Copy(playBytes, idx, data, size);
            idx += size;
            percentPlayed = (int)(idx * 100.0 / playBytes.Length);
            if (playProgressHandlers != null) playProgressHandlers(percentPlayed);
        }

        private void ZeroMemory(IntPtr dest, int len)
        {
            if (zeros == null || zeros.Length < len)
            {
                zeros = new byte[len];
                // New .NET arrays already hold zeros, so this loop does not change their contents.
                for (int i = 0; i < zeros.Length; i++) zeros[i] = 0;
            }
            Marshal.Copy(zeros, 0, dest, len);
        }

        /// <summary>
        /// Copies through an unmanaged block to reinterpret samples as bytes. It returns null when
        /// the range falls outside data.
        /// </summary>
        private byte[] ShortToBytes(short[] data, int startIndex, int length)
        {
            if (startIndex < 0 || startIndex + length > data.Length)
                return null;
            int bytesCount = length << 1;
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(bytesCount);
            Marshal.Copy(data, startIndex, unmanagedPointer, length);
            byte[] ret = new byte[bytesCount];
            Marshal.Copy(unmanagedPointer, ret, 0, ret.Length);
            Marshal.FreeHGlobal(unmanagedPointer);
            return ret;
        }

        /// <summary>
        /// An odd trailing byte is dropped; for example, length 5 yields 2 shorts from 4 bytes. It
        /// returns null for fewer than 2 bytes or an out-of-range request.
        /// </summary>
        private short[] BytesToShort(byte[] data, int startIndex, int length)
        {
            if (startIndex < 0 || startIndex + length > data.Length || length < 2)
                return null;
            int sCount = length >> 1;
            int bCount = sCount << 1;
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(bCount);
            Marshal.Copy(data, startIndex, unmanagedPointer, bCount);
            short[] ret = new short[sCount];
            Marshal.Copy(unmanagedPointer, ret, 0, ret.Length);
            Marshal.FreeHGlobal(unmanagedPointer);
            return ret;
        }
        #endregion
        #region properties
        public event playProgressCallback PlayProgressMethod
        {
            // Synchronized accessors lock on this instance while the handler list is changed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { playProgressHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { playProgressHandlers -= value; }
        }
        public event recordProgressCallback RecordProgressMethod
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { recordProgressHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { recordProgressHandlers -= value; }
        }
        public byte[] RecordedBytes
        {
            // Returns a new copy on every call.
            get { return recBytes.ToArray(); }
        }
        public short[] RecordedShorts
        {
            get
            {
                byte[] bytes = recBytes.ToArray();
                // Null when the recording holds fewer than 2 bytes.
                return BytesToShort(bytes, 0, bytes.Length);
            }
        }
        public int RecordedDataLength
        {
            get { return recBytes.Count; }
        }
        public int PercentPlayed
        {
            get { return percentPlayed; }
        }
        public int PercentRecorded
        {
            get { return percentRecorded; }
        }
        public WaveFormat Format
        {
            get { return format; }
        }
        #endregion
    }
}
