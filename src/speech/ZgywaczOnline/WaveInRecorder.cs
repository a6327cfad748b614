using System;

namespace DORDANOR.speech.ZgywaczOnline
{
    /// <summary>
    /// Records buffersToRecord buffers through waveIn, bufferCount of them at a time, handing each
    /// to doneProc as it is filled; finish runs after the last one. Without a capture device the
    /// constructor throws an exception whose message is the error code (2).
    /// </summary>
    public class WaveInRecorder
    {
        public delegate void recordFinishCallback();

        private IntPtr device;
        private readonly WaveBuffers buffers;

        /// <param name="reserved1">not used by the recorder (the callers pass 10)</param>
        /// <param name="reserved2">not used by the recorder (the callers pass 150)</param>
        public WaveInRecorder(int reserved1, int reserved2, int buffersToRecord, int device, WaveFormat format,
            int bufferSize, int bufferCount, BufferDoneEventHandler doneProc, recordFinishCallback finish)
        {
            buffers = new WaveBuffers(buffersToRecord, bufferSize, bufferCount, WaveNative.WIM_DATA,
                header =>
                {
                    WaveNative.waveInPrepareHeader(this.device, header, WaveNative.HeaderSize);
                    WaveNative.waveInAddBuffer(this.device, header, WaveNative.HeaderSize);
                },
                (data, size) => doneProc(data, size),
                headers =>
                {
                    WaveNative.waveInReset(this.device);
                    foreach (IntPtr header in headers)
                        WaveNative.waveInUnprepareHeader(this.device, header, WaveNative.HeaderSize);
                    WaveNative.waveInClose(this.device);
                },
                finish == null ? (Action)null : new Action(finish));
            WaveInHelper.Try(WaveNative.waveInOpen(out this.device, device, format, buffers.Callback, IntPtr.Zero, WaveNative.CALLBACK_FUNCTION));
            WaveInHelper.Try(WaveNative.waveInStart(this.device));
            buffers.Start();
        }

        public void StopRecording()
        {
            buffers.Stop();
        }
    }
}
