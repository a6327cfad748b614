/*
 * Plays a media file in a form through a hidden Windows Media Player ActiveX control, configured
 * from PlayerForm's resources. A timer started on play updates the progress bar as a percentage of
 * the duration and refreshes the time label, and stops itself when playback stops. On its first
 * tick after a new file, the timer records the duration and enables speech only for media shorter
 * than maxSpeechDuration. Scrolling, pausing, rate changes and restarting all go to the same
 * control. Handlers return early when the control is null and swallow or log player exceptions.
 */
using System;
using System.Windows.Forms;
using DORDANOR.forms.speech;

namespace DORDANOR.forms.player {
    public class PlayerFormWMP : PlayerForm {
        private AxMediaPlayer.AxMediaPlayer wmp;

        public PlayerFormWMP(ISpeechHost host)
            : base(host) {
            type = PLAYER_TYPE.WMP;

            // wmp
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayerForm));
            this.wmp = new AxMediaPlayer.AxMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.wmp)).BeginInit();
            resources.ApplyResources(this.wmp, "wmp");
            this.wmp.Name = "wmp";
            this.wmp.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("wmp.OcxState")));
            this.wmp.Hide();
            this.Controls.Add(this.wmp);
       
            ((System.ComponentModel.ISupportInitialize)(this.wmp)).EndInit();
        }

        protected override void playFile(string file) {
            if (wmp==null) return;

            fileName = file;
            try {
                wmp.Stop();
                wmp.FileName = file;
                // Zero makes the next timer tick read the new file's duration.
                duration = 0;
                wmp.Rate = rate;
                wmp.Play();
                timer1.Start();
            }catch(Exception) { }
        }
        protected override void stopFile() {
            try {
                if (wmp != null) {
                    wmp.Stop();
                    wmp.FileName=string.Empty;
                    timer1.Stop();
                    Position.Value=0;
                }
            }catch{
            }finally {
                // The form hides even when stopping the player throws.
                this.Hide();
            }
        }

        protected override int getCurrentPosition() {
            if (wmp == null) return 0;
            // Converts seconds to milliseconds, so 12.5 s gives 12500.
            return (int)(wmp.CurrentPosition * 1000);
        }
        protected override void timer1_Tick(object sender, EventArgs e) {
            if (wmp==null) return;

            if (wmp.Duration>0) {
                // For example, 30 s into a 120 s file gives 25, capped at the bar's maximum.
                int pos = (int)( 100*wmp.CurrentPosition / wmp.Duration );
                Position.Value = pos <= Position.Maximum ? pos : Position.Maximum;;
                label1.Text=toMinutes(wmp.CurrentPosition)+" / "+toMinutes(wmp.Duration);
            }else {
                label1.Text="-";
            }

            if (wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpStopped) {
                timer1.Stop();
                Position.Value = 0;
                label1.Text = toMinutes(wmp.Duration);
            }

            if (duration == 0) {
                duration = wmp.Duration;
                bSpeech.Enabled = duration<maxSpeechDuration;
            }
        }
        protected override void trackBar1_Scroll(object sender, EventArgs e) {
            if (wmp==null) return;

            try {
                bool bPlaying = wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpPlaying;
                if (bPlaying) {
                    wmp.Pause();
                    timer1.Stop();
                }
                // The bar value is a percentage of the recorded duration, so 50 on a 200 s file
                // seeks to 100 s. Playback is paused around the seek and resumed if it was
                // playing.
                wmp.CurrentPosition = (Position.Value * duration / 100);

                label1.Text=toMinutes(wmp.CurrentPosition)+" / "+toMinutes(wmp.Duration);

                if (bPlaying) {
                    wmp.Play();
                    timer1.Start();
                }
            } catch { }
        }
        protected override void setRate(int r) {
            if (wmp==null) return;

            // Converts a percentage to a rate factor, so 150 gives 1.5; the value is also applied
            // on every later play.
            rate = r / 100.0;

            if (wmp != null) {
                wmp.Rate = rate;
            }
        }
        protected override void pause_Click(object sender, EventArgs e) {
            if (wmp==null) return;

            try {
                // A stopped or paused player resumes; any other state pauses.
                if (wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpPaused || wmp.PlayState == MediaPlayer.MPPlayStateConstants.mpStopped) {
                    wmp.Play();
                    timer1.Start();
                } else {
                    wmp.Pause();
                    timer1.Stop();
                }

            } catch (Exception ex) {
                data.Txt.logException(ex);
            }

        }
        /// <summary>
        /// Restarts the last file from the beginning at the current rate.
        /// </summary>
        protected override void playStop_Click(object sender, EventArgs e) {
            if (wmp==null) return;
            try {
                timer1.Stop();
                wmp.Stop();
                wmp.Rate = rate;
                wmp.FileName = fileName;
                wmp.CurrentPosition = 0;
                wmp.Play();
                timer1.Start();
            } catch (Exception ex) {
                data.Txt.logException(ex);
            }
        }


    }
}
