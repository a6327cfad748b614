/*
 * Runs a modal password-change dialog: the typed old password is checked against the stored value
 * given to the constructor, the two new entries must match, and only then is the hash of the new
 * password put in result. On any failed check the OK handler resets DialogResult so the dialog
 * stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DORDANOR.data;

namespace DORDANOR.forms.user {
    
    public class UserPasswordForm : CustomForm {
        /// <summary>
        /// Set once in the constructor and passed to Txt.checkPassword with the typed old password.
        /// </summary>
        private string oldPass;
        /// <summary>
        /// Stays null unless the OK checks pass.
        /// </summary>
        public string result;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.TextBox OldPassword;
        private System.Windows.Forms.Label OldPasswordLabel;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Label Password2Label;
        private System.Windows.Forms.TextBox Password1;
        private System.Windows.Forms.TextBox Password2;
        private System.Windows.Forms.Label Password1Label;

        public UserPasswordForm(string oldPass)
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates panel.
            InitializeForm(panel);
            this.oldPass = oldPass;
        }

		private void bOK_Click(object sender, System.EventArgs e) {
            if (!Txt.checkPassword(oldPass, OldPassword.Text)) {
                Txt.MessageInfo(Txt.get("user.error.old-password-wrong"));
                DialogResult = DialogResult.None;
                OldPassword.Focus();
                return;
            }
            // Only equality is checked, so two empty boxes pass.
            if (Password1.Text != Password2.Text) {
                Txt.MessageInfo(Txt.get("user.error.password-diffrent"));
                DialogResult = DialogResult.None;
                return;
            }
            result = Txt.passwordHash(Password1.Text);
            // Closes the modal dialog; callers read result afterwards.
            DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserPasswordForm));
			this.panel = new System.Windows.Forms.Panel();
			this.OldPassword = new System.Windows.Forms.TextBox();
			this.OldPasswordLabel = new System.Windows.Forms.Label();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.Password2Label = new System.Windows.Forms.Label();
			this.Password1 = new System.Windows.Forms.TextBox();
			this.Password2 = new System.Windows.Forms.TextBox();
			this.Password1Label = new System.Windows.Forms.Label();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.AccessibleDescription = null;
			this.panel.AccessibleName = null;
			resources.ApplyResources(this.panel, "panel");
			this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.panel.BackgroundImage = null;
			this.panel.Controls.Add(this.OldPassword);
			this.panel.Controls.Add(this.OldPasswordLabel);
			this.panel.Controls.Add(this.bCancel);
			this.panel.Controls.Add(this.bOK);
			this.panel.Controls.Add(this.Password2Label);
			this.panel.Controls.Add(this.Password1);
			this.panel.Controls.Add(this.Password2);
			this.panel.Controls.Add(this.Password1Label);
			this.panel.Font = null;
			this.panel.Name = "panel";
			// 
			// OldPassword
			// 
			this.OldPassword.AccessibleDescription = null;
			this.OldPassword.AccessibleName = null;
			resources.ApplyResources(this.OldPassword, "OldPassword");
			this.OldPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.OldPassword.BackgroundImage = null;
			this.OldPassword.Font = null;
			this.OldPassword.Name = "OldPassword";
			this.OldPassword.UseSystemPasswordChar = true;
			// 
			// OldPasswordLabel
			// 
			this.OldPasswordLabel.AccessibleDescription = null;
			this.OldPasswordLabel.AccessibleName = null;
			resources.ApplyResources(this.OldPasswordLabel, "OldPasswordLabel");
			this.OldPasswordLabel.BackColor = System.Drawing.Color.Transparent;
			this.OldPasswordLabel.Font = null;
			this.OldPasswordLabel.Name = "OldPasswordLabel";
			// 
			// bCancel
			// 
			this.bCancel.AccessibleDescription = null;
			this.bCancel.AccessibleName = null;
			resources.ApplyResources(this.bCancel, "bCancel");
			this.bCancel.BackgroundImage = null;
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Font = null;
			this.bCancel.Name = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// bOK
			// 
			this.bOK.AccessibleDescription = null;
			this.bOK.AccessibleName = null;
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.BackgroundImage = null;
			this.bOK.Font = null;
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// Password2Label
			// 
			this.Password2Label.AccessibleDescription = null;
			this.Password2Label.AccessibleName = null;
			resources.ApplyResources(this.Password2Label, "Password2Label");
			this.Password2Label.BackColor = System.Drawing.Color.Transparent;
			this.Password2Label.Font = null;
			this.Password2Label.Name = "Password2Label";
			// 
			// Password1
			// 
			this.Password1.AccessibleDescription = null;
			this.Password1.AccessibleName = null;
			resources.ApplyResources(this.Password1, "Password1");
			this.Password1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.Password1.BackgroundImage = null;
			this.Password1.Font = null;
			this.Password1.Name = "Password1";
			this.Password1.UseSystemPasswordChar = true;
			// 
			// Password2
			// 
			this.Password2.AccessibleDescription = null;
			this.Password2.AccessibleName = null;
			resources.ApplyResources(this.Password2, "Password2");
			this.Password2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.Password2.BackgroundImage = null;
			this.Password2.Font = null;
			this.Password2.Name = "Password2";
			this.Password2.UseSystemPasswordChar = true;
			// 
			// Password1Label
			// 
			this.Password1Label.AccessibleDescription = null;
			this.Password1Label.AccessibleName = null;
			resources.ApplyResources(this.Password1Label, "Password1Label");
			this.Password1Label.BackColor = System.Drawing.Color.Transparent;
			this.Password1Label.Font = null;
			this.Password1Label.Name = "Password1Label";
			// 
			// UserPasswordForm
			// 
			this.AcceptButton = this.bOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.panel);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = null;
			this.Name = "UserPasswordForm";
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
