/*
 * Plays one audio file at a time inside the shared player form using the Managed DirectX Audio
 * class, which is created for the first file and reopened for later ones. The base form calls
 * playFile, stopFile and the overridden handlers. A timer polls the Audio object to move the
 * progress bar and show elapsed and total time. It also records the file's duration once, and that
 * duration decides whether the speech button is enabled. The playback speed control is hidden,
 * since this player only stores the rate as a number.
 */
using DORDANOR.forms.speech;
using System;

using Microsoft.DirectX.AudioVideoPlayback;

namespace DORDANOR.forms.player
{
    public class PlayerFormDirectShow : PlayerForm
    {
        private Audio audio;

        public PlayerFormDirectShow(ISpeechHost host)
            : base(host)
        {
            type = PLAYER_TYPE.DirectShow;
            audio = null;
            playRatio.Enabled = false;
            playRatio.Visible = false;
            label2.Visible = false;
        }

        #region Player realization
        /// <summary>
        /// A new file loads and starts at once because the Audio is created or opened with autorun.
        /// The same file is instead stopped and played again, which restarts it from the beginning.
        /// </summary>
        protected override void playFile(string file)
        {
            try
            {
                if (file != fileName)
                {
                    if (audio == null)
                        audio = new Audio(file, true);
                    else
                        audio.Open(file, true);
                    // Resetting duration makes the next timer tick read and store the new file's
                    // length.
                    duration = 0.0;
                }
                else 
                {
                    audio.Stop();
                    audio.Play();
                }

                fileName = file;
                // The timer only runs while the form is shown, so hidden playback gets no progress
                // updates.
                if (this.Visible) timer1.Start();
            }
            catch (System.IO.FileNotFoundException)
            {
                data.Txt.MessageError(data.Txt.get("component.error.media-player"));
            }
            catch (Exception ex)
            {
                data.Txt.logException(ex);
            }
        }

        protected override void stopFile()
        {
            if (audio != null)
                audio.Stop();
            this.Hide();
        }

        protected override int getCurrentPosition()
        {
            if (audio == null) return 0;
            // Audio reports seconds as a double and the result is in milliseconds; for example,
            // 12.345 s gives 12345.
            return (int)(audio.CurrentPosition * 1000);
        }

        protected override void timer1_Tick(object sender, EventArgs e)
        {
            if (audio == null) return;

            if (audio.Duration > 0)
            {
                // Progress is a percentage capped at the bar's Maximum; for example, 30 s of 120 s
                // gives 25.
                int value = (int)(100.0 * audio.CurrentPosition / audio.Duration);
                Position.Value = value <= Position.Maximum ? value : Position.Maximum;
                label1.Text = toMinutes(audio.CurrentPosition) + " / " + toMinutes(audio.Duration);
            }
            else
            {
                label1.Text = "-";
            }

            if (audio.CurrentPosition >= audio.Duration)
            {
                timer1.Stop();
                label1.Text = toMinutes(audio.Duration);
            }

            // Fix to determine media file duration
            if (duration == 0)
            {
                duration = audio.Duration;
                // The speech button is enabled only for files shorter than maxSpeechDuration.
                this.bSpeech.Enabled = (duration < maxSpeechDuration);
            }
        }

        protected override void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (audio == null)
                return;
            // Converts the bar's percentage back to seconds; for example, 50 on a 120 s file seeks
            // to 60 s.
            audio.CurrentPosition = Position.Value * audio.Duration / 100;
            timer1.Start();
        }

        protected override void setRate(int r)
        {
            // Stores the rate as a fraction of 100; for example, 150 becomes 1.5.
            rate = ((double)r / 100);
        }

        protected override void pause_Click(object sender, EventArgs e)
        {
            if (audio == null)
                return;
            if (audio.Paused)
            {
                audio.Play();
                timer1.Start();
            }
            else
            {
                audio.Pause();
                timer1.Stop();
            }
        }

        protected override void playStop_Click(object sender, EventArgs e)
        {
            if (audio == null)
                return;
            audio.Stop();
            // Rewinds to the start and plays again, so this button acts as a restart.
            audio.CurrentPosition = 0;
            audio.Play();
            timer1.Start();
        }

        #endregion
    }
}
