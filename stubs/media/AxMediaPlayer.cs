// Stand-in for the Windows Media Player 6.4 ActiveX control (msdxm.ocx through its aximp wrappers
// AxInterop.MediaPlayer and Interop.MediaPlayer): a hidden control that plays nothing; its clock
// runs over the file's real length.
using System.ComponentModel;
using System.Windows.Forms;
using MediaStandIns;

namespace MediaPlayer
{
    public enum MPPlayStateConstants { mpStopped = 0, mpPaused = 1, mpPlaying = 2 }
}

namespace AxMediaPlayer
{
    public class AxMediaPlayer : Control, ISupportInitialize
    {
        private readonly Playback playback = new Playback();

        public AxHost.State OcxState { get; set; }

        public string FileName
        {
            get { return playback.File; }
            set { playback.Open(value); }
        }

        public double Rate
        {
            get { return playback.Rate; }
            set { playback.Rate = value; }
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

        public MediaPlayer.MPPlayStateConstants PlayState
        {
            get { return (MediaPlayer.MPPlayStateConstants)playback.State; }
        }

        public void Play() { playback.Play(); }
        public void Pause() { playback.Pause(); }
        public void Stop() { playback.Stop(); }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
