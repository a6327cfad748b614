/*
 * Runs the login dialog: it loads saved user profiles from an XML file under the system data path,
 * lets the person pick a profile and check its password, create one, or change or remove one, and
 * writes the whole list back after each change. The file also holds an MD5-encoded "default"
 * login; on the first login, a stored or forced login that matches a profile becomes the result
 * without a password check. A language menu changes the thread's UI culture while the dialog is
 * open, and closing the form restores the culture captured at construction. The chosen language
 * index travels to the caller on the user through newUILanguage.
 */
namespace DORDANOR.forms.user
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Windows.Forms;
    using System.ComponentModel;
    using data;
    using data.database;
    using data.learn;
    using forms;
    using control = System.Windows.Forms.Control;
    using sync = DORDANOR.data.sync;

    /* Ask user for username and password */
    public partial class UserLoginForm : CustomForm
    {
        /// <summary>
        /// Name of the root element, used both when writing the file and when recognizing that
        /// element (and its "default" attribute) while reading.
        /// </summary>
        private const string XML_TAG = "users";
        /// <summary>
        /// Standard Windows message number for WM_COPYDATA, which DefWndProc watches for.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Stays null unless a profile was auto-logged in or bOK_Click accepted a password; the
        /// caller reads it after the dialog closes.
        /// </summary>
        public User result;

        /** List of user. */
        private System.Collections.Generic.List<User> list;

        /** Path to User.dat */
        private string path;

        /** Login for the auto logged user. */
        private string defUserLogin;

        /** Are we calling this form for the first time? (i.e. during application start). */
        private bool firstLogin;

        /** In case of change of UI language we store old culture info. */
        private System.Globalization.CultureInfo origCI;

        /** Reference to focused control. */
        private Control focus;

        /** Index in list for new UI language. */
        private int selectedLanguage;

        /**
         * The user currently selected in the dialog. Returns null if no
         * user is selected.
         */
        private User user
        {
            get
            {
                // SelectedItem holds the login string added in init, so a missing selection gives
                // null both from the cast and from getUser.
                return getUser(Login.SelectedItem as string);
            }
        }

        /** 
         * Create new user login & creation form. If parameter is true, information about the
         * UI language change is logged in the history and new medias are presented (if any). */
        public UserLoginForm(bool first)
            : this(first, String.Empty)
        {

        }

        /** 
         * Create new user login & creation form. If parameter is true, information about the
         * UI language change is logged in the history and new medias are presented (if any). */
        public UserLoginForm(bool first, string forceUserLogin)
        {
            firstLogin = first;
            // Captured before any language menu click changes the culture, so
            // UserLoginForm_FormClosing can put it back.
            origCI = System.Threading.Thread.CurrentThread.CurrentUICulture;
            if (first)
            {
                Txt.init(1);
            }
            // -1 means no language was picked in this dialog; it is copied into the user's
            // newUILanguage on a successful login.
            selectedLanguage = -1;

            InitializeComponent();
            InitializeForm(panel);

            path = Path.Combine(User.SystemDataPath, "Users.dat");
            list = new System.Collections.Generic.List<User>();
            // The list must be loaded before init, which fills the combo box from it; loading also
            // sets defUserLogin from the file.
            loadUserList();
            hideUnsupportedLanguages();
            showSelectedLanguage();
            init(null);

            // forced auto login of the given user
            if (!String.IsNullOrEmpty(forceUserLogin))
            {
                // Runs after loading, so a forced login replaces the file's default and is
                // compared in the same encoded form.
                defUserLogin = encodeString(forceUserLogin);
            }

            result = null;
            // Auto-login only happens on the first call; later calls always need the dialog. The
            // loop does not break, so if two profiles encode to the same value the last one wins.
            if (firstLogin && defUserLogin != null)
            {
                foreach (User u in list)
                {
                    if (encodeString(u.login) == defUserLogin)
                    {
                        result = u;
                        result.newUILanguage = -1;
                    }
                }
            }

            ShowInTaskbar = first;
            ShowIcon = first;
            
        }


        /* Initialize combobox with all logins and select last used by default */
        private void init(User selected)
        {
            Login.Items.Clear();
            bOK.Enabled = false;

            foreach (User u in list)
            {
                Login.Items.Add(u.login);
            }

            // On a profile count greater than one with nothing selected, focus stays on bOK and
            // bOK stays disabled until Login_SelectedIndexChanged enables it.
            Password.Text = "";
            bool on = list.Count > 0;

            if (on)
            {
                focus = bOK;
            }

            Login.Enabled = on;
            LoginLabel.Enabled = on;
            Password.Enabled = on;
            PasswordLabel.Enabled = on;
            AutoLogin.Enabled = on;
            labelNoProfile.Visible = !on;

            // An explicit selection (such as a newly created user) takes priority; otherwise a
            // single profile is preselected, and an empty list sends focus to the create button.
            if (selected != null)
            {
                Login.SelectedItem = selected.login;
                focus = Password;
                bOK.Enabled = true;
            }
            else if (list.Count == 1)
            {
                Login.SelectedIndex = 0;
                focus = Password;
                bOK.Enabled = true;
            }
            else if (list.Count == 0)
            {
                focus = bCreate;
            }
        }
        /* Coding for the login that logs in automatically (an MD5 with a text prefix; passwords are kept salted). */

        private String encodeString(String text)
        {
            // Example: login "anna" is hashed as the text "user login: anna", so the file never
            // holds the plain default login and every comparison must encode the login first.
            return Txt.md5(String.Format("user login: {0}", text));
        }

        /* Load user list from file 'users.dat' */
        private void loadUserList()
        {
            XmlNodeReader reader = null;

            // A missing file is not an error: the list stays empty and init shows the no-profile
            // label.
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                xml.XmlResolver = null;
                xml.PreserveWhitespace = true;
                xml.Load(path);
                reader = new XmlNodeReader(xml);

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case XML_TAG:
                                    // Already encoded by encodeString when saved; left null if the
                                    // attribute is absent.
                                    defUserLogin = reader.GetAttribute("default");
                                    break;

                                case "user":
                                    // Each user element is read by the User constructor from the
                                    // same reader.
                                    User u = new User(reader);
                                    list.Add(u);
                                    break;

                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so users added before the failure stay in the list and
                // the dialog still opens.
                Txt.logException(e);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /** Save user list to file 'users.dat' */
        private void saveUserList()
        {
            // The whole file is rewritten each time; there is no catch here, so write errors reach
            // the caller, such as bOK_Click or CreateUser.
            XmlTextWriter writer = null;

            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.Namespaces = false;

                // Write XML head
                writer.WriteStartDocument();

                // Write XML element of recent items in the list
                writer.WriteStartElement(XML_TAG);

                // Omitting the attribute when no auto-login is set makes loadUserList leave
                // defUserLogin null on the next start.
                if (defUserLogin != null)
                {
                    writer.WriteAttributeString("default", defUserLogin);
                }

                foreach (User u in list)
                {
                    u.save(writer);
                }

                // Close element and document
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        private void hideUnsupportedLanguages()
        {
            System.Collections.Generic.List<string> lngs = DORDANOR.data.Language.GetSupportedUiLanguageInternationalNames(false);
            foreach (System.Windows.Forms.ToolStripItem it in ctxLang.Items)
            {
                // Items are matched by their visible Text against the supported international
                // names; any item whose text is absent from that list is hidden.
                it.Visible = lngs.Contains(it.Text);
            }
        }

        private void bCreate_Click(object sender, System.EventArgs e)
        {
            // CreateUser returns null on cancel, and init(null) then falls back to the count-based
            // selection.
            User u = CreateUser();
            init(u);
            Login.Focus();
        }

        private void bOK_Click(object sender, System.EventArgs e)
        {
            // Cleared first so a failed attempt after an earlier success cannot leave a stale
            // result.
            result = null;

            if (user == null)
            {
                // DialogResult.None keeps the modal dialog open so the user can retry.
                this.DialogResult = DialogResult.None;
                Password.Text = "";
                Login.Focus();
            }
            else if (!Txt.checkPassword(user.password, Password.Text))
            {
                Txt.MessageInfo(Txt.get("user.error.password-wrong"));
                this.DialogResult = DialogResult.None;
                Password.Text = "";
                Login.Focus();
            }
            else
            {
                if (AutoLogin.Checked)
                {
                    // Login.Text is the selected login, encoded the same way the constructor
                    // compares it on the next first login.
                    defUserLogin = encodeString(Login.Text);
                }
                else
                {
                    defUserLogin = null;
                }

                // The language index goes to the caller instead of the culture, because closing
                // the form resets the culture to origCI.
                user.newUILanguage = selectedLanguage;
                result = user;
                // Saved before closing so the new default login setting persists even if the
                // caller ignores the result.
                saveUserList();
                this.DialogResult = DialogResult.OK;
            }
        }

        private void bCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void Login_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Suppressing the key press stops the Return from being handled again by the
                    // combo box or the form.
                    e.SuppressKeyPress = true;
                    Password.Focus();
                    break;
                case Keys.Escape:
                    bCancel_Click(sender, e);
                    break;
            }
        }

        private void Password_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    // Return in the password box runs the same check as the OK button, including
                    // keeping the dialog open on failure.
                    bOK_Click(sender, e);
                    break;
                case Keys.Escape:
                    bCancel_Click(sender, e);
                    break;
            }
        }

        private void Login_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (Login.SelectedIndex >= 0)
            {
                bOK.Enabled = true;
            }
        }

        /** Set focus when dialog opens. */
        private void UserLogin_Shown(object sender, System.EventArgs e)
        {
            // focus is set by init, so it is always assigned before the form is shown.
            focus.Focus();
        }

        /**
         * On form close we restore UI language that was active when the form
         * has been shown. Effectively this will revert UI to the state of the
         * previous user or english for the first login
         */
        private void UserLoginForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Undoes any culture switch from the language menu, whether the dialog was confirmed
            // or cancelled.
            System.Threading.Thread.CurrentThread.CurrentUICulture = origCI;
        }

        /** Create new user and add it to list. */
        public User CreateUser()
        {
            using (UserCreateForm dlg = new UserCreateForm(list))
            {
                // The new profile is added and saved right away, even if the dialog is later
                // cancelled.
                if (dlg.ShowDialog(Owner) == DialogResult.OK)
                {
                    list.Add(dlg.result);
                    saveUserList();

                    return dlg.result;
                }
            }

            return null;
        }

        /** Allow to change password. Updated password is in u.password */
        public void ChangePassword(User u)
        {
            // Works on the list entry found by login, because u may be a different object from the
            // one stored in the list.
            User current = getUser(u.login);

            if (current == null)
            {
                return;
            }

            using (UserPasswordForm pd = new UserPasswordForm(u.password))
            {
                if (pd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // Both objects are updated so the caller's copy and the saved list agree.
                    u.password = pd.result;
                    current.password = pd.result;
                    saveUserList();
                }
            }
        }

        public void ChangeDetails(User u)
        {
            User current = getUser(u.login);

            if (current == null)
            {
                return;
            }

            using (UserDetailsForm pd = new UserDetailsForm(u))
            {
                // The details dialog's result picks the action: OK copies back only fullName, Yes
                // opens the password dialog, Abort asks to remove the profile, and Cancel changes
                // nothing.
                switch (pd.ShowDialog(this))
                {
                    case DialogResult.OK:
                        current.fullName = u.fullName;
                        saveUserList();
                        break;

                    case DialogResult.Yes:
                        ChangePassword(u);
                        break;

                    case DialogResult.Abort:
                        RemoveUser(u.login);
                        break;

                    case DialogResult.Cancel:
                        // Do nothing
                        break;
                }
            }
        }

        /** Remove user and its data, exit application; false when the user answers No. */
        public bool RemoveUser(String login)
        {
            // Anything other than Yes leaves everything untouched and returns false.
            if (Txt.MessageRequestImportant_No(Txt.get("user.request.remove"))
                == DialogResult.Yes)
            {
                User u = getUser(login);

                list.Remove(u);

                // Care also for encoded login
                if (defUserLogin == encodeString(u.login))
                {
                    defUserLogin = null;
                }

                saveUserList();
                // The database is closed, then the profile's data directory is deleted
                // recursively, and then the application restarts.
                SQLite.Close();
                Directory.Delete(u.dataPath, true);
                VistaSecurity.RestartApplication(null);
                return true;
            }
            return false;
        }

        /** Return user with specific login or null. */
        private User getUser(string login)
        {
            foreach (User u in list)
            {
                // Exact, case-sensitive string equality; the first matching profile is returned.
                if (u.login == login)
                {
                    return u;
                }
            }

            return null;
        }


        private void langEnglish_Click(object sender, EventArgs e)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
            // The index given to Txt.init and later stored in newUILanguage; each menu handler
            // uses its own fixed index from 0 to 3.
            selectedLanguage = 0;
            Txt.init(selectedLanguage);
            ApplyLanguage(ci);
        }
        private void langPolish_Click(object sender, EventArgs e)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("pl-PL");
            selectedLanguage = 1;
            Txt.init(selectedLanguage);
            ApplyLanguage(ci);
        }
        private void langGerman_Click(object sender, EventArgs e)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("de-DE");
            selectedLanguage = 2;
            Txt.init(selectedLanguage);
            ApplyLanguage(ci);
        }
        private void langPortuguese_Click(object sender, EventArgs e)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("pt-BR");
            selectedLanguage = 3;
            Txt.init(selectedLanguage);
            ApplyLanguage(ci);
        }
        private void lang_MouseClick(object sender, MouseEventArgs e)
        {
            ctxLang.Show(MousePosition);
        }
        
        private void showSelectedLanguage()
        {
            String twoLetterIsomCode = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            // Only the language part of the culture is checked, so any code other than "pl", "de"
            // or "pt" shows the English flag.
            switch (twoLetterIsomCode)
            {
                case "pl":
                    this.selLang.Image = DORDANOR.Properties.Resources.flag_polish;
                    break;
                
                case "de":
                    this.selLang.Image = DORDANOR.Properties.Resources.flag_german;
                    break;

                case "pt":
                    this.selLang.Image = DORDANOR.Properties.Resources.flag_portugal;
                    break;

                default:
                    this.selLang.Image = DORDANOR.Properties.Resources.flag_english;
                    break;
            }
        }
        
        private void ApplyLanguage(System.Globalization.CultureInfo ci)
        {
            if (ci != null)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                this.SuspendLayout();

                System.ComponentModel.ComponentResourceManager resources = 
                    new System.ComponentModel.ComponentResourceManager(typeof(UserLoginForm));
                // A throwaway control receives each localized resource set, and only its Text is
                // copied, so sizes and positions on the real controls stay as they are.
                using (Control c = new Control())
                {
                    // "$this" is the resource key for the form itself, which supplies the window
                    // title.
                    resources.ApplyResources(c, "$this");
                    this.Text = c.Text;

                    resources.ApplyResources(c, "InfoLabel");
                    this.InfoLabel.Text = c.Text;

                    resources.ApplyResources(c, "AutoLogin");
                    this.AutoLogin.Text = c.Text;

                    resources.ApplyResources(c, "Login");
                    this.Login.Text = c.Text;

                    resources.ApplyResources(c, "PasswordLabel");
                    this.PasswordLabel.Text = c.Text;

                    resources.ApplyResources(c, "bCancel");
                    this.bCancel.Text = c.Text;

                    resources.ApplyResources(c, "LoginLabel");
                    this.LoginLabel.Text = c.Text;

                    resources.ApplyResources(c, "bCreate");
                    this.bCreate.Text = c.Text;

                    resources.ApplyResources(c, "bOK");
                    this.bOK.Text = c.Text;

                    resources.ApplyResources(c, "labelNoProfile");
                    this.labelNoProfile.Text = c.Text;

                }
                // Called after the culture change so the flag matches the language just chosen.
                showSelectedLanguage();
                this.ResumeLayout();
            }
        }

        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                // The WM_COPYDATA payload is decoded and handed on with this form as the window;
                // the message still goes to base.DefWndProc afterwards.
                sync.DataMessage.SMMessage smm = sync.DataMessage.ReceiveMessage(m);
                ExternaMessageHandler.Process(null, null, null, smm, this);
            }
            base.DefWndProc(ref m);
        }
    }
}
