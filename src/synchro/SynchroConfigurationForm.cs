/*
 * A dialog that shows and edits the username and password of the synchronisation account held in
 * Reg.personal. The constructor fills the boxes from there, and OK writes them back and saves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.registry;
using DORDANOR.forms;

namespace DORDANOR.synchro
{
    /// <summary>
    /// The account of the synchronisation service, kept in the user's options.
    /// </summary>
    public class SynchroConfigurationForm : CustomForm
    {
        private Panel panel;
        private Label labUsername;
        private TextBox tbUsername;
        private Label labPassword;
        private TextBox tbPassword;
        private Button bOK;
        private Button bCancel;

        public SynchroConfigurationForm()
        {
            // The controls must exist before the captions and values below are set.
            InitializeComponent();
            InitializeForm(panel);
            Text = Txt.get("synchro.title");
            labUsername.Text = Txt.get("synchro.username");
            labPassword.Text = Txt.get("synchro.password");
            tbUsername.Text = Reg.personal.smnetUsername;
            tbPassword.Text = Reg.personal.smnetPassword;
        }

        /// <summary>
        /// Runs before the dialog closes with OK. Cancel closes it without saving, so the stored
        /// values stay as they were.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            Reg.personal.smnetUsername = tbUsername.Text;
            Reg.personal.smnetPassword = tbPassword.Text;
            Reg.personal.save();
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labUsername = new Label();
            this.tbUsername = new TextBox();
            this.labPassword = new Label();
            this.tbPassword = new TextBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = Color.FromArgb(240, 240, 240);
            this.panel.Controls.Add(this.labUsername);
            this.panel.Controls.Add(this.tbUsername);
            this.panel.Controls.Add(this.labPassword);
            this.panel.Controls.Add(this.tbPassword);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Location = new Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(300, 110);
            // 
            // labUsername
            // 
            this.labUsername.BackColor = Color.Transparent;
            this.labUsername.Location = new Point(12, 15);
            this.labUsername.Name = "labUsername";
            this.labUsername.Size = new Size(100, 16);
            // 
            // tbUsername
            // 
            this.tbUsername.Location = new Point(118, 12);
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new Size(170, 20);
            this.tbUsername.TabIndex = 0;
            // 
            // labPassword
            // 
            this.labPassword.BackColor = Color.Transparent;
            this.labPassword.Location = new Point(12, 45);
            this.labPassword.Name = "labPassword";
            this.labPassword.Size = new Size(100, 16);
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(118, 42);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new Size(170, 20);
            this.tbPassword.TabIndex = 1;
            // 
            // bOK
            // 
            this.bOK.DialogResult = DialogResult.OK;
            this.bOK.Location = new Point(132, 76);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(75, 23);
            this.bOK.TabIndex = 2;
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point(213, 76);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(75, 23);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // SynchroConfigurationForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new Size(300, 110);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SynchroConfigurationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
