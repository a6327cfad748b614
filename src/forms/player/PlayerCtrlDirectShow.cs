/*
 * Plays audio through a single DirectX AudioVideoPlayback Audio object that is reused across
 * files, and drives the player controls inherited from PlayerCtrl. A timer tick updates the
 * progress bar and time label, scrolling the bar seeks, and the pause and restart buttons act on
 * the same Audio object. Positions come from Audio in seconds and are shown on the Position bar as
 * 0–100 percentages.
 */
using System;
using System.Windows.Forms;
using DORDANOR.forms.speech;
using DORDANOR.data;
using System.IO;
using Microsoft.DirectX.AudioVideoPlayback;

namespace DORDANOR.forms.player
{    
    /// <summary>
    /// 音频组件播放器  DirectShow 版
    /// </summary>   
    public class PlayerCtrlDirectShow : PlayerCtrl
    {
        private Audio audio;

        public PlayerCtrlDirectShow(Control parent, ISpeechHost host) : base(parent, host)
        {            
            type = PLAYER_TYPE.DirectShow;

            audio = null;

            // The playback-speed controls are disabled and hidden for this player type.
            playRatio.Enabled = false;
            playRatio.Visible = false;
            label2.Visible    = false;
        }

        protected override void playFile(String file)
        {
            try
            {
                // The comparison is made before fileName is overwritten below. Asking again for
                // the current file restarts it instead of reopening it.
                Boolean newFile = file != fileName;

                timerStop();

                stopFile();

                fileName = file;

                // Lets pending window messages run after playback has stopped and before the next
                // file is opened.
                Application.DoEvents();

                if (newFile)
                { //sound open                     
                    // The true argument makes Audio start playing as soon as the file is opened,
                    // so no separate Play call follows.
                    if (null == audio)
                        audio = new Audio(file, true);
                    else
                        audio.Open(file, true);

                    // Resetting duration makes the next timer tick read the new file's length and
                    // decide again whether the speech button may be enabled.
                    duration = 0;
 
                }
                else
                { //sound replay
                    if (null != audio)
                    {
                        audio.Stop();
                        audio.Play();
                    }
                }

                if (Visible)
                    timerStart();
            }
            catch (FileNotFoundException)
            {
                Txt.MessageError(Txt.get("component.error.media-player"));
            }
            catch (Exception exc)
            {
                Txt.logException(exc);
            }
        }

        protected override void stopFile()
        {
            if( null != audio)
                audio.Stop();
        }

        protected override int getCurrentPosition()
        {
            if (null == audio)
                return 0;

            // Audio reports the position in seconds as a double, and the base class receives whole
            // milliseconds; for example, 12.3456 s gives 12345.
            return (int)(audio.CurrentPosition * 1000);
        }

        protected override void timer1_Tick(object sender, EventArgs e)
        {
            if (null == audio)
                return;

            if (audio.Duration > 0)
            {
                // Percent of the track already played: 30 s of a 120 s track gives 25. The value
                // is clamped to the bar's Maximum in case the position runs past the duration.
                int newValue = (int)(100.0 * audio.CurrentPosition / audio.Duration);
                Position.Value = (newValue <= Position.Maximum) ? newValue : Position.Maximum;
                label1.Text = toMinutes(audio.CurrentPosition) + " / " + toMinutes(audio.Duration);
            }
            else
                label1.Text = "-";

            // At the end of the track the timer stops and the label shows only the total length.
            if (audio.CurrentPosition >= audio.Duration)
            {
                timerStop();
                label1.Text = toMinutes(audio.Duration);
            }

            // Runs once per opened file, on the first tick after playFile has reset duration to
            // zero.
            if (duration == 0)
            {                
                duration = audio.Duration;
                bSpeech.Enabled = duration < maxSpeechDuration;
            }
        }

        protected override void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (null == audio)
                return;

            // Converts the 0–100 bar value back to seconds; for example, 50 on a 120 s track seeks
            // to 60 s.
            audio.CurrentPosition = Position.Value * audio.Duration / 100;
            timerStart();
        }

        protected override void setRate(int r)
        {
            rate = r / 100.0;
        }

        protected override void pause_Click(object sender, EventArgs e)
        {
            if (null == audio)
                return;

            if (audio.Paused == true)
            {
                audio.Play();
                timerStart();
            }
            else
            {
                audio.Pause();
                timerStop();
            }
        }       

        protected override void playStop_Click(object sender, EventArgs e)
        {
            if (null == audio)
                return;

            audio.Stop();
            // Restarts playback from the beginning instead of only stopping it.
            audio.CurrentPosition = 0.0;
            audio.Play();
            timerStart();
        }
    }
}
