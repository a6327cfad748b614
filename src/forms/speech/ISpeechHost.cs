using System.Windows.Forms;

namespace DORDANOR.forms.speech
{
    /// <summary>
    /// The window that owns the media player and opens the pronunciation check for a sound.
    /// </summary>
    public interface ISpeechHost
    {
        /// <summary>The control that the control version of the player is placed on.</summary>
        Control OwnerCtrl { get; }
        bool IsSpeechAnalyserAvailable();
        void AnalyseSpeech(string file);
    }
}
