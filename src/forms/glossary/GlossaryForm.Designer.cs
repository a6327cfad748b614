namespace DORDANOR.forms.glossary
{
    partial class GlossaryForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.TextBox phrase;
        private System.Windows.Forms.Label directionLabel;
        private System.Windows.Forms.RadioButton lang2;
        private System.Windows.Forms.RadioButton lang1;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label phraseLabel;
        private System.Windows.Forms.Button bClose;
        private System.Windows.Forms.WebBrowser translation;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ColumnHeader columnHeader2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlossaryForm));
            this.bClose = new System.Windows.Forms.Button();
            this.panel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.translation = new System.Windows.Forms.WebBrowser();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.phraseLabel = new System.Windows.Forms.Label();
            this.phrase = new System.Windows.Forms.TextBox();
            this.directionLabel = new System.Windows.Forms.Label();
            this.lang2 = new System.Windows.Forms.RadioButton();
            this.lang1 = new System.Windows.Forms.RadioButton();
            this.panel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bClose
            // 
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bClose, "bClose");
            this.bClose.Name = "bClose";
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.panel1);
            this.panel.Controls.Add(this.bClose);
            this.panel.Controls.Add(this.listView);
            this.panel.Controls.Add(this.phraseLabel);
            this.panel.Controls.Add(this.phrase);
            this.panel.Controls.Add(this.directionLabel);
            this.panel.Controls.Add(this.lang2);
            this.panel.Controls.Add(this.lang1);
            this.panel.Name = "panel";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.translation);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // translation
            // 
            this.translation.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.translation, "translation");
            this.translation.IsWebBrowserContextMenuEnabled = false;
            this.translation.MinimumSize = new System.Drawing.Size(27, 25);
            this.translation.Name = "translation";
            this.translation.WebBrowserShortcutsEnabled = false;
            // 
            // listView
            // 
            this.listView.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            resources.ApplyResources(this.listView, "listView");
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShowGroups = false;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listView_RetrieveVirtualItem);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // phraseLabel
            // 
            resources.ApplyResources(this.phraseLabel, "phraseLabel");
            this.phraseLabel.BackColor = System.Drawing.Color.Transparent;
            this.phraseLabel.Name = "phraseLabel";
            // 
            // phrase
            // 
            this.phrase.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            resources.ApplyResources(this.phrase, "phrase");
            this.phrase.Name = "phrase";
            this.phrase.TextChanged += new System.EventHandler(this.phrase_TextChanged);
            // 
            // directionLabel
            // 
            resources.ApplyResources(this.directionLabel, "directionLabel");
            this.directionLabel.BackColor = System.Drawing.Color.Transparent;
            this.directionLabel.Name = "directionLabel";
            // 
            // lang2
            // 
            resources.ApplyResources(this.lang2, "lang2");
            this.lang2.BackColor = System.Drawing.Color.Transparent;
            this.lang2.Name = "lang2";
            this.lang2.TabStop = true;
            this.lang2.UseVisualStyleBackColor = false;
            // 
            // lang1
            // 
            resources.ApplyResources(this.lang1, "lang1");
            this.lang1.BackColor = System.Drawing.Color.Transparent;
            this.lang1.Name = "lang1";
            this.lang1.TabStop = true;
            this.lang1.UseVisualStyleBackColor = false;
            this.lang1.CheckedChanged += new System.EventHandler(this.lang_CheckedChanged);
            // 
            // GlossaryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bClose;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GlossaryForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.GlossaryForm_Shown);
            this.Activated += new System.EventHandler(this.GlossaryForm_Activated);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
