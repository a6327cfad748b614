namespace DORDANOR.forms.user
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using DORDANOR.data;

    partial class UserLoginForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserLoginForm));
            this.panel = new System.Windows.Forms.Panel();
            this.labelNoProfile = new System.Windows.Forms.Label();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.selLang = new System.Windows.Forms.Button();
            this.AutoLogin = new System.Windows.Forms.CheckBox();
            this.Login = new System.Windows.Forms.ComboBox();
            this.Password = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.bCancel = new System.Windows.Forms.Button();
            this.LoginLabel = new System.Windows.Forms.Label();
            this.bCreate = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.ctxLang = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.langEnglish = new System.Windows.Forms.ToolStripMenuItem();
            this.langPolish = new System.Windows.Forms.ToolStripMenuItem();
            this.langGerman = new System.Windows.Forms.ToolStripMenuItem();
            this.langPortuguese = new System.Windows.Forms.ToolStripMenuItem();
            this.panel.SuspendLayout();
            this.ctxLang.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel.Controls.Add(this.labelNoProfile);
            this.panel.Controls.Add(this.InfoLabel);
            this.panel.Controls.Add(this.selLang);
            this.panel.Controls.Add(this.AutoLogin);
            this.panel.Controls.Add(this.Login);
            this.panel.Controls.Add(this.Password);
            this.panel.Controls.Add(this.PasswordLabel);
            this.panel.Controls.Add(this.bCancel);
            this.panel.Controls.Add(this.LoginLabel);
            this.panel.Controls.Add(this.bCreate);
            this.panel.Controls.Add(this.bOK);
            this.panel.Name = "panel";
            // 
            // labelNoProfile
            // 
            resources.ApplyResources(this.labelNoProfile, "labelNoProfile");
            this.labelNoProfile.BackColor = System.Drawing.SystemColors.Info;
            this.labelNoProfile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelNoProfile.Name = "labelNoProfile";
            // 
            // InfoLabel
            // 
            resources.ApplyResources(this.InfoLabel, "InfoLabel");
            this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.InfoLabel.ForeColor = System.Drawing.Color.SlateGray;
            this.InfoLabel.Name = "InfoLabel";
            // 
            // selLang
            // 
            resources.ApplyResources(this.selLang, "selLang");
            this.selLang.Name = "selLang";
            this.selLang.UseVisualStyleBackColor = true;
            this.selLang.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lang_MouseClick);
            // 
            // AutoLogin
            // 
            resources.ApplyResources(this.AutoLogin, "AutoLogin");
            this.AutoLogin.BackColor = System.Drawing.Color.Transparent;
            this.AutoLogin.Name = "AutoLogin";
            this.AutoLogin.UseVisualStyleBackColor = false;
            // 
            // Login
            // 
            resources.ApplyResources(this.Login, "Login");
            this.Login.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.Login.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Login.FormattingEnabled = true;
            this.Login.Name = "Login";
            this.Login.SelectedIndexChanged += new System.EventHandler(this.Login_SelectedIndexChanged);
            this.Login.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Login_KeyDown);
            // 
            // Password
            // 
            resources.ApplyResources(this.Password, "Password");
            this.Password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.Password.Name = "Password";
            this.Password.UseSystemPasswordChar = true;
            this.Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Password_KeyDown);
            // 
            // PasswordLabel
            // 
            resources.ApplyResources(this.PasswordLabel, "PasswordLabel");
            this.PasswordLabel.BackColor = System.Drawing.Color.Transparent;
            this.PasswordLabel.Name = "PasswordLabel";
            // 
            // bCancel
            // 
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // LoginLabel
            // 
            resources.ApplyResources(this.LoginLabel, "LoginLabel");
            this.LoginLabel.BackColor = System.Drawing.Color.Transparent;
            this.LoginLabel.Name = "LoginLabel";
            // 
            // bCreate
            // 
            resources.ApplyResources(this.bCreate, "bCreate");
            this.bCreate.Name = "bCreate";
            this.bCreate.UseVisualStyleBackColor = true;
            this.bCreate.Click += new System.EventHandler(this.bCreate_Click);
            // 
            // bOK
            // 
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // ctxLang
            // 
            resources.ApplyResources(this.ctxLang, "ctxLang");
            this.ctxLang.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.langEnglish,
            this.langPolish,
            this.langGerman,
            this.langPortuguese});
            this.ctxLang.Name = "ctxLang";
            // 
            // langEnglish
            // 
            resources.ApplyResources(this.langEnglish, "langEnglish");
            this.langEnglish.Image = global::DORDANOR.Properties.Resources.flag_english;
            this.langEnglish.Name = "langEnglish";
            this.langEnglish.ShortcutKeyDisplayString = null;
            this.langEnglish.Tag = "en";
            this.langEnglish.Click += new System.EventHandler(this.langEnglish_Click);
            // 
            // langPolish
            // 
            resources.ApplyResources(this.langPolish, "langPolish");
            this.langPolish.Image = global::DORDANOR.Properties.Resources.flag_polish;
            this.langPolish.Name = "langPolish";
            this.langPolish.ShortcutKeyDisplayString = null;
            this.langPolish.Tag = "pl";
            this.langPolish.Click += new System.EventHandler(this.langPolish_Click);
            // 
            // langGerman
            // 
            resources.ApplyResources(this.langGerman, "langGerman");
            this.langGerman.Image = global::DORDANOR.Properties.Resources.flag_german;
            this.langGerman.Name = "langGerman";
            this.langGerman.ShortcutKeyDisplayString = null;
            this.langGerman.Tag = "de";
            this.langGerman.Click += new System.EventHandler(this.langGerman_Click);
            // 
            // langPortuguese
            // 
            resources.ApplyResources(this.langPortuguese, "langPortuguese");
            this.langPortuguese.Image = global::DORDANOR.Properties.Resources.flag_portugal;
            this.langPortuguese.Name = "langPortuguese";
            this.langPortuguese.ShortcutKeyDisplayString = null;
            this.langPortuguese.Tag = "pt";
            this.langPortuguese.Click += new System.EventHandler(this.langPortuguese_Click);
            // 
            // UserLoginForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserLoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.UserLogin_Shown);
            this.FormClosing +=new System.Windows.Forms.FormClosingEventHandler(UserLoginForm_FormClosing);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ctxLang.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panel;
        private Button bOK;
        private Button bCreate;
        private Button bCancel;
        private TextBox Password;
        private Label PasswordLabel;
        private Label LoginLabel;
        private ComboBox Login;
        private CheckBox AutoLogin;
        private ContextMenuStrip ctxLang;
        private ToolStripMenuItem langGerman;
        private ToolStripMenuItem langEnglish;
        private ToolStripMenuItem langPolish;
        private Button selLang;
        private ToolStripMenuItem langPortuguese;
        private Label InfoLabel;
        private Label labelNoProfile;
    }
}
