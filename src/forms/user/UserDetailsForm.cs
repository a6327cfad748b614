/*
 * Edits one user's full name, with the login shown read-only and skipped by Tab. Only OK writes
 * the name back. Password change and removal just close the dialog with Yes or Abort, for the
 * caller to act on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data.learn;

namespace DORDANOR.forms.user {

    /// <summary>
    /// Shows a user's name and login. OK keeps the edited name in the user; Yes asks for a
    /// password change, Abort for the removal of the user.
    /// </summary>
    public class UserDetailsForm : CustomForm {
        private User user;

        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label FullNameLabel;
        private System.Windows.Forms.TextBox FullName;
        private System.Windows.Forms.Label LoginLabel;
        /// <summary>
        /// Read-only, so the login cannot be changed here.
        /// </summary>
        private System.Windows.Forms.TextBox Login;
        private System.Windows.Forms.Button bPassword;
        private System.Windows.Forms.Button bRemove;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;

        public UserDetailsForm(User user)
        {
            InitializeComponent();
            InitializeForm(panel);
            this.user = user;
            FullName.Text = user.fullName;
            Login.Text = user.login;
        }

        private void bOK_Click(object sender, System.EventArgs e) {
            // Trims spaces at both ends, so "  Admin  " is stored as "Admin". Cancel, Yes and
            // Abort leave fullName as it was.
            user.fullName = FullName.Text.Trim();
        }

        private void InitializeComponent() {
            this.panel = new System.Windows.Forms.Panel();
            this.FullNameLabel = new System.Windows.Forms.Label();
            this.FullName = new System.Windows.Forms.TextBox();
            this.LoginLabel = new System.Windows.Forms.Label();
            this.Login = new System.Windows.Forms.TextBox();
            this.bPassword = new System.Windows.Forms.Button();
            this.bRemove = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panel.Controls.Add(this.FullNameLabel);
            this.panel.Controls.Add(this.FullName);
            this.panel.Controls.Add(this.LoginLabel);
            this.panel.Controls.Add(this.Login);
            this.panel.Controls.Add(this.bPassword);
            this.panel.Controls.Add(this.bRemove);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(332, 131);
            this.panel.TabIndex = 0;
            // 
            // FullNameLabel
            // 
            this.FullNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.FullNameLabel.Location = new System.Drawing.Point(12, 15);
            this.FullNameLabel.Name = "FullNameLabel";
            this.FullNameLabel.Size = new System.Drawing.Size(120, 13);
            this.FullNameLabel.Text = "Name:";
            // 
            // FullName
            // 
            this.FullName.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.FullName.Location = new System.Drawing.Point(140, 12);
            this.FullName.Name = "FullName";
            this.FullName.Size = new System.Drawing.Size(180, 20);
            this.FullName.TabIndex = 0;
            // 
            // LoginLabel
            // 
            this.LoginLabel.BackColor = System.Drawing.Color.Transparent;
            this.LoginLabel.Location = new System.Drawing.Point(12, 41);
            this.LoginLabel.Name = "LoginLabel";
            this.LoginLabel.Size = new System.Drawing.Size(120, 13);
            this.LoginLabel.Text = "Login:";
            // 
            // Login
            // 
            this.Login.Location = new System.Drawing.Point(140, 38);
            this.Login.Name = "Login";
            this.Login.ReadOnly = true;
            this.Login.Size = new System.Drawing.Size(180, 20);
            this.Login.TabStop = false;
            // 
            // bPassword
            // 
            this.bPassword.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.bPassword.Location = new System.Drawing.Point(12, 70);
            this.bPassword.Name = "bPassword";
            this.bPassword.Size = new System.Drawing.Size(150, 23);
            this.bPassword.TabIndex = 1;
            this.bPassword.Text = "Change the password...";
            this.bPassword.UseVisualStyleBackColor = true;
            // 
            // bRemove
            // 
            this.bRemove.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.bRemove.Location = new System.Drawing.Point(170, 70);
            this.bRemove.Name = "bRemove";
            this.bRemove.Size = new System.Drawing.Size(150, 23);
            this.bRemove.TabIndex = 2;
            this.bRemove.Text = "Remove the user...";
            this.bRemove.UseVisualStyleBackColor = true;
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(164, 100);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(75, 23);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(245, 100);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // UserDetailsForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(332, 131);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "UserDetailsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "User details";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
