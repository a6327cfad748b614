/*
 * Abstract WinForms player control: derived classes supply the real playback through the abstract
 * hooks, and this base keeps the shared state (current file, its duration, playback rate),
 * implements IPlayer by forwarding to those hooks and drives the speech-analysis button. A sound
 * reaches the host's speech analysis in two ways. One is the speech button for the current file.
 * The other is PlayHidden with Ctrl held, and only for files of at most maxSpeechDuration seconds.
 * The constructor places the control on the given parent.
 */
using System;
using System.Windows.Forms;

using DORDANOR.data;
using DORDANOR.forms.speech;
using DORDANOR.data.files.helpers;

namespace DORDANOR.forms.player
{
  /// <summary>
  /// The control version of PlayerForm, placed on the host's OwnerCtrl (the reps panel).
  /// </summary>
  public abstract partial class PlayerCtrl : UserControl, IPlayer
  {
    /// <summary>
    /// Length limit in seconds for speech analysis; it is also the number shown in the
    /// disabled-button tooltip.
    /// </summary>
    protected const double maxSpeechDuration = 6.5;
    /// <summary>
    /// The file the derived player last started; GetAudioLength and isAcceptableFileDuration trust
    /// duration only for this name.
    /// </summary>
    protected string fileName;
    /// <summary>
    /// Playback speed multiplier, 1.0 for normal speed.
    /// </summary>
    protected double rate;
    /// <summary>
    /// Length of fileName in seconds; 0 means not known yet, which makes GetAudioLength return 0
    /// and the speech duration check fail for the current file.
    /// </summary>
    protected double duration;
    protected ISpeechHost host;
    protected PLAYER_TYPE type;

    protected abstract void playFile(string file);
    protected abstract void stopFile();
    protected abstract int getCurrentPosition();
    protected abstract void timer1_Tick(object sender, EventArgs e);
    protected abstract void trackBar1_Scroll(object sender, EventArgs e);
    protected abstract void setRate(int r);
    protected abstract void pause_Click(object sender, EventArgs e);
    protected abstract void playStop_Click(object sender, EventArgs e);

    protected PlayerCtrl(Control parent, ISpeechHost host)
    {
      InitializeComponent();
      // Index 2 becomes 100 in the percent scale of setRate (50 + 2 * 25), matching rate 1.0.
      playRatio.SelectedIndex = 2; // 1.0
      rate = 1.0;
      this.host = host;
      // The button is shown only with a host whose analyser is available; derived classes decide
      // whether it is enabled.
      bSpeech.Visible = host != null && host.IsSpeechAnalyserAvailable();
      type = PLAYER_TYPE.Undefined;
      if (parent != null)
        parent.Controls.Add(this);
    }

    protected void timerStart()
    {
      timer1.Start();
    }

    protected void timerStop()
    {
      timer1.Stop();
    }

    private void PlayerCtrl_KeyUp(object sender, KeyEventArgs e)
    {
      // Escape stops playback and marks the key handled so it goes no further.
      if (e.KeyCode == Keys.Escape)
      {
        e.Handled = true;
        stopFile();
      }
    }

    private void Position_ValueChanged(object sender, EventArgs e)
    {
      // Pause is usable only strictly between the ends of the track bar, so not at the start or at
      // the very end.
      bPause.Enabled = Position.Value > Position.Minimum && Position.Value < Position.Maximum;
    }

    protected string toMinutes(double val)
    {
      // For 75.3 s: seconds 15.3 and minutes 1, formatted as "1:15.3".
      double seconds = val % 60.0;
      double minutes = Math.Floor(val / 60.0);
      return string.Format("{0:##0}:{1:00.0}", minutes, seconds);
    }

    private void playRatio_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index 0 gives 50, 2 gives 100 and 4 gives 150; setRate divides by 100.
      setRate(50 + playRatio.SelectedIndex * 25); // 0.5 .. 1.5 - the min and max player speed
    }

    private void panel1_MouseMove(object sender, MouseEventArgs e)
    {
      var ctrl = sender as Control;
      if (ctrl == null) return;
      // The panel finds the control under the mouse because a disabled button raises no mouse
      // events of its own.
      Control cur = ctrl.GetChildAtPoint(e.Location);
      if (cur == bSpeech && !bSpeech.Enabled)
      {
        // The tag marks the tooltip as already shown, so moving over the button does not show it
        // again on every move.
        if (this.toolTip1.Tag == null)
        {
          string msg = string.Format(Txt.get("learn.speech.status.available"), maxSpeechDuration);
          // Shown 15 pixels above the button for 3000 ms.
          toolTip1.Show(msg, bSpeech, 0, -15, 3000);
          toolTip1.Tag = "visible";
        }
      }
      else
      {
        this.toolTip1.Hide(bSpeech);
        toolTip1.Tag = null;
      }
    }

    private void speech_Click(object sender, EventArgs e)
    {
      // With no current file the click does nothing; otherwise playback stops and rewinds before
      // the host gets the file.
      if (!string.IsNullOrEmpty(fileName))
      {
        stopFile();
        Position.Value = 0;
        if (host != null)
          host.AnalyseSpeech(fileName);
      }
    }

    #region  IPlayer
    int IPlayer.CurrentPosition
    {
      get { return getCurrentPosition(); }
    }

    void IPlayer.Play(string file, bool allowSpeechAnalyser)
    {
      ((IPlayer)this).Play(file);
    }

    void IPlayer.Play(string file)
    {
      playFile(file);
    }

    void IPlayer.PlayHidden(string file)
    {
      ((IPlayer)this).PlayHidden(file, false);
    }

    void IPlayer.PlayHidden(string file, bool allowSpeechAnalyser)
    {
      // Holding Ctrl sends a short enough file to speech analysis instead of playing it.
      if (allowSpeechAnalyser
        && Control.ModifierKeys == Keys.Control
        && host != null
        && host.IsSpeechAnalyserAvailable()
        && isAcceptableFileDuration(file))
      {
        stopFile();
        timerStop();
        Position.Value = 0;
        host.AnalyseSpeech(file);
      }
      else
        playFile(file);
    }

    void IPlayer.PlayWave(System.IO.Stream stream)
    {
      // Plays the stream through a separate SoundPlayer without touching fileName, duration or the
      // timer.
      System.Media.SoundPlayer sp = new System.Media.SoundPlayer(stream);
      sp.Play();
    }

    PLAYER_TYPE IPlayer.Type
    {
      get { return type; }
    }

    void IPlayer.Stop()
    {
      stopFile();
    }

    void IPlayer.Pause()
    {
      pause_Click(this, new EventArgs());
    }

    int IPlayer.GetAudioLength(string file)
    {
      // Milliseconds for the current file only, e.g. a duration of 2.5 s returns 2500; any other
      // file returns 0.
      if (fileName == file)
        return (int)(duration * 1000.0);
      else
        return 0;
    }

    string IPlayer.CurrentFileName
    {
      get { return fileName; }
    }

    void IPlayer.PlayBackground(string file)
    {
      ((IPlayer)this).PlayHidden(file);
    }

    void IPlayer.Clear()
    {
      // Returns the control to its starting state. The empty fileName makes the next playFile
      // treat any file as new.
      stopFile();
      timerStop();
      duration = 0.0;
      Position.Value = 0;
      playRatio.SelectedIndex = 2; // 1.0
      rate = 1.0;
      label1.Text = "-";
      fileName = string.Empty;
    }
    #endregion

    #region FileHelpers
    private bool isAcceptableFileDuration(string file)
    {
      // The current file uses the cached duration, which must be known (above 0); other files are
      // measured by reading the MP3.
      if (file == fileName)
      {
        if (duration > 0 && duration <= maxSpeechDuration)
          return true;
      }
      else if (MP3Helper.GetMp3FileDuration(file) <= maxSpeechDuration)
        return true;
      return false;
    }
    #endregion
  }
}
