/*
 * Imports a text file of question and answer records as new pages under the current course item.
 * The user picks a file, which enables OK. The OK handler locks the dialog, saves an undo snapshot
 * and runs importQAData. importQAData reads the file line by line and collects Q: and A: lines
 * into two buffers, while a T: line sets the template. Each blank line hands the buffers to
 * createPage, which saves a page body, adds a tree node and saves the course, so pages are stored
 * one at a time. On success a second snapshot is taken, and the imported count is reported and
 * used for default page names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.files;
using DORDANOR.data.files.helpers;
using DORDANOR.data.course.undo_redo;
using DORDANOR.data.course.items;
using System.Text.RegularExpressions;

namespace DORDANOR.forms.import
{
    public class ImportTxt : CustomForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.OpenFileDialog chooseFileDialog;
        private System.Windows.Forms.Label wybierzLabel;
        private System.Windows.Forms.TextBox chosenFile;
        private System.Windows.Forms.Button bChoose;
        private System.Windows.Forms.CheckBox importTags;
        private System.Windows.Forms.Label QCPLabel;
        private System.Windows.Forms.ComboBox QCodePage;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.CheckBox assignTitles;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label DoneLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label PagesLabel;
        private System.Windows.Forms.Label label2;
        private DORDANOR.controllers.interfaces.ICourseData data;
        /// <summary>
        /// Count of pages actually created; it feeds the final message and the default name of each
        /// new page.
        /// </summary>
        private int imported;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportTxt));
            this.chooseFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.wybierzLabel = new System.Windows.Forms.Label();
            this.chosenFile = new System.Windows.Forms.TextBox();
            this.bChoose = new System.Windows.Forms.Button();
            this.importTags = new System.Windows.Forms.CheckBox();
            this.QCPLabel = new System.Windows.Forms.Label();
            this.QCodePage = new System.Windows.Forms.ComboBox();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.assignTitles = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.DoneLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.PagesLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chooseFileDialog
            // 
            resources.ApplyResources(this.chooseFileDialog, "chooseFileDialog");
            // 
            // wybierzLabel
            // 
            this.wybierzLabel.AccessibleDescription = null;
            this.wybierzLabel.AccessibleName = null;
            resources.ApplyResources(this.wybierzLabel, "wybierzLabel");
            this.wybierzLabel.Font = null;
            this.wybierzLabel.Name = "wybierzLabel";
            // 
            // chosenFile
            // 
            this.chosenFile.AccessibleDescription = null;
            this.chosenFile.AccessibleName = null;
            resources.ApplyResources(this.chosenFile, "chosenFile");
            this.chosenFile.BackgroundImage = null;
            this.chosenFile.Font = null;
            this.chosenFile.Name = "chosenFile";
            this.chosenFile.ReadOnly = true;
            // 
            // bChoose
            // 
            this.bChoose.AccessibleDescription = null;
            this.bChoose.AccessibleName = null;
            resources.ApplyResources(this.bChoose, "bChoose");
            this.bChoose.BackgroundImage = null;
            this.bChoose.Font = null;
            this.bChoose.Name = "bChoose";
            this.bChoose.UseVisualStyleBackColor = true;
            this.bChoose.Click += new System.EventHandler(this.bChoose_Click);
            // 
            // importTags
            // 
            this.importTags.AccessibleDescription = null;
            this.importTags.AccessibleName = null;
            resources.ApplyResources(this.importTags, "importTags");
            this.importTags.BackgroundImage = null;
            this.importTags.Font = null;
            this.importTags.Name = "importTags";
            this.importTags.UseVisualStyleBackColor = true;
            // 
            // QCPLabel
            // 
            this.QCPLabel.AccessibleDescription = null;
            this.QCPLabel.AccessibleName = null;
            resources.ApplyResources(this.QCPLabel, "QCPLabel");
            this.QCPLabel.Font = null;
            this.QCPLabel.Name = "QCPLabel";
            // 
            // QCodePage
            // 
            this.QCodePage.AccessibleDescription = null;
            this.QCodePage.AccessibleName = null;
            resources.ApplyResources(this.QCodePage, "QCodePage");
            this.QCodePage.BackgroundImage = null;
            this.QCodePage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.QCodePage.Font = null;
            this.QCodePage.FormattingEnabled = true;
            this.QCodePage.Items.AddRange(new object[] {
            resources.GetString("QCodePage.Items"),
            resources.GetString("QCodePage.Items1"),
            resources.GetString("QCodePage.Items2"),
            resources.GetString("QCodePage.Items3"),
            resources.GetString("QCodePage.Items4"),
            resources.GetString("QCodePage.Items5"),
            resources.GetString("QCodePage.Items6"),
            resources.GetString("QCodePage.Items7"),
            resources.GetString("QCodePage.Items8"),
            resources.GetString("QCodePage.Items9"),
            resources.GetString("QCodePage.Items10"),
            resources.GetString("QCodePage.Items11")});
            this.QCodePage.Name = "QCodePage";
            // 
            // bOK
            // 
            this.bOK.AccessibleDescription = null;
            this.bOK.AccessibleName = null;
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.BackgroundImage = null;
            this.bOK.Font = null;
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.AccessibleDescription = null;
            this.bCancel.AccessibleName = null;
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.BackgroundImage = null;
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Font = null;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // assignTitles
            // 
            this.assignTitles.AccessibleDescription = null;
            this.assignTitles.AccessibleName = null;
            resources.ApplyResources(this.assignTitles, "assignTitles");
            this.assignTitles.BackgroundImage = null;
            this.assignTitles.Font = null;
            this.assignTitles.Name = "assignTitles";
            this.assignTitles.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.bCancel);
            this.panel1.Controls.Add(this.bOK);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.DoneLabel);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.PagesLabel);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.progressBar1);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // DoneLabel
            // 
            this.DoneLabel.AccessibleDescription = null;
            this.DoneLabel.AccessibleName = null;
            resources.ApplyResources(this.DoneLabel, "DoneLabel");
            this.DoneLabel.Font = null;
            this.DoneLabel.Name = "DoneLabel";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Font = null;
            this.label4.Name = "label4";
            // 
            // PagesLabel
            // 
            this.PagesLabel.AccessibleDescription = null;
            this.PagesLabel.AccessibleName = null;
            resources.ApplyResources(this.PagesLabel, "PagesLabel");
            this.PagesLabel.Font = null;
            this.PagesLabel.Name = "PagesLabel";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // progressBar1
            // 
            this.progressBar1.AccessibleDescription = null;
            this.progressBar1.AccessibleName = null;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.BackgroundImage = null;
            this.progressBar1.Font = null;
            this.progressBar1.Name = "progressBar1";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.QCPLabel);
            this.groupBox1.Controls.Add(this.wybierzLabel);
            this.groupBox1.Controls.Add(this.QCodePage);
            this.groupBox1.Controls.Add(this.assignTitles);
            this.groupBox1.Controls.Add(this.importTags);
            this.groupBox1.Controls.Add(this.chosenFile);
            this.groupBox1.Controls.Add(this.bChoose);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.SlateGray;
            this.label1.Name = "label1";
            this.label1.UseMnemonic = false;
            // 
            // ImportTxt
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportTxt";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public ImportTxt(DORDANOR.controllers.interfaces.ICourseData dat)
        {
            InitializeComponent();

            // Index 0 is read by importQAData as the system default encoding rather than as an
            // encoding name.
            QCodePage.SelectedIndex = 0;
            data = dat;
            imported = 0;
        }

        private void bChoose_Click(object sender, EventArgs e)
        {
            DialogResult r = chooseFileDialog.ShowDialog(this);
            if (r == DialogResult.OK)
            {
                chosenFile.Text = chooseFileDialog.FileName;
                bOK.Enabled = true;
            }
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // Every input, Cancel included, is disabled because updateProgress calls
            // Application.DoEvents, which would otherwise let the user change settings or close
            // the dialog mid-import.
            chosenFile.Enabled = false;
            bChoose.Enabled = false;
            QCodePage.Enabled = false;
            bOK.Enabled = false;
            importTags.Enabled = false;
            assignTitles.Enabled = false;
            bCancel.Enabled = false;

            //  storing state before import import
            if (data.UndoRedoMgr != null)
                data.UndoRedoMgr.SavePagesState(data.itemNode, UNDOREDO_ACTION_TYPE.EDIT);

            // Undo snapshots bracket the import. On failure no after-state is saved, yet pages
            // created before the error remain, since createPage saves each one at once.
            if (importQAData())
            {
                //	storing state after import import
                if (data.UndoRedoMgr != null)
                    data.UndoRedoMgr.SavePagesState(data.itemNode, UNDOREDO_ACTION_TYPE.EDIT);

                Txt.MessageInfo(string.Format(Txt.get("import.status.imported-qa"), imported));
                // Cancel becomes the only way to close the dialog; on success it returns OK so the
                // caller can tell the import ran.
                bCancel.DialogResult = DialogResult.OK;
            }
            else
            {
                Txt.MessageError(Txt.get("import.error.general"));
                bCancel.DialogResult = DialogResult.Cancel;
            }
            bCancel.Enabled = true;
        } // end bOK_Click


        private bool importQAData()
        {
            string s;
            string prefix;
            StringBuilder q = new StringBuilder();
            StringBuilder a = new StringBuilder();

            int temp = 0;
            int linenr = 0;

            try
            {
                Txt.Busy(true);
                // A template id of 0 on the current item falls back to the course default. A T:
                // line overrides it for the current record only, and it is reset after each blank
                // line.
                int defaultTemp = data.itemBody.templateId == 0 ?
                    data.course.defTemplateId : data.itemBody.templateId;
                temp = defaultTemp;
                int n = 0;

                // For any index other than 0, the selected item's text is passed to
                // Encoding.GetEncoding as the encoding name.
                Encoding e = QCodePage.SelectedIndex == 0 ? 
                    Encoding.Default : Encoding.GetEncoding(QCodePage.SelectedItem.ToString());

                // Byte order marks are honoured only with the default encoding, so a marked file
                // can override it; an explicitly chosen encoding is used as given.
                using (StreamReader f = new StreamReader(chosenFile.Text, e, e == Encoding.Default))
                {
                    while ((s = f.ReadLine()) != null)
                    {

                        linenr++;
                        s = stripIncorrectChars(s);
                        // Lines are already trimmed by stripIncorrectChars, so a whitespace-only
                        // line also counts as blank and ends a record.
                        if (s.Length == 0)
                        {
                            // pusta linia między rekordami bazy (strict empty means no whitespaces there!)
                            createPage(q, a, temp);
                            // update number of processed pages
                            updateProgress(f.BaseStream, ++n);
                            // n counts blank lines, not created pages, so consecutive blank lines
                            // raise the pages label even though createPage skips empty records.
                            q.Length = 0; // faster than q.Remove(...
                            a.Length = 0;
                            temp = defaultTemp;
                        }
                        else // tutaj dopiero przetwarzamy linie tekstu
                        {
                            // Uppercasing the prefix accepts lower-case markers such as "q:".
                            if (s.Length >= 2)
                                prefix = s.Substring(0, 2).ToUpper();
                            else
                                prefix = string.Empty;

                            if (prefix == "Q:") // prefix dla pytaľn
                                addLine(s, q);
                            else if (prefix == "A:") // prefix dla odpowiedzi
                                addLine(s, a);
                            else if (prefix == "T:")
                            {
                                // A value that does not parse, for example "T:abc", sets temp to
                                // 0.
                                int.TryParse(s.Substring(2), out temp);
                            }
                            else
                            {
                                // Any line without a known prefix aborts the whole import and
                                // reports its line number; records flushed earlier stay in the
                                // course.
                                Txt.MessageError(string.Format(Txt.get("import.error.q-a"), linenr));
                                return false;
                            }
                        } // koniec else glownego if'a

                    } // end while

                    //service last line
                    if (q.Length > 0)
                    {
                        // At end of file, a record is flushed only when it has a question, so a
                        // trailing answer-only record is dropped. Mid-file, createPage accepts a
                        // record with either part.
                        createPage(q, a, temp);
                        updateProgress(f.BaseStream, ++n);
                    }
                }
            }
            catch ( FileNotFoundException)
            {
                // A missing file, other I/O errors and a file that may not be read are handled
                // here. Other exceptions reach the caller, and Busy is still reset by the finally
                // block.
                Txt.MessageError(string.Format(Txt.get("global.error.nofile"), chosenFile.Text));
                return false;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Txt.MessageError(ex.Message);
                return false;
            }
            finally
            {
                Txt.Busy(false);
            }

            return true;
        } // end importQAData

        /// <summary>
        /// complex method to easy add comments or normal data lines ("~Linia." i.e. "Line.")
        /// (the linea before input line will have separator <br/> (HTML) => event is not considered 
        /// as different paragraph with separation
        /// </summary>
        /// <param name="line">input line read from input q-a file</param>
        /// <param name="buf">buffor (question or answer) which is appended the new line</param>
        private void addLine(string line, StringBuilder buf)
        {
            // Drops the two-character prefix and trims, so "A:  yes " becomes "yes". Two lines x
            // and y give "x<br/>", a newline and then "y", because the separator goes in before
            // every line but the first.
            string s = line.Substring(2).Trim();

            if (buf.Length > 0)
                buf.AppendLine("<br/>");

            // With importTags checked, the text is kept as markup; otherwise entities are escaped
            // so the text shows literally.
            if (importTags.Checked)
                buf.AppendLine(s);
            else
                buf.Append(XmlHelper.escapeEntities(s));

        }


        /// <summary>
        /// Create the DORDANOR page with question and answers, then store it in 
        /// the course tree and save the course.
        /// </summary>
        private void createPage(StringBuilder q, StringBuilder a, int t)
        {
            if (q.Length > 0 || a.Length > 0)    // skip empty entries
            {
                int newpageId = data.course.items.GetNextFreeId();	// find new page id

                using (ItemBody body = new ItemBody(data.storage))
                {
                    body.init(newpageId, t);
                    body.question = q.ToString();
                    body.answer = a.ToString();
                    body.save();
                    ItemNode ni = new ItemNode();	//	create and initialize item
                    ni.Init();
                    if (assignTitles.Checked)
                        ni.AutoPrepareName(q.ToString());
                    else
                        ni.name = string.Format(Txt.get("item.imported"), imported + 1);
                    ni.pageNum = newpageId;

                    data.itemNode.Nodes.Add(ni);	//	add to course tree
                    data.course.save(true);		    	//	save tree

                    imported++; //	increase global counter
                }
            }

        } // end createPage

        private void updateProgress(Stream stream, int pages)
        {
            PagesLabel.Text = pages.ToString();
            // Progress is the share of bytes consumed. For Position 512 of Length 2048, this gives
            // 25. StreamReader reads ahead in blocks, so the value can run ahead of the line being
            // processed. An empty file has no lines, so this is never reached with Length 0.
            long per = 100 * stream.Position / stream.Length;
            progressBar1.Value = (int)per;
            DoneLabel.Text = per.ToString() + "%";
            Application.DoEvents();
        } // end updateProgress

        /// <summary>
        /// Removes the \002 characters but after the takes out the textual prefix Q/A
        /// will not be recognized. You can strip them in processing proc, but without
        /// them DORDANOR will show as &lt;space&gt; thus are stripped where input line is read.
        /// </summary>
        /// <param name="txt"></param>
        private string stripIncorrectChars(string txt)
        {
            txt = System.Text.RegularExpressions.Regex.Replace(txt, "\u0002", " ");
            return txt.Trim(); // apply .trim() to eliminate \t\n\r and remaining spacing
        }
    } // end ImportTxt
}
