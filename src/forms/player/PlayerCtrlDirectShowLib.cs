/*
 * Plays audio through a DirectShow filter graph. playFile builds a new graph for a new file and
 * only rewinds and reruns it for the same file. A timer then polls the graph to move the track
 * bar, update the time label and record the duration. playState follows the graph through Run,
 * Pause and Stop so the pause and restart buttons know which call to make. Release stops the graph
 * and drops it before a new graph is built and on dispose.
 */
using System;
using System.Windows.Forms;
using DirectShowLib;
using DORDANOR.forms.speech;

namespace DORDANOR.forms.player
{
    /// <summary>
    /// The control version of PlayerFormDirectShowLib.
    /// </summary>
    public class PlayerCtrlDirectShowLib : PlayerCtrl
    {
        private const int WMGraphNotify = 0x0400 + 13;
        private const int VolumeFull = 0;
        private const int VolumeSilence = -10000;
        /// <summary>
        /// Init marks a graph that is being built and not yet started.
        /// </summary>
        internal enum PLAY_STATE : int
        {
            Stopped, Paused, Running, Init
        }

        /// <summary>
        /// All interface fields are casts of the one graph object, so only graphBuilder is released
        /// as a COM object.
        /// </summary>
        private IGraphBuilder graphBuilder = null;
        private IMediaControl mediaControl = null;
        private IMediaEventEx mediaEventEx = null;
        private IMediaSeeking mediaSeeking = null;
        private IMediaPosition mediaPosition = null;
        private IBasicAudio basicAudio = null;
        private PLAY_STATE playState = PLAY_STATE.Stopped;

        public PlayerCtrlDirectShowLib(Control parent, ISpeechHost host)
            : base(parent, host)
        {
            type = PLAYER_TYPE.DSLib;
            // The speed selector is hidden and disabled, so the graph runs at the rate field.
            playRatio.Enabled = false;
            playRatio.Visible = false;
            label2.Visible = false;
        }

        #region Player realization

        protected override void playFile(string file)
        {
            try
            {
                // A new name gets a fresh graph; the same name only seeks back to the start.
                if (file != fileName)
                {
                    // The old graph is dropped and a collection requested before the new graph is
                    // created.
                    Release(); GC.Collect();
                    graphBuilder = (IGraphBuilder)new FilterGraph();
                    mediaControl = (IMediaControl)graphBuilder;
                    mediaEventEx = (IMediaEventEx)graphBuilder;
                    mediaSeeking = (IMediaSeeking)graphBuilder;
                    mediaPosition = (IMediaPosition)graphBuilder;
                    playState = PLAY_STATE.Init;
                    // RenderFile builds the filter chain for the file; a failing HRESULT is turned
                    // into an exception handled by the catch blocks below.
                    int hr = graphBuilder.RenderFile(file, null);
                    DsError.ThrowExceptionForHR(hr);
                    // as gives null instead of throwing when the graph has no audio interface.
                    basicAudio = graphBuilder as IBasicAudio;
                    // Zero marks the new file's length as unknown until the next timer tick reads
                    // it.
                    duration = 0.0;
                }
                else
                {
                    // Seeks the start position to 0 and leaves the stop position as it is.
                    mediaSeeking.SetPositions(new DsLong(0), AMSeekingSeekingFlags.AbsolutePositioning, null, AMSeekingSeekingFlags.NoPositioning);
                }

                int hr2 = mediaControl.Run();
                DsError.ThrowExceptionForHR(hr2);

                // fileName changes only after Run succeeds, so a failed start leaves the previous
                // name.
                fileName = file;
                mediaPosition.put_Rate(rate);
                // A hidden control plays without ticks, so duration stays 0 and the speech button
                // is not updated.
                if (this.Visible) timerStart();
                playState = PLAY_STATE.Running;
            }
            catch (System.IO.FileNotFoundException)
            {
                // A missing file is reported to the user; other errors are only logged.
                data.Txt.MessageError(data.Txt.get("component.error.media-player"));
            }
            catch (Exception ex)
            {
                data.Txt.logException(ex);
            }
        }

        protected override void stopFile()
        {
            try
            {
                // Stops and rewinds the graph and the track bar; playState is left as it is and
                // errors are ignored.
                if (mediaControl != null)
                {
                    mediaControl.Stop();
                    if (mediaPosition != null) mediaPosition.put_CurrentPosition(0);
                    Position.Value = 0;
                }
            }
            catch { }
        }

        protected override int getCurrentPosition()
        {
            if (mediaPosition == null) return 0;
            double currentPos;
            mediaPosition.get_CurrentPosition(out currentPos);
            // Seconds to milliseconds, e.g. 1.234 s gives 1234.
            return (int)(currentPos * 1000);
        }

        protected override void timer1_Tick(object sender, EventArgs e)
        {
            if (mediaPosition == null || mediaControl == null) return;

            double currentPos;
            double totalPlayTime;
            mediaPosition.get_Duration(out totalPlayTime);
            mediaPosition.get_CurrentPosition(out currentPos);

            if (totalPlayTime > 0)
            {
                // Percent of the track played: 3.0 s of 6.0 s gives 50, clamped to the track bar
                // maximum.
                int value = (int)(100.0 * currentPos / totalPlayTime);
                Position.Value = value <= Position.Maximum ? value : Position.Maximum;
                label1.Text = toMinutes(currentPos) + " / " + toMinutes(totalPlayTime);
            }
            else
            {
                label1.Text = "-";
            }

            // At the end the graph is paused rather than stopped and rewound to 0, so the next
            // pause click runs it again from the start.
            if (currentPos >= totalPlayTime)
            {
                timerStop();
                mediaControl.Pause();
                playState = PLAY_STATE.Paused;
                Position.Value = 0; mediaPosition.put_CurrentPosition(0);
                label1.Text = toMinutes(totalPlayTime);
            }

            // Fix to determine media file duration
            if (duration == 0)
            {
                // The first tick after a new file records its length and enables the speech button
                // only when it is strictly shorter than maxSpeechDuration.
                duration = totalPlayTime;
                this.bSpeech.Enabled = (totalPlayTime < maxSpeechDuration);
            }
        }

        protected override void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (mediaControl == null || mediaPosition == null)
                return;

            try
            {
                // A running graph is paused around the seek and restarted afterwards, timer
                // included.
                bool wasPlaying = (this.playState == PLAY_STATE.Running);
                if (wasPlaying)
                {
                    timerStop();
                    mediaControl.Pause();
                }

                // Percent back to seconds: 50 with a 6.0 s duration gives 3.0 s; while duration is
                // still 0 every position seeks to the start.
                double newPos = Position.Value * duration / 100;
                mediaPosition.put_CurrentPosition(newPos);
                label1.Text = toMinutes(newPos) + " / " + toMinutes(duration);

                if (wasPlaying)
                {
                    mediaControl.Run();
                    timerStart();
                }

            }
            catch { }
        }

        protected override void setRate(int r)
        {
            if (mediaPosition != null)
            {
                // Percent to multiplier, e.g. 150 gives 1.5; without a graph neither the rate
                // field nor the player changes.
                rate = ((double)r / 100);
                mediaPosition.put_Rate(rate);
            }
        }

        protected override void pause_Click(object sender, EventArgs e)
        {
            if (mediaControl == null)
                return;

            // playState and the timer change only when the call returns a non-negative HRESULT,
            // i.e. success.
            if (this.playState == PLAY_STATE.Paused || this.playState == PLAY_STATE.Stopped)
            {
                int hr = mediaControl.Run();
                if (hr >= 0)
                {
                    this.playState = PLAY_STATE.Running;
                    timerStart();
                }
            }
            else
            {
                int hr = mediaControl.Pause();
                if (hr >= 0)
                {
                    this.playState = PLAY_STATE.Paused;
                    timerStop();
                }
            }
        }

        protected override void playStop_Click(object sender, EventArgs e)
        {
            if (mediaControl != null && mediaSeeking != null)
            {
                // Restarts from the beginning only when paused or running; in Stopped or Init the
                // click does nothing.
                if (this.playState == PLAY_STATE.Paused || this.playState == PLAY_STATE.Running)
                {
                    mediaControl.Stop();
                    this.playState = PLAY_STATE.Stopped;
                    DsLong pos = new DsLong(0);
                    mediaSeeking.SetPositions(pos, AMSeekingSeekingFlags.AbsolutePositioning, null, AMSeekingSeekingFlags.NoPositioning);
                    mediaControl.Run();
                    this.playState = PLAY_STATE.Running;
                    timerStart();
                }
            }
        }

        #endregion

        #region Helper functions

        protected override void Dispose(bool disposing)
        {
            // The graph is released only on an explicit dispose, not from the finalizer.
            if (disposing)
                Release();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Stops the graph, clears every interface field and releases the graph object; any
        /// exception is swallowed so dispose and playFile can carry on.
        /// </summary>
        private void Release()
        {
            try
            {
                if (mediaControl != null)
                {
                    mediaControl.Stop();
                    mediaControl = null;
                }
                if (mediaEventEx != null)
                {
                    mediaEventEx = null;
                }
                if (mediaSeeking != null)
                {
                    mediaSeeking = null;
                }
                if (mediaPosition != null)
                {
                    mediaPosition = null;
                }
                if (basicAudio != null)
                {
                    basicAudio = null;
                }
                if (graphBuilder != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(graphBuilder);
                    graphBuilder = null;
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
