/*
 * Edits a single-choice component in place. init copies the component's options, correct index and
 * display flags into the controls, and the OK handler copies them back. The options text box
 * drives the correct-answer list, which is rebuilt on every text change. The ItemCheck handler
 * keeps at most one entry of that list checked. Only bOK_Click assigns the component's fields, so
 * closing with Cancel leaves them as they were.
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
    /// Edits a single choice: its options, the correct one and how they are shown.
    /// </summary>
    public class RadioForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<RadioComponent>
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
        private CheckBox cbShowButton;
        private CheckBox cbShowIcon;
        private Label labelSpace;
        private NumericUpDown numSpace;
        private Button bOK;
        private Button bCancel;

        /// <summary>
        /// The component being edited. init stores it, and bOK_Click writes the edited values into
        /// its fields.
        /// </summary>
        public RadioComponent result;

        public RadioForm()
        {
            InitializeComponent();
            InitializeForm(panel);
        }

        public void init(RadioComponent comp, IComponentHost host)
        {
            this.result = comp;
            comp.fillTextBoxFromOptions(tbOptions);
            // The loop only marks items that tbOptions_TextChanged has already added from the
            // option lines. Each check raises clbCorrect_ItemCheck, so a correct list of {0, 2}
            // ends with only index 2 checked.
            for (int i = 0; i < clbCorrect.Items.Count; i++)
                clbCorrect.SetItemChecked(i, comp.correct.Contains((short)i));
            cbShuffle.Checked = comp.shuffleAnswers;
            cbExample.Checked = comp.example;
            cbHorizontal.Checked = comp.horizontal;
            cbBorder.Checked = comp.border;
            cbInline.Checked = comp.inline;
            cbShowButton.Checked = comp.showRadioButton;
            cbShowIcon.Checked = comp.showAnswerIcon;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its range of 0
            // to 100.
            numSpace.Value = comp.additionalSpacing;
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
            // Positions that were checked before the rebuild are applied again to whatever line
            // now sits there. For example, with lines a, b and c and b checked, deleting line a
            // leaves b and c with c checked. Empty lines are skipped, so positions match the
            // indices that bOK_Click stores.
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
            if (e.NewValue != CheckState.Checked) return;
            // CheckedIndices is copied first because unchecking items changes it during the loop.
            // Each uncheck raises this handler again with an Unchecked value, and that call
            // returns at once.
            foreach (int i in new List<int>(clbCorrect.CheckedIndices.Cast<int>()))
                if (i != e.Index) clbCorrect.SetItemCheckState(i, CheckState.Unchecked);
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            result.getOptionsFromTextBox(tbOptions);
            result.correct.Clear();
            // Indices are positions among the non-empty option lines, the same positions the
            // checked list shows.
            foreach (int i in clbCorrect.CheckedIndices) result.correct.Add((short)i);
            result.shuffleAnswers = cbShuffle.Checked;
            result.example = cbExample.Checked;
            result.horizontal = cbHorizontal.Checked;
            result.border = cbBorder.Checked;
            result.inline = cbInline.Checked;
            result.showRadioButton = cbShowButton.Checked;
            result.showAnswerIcon = cbShowIcon.Checked;
            result.additionalSpacing = decimal.ToInt16(numSpace.Value);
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
            this.cbShowButton = new CheckBox();
            this.cbShowIcon = new CheckBox();
            this.labelSpace = new Label();
            this.numSpace = new NumericUpDown();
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
            // cbShowButton
            this.cbShowButton.Location = new System.Drawing.Point(222, 244);
            this.cbShowButton.Size = new System.Drawing.Size(186, 20);
            this.cbShowButton.Name = "cbShowButton";
            this.cbShowButton.Text = "Show the buttons";
            this.panel.Controls.Add(this.cbShowButton);
            // cbShowIcon
            this.cbShowIcon.Location = new System.Drawing.Point(12, 270);
            this.cbShowIcon.Size = new System.Drawing.Size(190, 20);
            this.cbShowIcon.Name = "cbShowIcon";
            this.cbShowIcon.Text = "Show the answer icon";
            this.panel.Controls.Add(this.cbShowIcon);
            // labelSpace
            this.labelSpace.Location = new System.Drawing.Point(222, 272);
            this.labelSpace.Size = new System.Drawing.Size(90, 17);
            this.labelSpace.Name = "labelSpace";
            this.labelSpace.Text = "Spacing:";
            this.panel.Controls.Add(this.labelSpace);
            // numSpace
            this.numSpace.Location = new System.Drawing.Point(315, 270);
            this.numSpace.Size = new System.Drawing.Size(60, 20);
            this.numSpace.Name = "numSpace";
            this.numSpace.Maximum = 100;
            this.panel.Controls.Add(this.numSpace);
            // bOK
            this.bOK.Location = new System.Drawing.Point(220, 301);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(318, 301);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(420, 338);
            this.panel.Name = "panel";
            // RadioForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(420, 338);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "RadioForm";
            this.Text = "Single choice";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
