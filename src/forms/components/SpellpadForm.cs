/*
 * Edits a spelling-box component. init loads the accepted answers, initial text, width, case and
 * example flags and character pad into the controls. The OK handler writes them back, with the
 * answers trimmed. The pad list starts with a course-language entry ahead of the languages, and
 * both directions apply the same offset of one between list position and stored pad value.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DORDANOR.data;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a spelling box: the correct answers (one a line, the first is the main one), the initial
    /// text, the width, case matching and the character pad.
    /// </summary>
    public class SpellpadForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<SpellpadComponent>
    {
        private Panel panel;
        private Label labelCorrect;
        private TextBox tbCorrect;
        private Label labelDefault;
        private TextBox tbDefault;
        private Label labelWidth;
        private NumericUpDown numWidth;
        private Label labelCharPad;
        private ComboBox cbCharPad;
        private CheckBox cbMatchCase;
        private CheckBox cbExample;
        private Button bOK;
        private Button bCancel;

        public SpellpadComponent result;

        public SpellpadForm()
        {
            InitializeComponent();
            InitializeForm(panel);
            // Item 0 stands for a charPad of -1. init adds 1 and bOK_Click subtracts 1, so a
            // stored value v shows as item v + 1.
            cbCharPad.Items.Add("(the course language)");
            for (int lang = Language.English; lang <= Language.Lithuanian; lang++)
                cbCharPad.Items.Add(Language.ToString(lang));
        }

        public void init(SpellpadComponent comp, IComponentHost host)
        {
            this.result = comp;
            tbCorrect.Lines = comp.correct ?? new string[0];
            tbDefault.Text = comp.defValue ?? String.Empty;
            // numWidth accepts 0 to 999, and a width outside that range throws
            // ArgumentOutOfRangeException.
            numWidth.Value = comp.width;
            cbMatchCase.Checked = comp.matchCase;
            cbExample.Checked = comp.example;
            cbCharPad.SelectedIndex = comp.charPad + 1;
        }

        /// <summary>
        /// The text selected in the page becomes the correct answer.
        /// </summary>
        public void setContent(string text)
        {
            if (!String.IsNullOrEmpty(text)) tbCorrect.Text = text.Trim();
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // Lines are trimmed and blanks dropped, so " cat", "" and "Cat " give {"cat", "Cat"}.
            // If no answers remain, null is stored, and init shows null as an empty box.
            List<string> correct = new List<string>();
            foreach (string line in tbCorrect.Lines)
                if (line.Trim().Length > 0) correct.Add(line.Trim());
            result.correct = correct.Count > 0 ? correct.ToArray() : null;
            result.defValue = tbDefault.Text;
            result.width = decimal.ToInt32(numWidth.Value);
            result.matchCase = cbMatchCase.Checked;
            result.example = cbExample.Checked;
            result.charPad = cbCharPad.SelectedIndex - 1;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelCorrect = new Label();
            this.tbCorrect = new TextBox();
            this.labelDefault = new Label();
            this.tbDefault = new TextBox();
            this.labelWidth = new Label();
            this.numWidth = new NumericUpDown();
            this.labelCharPad = new Label();
            this.cbCharPad = new ComboBox();
            this.cbMatchCase = new CheckBox();
            this.cbExample = new CheckBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelCorrect
            this.labelCorrect.Location = new System.Drawing.Point(12, 12);
            this.labelCorrect.Size = new System.Drawing.Size(356, 17);
            this.labelCorrect.Name = "labelCorrect";
            this.labelCorrect.Text = "Correct answers (one a line):";
            this.panel.Controls.Add(this.labelCorrect);
            // tbCorrect
            this.tbCorrect.Location = new System.Drawing.Point(12, 32);
            this.tbCorrect.Size = new System.Drawing.Size(356, 80);
            this.tbCorrect.Name = "tbCorrect";
            this.tbCorrect.Multiline = true;
            this.tbCorrect.ScrollBars = ScrollBars.Vertical;
            this.tbCorrect.AcceptsReturn = true;
            this.panel.Controls.Add(this.tbCorrect);
            // labelDefault
            this.labelDefault.Location = new System.Drawing.Point(12, 122);
            this.labelDefault.Size = new System.Drawing.Size(110, 17);
            this.labelDefault.Name = "labelDefault";
            this.labelDefault.Text = "Initial text:";
            this.panel.Controls.Add(this.labelDefault);
            // tbDefault
            this.tbDefault.Location = new System.Drawing.Point(125, 119);
            this.tbDefault.Size = new System.Drawing.Size(243, 20);
            this.tbDefault.Name = "tbDefault";
            this.panel.Controls.Add(this.tbDefault);
            // labelWidth
            this.labelWidth.Location = new System.Drawing.Point(12, 150);
            this.labelWidth.Size = new System.Drawing.Size(110, 17);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Text = "Width (chars):";
            this.panel.Controls.Add(this.labelWidth);
            // numWidth
            this.numWidth.Location = new System.Drawing.Point(125, 147);
            this.numWidth.Size = new System.Drawing.Size(70, 20);
            this.numWidth.Name = "numWidth";
            this.numWidth.Maximum = 999;
            this.panel.Controls.Add(this.numWidth);
            // labelCharPad
            this.labelCharPad.Location = new System.Drawing.Point(12, 178);
            this.labelCharPad.Size = new System.Drawing.Size(110, 17);
            this.labelCharPad.Name = "labelCharPad";
            this.labelCharPad.Text = "Character pad:";
            this.panel.Controls.Add(this.labelCharPad);
            // cbCharPad
            this.cbCharPad.Location = new System.Drawing.Point(125, 175);
            this.cbCharPad.Size = new System.Drawing.Size(243, 21);
            this.cbCharPad.Name = "cbCharPad";
            this.cbCharPad.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel.Controls.Add(this.cbCharPad);
            // cbMatchCase
            this.cbMatchCase.Location = new System.Drawing.Point(12, 206);
            this.cbMatchCase.Size = new System.Drawing.Size(170, 20);
            this.cbMatchCase.Name = "cbMatchCase";
            this.cbMatchCase.Text = "Match case";
            this.panel.Controls.Add(this.cbMatchCase);
            // cbExample
            this.cbExample.Location = new System.Drawing.Point(190, 206);
            this.cbExample.Size = new System.Drawing.Size(170, 20);
            this.cbExample.Name = "cbExample";
            this.cbExample.Text = "Example";
            this.panel.Controls.Add(this.cbExample);
            // bOK
            this.bOK.Location = new System.Drawing.Point(180, 263);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(278, 263);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(380, 300);
            this.panel.Name = "panel";
            // SpellpadForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(380, 300);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "SpellpadForm";
            this.Text = "Spelling box";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
