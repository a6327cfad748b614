/*
 * Abstract base for a small top-most audio player window with a position bar, a speed list and
 * pause, play and speech buttons. Subclasses supply the actual playback through the abstract
 * methods, and this class wires the UI events and implements IPlayer on top of them. When the user
 * closes the window, playback stops and the close is cancelled, so the instance is reused. Hiding
 * the window or pressing Escape also stops playback. Speech analysis is handed to the ISpeechHost
 * and is offered only for files no longer than maxSpeechDuration seconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
 
using DORDANOR.data;
using DORDANOR.forms.speech;
using DORDANOR.data.files.helpers;


namespace DORDANOR.forms.player
{
  public abstract partial class PlayerForm : CustomForm, IPlayer
  {
    /// <summary>
    /// Upper limit in seconds for speech analysis; it is also inserted into the tooltip on the
    /// disabled speech button.
    /// </summary>
    protected const double maxSpeechDuration = 6.5;
    protected string fileName;
    protected double rate;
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

    public PlayerForm(ISpeechHost host)
    {
      InitializeComponent();
      InitializeForm(panel1);
      // Without a border, the track bar and label get a fixed grey background.
      if (FormBorderStyle == FormBorderStyle.None)
      {
        Position.BackColor = Color.FromArgb(204, 205, 209);
        label1.BackColor = Color.FromArgb(204, 205, 209);
      }
      playRatio.SelectedIndex = 2; // 1.0
      rate = 1.0;
      this.host = host;
      TopLevel = true;
      // The speech button is shown only when a host exists and reports the analyser as available.
      bSpeech.Visible = host != null && host.IsSpeechAnalyserAvailable();
      type = PLAYER_TYPE.Undefined;
    }

    private void PlayerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      stopFile();
      if (e.CloseReason == CloseReason.UserClosing)
      {
        // Only a user close is cancelled, so the form survives and can be shown again; closes for
        // any other reason go ahead.
        e.Cancel = true;
      }
    }

    private void PlayerForm_VisibleChanged(object sender, EventArgs e)
    {
      if (!this.Visible)
        stopFile();
    }

    private void PlayerForm_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        e.Handled = true;
        stopFile();
      }
    }

    private void Position_ValueChanged(object sender, EventArgs e)
    {
      // Pause is enabled only strictly between the ends of the bar, not at the start or the end.
      bPause.Enabled = Position.Value > Position.Minimum && Position.Value < Position.Maximum;
    }

    /// <summary>
    /// Formats seconds as minutes and tenths of seconds; e.g. 125.3 gives 2 minutes and 5.3
    /// seconds, shown as "2:05.3".
    /// </summary>
    protected string toMinutes(double val)
    {
      double seconds = val % 60.0;
      double minutes = Math.Floor(val / 60.0);
      return string.Format("{0:##0}:{1:00.0}", minutes, seconds);
    }

    private void playRatio_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index 0 gives 50, index 2 gives 100 and index 4 gives 150, which matches the five entries
      // in the list.
      setRate(50 + playRatio.SelectedIndex * 25); // 0.5 .. 1.5 - the min and max player speed
    }

    private void panel1_MouseMove(object sender, MouseEventArgs e)
    {
      var ctrl = sender as Control;
      if (ctrl == null) return;
      Control cur = ctrl.GetChildAtPoint(e.Location);
      // The Tag marks the tooltip as shown, so it is not shown again on every mouse move; moving
      // off the button hides it and clears the mark.
      if (cur == bSpeech && !bSpeech.Enabled)
      {
        if (this.toolTip1.Tag == null)
        {
          string msg = string.Format(Txt.get("learn.speech.status.available"), maxSpeechDuration);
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
      // Needs a current file; playback stops and the bar rewinds before the host analyses it.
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
      get
      {
        return getCurrentPosition();
      }
    }

    void IPlayer.Play(string file, bool allowSpeechAnalyser)
    {
      ((IPlayer)this).Play(file);
    }

    void IPlayer.Play(string file)
    {
      // Places the window 10 pixels up and left of the cursor, shows it, starts playback and then
      // activates it.
      Point pos = Control.MousePosition;
      pos.Offset(-10, -10);
      Location = pos;
      Show();
      playFile(file);
      this.Activate();
    }

    void IPlayer.PlayHidden(string file)
    {
      ((IPlayer)this).PlayHidden(file, false);
    }

    void IPlayer.PlayHidden(string file, bool allowSpeechAnalyser)
    {
      if (Visible) Hide();
      // Holding Ctrl sends a short enough file to speech analysis instead of playing it.
      if (allowSpeechAnalyser
        && Control.ModifierKeys == Keys.Control
        && host != null
        && host.IsSpeechAnalyserAvailable()
        && isAcceptableFileDuration(file))
      {
        stopFile();
        timer1.Stop();
        Position.Value = 0;
        host.AnalyseSpeech(file);
      }
      else
        playFile(file);
    }

    /// <summary>
    /// SoundPlayer plays the stream on its own, outside the subclass playback, so stopFile does not
    /// stop it.
    /// </summary>
    void IPlayer.PlayWave(System.IO.Stream stream)
    {
      System.Media.SoundPlayer sp = new System.Media.SoundPlayer(stream);
      sp.Play();
    }

    PLAYER_TYPE IPlayer.Type
    {
      get
      {
        return type;
      }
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
      // Length in milliseconds, only for the current file; e.g. a duration of 2.5 gives 2500, and
      // any other file gives 0.
      if (fileName == file)
      {
        return (int)(duration * 1000.0);
      }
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
      // Resets the player to the same defaults the constructor sets.
      stopFile();
      timer1.Stop();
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
      // The current file uses its known duration, which must be positive; other files are measured
      // with MP3Helper. For example, 6.5 seconds passes and 6.6 does not.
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
