using System;
using System.Windows.Forms;
using DORDANOR.data;

namespace DORDANOR.forms.activation
{
    public partial class ActivateCourseForm : CustomForm
    {
        private short prodId;

        public ActivateCourseForm(short prodId, string courseName)
            : base()
        {
            this.prodId = prodId;

            InitializeComponent();
            Text = courseName;

            InitializeForm(panel1);
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            // The caller checks the stored fingerprint afterwards; only a computer whose hardware
            // cannot be read ends the activation here.
            if (Activation.Activate(SerialBox.Text.Trim(), prodId) == -2)
            {
                Txt.MessageError(Txt.get("activation.error.no-wmi"));
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
