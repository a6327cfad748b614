/*
 * Shows a borderless WinForms progress dialog that runs a delegate supplied by the caller when the
 * dialog first appears, and mirrors its progress on a Taskbar object. Callers set ExecuteMethod,
 * MethodParameters and ExecuteMode before showing the form. In SYNC mode the delegate runs on the
 * UI thread inside the Shown handler; in ASYNC mode it runs on a new Thread. Each public setter
 * re-invokes itself on the UI thread when needed, so a worker can report progress, label text and
 * completion directly. Close(bool) fills the bar and sets DialogResult; FormClosing then raises
 * OnClosingMethod and aborts the worker unless Close(false) asked to keep it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DORDANOR.data.Windows7;

namespace DORDANOR.forms
{
	public class ProgressForm : CustomForm
	{
        public enum EXECUTE_MODE
        {
            SYNC,
            ASYNC
        }

        /// <summary>
        /// Kept in step with progressBar by setProgress, then set to 0 by setFinish.
        /// </summary>
        private Taskbar Win7Taskbar;
        private delegate void progressCallback(long done, long total);
        private delegate void labelCallback(String text);
        private delegate void titleCallback(String text);
        private delegate void refreshCallback();
        private delegate void closeCallback(bool abortThread);
        private delegate void resetCallback();
        private delegate void finishCallback();
        public delegate void executeMethod(Object parameters);
        public delegate void closingMethod();

        private executeMethod method;
        private Object parameters;
        public executeMethod ExecuteMethod { set { method = value; } }
        public Object MethodParameters { set { parameters = value; } }

        /// <summary>
        /// Backing delegate for OnClosingMethod; FormClosing raises it before any thread abort.
        /// </summary>
        private event closingMethod df;
        public event closingMethod OnClosingMethod
        {
            add
            {
                df += value;
            }

            remove
            {
                df -= value;
            }
        }

        private EXECUTE_MODE execMode;
        private Thread th;
        /// <summary>
        /// Set by Close(bool) to !abortThread and reset to false by FormClosing, so it only spares
        /// the worker for the one close that follows a Close(false).
        /// </summary>
        private bool keepThread;

        private IContainer components = null;
        private Panel panel;
        private ProgressBar progressBar;
        private Label LabelText;

        public EXECUTE_MODE ExecuteMode {
            get
            {
                return this.execMode;
            }
            set
            {
                this.execMode = value;
            }
        }

        public ProgressForm() : this(ProgressBarStyle.Blocks, false, String.Empty)
        {
        }

        public ProgressForm(ProgressBarStyle style) : this(style, false, String.Empty)
		{
		}

		public ProgressForm(ProgressBarStyle style, bool showCloseBox) : this(style, showCloseBox, String.Empty)
		{
		}

        public ProgressForm(ProgressBarStyle style, bool showCloseBox, String titleText) : base()
        {
            InitializeComponent();

            this.ControlBox = showCloseBox;
            this.progressBar.Style = style;

            // Defaults to SYNC, so the delegate runs on the UI thread unless ExecuteMode is
            // changed before the form is shown.
            this.execMode = EXECUTE_MODE.SYNC;

            this.setTitleText(titleText);

            if (this.Parent != null)
                this.StartPosition = FormStartPosition.CenterParent;
            else
                this.StartPosition = FormStartPosition.CenterScreen;

            InitializeForm(this.panel);

            th = null;

            Win7Taskbar = new Taskbar();
            // A Marquee bar has no value, so the taskbar is put in its indeterminate state to
            // match.
            Win7Taskbar.Indeterminate = style == ProgressBarStyle.Marquee;
        }

        public void setProgress(Int64 done, Int64 total)
        {
            // Invoke is synchronous, so a worker thread calling this blocks until the UI thread
            // has applied the value.
            if (this.progressBar.InvokeRequired)
            {
                progressCallback d = new progressCallback(setProgress);
                this.Invoke(d, new object[] { done, total });
            }
            else
            {
                // Marquee bars ignore Value, so percentage updates are dropped.
                if (this.progressBar.Style.Equals(ProgressBarStyle.Marquee))
                    return;

                // Integer math on long; a zero total shows 0. Example: done 3, total 8 gives
                // 300 / 8 = 37. Results over 100 are clamped to 100.
                int percentage = (total != 0) ? (int)(done * 100 / total) : 0;
                this.progressBar.Value = (percentage < 100) ? percentage : 100;

                Win7Taskbar.ProgressValue = this.progressBar.Value;
            }
        }

        public void setLabelText(String text)
        {
            if (this.LabelText.InvokeRequired)
            {
                labelCallback d = new labelCallback(setLabelText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                // Null is shown as an empty label.
                this.LabelText.Text = (text != null) ? text : String.Empty;
            }
        }

        public void setTitleText(String text)
        {
            if (this.InvokeRequired)
            {
                titleCallback d = new titleCallback(setTitleText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.Text = (text != null) ? text : String.Empty;
            }
        }

        /// <summary>
        /// Clears the title, label and bar; the taskbar value is left as it was.
        /// </summary>
        public void resetForm()
        {
            if (this.InvokeRequired)
            {
                resetCallback d = new resetCallback(resetForm);
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.Text = String.Empty;
                this.LabelText.Text = String.Empty;
                this.progressBar.Value = this.progressBar.Minimum;
            }
        }

        public void setFinish()
        {
            if (this.progressBar.InvokeRequired)
            {
                finishCallback d = new finishCallback(setFinish);
                this.Invoke(d, new object[] { });
            }
            else
            {
                // The bar is filled to Maximum, while the taskbar value is set to 0, which clears
                // its indicator.
                this.progressBar.Value = this.progressBar.Maximum;

                Win7Taskbar.ProgressValue = 0;
            }
        }

        /// <summary>
        /// Declared with new, so this marshalling only applies when the call is made through a
        /// ProgressForm reference.
        /// </summary>
        public new void Refresh()
        {
            if (this.InvokeRequired)
            {
                refreshCallback d = new refreshCallback(Refresh);
                this.Invoke(d, new object[] { });
            }
            else
            {
                base.Refresh();
            }
        }

        /// <summary>
        /// Calls Close(false), which sets keepThread so that FormClosing does not abort the worker.
        /// </summary>
        public new void Close()
        {
            Close(false);
        }

        public void Close(bool abortThread)
        {
            if (this.InvokeRequired)
            {
                closeCallback d = new closeCallback(Close);
                this.Invoke(d, new object[] { abortThread });
            }
            else
            {
                // The bar is filled before closing, whatever progress was last reported.
                setFinish();

                if (abortThread && th != null)
                    th.Abort();

                keepThread = !abortThread;

                // For a form shown with ShowDialog, setting DialogResult ends the modal loop and
                // leads to FormClosing.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// In SYNC mode the method runs inside this handler, so the form cannot process messages
        /// until it returns.
        /// </summary>
        private void ProgressForm_Shown(object sender, EventArgs e)
        {
            if (method != null)
            {
                switch (execMode)
                {
                    case ProgressForm.EXECUTE_MODE.SYNC:
                        method(parameters);
                        break;
                    case ProgressForm.EXECUTE_MODE.ASYNC:
                        // The thread is kept in th so that Close(true) and FormClosing can abort
                        // it.
                        th = new Thread(new ParameterizedThreadStart(method));

                        th.Start(parameters);
                        break;
                    default:
                        break;
                }
            }
        }

        private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (df != null)
                df();

            // The worker is aborted unless the close came from Close(false).
            if (th != null && !keepThread)
                th.Abort();

            keepThread = false;
        }

        private void ProgressForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 keystrokes that reach this handler are marked handled.
            if (e.Alt && e.KeyCode == Keys.F4)
                e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the Shown, FormClosing and KeyDown handlers; the constructor
        /// later overrides ControlBox and StartPosition.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.LabelText = new Label();
            this.progressBar = new ProgressBar();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = Color.FromArgb(240, 240, 240);
            this.panel.Controls.Add(this.LabelText);
            this.panel.Controls.Add(this.progressBar);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(346, 54);
            this.panel.TabIndex = 0;
            // 
            // LabelText
            // 
            this.LabelText.AutoEllipsis = true;
            this.LabelText.AutoSize = true;
            this.LabelText.BackColor = Color.Transparent;
            this.LabelText.Location = new Point(6, 35);
            this.LabelText.Name = "LabelText";
            this.LabelText.Size = new Size(16, 13);
            this.LabelText.TabIndex = 1;
            this.LabelText.Text = "...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(5, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(334, 17);
            this.progressBar.TabIndex = 0;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(346, 54);
            this.ControlBox = false;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Shown += new EventHandler(this.ProgressForm_Shown);
            this.FormClosing += new FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.KeyDown += new KeyEventHandler(this.ProgressForm_KeyDown);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
