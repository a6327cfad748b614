/*
 * Shows a titled message in a fixed dialog whose OK button stays disabled, with a countdown on it,
 * until a one-second timer has ticked DELAY times. The constructor fills in the title and text and
 * hands the panel to InitializeForm. It then sets the count and starts the timer. Each tick lowers
 * the count, stops the timer at zero and refreshes the button through showSecondsLeft.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORDANOR.forms
{
    /// <summary>
    /// A message that stays up a few seconds before OK can close it, so it is not closed
    /// unread.
    /// </summary>
    public class MessageDelayedForm : CustomForm
    {
        private const int DELAY = 3;

        private int secondsLeft;

        private IContainer components = null;
        private Panel panel;
        private Label LabelText;
        private Button bOK;
        private Timer timer;

        public MessageDelayedForm(string title, string msg)
        {
            InitializeComponent();

            this.Text = title;
            this.LabelText.Text = msg;

            InitializeForm(this.panel);

            secondsLeft = DELAY;
            // Runs before the first tick so OK opens disabled as "OK (3)" rather than with the
            // designer's empty text.
            showSecondsLeft();
            timer.Start();
        }

        private void showSecondsLeft()
        {
            bOK.Enabled = secondsLeft <= 0;
            bOK.Text = bOK.Enabled ? "OK" : String.Format("OK ({0})", secondsLeft);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            secondsLeft--;
            if (secondsLeft <= 0)
                timer.Stop();
            showSecondsLeft();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.panel = new Panel();
            this.LabelText = new Label();
            this.bOK = new Button();
            this.timer = new Timer(this.components);
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = Color.FromArgb(240, 240, 240);
            this.panel.Controls.Add(this.LabelText);
            this.panel.Controls.Add(this.bOK);
            this.panel.Location = new Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(360, 110);
            this.panel.TabIndex = 0;
            // 
            // LabelText
            // 
            this.LabelText.BackColor = Color.Transparent;
            this.LabelText.Location = new Point(12, 12);
            this.LabelText.Name = "LabelText";
            this.LabelText.Size = new Size(336, 56);
            this.LabelText.TabIndex = 0;
            // 
            // bOK
            // 
            this.bOK.DialogResult = DialogResult.OK;
            this.bOK.Location = new Point(273, 76);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(75, 23);
            this.bOK.TabIndex = 1;
            this.bOK.UseVisualStyleBackColor = true;
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // MessageDelayedForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 110);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDelayedForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
