/*
 * Lets the user pick one backup from those the manager reports, listed newest first by each file's
 * last write time. On load each path is paired with its timestamp and the pairs are sorted. The
 * list box shows only the formatted date and time, so a row's index is also the pair's index. A
 * double click or Enter goes through the restore button's click, which stores the path and closes
 * the dialog with OK.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using DORDANOR.data;

namespace DORDANOR.forms.backup {

  public partial class SelectBackupForm: CustomForm {

    private BackupManager mgr;
    List<KeyValuePair<String, DateTime>> bakFiles;
    private string selectedFile;
    public string SelectedBakFile { get { return selectedFile; } }


    public SelectBackupForm(BackupManager _mgr) {

      InitializeComponent();
      InitializeForm(panel);
      mgr = _mgr;
      selectedFile = String.Empty;
      bakFiles = new List<KeyValuePair<String, DateTime>>();
    }

    private void SelectBackupForm_Load(object sender, EventArgs e) {
      var myPaths =  mgr.getUsedBakFileNames();

      // With no backups nothing is listed, so SelectedIndex stays -1 and a restore click does
      // nothing.
      if(myPaths.Count==0)
        return;

      bakFiles = new List<KeyValuePair<string, DateTime>>(myPaths.Count);

      foreach(String curFile in myPaths) {
        KeyValuePair<String, DateTime> pair = 
          new KeyValuePair<String, DateTime>(curFile, File.GetLastWriteTime(curFile)); 
        bakFiles.Add(pair);
      }
      // Comparing b against a sorts in descending order, so the latest write gets row 0 and is
      // preselected.
      bakFiles.Sort(
        (a, b) => b.Value.CompareTo(a.Value)
      );

      foreach(KeyValuePair<String, DateTime> pair in bakFiles) {
        String curItem = String.Format("{0}  {1}",
          pair.Value.ToLongDateString(),
          pair.Value.ToLongTimeString()
        );

        lbBackupList.Items.Add(curItem);
      }

      if(lbBackupList.Items.Count>0)
        lbBackupList.SelectedIndex = 0;
    }

    private void bRestore_Click(object sender, EventArgs e) {
      int ind = lbBackupList.SelectedIndex;
      if(ind>=0 && ind<bakFiles.Count) {
        selectedFile = bakFiles[ind].Key;
        DialogResult = DialogResult.OK;
      }
    }

    private void lbBackupList_DoubleClick(object sender, EventArgs e) {
      bRestore.PerformClick();
    }

    private void lbBackupList_KeyDown(object sender, KeyEventArgs e) {
      if(e.KeyCode == Keys.Return) {
        bRestore.PerformClick();
        e.Handled = true;
      }
    }
  }
}
