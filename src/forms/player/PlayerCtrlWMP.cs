/*
 * Puts an ActiveX media player control inside the PlayerCtrl base and turns the base's play, stop,
 * seek, pause and rate hooks into calls on that control. playFile sets the cached duration to 0
 * and starts the timer. Each timer1_Tick then polls the control to move the position bar, update
 * the time label and notice when playback has stopped. While the cached duration is 0, the tick
 * also copies the control's duration and decides whether the speech button is enabled. Seeking
 * scales the bar by that cached duration. Most handlers swallow exceptions thrown by the control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using DORDANOR.data;
using DORDANOR.forms.speech;

using AxMediaPlayer;

#pragma warning disable 0169

namespace DORDANOR.forms.player
{
    #region PlayerCtrlWMP
    /// <summary>
    /// Player variant whose only own state is the media player control; file name, rate, duration
    /// and the UI widgets come from PlayerCtrl.
    /// </summary>
    public class PlayerCtrlWMP : PlayerCtrl
    {
        #region private variables
        /// <summary>
        /// Player component
        /// </summary>
        private AxMediaPlayer.AxMediaPlayer wmp;
        #endregion

        #region player
        public PlayerCtrlWMP(Control parent, ISpeechHost host)
            : base(parent, host)
        {
            type = PLAYER_TYPE.WMP;

            // Resources are read for typeof(PlayerCtrl), the base type, so the "wmp" entries and
            // "wmp.OcxState" must exist in the base type's resource set.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayerCtrl));
            this.wmp = new AxMediaPlayer.AxMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.wmp)).BeginInit();

            resources.ApplyResources(this.wmp, "wmp");
            this.wmp.Name = "wmp";
            // The saved ActiveX state is assigned between BeginInit and EndInit, before the
            // control is added to Controls and initialised.
            this.wmp.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("wmp.OcxState")));

            // The control stays hidden, so only the base's own bar, label and buttons are visible.
            this.wmp.Hide();

            this.Controls.Add(this.wmp);
            ((System.ComponentModel.ISupportInitialize)(this.wmp)).EndInit();
        }


        #endregion

        #region file methods

        /// <summary>
        /// Play the current file.
        /// </summary>
        protected override void playFile(string file)
        {
            if (this.wmp == null) return;
            this.fileName = file;
            try
            {
                this.wmp.Stop();
                this.wmp.FileName = file;
                // Resetting the cached duration makes the following timer ticks read the new
                // file's duration and recheck the speech button.
                this.duration = 0;
                // The stored rate is applied again for each new file.
                this.wmp.Rate = rate;
                this.wmp.Play();

                this.timerStart();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stop the current file.
        /// </summary>
        protected override void stopFile()
        {
            try
            {
                if (this.wmp != null)
                {
                    this.wmp.Stop();
                    // Clearing FileName unloads the media, but the fileName field is kept, so
                    // playStop_Click can reload the same file later.
                    this.wmp.FileName = string.Empty;
                    this.timerStop();
                    this.Position.Value = 0;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Get current position in file in ms.
        /// </summary>
        /// <returns></returns>
        protected override int getCurrentPosition()
        {
            if (this.wmp == null) return 0;
            // The control's position is multiplied by 1000 to give milliseconds, truncated; for
            // example 2.5 becomes 2500.
            return (int)(this.wmp.CurrentPosition * 1000);
        }
        #endregion

        #region controls

        /// <summary>
        /// Refresh player position
        /// </summary>
        protected override void timer1_Tick(object sender, EventArgs e)
        {
            if (this.wmp == null) return;
            if (this.wmp.Duration > 0)
            {
                // Position as a percentage of the duration; for example 30 of 120 gives 25. It is
                // capped at the bar's Maximum in case that is below 100.
                int pos = (int)(100 * this.wmp.CurrentPosition / this.wmp.Duration);
                this.Position.Value = pos <= Position.Maximum ? pos : Position.Maximum;
                this.label1.Text = this.toMinutes(this.wmp.CurrentPosition) + " / " + this.toMinutes(this.wmp.Duration);
            }
            else
            {
                this.label1.Text = "-";
            }

            // When the control reports stopped, the timer halts, the bar returns to 0 and the
            // label shows only the total length.
            if (this.wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpStopped)
            {
                this.timerStop();
                this.Position.Value = 0;
                this.label1.Text = this.toMinutes(this.wmp.Duration);
            }

            // set enabled option for speech button
            if (this.duration == 0)
            {
                // Runs only while the cached value is 0, and repeats on each tick until the
                // control reports a nonzero duration.
                this.duration = this.wmp.Duration;
                this.bSpeech.Enabled = this.duration < maxSpeechDuration;
            }
        }

        /// <summary>
        /// Set new position controled by user.
        /// </summary>
        protected override void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (this.wmp == null) return;
            try
            {
                // Playback is paused during the seek and resumed only if it was playing before.
                bool playing = this.wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpPlaying;
                if (playing)
                {
                    this.wmp.Pause();
                    this.timerStop();
                }
                // Bar percentage times the cached duration; for example 50 × 120 / 100 = 60. If no
                // tick has cached a duration yet, this seeks to 0.
                this.wmp.CurrentPosition = (Position.Value * this.duration) / 100.0;
                this.label1.Text = this.toMinutes(this.wmp.CurrentPosition) + " / " + this.toMinutes(this.wmp.Duration);
                if (playing)
                {
                    this.wmp.Play();
                    this.timerStart();
                }
            }
            catch { }
        }

        /// <summary>
        /// Set the rate expressed in real number and change the player rate.
        /// </summary>
        protected override void setRate(int r)
        {
            if (this.wmp == null) return;
            // The argument is in hundredths, so 150 gives a rate of 1.5. Nothing is stored when
            // the control is missing.
            this.rate = r / 100D;

            if (this.wmp != null) this.wmp.Rate = rate;
        }

        /// <summary>
        /// Pause/resume player
        /// </summary>
        protected override void pause_Click(object sender, EventArgs e)
        {
            if (this.wmp == null) return;
            try
            {
                // Paused or stopped resumes playback; any other state pauses it.
                if (wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpPaused ||
                    wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpStopped)
                {
                    this.wmp.Play();
                    this.timerStart();
                }
                else
                {
                    this.wmp.Pause();
                    this.timerStop();
                }
            }
            catch { }
        }

        /// <summary>
        /// Stop player
        /// </summary>
        protected override void playStop_Click(object sender, EventArgs e)
        {
            if (this.wmp == null) return;
            try
            {
                // Despite the name, this restarts the current file from position 0 at the stored
                // rate. Unlike the other handlers, it logs its failures.
                this.timerStop();
                this.wmp.Stop();

                this.wmp.Rate = rate;
                this.wmp.FileName = fileName;
                this.wmp.CurrentPosition = 0;
                this.wmp.Play();

                this.timerStart();
            }
            catch (Exception err)
            {
                Txt.logException(err);
            }
        }
        #endregion
    }
    #endregion
}
