/*
 * Shows one update patch: the course name as the title, then name, version, size and description.
 * The price and the buy link appear only for paid patches. OK and Cancel only close the dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using DORDANOR.data;

namespace DORDANOR.forms.updating
{
    public partial class UpdateDetailsForm : CustomForm
    {
        private UpdatePatch patch;

        public UpdateDetailsForm(UpdatePatch patch)
            : base()
        {
            this.patch = patch;

            InitializeComponent();
            Text = patch.courseName;
            NameLabel.Text = string.Format("{0} ({1}, {2})", patch.name, patch.version, patch.size);
            DescriptionBox.Text = patch.description;
            PriceLabel.Text = patch.price;
            PriceLabel.Visible = patch.IsPaid;
            // The link is hidden for a paid patch whose buyUrl is empty.
            BuyLink.Visible = patch.IsPaid && patch.buyUrl != string.Empty;

            InitializeForm(panel1);
        }

        private void BuyLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The Uri constructor throws on a relative or malformed address, so such a buyUrl
                // ends in the error message below instead of starting a process.
                Process.Start(new Uri(patch.buyUrl, UriKind.Absolute).AbsoluteUri);
            }
            catch (Exception ex)
            {
                Txt.MessageError(ex.Message);
            }
        }
    }
}
