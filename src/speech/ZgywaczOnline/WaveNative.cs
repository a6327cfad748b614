using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace DORDANOR.speech.ZgywaczOnline
{
    /// <summary> A buffer recorded by the device: its data and the bytes in it. </summary>
    public delegate void BufferDoneEventHandler(IntPtr data, int size);
    /// <summary> A buffer to fill with the samples to play. </summary>
    public delegate void BufferFillEventHandler(IntPtr data, int size);

    /// <summary>
    /// The waveIn/waveOut functions of winmm.
    /// </summary>
    internal static class WaveNative
    {
        public const int WAVE_MAPPER = -1;
        public const int CALLBACK_FUNCTION = 0x30000;
        public const int WOM_DONE = 0x3BD;
        public const int WIM_DATA = 0x3C0;

        public delegate void WaveDelegate(IntPtr device, int message, IntPtr instance, IntPtr header, IntPtr param);

        /// <summary> WAVEHDR; the buffers keep it in unmanaged memory, where the device writes to it. </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WaveHdr
        {
            public IntPtr lpData;
            public int dwBufferLength;
            public int dwBytesRecorded;
            public IntPtr dwUser;
            public int dwFlags;
            public int dwLoops;
            public IntPtr lpNext;
            public IntPtr reserved;
        }
        public static readonly int HeaderSize = Marshal.SizeOf(typeof(WaveHdr));

        private const string mmdll = "winmm.dll";

        [DllImport(mmdll)]
        public static extern int waveOutOpen(out IntPtr hWaveOut, int uDeviceID, WaveFormat lpFormat, WaveDelegate dwCallback, IntPtr dwInstance, int dwFlags);
        [DllImport(mmdll)]
        public static extern int waveOutPrepareHeader(IntPtr hWaveOut, IntPtr lpWaveOutHdr, int uSize);
        [DllImport(mmdll)]
        public static extern int waveOutUnprepareHeader(IntPtr hWaveOut, IntPtr lpWaveOutHdr, int uSize);
        [DllImport(mmdll)]
        public static extern int waveOutWrite(IntPtr hWaveOut, IntPtr lpWaveOutHdr, int uSize);
        [DllImport(mmdll)]
        public static extern int waveOutReset(IntPtr hWaveOut);
        [DllImport(mmdll)]
        public static extern int waveOutClose(IntPtr hWaveOut);

        [DllImport(mmdll)]
        public static extern int waveInOpen(out IntPtr phwi, int uDeviceID, WaveFormat lpFormat, WaveDelegate dwCallback, IntPtr dwInstance, int dwFlags);
        [DllImport(mmdll)]
        public static extern int waveInPrepareHeader(IntPtr hWaveIn, IntPtr lpWaveInHdr, int uSize);
        [DllImport(mmdll)]
        public static extern int waveInUnprepareHeader(IntPtr hWaveIn, IntPtr lpWaveInHdr, int uSize);
        [DllImport(mmdll)]
        public static extern int waveInAddBuffer(IntPtr hwi, IntPtr pwh, int cbwh);
        [DllImport(mmdll)]
        public static extern int waveInStart(IntPtr hwi);
        [DllImport(mmdll)]
        public static extern int waveInReset(IntPtr hwi);
        [DllImport(mmdll)]
        public static extern int waveInClose(IntPtr hwi);
    }

    /// <summary>
    /// The buffers that go round between a device and WaveOutPlayer or WaveInRecorder: the first
    /// are sent at once, each that comes back done is handed on and sent again until the count is
    /// reached; then the device is closed and the finish callback runs. The device's callback only
    /// queues the buffer: the work is done on the queue's own thread.
    /// </summary>
    internal class WaveBuffers
    {
        private readonly IntPtr[] headers;
        private readonly Queue<IntPtr> done = new Queue<IntPtr>();
        private readonly Thread thread;
        private readonly int count;
        private bool stopping;
        public readonly WaveNative.WaveDelegate Callback;

        /// <param name="send">sends a buffer to the device</param>
        /// <param name="received">a buffer back from the device: its data and the bytes in it</param>
        /// <param name="close">resets and closes the device (the buffers come back), and unprepares them</param>
        public WaveBuffers(int count, int bufferSize, int bufferCount, int doneMessage,
            Action<IntPtr> send, Action<IntPtr, int> received, Action<IntPtr[]> close, Action finish)
        {
            this.count = count;
            Callback = (device, message, instance, header, param) =>
            {
                if (message != doneMessage) return;
                lock (done)
                {
                    done.Enqueue(header);
                    Monitor.Pulse(done);
                }
            };
            headers = new IntPtr[Math.Max(0, Math.Min(bufferCount, count))];
            thread = new Thread(() => Run(bufferSize, send, received, close, finish));
            thread.IsBackground = true;
        }

        public void Start()
        {
            thread.Start();
        }

        private void Run(int bufferSize, Action<IntPtr> send, Action<IntPtr, int> received, Action<IntPtr[]> close, Action finish)
        {
            int sent = 0, back = 0;
            for (int i = 0; i < headers.Length; i++)
            {
                WaveNative.WaveHdr hdr = new WaveNative.WaveHdr();
                hdr.lpData = Marshal.AllocHGlobal(bufferSize);
                hdr.dwBufferLength = bufferSize;
                headers[i] = Marshal.AllocHGlobal(WaveNative.HeaderSize);
                Marshal.StructureToPtr(hdr, headers[i], false);
                send(headers[i]);
                sent++;
            }
            while (back < count)
            {
                IntPtr header;
                lock (done)
                {
                    while (done.Count == 0 && !stopping)
                        Monitor.Wait(done);
                    if (stopping) break;
                    header = done.Dequeue();
                }
                back++;
                WaveNative.WaveHdr hdr = (WaveNative.WaveHdr)Marshal.PtrToStructure(header, typeof(WaveNative.WaveHdr));
                received(hdr.lpData, hdr.dwBytesRecorded);
                if (sent < count)
                {
                    send(header);
                    sent++;
                }
            }
            close(headers);
            foreach (IntPtr header in headers)
            {
                Marshal.FreeHGlobal(Marshal.ReadIntPtr(header));
                Marshal.FreeHGlobal(header);
            }
            if (back == count && finish != null)
                finish();
        }

        /// <summary>
        /// Stops early, with no finish callback; waits for the device to close unless called from the
        /// queue's own thread (from a finish callback).
        /// </summary>
        public void Stop()
        {
            lock (done)
            {
                stopping = true;
                Monitor.Pulse(done);
            }
            if (Thread.CurrentThread != thread && thread.IsAlive)
                thread.Join();
        }
    }
}
