/*
 * A dialog that loads a TrueFalseComponent's texts, correct answer and two flags into its controls
 * in init. It writes them back to the same object only when OK is clicked. Cancel closes the
 * dialog without changing the component. init must run before OK, because bOK_Click writes through
 * result, and only init sets it.
 */
using System;
using System.Windows.Forms;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components
{
    /// <summary>
    /// Edits a true/false choice: the texts of both answers, which one is correct and whether the
    /// texts are shown.
    /// </summary>
    public class TrueFalseForm : CustomForm, DORDANOR.forms.components.interfaces.IComponentForm<TrueFalseComponent>
    {
        private Panel panel;
        private Label labelTrue;
        private TextBox tbTrue;
        private Label labelFalse;
        private TextBox tbFalse;
        private RadioButton rbTrue;
        private RadioButton rbFalse;
        private CheckBox cbLabels;
        private CheckBox cbExample;
        private Button bOK;
        private Button bCancel;

        public TrueFalseComponent result;

        public TrueFalseForm()
        {
            InitializeComponent();
            InitializeForm(panel);
        }

        public void init(TrueFalseComponent comp, IComponentHost host)
        {
            this.result = comp;
            tbTrue.Text = comp.trueText ?? String.Empty;
            tbFalse.Text = comp.falseText ?? String.Empty;
            // The radio pair reads correct == 1 as the true answer; any other value, including 0
            // or a negative number, selects the false answer.
            rbTrue.Checked = comp.correct == 1;
            rbFalse.Checked = comp.correct != 1;
            cbLabels.Checked = comp.displayLabels;
            cbExample.Checked = comp.example;
        }

        public void setContent(string text)
        {
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            result.trueText = tbTrue.Text;
            result.falseText = tbFalse.Text;
            // Stores 1 when true is correct and 0 otherwise, so after OK any earlier value other
            // than 1 becomes 0.
            result.correct = (short)(rbTrue.Checked ? 1 : 0);
            result.displayLabels = cbLabels.Checked;
            result.example = cbExample.Checked;
            // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.panel = new Panel();
            this.labelTrue = new Label();
            this.tbTrue = new TextBox();
            this.labelFalse = new Label();
            this.tbFalse = new TextBox();
            this.rbTrue = new RadioButton();
            this.rbFalse = new RadioButton();
            this.cbLabels = new CheckBox();
            this.cbExample = new CheckBox();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // labelTrue
            this.labelTrue.Location = new System.Drawing.Point(12, 15);
            this.labelTrue.Size = new System.Drawing.Size(90, 17);
            this.labelTrue.Name = "labelTrue";
            this.labelTrue.Text = "True text:";
            this.panel.Controls.Add(this.labelTrue);
            // tbTrue
            this.tbTrue.Location = new System.Drawing.Point(105, 12);
            this.tbTrue.Size = new System.Drawing.Size(243, 20);
            this.tbTrue.Name = "tbTrue";
            this.panel.Controls.Add(this.tbTrue);
            // labelFalse
            this.labelFalse.Location = new System.Drawing.Point(12, 43);
            this.labelFalse.Size = new System.Drawing.Size(90, 17);
            this.labelFalse.Name = "labelFalse";
            this.labelFalse.Text = "False text:";
            this.panel.Controls.Add(this.labelFalse);
            // tbFalse
            this.tbFalse.Location = new System.Drawing.Point(105, 40);
            this.tbFalse.Size = new System.Drawing.Size(243, 20);
            this.tbFalse.Name = "tbFalse";
            this.panel.Controls.Add(this.tbFalse);
            // rbTrue
            this.rbTrue.Location = new System.Drawing.Point(12, 70);
            this.rbTrue.Size = new System.Drawing.Size(160, 20);
            this.rbTrue.Name = "rbTrue";
            this.rbTrue.Text = "True is correct";
            this.panel.Controls.Add(this.rbTrue);
            // rbFalse
            this.rbFalse.Location = new System.Drawing.Point(180, 70);
            this.rbFalse.Size = new System.Drawing.Size(160, 20);
            this.rbFalse.Name = "rbFalse";
            this.rbFalse.Text = "False is correct";
            this.panel.Controls.Add(this.rbFalse);
            // cbLabels
            this.cbLabels.Location = new System.Drawing.Point(12, 98);
            this.cbLabels.Size = new System.Drawing.Size(160, 20);
            this.cbLabels.Name = "cbLabels";
            this.cbLabels.Text = "Show the texts";
            this.panel.Controls.Add(this.cbLabels);
            // cbExample
            this.cbExample.Location = new System.Drawing.Point(180, 98);
            this.cbExample.Size = new System.Drawing.Size(160, 20);
            this.cbExample.Name = "cbExample";
            this.cbExample.Text = "Example";
            this.panel.Controls.Add(this.cbExample);
            // bOK
            this.bOK.Location = new System.Drawing.Point(160, 163);
            this.bOK.Size = new System.Drawing.Size(90, 25);
            this.bOK.Name = "bOK";
            this.bOK.Text = "OK";
            this.bOK.Click += new EventHandler(this.bOK_Click);
            this.panel.Controls.Add(this.bOK);
            // bCancel
            this.bCancel.Location = new System.Drawing.Point(258, 163);
            this.bCancel.Size = new System.Drawing.Size(90, 25);
            this.bCancel.Name = "bCancel";
            this.bCancel.Text = "Cancel";
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.panel.Controls.Add(this.bCancel);
            // panel
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Size = new System.Drawing.Size(360, 200);
            this.panel.Name = "panel";
            // TrueFalseForm
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(360, 200);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TrueFalseForm";
            this.Text = "True or false";
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
