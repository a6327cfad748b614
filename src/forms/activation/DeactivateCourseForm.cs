/*
 * Dialog that deactivates a product and then its patches on a worker thread, closing with Yes if
 * every call succeeded and No otherwise. The OK click shows the wait label and disables both
 * buttons. deactivateWorker then makes the calls off the UI thread and passes the outcome to
 * deactivateResult, which marshals back to the UI thread before setting DialogResult. The public
 * error field receives whatever Activation.Deactivate writes through its ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.data.Windows7;
using DORDANOR.forms;
using DORDANOR.data;
using System.Diagnostics;
using System.Threading;

namespace DORDANOR.forms.activation
{
    public partial class DeactivateCourseForm : CustomForm
    {
        public string error;
        private short prodId;
        private List<short> patches;

        public DeactivateCourseForm(short prodId, string courseName, List<short> patches)
            : base()
        {
            this.prodId = prodId;
            this.patches = patches;

            InitializeComponent();
            Text = courseName;

            InitializeForm(panel1);
        }

        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The help address comes from a text key and must be absolute; a malformed address
                // or a failed launch is shown as an error message instead of propagating.
                Uri helpUri = new Uri(Txt.get("activation.info.activation-faq-url"), UriKind.Absolute);                
                Process.Start(new ProcessStartInfo()
                {
                    FileName = "rundll32",
                    Arguments = "url.dll,FileProtocolHandler " + helpUri.AbsoluteUri,
                    UseShellExecute = false
                });
            }
            catch (Exception ex)
            {
                Txt.MessageError(ex.Message);
            }
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            PleaseWaitLabel.Visible = true;
            bOk.Enabled = false;
            bCancel.Enabled = false;
            Thread wt = new Thread(new ThreadStart(deactivateWorker));
            wt.Start();
        }

        private void deactivateWorker()
        {
            bool status = Activation.Deactivate(prodId, ref error);
            foreach (short patchId in patches)
                status = status && Activation.Deactivate(patchId, ref error);
            deactivateResult(status);
        }

        private delegate void deactivateResultCallback(bool res);
        
        public void deactivateResult(bool status)
        {
         
            // When called from the worker thread, the method re-enters itself through Invoke, so
            // the dialog is only set and closed on the UI thread.
            if (bOk.InvokeRequired)
            {
                deactivateResultCallback d = new deactivateResultCallback(deactivateResult);
                Invoke(d, new object[] { status });
            }
            else
            {
                DialogResult = status ? DialogResult.Yes : DialogResult.No;
                Close();
            }  
        }
    }
}
