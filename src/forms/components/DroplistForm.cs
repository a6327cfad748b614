/*
 * Edits a drop-down list component in place. init copies its options, correct marks and flags into
 * the controls, and OK writes them back into the same object. The correct list is rebuilt from the
 * non-empty option lines on each text change, with marks kept by position, and ItemCheck lets only
 * one item be checked.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a drop-down list: its options and the correct one.
    /// </summary>
    public class DroplistForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<DroplistComponent>
    {
        private Panel panel;
        private Label labelOptions;
        private TextBox tbOptions;
        private Label labelCorrect;
        private CheckedListBox clbCorrect;
        private CheckBox cbShuffle;
        private CheckBox cbExample;
        private Button bOK;
        private Button bCancel;

        public DroplistComponent result;

        public DroplistForm()
        {
            InitializeComponent();
            InitializeForm(panel);
        }

        public void init(DroplistComponent comp, IComponentHost host)
        {
            this.result = comp;
            comp.fillTextBoxFromOptions(tbOptions);
            // Only positions that exist in the rebuilt list can be checked; an index in correct at
            // or past its count is ignored.
            for (int i = 0; i < clbCorrect.Items.Count; i++)
                clbCorrect.SetItemChecked(i, comp.correct.Contains((short)i));
            cbShuffle.Checked = comp.shuffleAnswers;
            cbExample.Checked = comp.example;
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
            // Saved marks are reapplied by index, so with A, B, C and C checked, deleting A leaves
            // the new third line checked if one exists, otherwise nothing.
            List<int> marked = new List<int>();
            foreach (int i in clbCorrect.CheckedIndices) marked.Add(i);
            clbCorrect.Items.Clear();
            foreach (string line in tbOptions.Lines)
                if (line.Length > 0) clbCorrect.Items.Add(line, marked.Contains(clbCorrect.Items.Count));
        }

        /// <summary>
        /// Only one option can be the correct one.
        /// </summary>
        private void clbCorrect_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Unchecking needs no action, and this return also ends the nested ItemCheck raised by
            // the unchecking below.
            if (e.NewValue != CheckState.Checked) return;
            // CheckedIndices is copied because unchecking changes it while it is walked; the item
            // being checked is not in it yet, since ItemCheck fires before the state changes.
            foreach (int i in new List<int>(clbCorrect.CheckedIndices.Cast<int>()))
                if (i != e.Index) clbCorrect.SetItemCheckState(i, CheckState.Unchecked);
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            result.getOptionsFromTextBox(tbOptions);
            result.correct.Clear();
            // At most the one checked position is normally stored here; nothing checked leaves
            // correct empty.
            foreach (int i in clbCorrect.CheckedIndices) result.correct.Add((short)i);
            result.shuffleAnswers = cbShuffle.Checked;
            result.example = cbExample.Checked;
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
            this.clbCorrect.ItemCheck += new ItemCheckEventHandler(this.clbCorrect_ItemCheck);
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
            // bOK
            this.bOK.Location = new System.Drawing.Point(220, 223);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(318, 223);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(420, 260);
            this.panel.Name = "panel";
            // DroplistForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(420, 260);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "DroplistForm";
            this.Text = "Drop-down list";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
