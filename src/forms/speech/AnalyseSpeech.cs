/*
 * A dialog where the user records themselves against a model MP3, sees the grades, and compares
 * the model and user graphs. init must run before the form is shown: it builds the YouCanSayIt
 * object that Shown and most handlers use. Shown decodes the model into samples and draws its
 * graph. Recording runs in WaveInOutWrapper, and its finish and progress callbacks go through the
 * helpers that use BeginInvoke, because they may arrive off the UI thread. A pixel range dragged
 * on either graph is shared by both graphs: it is drawn as an overlay on both and limits which
 * samples the play buttons send to the wrapper.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DORDANOR.forms.speech
{
    public partial class AnalyseSpeech : CustomForm
    {
        /// <summary>
        /// MP3 path given to init; YouCanSayIt gets it, and bRecord_Click reads its header again to
        /// size each recording.
        /// </summary>
        String path;
        /// <summary>
        /// Decoded model samples, filled in Shown and played by bPlay_Click and bPlayModel_Click.
        /// </summary>
        short[] decompressedMP3;
        DORDANOR.speech.WaveInOutWrapper wr;
        data.files.helpers.MP3Header mp3helper;

        public AnalyseSpeech()
        {
            InitializeComponent();
            InitializeForm(panel);

            wr = new DORDANOR.speech.WaveInOutWrapper();
            // Progress from both recording and playback drives the same PlayProgress bar.
            wr.RecordProgressMethod += new DORDANOR.speech.WaveInOutWrapper.recordProgressCallback(setPlayProgress);
            wr.PlayProgressMethod += new DORDANOR.speech.WaveInOutWrapper.playProgressCallback(setPlayProgress);
            wr.AfterPlayMethod += new DORDANOR.speech.ZgywaczOnline.WaveOutPlayer.playFinishCallback(AfterPlayMethod);
            wr.AfterRecordMethod += new DORDANOR.speech.ZgywaczOnline.WaveInRecorder.recordFinishCallback(AfterRecordMethod);

            mp3helper = new data.files.helpers.MP3Header();
        }

        DORDANOR.speech.YouCanSayIt say;
        public void init(string path, data.files.Storage storage)
        {
            this.path = path;
            // Stored in a field because Shown, the graph code and the grade display all read say
            // after this call.
            say = new DORDANOR.speech.YouCanSayIt(this, path, "not used", storage);
            ModelGraph.Image = null;
            UserGraph.Image = null;
            CorrectnessGraph.Image = null;
            enableInterface(false);
        }

        void AnalyseSpeech_Shown(object sender, EventArgs e)
        {
            wr.Reset();
            say.Reset();
            // A new empty user sound, so bPlayUser_Click and the user graph start with nothing
            // until a recording is computed.
            say.worker.zgrany = new DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku();

            InfoLabel.Text = "";
            offsetEnd = 0;
            offsetStart = 0;
            IntonationGrade.Text = "0%";
            AccentGrade.Text = "0%";
            PaceGrade.Text = "0%";
            CorrectnessGrade.Text = "0%";
            TotalGrade.Text = "0%";
            // Setting these check states raises Graph_CheckedChanged, so the graphs may be redrawn
            // several times before the model is decoded below.
            bMatchPace.Checked = false;
            bAmplitude.Checked = true;
            bIntonation.Checked = false;
            bAccent.Checked = false;
            PlayProgress.Value = 0;
            ComputeProgress.Value = 0;
            // enableInterface also disables the graph options, which stay off until a recording
            // has been graded.
            enableInterface(true);
            ModelGraph.Image = null;

            InfoLabel.Text = data.Txt.get("learn.speech.status.init");
            // Forces the status text to paint before the decoding below blocks the UI thread.
            this.Refresh();

            //decode mp3 wzorzec, prepare to play later
            say.worker.DecompressMP3();
            decompressedMP3 = say.worker.wzorzec.ZwrocDzwiek();
            RenderGraphs();
            // RenderGraphs has just drawn every graph, so the user and correctness images are
            // cleared here because no recording exists yet.
            UserGraph.Image = null;
            CorrectnessGraph.Image = null;
            InfoLabel.Text = "";

        }
        #region graphs, controls and markers

        void enableGraphControls(bool en)
        {
            bMatchPace.Enabled = en;
            bSpectrogram.Enabled = en;
            bAmplitude.Enabled = en;
            bIntonation.Enabled = en;
            bAccent.Enabled = en;
            bPlayUser.Enabled = en;
            // Disabling also restores the default view: amplitude, with no pace matching and no
            // overlays. Each change redraws through Graph_CheckedChanged.
            if (!en)
            {
                bMatchPace.Checked = false;
                bAmplitude.Checked = true;
                bIntonation.Checked = false;
                bAccent.Checked = false;
            }
        }

        void RenderGraphs()
        {
            // The five flags choose how say draws its graphs. drawSelection then overlays the
            // current range on fresh copies of the model and user images.
            say.RenderGraphs(bMatchPace.Checked, bSpectrogram.Checked, bAmplitude.Checked, bAccent.Checked, bIntonation.Checked);

            CorrectnessGraph.Image = say.GetGraphCorrectness();

            drawSelection();
        }
        private void AnalyseSpeech_FormClosing(object sender, FormClosingEventArgs e)
        {
            wr.StopPlay();
            // Stops any audio still running so that no callback reaches the form after it closes.
            wr.StopRecord();
        }

        /// <summary>
        /// Selection ends in client pixels of whichever graph was clicked. Both graphs share these
        /// handlers, so one range applies to both. The pair 0 and 0 means no selection, and the
        /// play buttons then play everything.
        /// </summary>
        private int offsetStart = 0;
        private int offsetEnd = 0;
        private bool mark;

        private void Graph_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    mark = true;
                    offsetStart = e.X;
                    break;
                case MouseButtons.Right:
                    mark = false;
                    offsetStart = 0;
                    offsetEnd = 0;
                    drawSelection();
                    break;
            }
        }

        private void Graph_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!mark) return;
            offsetEnd = e.X;
            drawSelection();
        }

        private void Graph_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && mark)
            {
                offsetEnd = e.X;
                mark = false;
                // A click without a drag leaves start equal to end, which counts as clearing the
                // selection.
                if (offsetEnd == offsetStart)
                {
                    offsetStart = 0;
                    offsetEnd = 0;
                }
                drawSelection();
            }
        }

        void drawSelection()
        {
            int p1 = Math.Min(offsetStart, offsetEnd);
            int p2 = Math.Max(offsetStart, offsetEnd);
            Image oldModel = ModelGraph.Image;
            Image oldUser = UserGraph.Image;
            ModelGraph.Image = renderSelection(say.GetGraphModel(), p1, p2, ModelGraph.Width, Color.FromArgb(128, 255, 128, 128));
            UserGraph.Image = renderSelection(say.GetGraphUser(), p1, p2, UserGraph.Width, Color.FromArgb(128, 128, 255, 128));
            // The previous overlay bitmaps are disposed only after replacement, since the picture
            // boxes held them until now.
            if (oldModel != null) oldModel.Dispose();
            if (oldUser != null) oldUser.Dispose();
        }

        Image renderSelection(Image img, int p1, int p2, int w, Color color)
        {
            if (img == null)
                return null;
            // Maps control pixels to image pixels over the control width minus two. With w 402, an
            // image 800 wide and p1 100, p1 becomes 100 * 800 / 400 = 200.
            p1 = (int)((p1 * img.Width) / (w - 2));
            p2 = (int)((p2 * img.Width) / (w - 2));
            // Drawn on a new bitmap, so the image returned by say is left unmarked.
            System.Drawing.Image b = new Bitmap(img);
            using (Graphics bgr = System.Drawing.Graphics.FromImage(b))
            using (Brush brush = new SolidBrush(color))
                bgr.FillRectangle(brush, p1, 0, p2 - p1, img.Height);
            return b;
        }
        #endregion

        #region playing routines

        private void bPlayModel_Click(object sender, EventArgs e)
        {
            ComputeProgress.Value = 0;
            InfoLabel.Text = data.Txt.get("learn.speech.status.playing");
            DORDANOR.speech.ZgywaczOnline.WaveFormat format = new DORDANOR.speech.ZgywaczOnline.WaveFormat(16000, 16, 1);
            // Recording stays disabled while audio plays. AfterPlayMethod enables it again.
            bRecord.Enabled = false;

            #region check if the whole or fragment of graph should be played
            if ((offsetStart == 0) && (offsetEnd == 0))//play all
            {
                wr.Play(format, decompressedMP3);
                return;
            }
            else
            {
                int length = decompressedMP3.Length;
                int p1 = Math.Min(offsetStart, offsetEnd);
                int p2 = Math.Max(offsetStart, offsetEnd);
                // Pixels map to samples over the full control width. With 32000 samples, width 400
                // and a selection from 100 to 200, samples 8000 to 16000 are played. The start is
                // at least 1 and the end at most the length.
                int b1 = (int)Math.Max(1.0, (double)(length * p1) / (double)ModelGraph.Width);
                int b2 = (int)Math.Min((double)length, (double)(length * p2) / (double)ModelGraph.Width);
                wr.Play(format, decompressedMP3, b1, b2);     
            }
            #endregion
        }
        private void bPlayUser_Click(object sender, EventArgs e)
        {
            ComputeProgress.Value = 0;
            InfoLabel.Text = data.Txt.get("learn.speech.status.playing");
            // The user's sound as last stored by say; it is empty until a recording has been
            // computed.
            short[] user = say.worker.zgrany.ZwrocDzwiek();

            DORDANOR.speech.ZgywaczOnline.WaveFormat format = new DORDANOR.speech.ZgywaczOnline.WaveFormat(16000, 16, 1);
            bRecord.Enabled = false;

            #region check if the whole or fragment of graph should be played
            if ((offsetStart == 0) && (offsetEnd == 0))//play all
            {
                wr.Play(format, user);
                return;
            }
            else
            {
                int length = user.Length;
                int p1 = Math.Min(offsetStart, offsetEnd);
                int p2 = Math.Max(offsetStart, offsetEnd);
                int b1 = (int)Math.Max(1.0, (double)(length * p1) / (double)UserGraph.Width);
                int b2 = (int)Math.Min((double)length, (double)(length * p2) / (double)UserGraph.Width);
                wr.Play(format, user, b1, b2);
            }
            #endregion
        }

        private void bRecord_Click(object sender, EventArgs e)
        {    
            say.Reset();
            ComputeProgress.Value = 0;
            InfoLabel.Text = "";
            IntonationGrade.Text = "0%";
            AccentGrade.Text = "0%";
            PaceGrade.Text = "0%";
            CorrectnessGrade.Text = "0%";
            TotalGrade.Text = "0%";

            #region check if mp3 is correctly read
            // If the header cannot be read, the method returns with the grades cleared and the
            // interface left enabled.
            if (!mp3helper.ReadMP3Information(path))
                return;
            #endregion

            enableInterface(false);
            InfoLabel.Text = data.Txt.get("learn.speech.status.recording");

            // Recording length is the header's intLength times 1000, so an intLength of 3 gives
            // 3000.
            int length = (int)(mp3helper.intLength * 1000);
            wr.Record(length);
        }

        /// <summary>
        /// Called by the recorder when recording ends. Only the label and interface updates go
        /// through BeginInvoke; say.Compute runs on the calling thread.
        /// </summary>
        void AfterRecordMethod()
        {
            setInfoLabelStatus(data.Txt.get("learn.speech.status.processing"));
            say.Compute(wr.RecordedShorts);
            enableInterface(true);
            ShowGrades();
        }

        void AfterPlayMethod()
        {
            enableRecButton(true);
            setInfoLabelStatus("");
        }

        private delegate void playProgressCallback(int done);
        public void setPlayProgress(int done)
        {
            // Values outside 0 to 100 are dropped, since ProgressBar.Value would reject them.
            if ((done > 100) || (done < 0))
                return;
            if (this.PlayProgress.InvokeRequired)
            {
                playProgressCallback d = new playProgressCallback(setPlayProgress);
                // BeginInvoke queues the call on the UI thread and does not wait, so callers are
                // not blocked by the UI.
                this.BeginInvoke(d, new object[] { done });   
            }
            else
                this.PlayProgress.Value = done;
        }
        private delegate void computeProgressCallback(int done);
        public void setComputeProgress(int done)
        {
            if ((done > 100) || (done < 0))
                return;
            if (this.ComputeProgress.InvokeRequired)
            {
                computeProgressCallback d = new computeProgressCallback(setComputeProgress);
                this.BeginInvoke(d, new object[] { done });
            }
            else
                this.ComputeProgress.Value = done;
        }

        private delegate void ShowGradesDelegate();
        void ShowGrades()
        {
            if (this.InfoLabel.InvokeRequired)
            {
                ShowGradesDelegate d = new ShowGradesDelegate(ShowGrades);
                this.BeginInvoke(d);
            }
            else
            {
                // This must come before enableGraphControls below, because enableInterface
                // switches the graph options off.
                enableInterface(true);
                InfoLabel.Text = say.grades.information;
                // Grade labels change only after a successful analysis; otherwise they keep the 0%
                // that bRecord_Click set.
                if (say.grades.wasOK)
                {
                    IntonationGrade.Text = say.grades.intonationGrade + "%";
                    AccentGrade.Text = say.grades.accentGrade + "%";
                    PaceGrade.Text = say.grades.paceGrade + "%";
                    CorrectnessGrade.Text = say.grades.correctnessGrade + "%";
                    TotalGrade.Text = say.grades.totalGrade + "%";
                }
                RenderGraphs();
                // The graph options become usable only when the analysis succeeded.
                enableGraphControls(say.grades.wasOK);
            }
        }

        private delegate void EnableInterfaceCallback(bool en);
        void enableInterface(bool en)
        {
            if (this.InvokeRequired)
            {
                EnableInterfaceCallback d = new EnableInterfaceCallback(enableInterface);
                this.BeginInvoke(d, new object[] { en });
            }
            else
            {
                bPlayModel.Enabled = en;
                bSettings.Enabled = en;
                bPlay.Enabled = en;
                bRecord.Enabled = en;
                // The graph options are switched off whatever en is. Only ShowGrades turns them
                // back on.
                enableGraphControls(false);
            }
        }
        private delegate void EnableRecButtonCallback(bool en);
        void enableRecButton(bool en)
        {
            if (this.InvokeRequired)
            {
                EnableRecButtonCallback d = new EnableRecButtonCallback(enableRecButton);
                this.BeginInvoke(d, new object[] { en });
            }
            else
                bRecord.Enabled = en;
        }
        private delegate void InfoLabelStatusCallback(String s);
        void setInfoLabelStatus(String s)
        {
            if (this.InfoLabel.InvokeRequired)
            {
                InfoLabelStatusCallback d = new InfoLabelStatusCallback(setInfoLabelStatus);
                this.BeginInvoke(d, new object[] { s });
            }
            else
                InfoLabel.Text = s;
        }

        #endregion

        #region play button + control buttons callback

        private void bPlay_Click(object sender, EventArgs e)
        {
            ComputeProgress.Value = 0;
            bRecord.Enabled = false;
            InfoLabel.Text = data.Txt.get("learn.speech.status.playing");
            // Always plays the whole model, whatever range is selected.
            wr.Play(new DORDANOR.speech.ZgywaczOnline.WaveFormat(16000, 16, 1), decompressedMP3);
        }

        private void Graph_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by all five view options. A radio button switch raises this twice, once for
            // each button, so the graphs are drawn twice.
            RenderGraphs();
        }

        private void bSettings_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.EnableRaisingEvents = false;

                // Opens the system sound settings: the Sound control panel page when the Vista
                // flag is set, otherwise sndvol32 with -R.
                if (data.VistaSecurity.isVista)
                {
                    p.StartInfo.FileName = "control.exe";
                    p.StartInfo.Arguments = @"/name Microsoft.AudioDevicesAndSoundThemes /page 1";
                }
                else
                {
                    p.StartInfo.FileName = "sndvol32";
                    p.StartInfo.Arguments = "-R";
                }
                p.Start();
            }
            catch (Exception ex)
            {
                // A failed launch, such as a missing executable, is only logged; the dialog stays
                // open.
                data.Txt.logException(ex);
            }
         
        }
        #endregion
    }
}
