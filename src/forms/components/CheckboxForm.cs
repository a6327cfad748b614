/*
 * Edits a multiple-choice component in place. init copies its options, correct marks and display
 * flags into the controls, and OK writes them back into the same object before setting
 * DialogResult. The correct list is rebuilt on every change to the options box, so its marks are
 * kept by position among the non-empty lines.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a multiple choice: its options, the correct ones and how they are shown.
    /// </summary>
    public class CheckboxForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<CheckboxComponent>
    {
        private Panel panel;
        private Label labelOptions;
        private TextBox tbOptions;
        private Label labelCorrect;
        private CheckedListBox clbCorrect;
        private CheckBox cbShuffle;
        private CheckBox cbExample;
        private CheckBox cbHorizontal;
        private CheckBox cbBorder;
        private CheckBox cbInline;
        private Button bOK;
        private Button bCancel;

        public CheckboxComponent result;

        public CheckboxForm()
        {
            InitializeComponent();
            InitializeForm(panel);
        }

        public void init(CheckboxComponent comp, IComponentHost host)
        {
            this.result = comp;
            comp.fillTextBoxFromOptions(tbOptions);
            // The loop sees only the items the correct list holds after the text box is filled, so
            // an index in correct at or past that count is never checked.
            for (int i = 0; i < clbCorrect.Items.Count; i++)
                clbCorrect.SetItemChecked(i, comp.correct.Contains((short)i));
            cbShuffle.Checked = comp.shuffleAnswers;
            cbExample.Checked = comp.example;
            cbHorizontal.Checked = comp.horizontal;
            cbBorder.Checked = comp.border;
            cbInline.Checked = comp.inline;
        }

        /// <summary>
        /// The lines selected in the page become the options.
        /// </summary>
        public void setContent(string text)
        {
            if (!String.IsNullOrEmpty(text)) tbOptions.Text = text.Trim();
        }

        /// <summary>
        /// The correct list shows the non-empty lines, as the component keeps them; the marks stay
        /// by position.
        /// </summary>
        private void tbOptions_TextChanged(object sender, EventArgs e)
        {
            // Checked positions are saved before the list is cleared and reapplied by index. With
            // lines A, B, C and B checked, inserting X before A checks the new second line, A.
            List<int> marked = new List<int>();
            foreach (int i in clbCorrect.CheckedIndices) marked.Add(i);
            clbCorrect.Items.Clear();
            foreach (string line in tbOptions.Lines)
                if (line.Length > 0) clbCorrect.Items.Add(line, marked.Contains(clbCorrect.Items.Count));
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // Options are read back first; correct is then rebuilt from the checked positions, and
            // it stays empty when nothing is checked.
            result.getOptionsFromTextBox(tbOptions);
            result.correct.Clear();
            foreach (int i in clbCorrect.CheckedIndices) result.correct.Add((short)i);
            result.shuffleAnswers = cbShuffle.Checked;
            result.example = cbExample.Checked;
            result.horizontal = cbHorizontal.Checked;
            result.border = cbBorder.Checked;
            result.inline = cbInline.Checked;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelOptions = new Label();
            this.tbOptions = new TextBox();
            this.labelCorrect = new Label();
            this.clbCorrect = new CheckedListBox();
            this.cbShuffle = new CheckBox();
            this.cbExample = new CheckBox();
            this.cbHorizontal = new CheckBox();
            this.cbBorder = new CheckBox();
            this.cbInline = new CheckBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelOptions
            this.labelOptions.Location = new System.Drawing.Point(12, 12);
            this.labelOptions.Size = new System.Drawing.Size(200, 17);
            this.labelOptions.Name = "labelOptions";
            this.labelOptions.Text = "Options (one a line):";
            this.panel.Controls.Add(this.labelOptions);
            // tbOptions
            this.tbOptions.Location = new System.Drawing.Point(12, 32);
            this.tbOptions.Size = new System.Drawing.Size(200, 150);
            this.tbOptions.Name = "tbOptions";
            this.tbOptions.Multiline = true;
            this.tbOptions.ScrollBars = ScrollBars.Vertical;
            this.tbOptions.AcceptsReturn = true;
            this.tbOptions.TextChanged += new EventHandler(this.tbOptions_TextChanged);
            this.panel.Controls.Add(this.tbOptions);
            // labelCorrect
            this.labelCorrect.Location = new System.Drawing.Point(222, 12);
            this.labelCorrect.Size = new System.Drawing.Size(186, 17);
            this.labelCorrect.Name = "labelCorrect";
            this.labelCorrect.Text = "Correct:";
            this.panel.Controls.Add(this.labelCorrect);
            // clbCorrect
            this.clbCorrect.Location = new System.Drawing.Point(222, 32);
            this.clbCorrect.Size = new System.Drawing.Size(186, 150);
            this.clbCorrect.Name = "clbCorrect";
            this.clbCorrect.CheckOnClick = true;
            this.panel.Controls.Add(this.clbCorrect);
            // cbShuffle
            this.cbShuffle.Location = new System.Drawing.Point(12, 192);
            this.cbShuffle.Size = new System.Drawing.Size(190, 20);
            this.cbShuffle.Name = "cbShuffle";
            this.cbShuffle.Text = "Shuffle the options";
            this.panel.Controls.Add(this.cbShuffle);
            // cbExample
            this.cbExample.Location = new System.Drawing.Point(222, 192);
            this.cbExample.Size = new System.Drawing.Size(186, 20);
            this.cbExample.Name = "cbExample";
            this.cbExample.Text = "Example";
            this.panel.Controls.Add(this.cbExample);
            // cbHorizontal
            this.cbHorizontal.Location = new System.Drawing.Point(12, 218);
            this.cbHorizontal.Size = new System.Drawing.Size(190, 20);
            this.cbHorizontal.Name = "cbHorizontal";
            this.cbHorizontal.Text = "Horizontal";
            this.panel.Controls.Add(this.cbHorizontal);
            // cbBorder
            this.cbBorder.Location = new System.Drawing.Point(222, 218);
            this.cbBorder.Size = new System.Drawing.Size(186, 20);
            this.cbBorder.Name = "cbBorder";
            this.cbBorder.Text = "Border";
            this.panel.Controls.Add(this.cbBorder);
            // cbInline
            this.cbInline.Location = new System.Drawing.Point(12, 244);
            this.cbInline.Size = new System.Drawing.Size(190, 20);
            this.cbInline.Name = "cbInline";
            this.cbInline.Text = "Inline";
            this.panel.Controls.Add(this.cbInline);
            // bOK
            this.bOK.Location = new System.Drawing.Point(220, 275);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(318, 275);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(420, 312);
            this.panel.Name = "panel";
            // CheckboxForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(420, 312);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "CheckboxForm";
            this.Text = "Multiple choice";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
