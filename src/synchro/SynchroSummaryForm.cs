/*
 * Shows a summary dialog after a synchronization run. The constructor builds the controls and
 * keeps the user log. The Load handler adds one list row per log entry, totals the sent and
 * received counts and media sizes, and fills the info label's format string with them. Clicking
 * the see-more link hides the link and shows that label.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace DORDANOR.synchro
{
    public partial class SynchroSummaryForm : DORDANOR.forms.CustomForm
    {
        private UserLog userLog;


        public SynchroSummaryForm(UserLog userLog)
        {
            InitializeComponent();

            // InitializeForm receives panel, so it has to run after InitializeComponent, which
            // creates the panel.
            InitializeForm(panel);
            
            this.userLog = userLog;
        }

        private void SynchroSummaryForm_Load(object sender, EventArgs e)
        {
            listView.BeginUpdate();

            long totalSentCount = 0;
            long totalReceivedCount = 0;
            long filesUploadSize = 0;
            long filesDownloadSize = 0;

            foreach (UserLog.Entry entry in userLog)
            {
                ListViewItem listViewItem = new ListViewItem(entry.name);

                totalSentCount += entry.sendPages + entry.sentItems;
                totalReceivedCount += entry.receivedItems + entry.receivedPages;

                filesUploadSize += entry.uploadedMediaSize;
                filesDownloadSize += entry.downloadedMediaSize;

                // A failed entry keeps its row but is shown in red with its code appended, so an
                // entry named Course with error 3 reads "Course (3)".
                if (entry.errorCode != 0)
                {
					listViewItem.Text = string.Format("{0} ({1})", listViewItem.Text, entry.errorCode.ToString());
                    listViewItem.ForeColor = Color.Red;
                }

                listView.Items.Add(listViewItem);
            }

            // Rows are sorted by name only after all of them are added, still inside BeginUpdate,
            // so the list redraws once.
            listView.Sorting = SortOrder.Ascending;
            listView.Sort();
            listView.EndUpdate();

            // The resource text holds literal backslash-n pairs, which become real line breaks
            // here. Its placeholders 0 to 4 take sent bytes plus uploaded media, sent items plus
            // pages, received bytes plus downloaded media, received items plus pages, and total
            // time.
            string labInfoLocal = labInfo.Text.Replace("\\n", "\n");
			labInfo.Text = string.Format(labInfoLocal,
							Utils.FormatBytesSize(userLog.bytesSent + filesUploadSize),
							totalSentCount,
							Utils.FormatBytesSize(userLog.bytesReceived + filesDownloadSize),
							totalReceivedCount,
							Utils.FormatTimeSpan(userLog.totalTime));
			butOk.Focus();
        }

        private void linkSeeMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkSeeMore.Visible = false;
            labInfo.Visible = true;
        }
    }
}
