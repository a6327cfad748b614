/*
 * Connects a WaveBuffers set to a waveOut device. The fill step hands fillProc a header's data
 * pointer and bufferSize, then prepares and queues that header on the device. The stop step resets
 * the device, unprepares each header and closes the device.
 */
using System;

namespace DORDANOR.speech.ZgywaczOnline
{
    /// <summary>
    /// Plays buffersToPlay buffers through waveOut: each is filled by fillProc when the device
    /// takes it, bufferCount of them at a time; finish runs when the last one has been played.
    /// </summary>
    public class WaveOutPlayer
    {
        public delegate void playFinishCallback();

        /// <summary>
        /// The handle that waveOutOpen sets; the lambdas below read this field when they run, not
        /// when they are created.
        /// </summary>
        private IntPtr device;
        private readonly WaveBuffers buffers;

        public WaveOutPlayer(int buffersToPlay, int device, WaveFormat format, int bufferSize, int bufferCount,
            BufferFillEventHandler fillProc, playFinishCallback finish)
        {
            buffers = new WaveBuffers(buffersToPlay, bufferSize, bufferCount, WaveNative.WOM_DONE,
                header =>
                {
                    // A WAVEHDR starts with its data pointer, so reading a pointer at the header's
                    // address gives the sample buffer.
                    fillProc(System.Runtime.InteropServices.Marshal.ReadIntPtr(header), bufferSize);
                    WaveNative.waveOutPrepareHeader(this.device, header, WaveNative.HeaderSize);
                    WaveNative.waveOutWrite(this.device, header, WaveNative.HeaderSize);
                },
                (data, size) => { },
                headers =>
                {
                    // Resetting first hands back every queued header, so each one can be
                    // unprepared before the close.
                    WaveNative.waveOutReset(this.device);
                    foreach (IntPtr header in headers)
                        WaveNative.waveOutUnprepareHeader(this.device, header, WaveNative.HeaderSize);
                    WaveNative.waveOutClose(this.device);
                },
                finish == null ? (Action)null : new Action(finish));
            // The device is opened before Start so that its handle is set when the first fill
            // queues a header.
            WaveInHelper.Try(WaveNative.waveOutOpen(out this.device, device, format, buffers.Callback, IntPtr.Zero, WaveNative.CALLBACK_FUNCTION));
            buffers.Start();
        }

        public void StopPlaying()
        {
            buffers.Stop();
        }
    }
}
