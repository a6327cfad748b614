using System.IO;

namespace DORDANOR.forms.player
{
    /// <summary>
    /// A media player: the floating form (PlayerForm) or the control (PlayerCtrl).
    /// </summary>
    public interface IPlayer
    {
        /// <summary>Milliseconds.</summary>
        int CurrentPosition { get; }
        void Play(string file);
        void Play(string file, bool allowSpeechAnalyser);
        void PlayHidden(string file);
        void PlayHidden(string file, bool allowSpeechAnalyser);
        void PlayWave(Stream stream);
        PLAYER_TYPE Type { get; }
        void Stop();
        void Pause();
        /// <summary>Milliseconds.</summary>
        int GetAudioLength(string file);
        string CurrentFileName { get; }
        void PlayBackground(string file);
        void Clear();
    }
}
