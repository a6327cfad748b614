// Stand-in for Managed DirectX 1.1 AudioVideoPlayback (Microsoft.DirectX.AudioVideoPlayback.dll):
// an Audio object that plays nothing; its clock runs over the file's real length.
using MediaStandIns;

namespace Microsoft.DirectX.AudioVideoPlayback
{
    public class Audio
    {
        private readonly Playback playback = new Playback();

        public Audio(string fileName, bool autoRun)
        {
            Open(fileName, autoRun);
        }

        public void Open(string fileName, bool autoRun)
        {
            playback.Open(fileName);
            if (autoRun) playback.Play();
        }

        public void Play() { playback.Play(); }
        public void Pause() { playback.Pause(); }

        /// <summary>Stops and rewinds.</summary>
        public void Stop()
        {
            playback.Stop();
            playback.Position = 0;
        }

        public bool Paused
        {
            get { return playback.State == PlaybackState.Paused; }
        }

        public double CurrentPosition
        {
            get { return playback.Position; }
            set { playback.Position = value; }
        }

        public double Duration
        {
            get { return playback.Duration; }
        }
    }
}
