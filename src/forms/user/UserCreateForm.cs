/*
 * Checks the fields in bOK_Click and, if they pass, builds a User in result from the trimmed name
 * and login and a hash of the password, for the caller to read after OK. Each failed check sets
 * DialogResult to None, which keeps the dialog open, and moves focus to the field at fault. Cancel
 * closes the dialog through its button's own DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.learn;

namespace DORDANOR.forms.user {

    /// <summary>
    /// Asks for the name, login and password of a new user. The login names the user's data
    /// folder, so it has a minimum length and no other user may have it. OK closes the dialog
    /// only when all is right (a button with a DialogResult would close it on Mono even then).
    /// </summary>
    public class UserCreateForm : CustomForm {
        private const int MIN_LOGIN = 3;

        /// <summary>
        /// The users the new login is compared against; this form only reads it.
        /// </summary>
        private List<User> list;
        /// <summary>
        /// Stays null unless OK passes every check.
        /// </summary>
        public User result;

        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label FullNameLabel;
        private System.Windows.Forms.TextBox FullName;
        private System.Windows.Forms.Label LoginLabel;
        private System.Windows.Forms.TextBox Login;
        private System.Windows.Forms.Label Password1Label;
        private System.Windows.Forms.TextBox Password1;
        private System.Windows.Forms.Label Password2Label;
        private System.Windows.Forms.TextBox Password2;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;

        public UserCreateForm(List<User> list)
        {
            InitializeComponent();
            InitializeForm(panel);
            this.list = list;
        }

        private void bOK_Click(object sender, System.EventArgs e) {
            string login = Login.Text.Trim();
            // The login is trimmed first, so "  ab " counts as 2 characters and is refused, since
            // MIN_LOGIN is 3.
            if (login.Length < MIN_LOGIN) {
                Txt.MessageInfo(Txt.get("user.error.login-short"));
                DialogResult = DialogResult.None;
                Login.Focus();
                return;
            }
            foreach (User u in list) {
                // Case is ignored, so "Anna" clashes with an existing "anna".
                if (String.Equals(u.login, login, StringComparison.OrdinalIgnoreCase)) {
                    Txt.MessageInfo(Txt.get("user.error.login-exists"));
                    DialogResult = DialogResult.None;
                    Login.Focus();
                    return;
                }
            }
            // The passwords are compared exactly as typed, without trimming.
            if (Password1.Text != Password2.Text) {
                Txt.MessageInfo(Txt.get("user.error.password-diffrent"));
                DialogResult = DialogResult.None;
                Password1.Focus();
                return;
            }
            result = new User();
            result.fullName = FullName.Text.Trim();
            result.login = login;
            // result gets only the value from Txt.passwordHash, not the typed text.
            result.password = Txt.passwordHash(Password1.Text);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent() {
            this.panel = new System.Windows.Forms.Panel();
            this.FullNameLabel = new System.Windows.Forms.Label();
            this.FullName = new System.Windows.Forms.TextBox();
            this.LoginLabel = new System.Windows.Forms.Label();
            this.Login = new System.Windows.Forms.TextBox();
            this.Password1Label = new System.Windows.Forms.Label();
            this.Password1 = new System.Windows.Forms.TextBox();
            this.Password2Label = new System.Windows.Forms.Label();
            this.Password2 = new System.Windows.Forms.TextBox();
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
            this.panel.Controls.Add(this.Password1Label);
            this.panel.Controls.Add(this.Password1);
            this.panel.Controls.Add(this.Password2Label);
            this.panel.Controls.Add(this.Password2);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(332, 157);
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
            this.Login.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.Login.Location = new System.Drawing.Point(140, 38);
            this.Login.Name = "Login";
            this.Login.Size = new System.Drawing.Size(180, 20);
            this.Login.TabIndex = 1;
            // 
            // Password1Label
            // 
            this.Password1Label.BackColor = System.Drawing.Color.Transparent;
            this.Password1Label.Location = new System.Drawing.Point(12, 67);
            this.Password1Label.Name = "Password1Label";
            this.Password1Label.Size = new System.Drawing.Size(120, 13);
            this.Password1Label.Text = "Password:";
            // 
            // Password1
            // 
            this.Password1.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.Password1.Location = new System.Drawing.Point(140, 64);
            this.Password1.Name = "Password1";
            this.Password1.Size = new System.Drawing.Size(180, 20);
            this.Password1.TabIndex = 2;
            this.Password1.UseSystemPasswordChar = true;
            // 
            // Password2Label
            // 
            this.Password2Label.BackColor = System.Drawing.Color.Transparent;
            this.Password2Label.Location = new System.Drawing.Point(12, 93);
            this.Password2Label.Name = "Password2Label";
            this.Password2Label.Size = new System.Drawing.Size(120, 13);
            this.Password2Label.Text = "Repeat the password:";
            // 
            // Password2
            // 
            this.Password2.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.Password2.Location = new System.Drawing.Point(140, 90);
            this.Password2.Name = "Password2";
            this.Password2.Size = new System.Drawing.Size(180, 20);
            this.Password2.TabIndex = 3;
            this.Password2.UseSystemPasswordChar = true;
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(164, 122);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(75, 23);
            this.bOK.TabIndex = 4;
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(245, 122);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 5;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // UserCreateForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(332, 157);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "UserCreateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New user";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
