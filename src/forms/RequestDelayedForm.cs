/*
 * Asks a yes/no question in a fixed dialog where No is both the Enter and the Escape button. Yes
 * stays disabled, with a countdown on it, until a one-second timer has ticked DELAY times. The
 * constructor fills in the title and text, hands the panel to InitializeForm, sets the count and
 * starts the timer. Each tick lowers the count, stops the timer at zero and refreshes Yes through
 * showSecondsLeft.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORDANOR.forms
{
    /// <summary>
    /// A question whose answer cannot be undone: No is the default, and Yes can be chosen only
    /// after a few seconds, so it is not chosen in haste.
    /// </summary>
    public class RequestDelayedForm : CustomForm
    {
        private const int DELAY = 3;

        private int secondsLeft;

        private IContainer components = null;
        private Panel panel;
        private Label LabelText;
        private Button bYes;
        private Button bNo;
        private Timer timer;

        public RequestDelayedForm(string title, string msg)
        {
            InitializeComponent();

            this.Text = title;
            this.LabelText.Text = msg;

            InitializeForm(this.panel);

            secondsLeft = DELAY;
            // Runs once before the timer starts so Yes opens disabled as "Yes (3)"; a count of 0
            // gives a plain, enabled "Yes".
            showSecondsLeft();
            timer.Start();
        }

        private void showSecondsLeft()
        {
            bYes.Enabled = secondsLeft <= 0;
            bYes.Text = bYes.Enabled ? "Yes" : String.Format("Yes ({0})", secondsLeft);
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
            this.bYes = new Button();
            this.bNo = new Button();
            this.timer = new Timer(this.components);
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = Color.FromArgb(240, 240, 240);
            this.panel.Controls.Add(this.LabelText);
            this.panel.Controls.Add(this.bYes);
            this.panel.Controls.Add(this.bNo);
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
            // bYes
            // 
            this.bYes.DialogResult = DialogResult.Yes;
            this.bYes.Location = new Point(192, 76);
            this.bYes.Name = "bYes";
            this.bYes.Size = new Size(75, 23);
            this.bYes.TabIndex = 2;
            this.bYes.UseVisualStyleBackColor = true;
            // 
            // bNo
            // 
            this.bNo.DialogResult = DialogResult.No;
            this.bNo.Location = new Point(273, 76);
            this.bNo.Name = "bNo";
            this.bNo.Size = new Size(75, 23);
            this.bNo.TabIndex = 1;
            this.bNo.Text = "No";
            this.bNo.UseVisualStyleBackColor = true;
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // RequestDelayedForm
            // 
            this.AcceptButton = this.bNo;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bNo;
            this.ClientSize = new Size(360, 110);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RequestDelayedForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
