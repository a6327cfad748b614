/*
 * Imports an XML file of SyroTroElement records into the open course as a tree of items with
 * question and answer bodies, then subscribes to the course and copies each record's repetition
 * history into its learning data. After the user picks a file, the import button starts
 * importSm2006Data on a background thread. That thread parses the file into the elements
 * dictionary and the item tree, saves bodies and structure, and then runs subscription and history
 * saving on the UI thread through Invoke. Parsing keeps cursor state in currRoot, depth and
 * currPageNum, so beginElement and endElement must be called in document order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Data.SQLite;
using System.Xml;
using DORDANOR.forms;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.items;
using DORDANOR.forms.import.helpers;
using DORDANOR.data.files;
using DORDANOR.data.files.helpers;
using DORDANOR.controllers;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.learn.plan.interfaces;

namespace DORDANOR.forms.import
{
   public class ImportSm2006Form : CustomForm
   {
      /// <summary>
      /// Lets setStatus call itself again on the UI thread through Invoke.
      /// </summary>
      private delegate void setProgressCallback(string msg, int done, int total);
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.Button bCancel;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label wybierzLabel;
      private System.Windows.Forms.TextBox chosenFile;
      private System.Windows.Forms.Button bChoose;
      private System.Windows.Forms.Button bImport;
      private System.Windows.Forms.Label status;
      private System.Windows.Forms.ProgressBar progressBar;
      private System.Windows.Forms.GroupBox groupBox2;
      /// <summary>
      /// Null until the first import starts; the Cancel button checks IsAlive before aborting it.
      /// </summary>
      private Thread th;
       
      private ICourseData data;
      private ICourseList host;
      private ItemNode currRoot;
      /// <summary>
      /// depth is the reader depth at which SyroTroElement children of currRoot appear; currPageNum
      /// is the page whose fields incoming text is written to; imported is the count shown in the
      /// final message.
      /// </summary>
      private int imported, currPageNum, depth;
      /// <summary>
      /// Parsed values keyed by the page number of the item node created for each record;
      /// saveCourseData and saveLearningData look up every course item here.
      /// </summary>
      private Dictionary<int, Sm2006Element> elements;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code
      private void InitializeComponent()
      {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSm2006Form));
          this.panel1 = new System.Windows.Forms.Panel();
          this.groupBox2 = new System.Windows.Forms.GroupBox();
          this.progressBar = new System.Windows.Forms.ProgressBar();
          this.label1 = new System.Windows.Forms.Label();
          this.status = new System.Windows.Forms.Label();
          this.bChoose = new System.Windows.Forms.Button();
          this.wybierzLabel = new System.Windows.Forms.Label();
          this.bCancel = new System.Windows.Forms.Button();
          this.bImport = new System.Windows.Forms.Button();
          this.chosenFile = new System.Windows.Forms.TextBox();
          this.panel1.SuspendLayout();
          this.groupBox2.SuspendLayout();
          this.SuspendLayout();
          // 
          // panel1
          // 
          this.panel1.AccessibleDescription = null;
          this.panel1.AccessibleName = null;
          resources.ApplyResources(this.panel1, "panel1");
          this.panel1.BackgroundImage = null;
          this.panel1.Controls.Add(this.groupBox2);
          this.panel1.Controls.Add(this.label1);
          this.panel1.Controls.Add(this.status);
          this.panel1.Controls.Add(this.bChoose);
          this.panel1.Controls.Add(this.wybierzLabel);
          this.panel1.Controls.Add(this.bCancel);
          this.panel1.Controls.Add(this.bImport);
          this.panel1.Controls.Add(this.chosenFile);
          this.panel1.Font = null;
          this.panel1.Name = "panel1";
          // 
          // groupBox2
          // 
          this.groupBox2.AccessibleDescription = null;
          this.groupBox2.AccessibleName = null;
          resources.ApplyResources(this.groupBox2, "groupBox2");
          this.groupBox2.BackColor = System.Drawing.Color.Transparent;
          this.groupBox2.BackgroundImage = null;
          this.groupBox2.Controls.Add(this.progressBar);
          this.groupBox2.Font = null;
          this.groupBox2.Name = "groupBox2";
          this.groupBox2.TabStop = false;
          // 
          // progressBar
          // 
          this.progressBar.AccessibleDescription = null;
          this.progressBar.AccessibleName = null;
          resources.ApplyResources(this.progressBar, "progressBar");
          this.progressBar.BackgroundImage = null;
          this.progressBar.Font = null;
          this.progressBar.Name = "progressBar";
          // 
          // label1
          // 
          this.label1.AccessibleDescription = null;
          this.label1.AccessibleName = null;
          resources.ApplyResources(this.label1, "label1");
          this.label1.BackColor = System.Drawing.Color.Transparent;
          this.label1.Font = null;
          this.label1.Name = "label1";
          this.label1.UseMnemonic = false;
          // 
          // status
          // 
          this.status.AccessibleDescription = null;
          this.status.AccessibleName = null;
          resources.ApplyResources(this.status, "status");
          this.status.BackColor = System.Drawing.Color.Transparent;
          this.status.Font = null;
          this.status.Name = "status";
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
          // wybierzLabel
          // 
          this.wybierzLabel.AccessibleDescription = null;
          this.wybierzLabel.AccessibleName = null;
          resources.ApplyResources(this.wybierzLabel, "wybierzLabel");
          this.wybierzLabel.BackColor = System.Drawing.Color.Transparent;
          this.wybierzLabel.Font = null;
          this.wybierzLabel.Name = "wybierzLabel";
          // 
          // bCancel
          // 
          this.bCancel.AccessibleDescription = null;
          this.bCancel.AccessibleName = null;
          resources.ApplyResources(this.bCancel, "bCancel");
          this.bCancel.BackgroundImage = null;
          this.bCancel.Font = null;
          this.bCancel.Name = "bCancel";
          this.bCancel.UseVisualStyleBackColor = true;
          this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
          // 
          // bImport
          // 
          this.bImport.AccessibleDescription = null;
          this.bImport.AccessibleName = null;
          resources.ApplyResources(this.bImport, "bImport");
          this.bImport.BackgroundImage = null;
          this.bImport.Font = null;
          this.bImport.Name = "bImport";
          this.bImport.UseVisualStyleBackColor = true;
          this.bImport.Click += new System.EventHandler(this.bImport_Click);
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
          // ImportSm2006Form
          // 
          this.AccessibleDescription = null;
          this.AccessibleName = null;
          resources.ApplyResources(this, "$this");
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.BackgroundImage = null;
          this.Controls.Add(this.panel1);
          this.Font = null;
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
          this.Icon = null;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "ImportSm2006Form";
          this.ShowIcon = false;
          this.panel1.ResumeLayout(false);
          this.panel1.PerformLayout();
          this.groupBox2.ResumeLayout(false);
          this.ResumeLayout(false);

      }
      #endregion


      /// <summary>
      /// The cursor state set here is reset again by buildCourseStructure, so it only matters
      /// before the first import.
      /// </summary>
      public ImportSm2006Form( ICourseList host, ICourseData data)
      {
         InitializeComponent();
         InitializeForm(panel1);
         this.data = data;
         this.host = host;

         this.depth = 1;
         this.imported = 0;
         this.currPageNum = 0;
         this.currRoot = data.itemNode;
         elements = new Dictionary<int, Sm2006Element>();

         th = null; // not running
      }

      void bChoose_Click(object sender, EventArgs e)
      {
         using (OpenFileDialog open = new OpenFileDialog())
         {
            open.RestoreDirectory = true;
            open.Filter = Txt.get("import.filter.sm2006-xml");
            if (open.ShowDialog(this) == DialogResult.OK)
            {
               chosenFile.Text = open.FileName;
               // Import becomes possible only once a file path is in the box, since
               // buildCourseStructure reads it from there.
               bImport.Enabled = true;
            }
         }
      }

      void bImport_Click(object sender, EventArgs e)
      {
         bChoose.Enabled = false;
         bImport.Enabled = false;
         
         // A background thread does not keep the process alive if the application exits during an
         // import.
         th = new Thread(new ThreadStart(importSm2006Data));
         th.IsBackground = true;
         th.Start();
      }

      void bCancel_Click(object sender, EventArgs e)
      {
         if(th != null && th.IsAlive)
         {
            // Abort raises ThreadAbortException inside importSm2006Data, which reports the abort
            // and sets Cancel; with no import running the click does nothing.
            th.Abort();
         }
      }

      /// <summary>
      /// The order matters: items must exist before their bodies are saved, the course is saved
      /// before it is subscribed, and history can only be written once subscribe has registered the
      /// items.
      /// </summary>
      void importSm2006Data()
      {
         Txt.Busy(true);
         MethodInvoker act = null;
         try
         {
            setStatus(Txt.get("import.status.begin"), 0, 100);//we set here 0%
           
            // build structure (fast)
            buildCourseStructure();

            // save temporary data
            saveCourseData();

            // save progress
            setStatus(Txt.get("converter.title.subscribe"), 100, 100);

            // subscribe
            if (act == null)
            {
                act = 
                    () => {
                        host.subscribe(Path.Combine(data.storage.openedPath, "course.smpak"), null);

                        // items should be registered now
                        saveLearningData();

                        // The learning plan and the start page were drawn by subscribe, before the
                        // history was saved; they are prepared again from it.
                        LearnManager mgr = host as LearnManager;
                        if (mgr != null) mgr.prepareLearning(mgr.user);
                    };
            }
            Invoke(act); // we wait because new connection has to be opened (db)

            setStatus(Txt.get("import.status.success"), 100, 100);
            showMessage( string.Format(Txt.get("import.status.imported-qa"), imported), false);
            DialogResult = DialogResult.OK;
         }
         catch (XmlException xe)
         {
            showMessage(xe.Message+Environment.NewLine+xe.StackTrace, true);
            DialogResult = DialogResult.Cancel;
         }
         catch (ThreadAbortException)
         {
            showMessage(Txt.get("import.status.aborted"), true);
            DialogResult = DialogResult.Cancel;
         }
         catch (Exception ee)
         {
            // Also reached by FormatException from the number and date parsing, and by
            // KeyNotFoundException when a course item has no parsed element, so those show only
            // the generic message.
            Txt.logException(ee);
            showMessage(Txt.get("import.error.general"), true);
            DialogResult = DialogResult.Cancel;
         }
         finally
         {
            // Runs on every exit path, including an abort.
            Txt.Busy(false);
         }
      }



      private void buildCourseStructure()
      {
         depth = 1;
         currPageNum = 0;
         currRoot = data.itemNode;
         string tagName = String.Empty;
         
         elements.Clear();
         using (XmlTextReader reader = new XmlTextReader(chosenFile.Text))
         {
            reader.WhitespaceHandling = WhitespaceHandling.None;
            
            while (reader.Read())
            {
               switch (reader.NodeType)
               {
                  case XmlNodeType.Element:
                     {
                        // Text nodes are routed by this name, so field tags have to sit inside a
                        // SyroTroElement; text that appears before the first one looks up page 0
                        // and throws.
                        tagName = reader.Name;
                        switch (tagName)
                        {
                           case "SyroTroElement": beginElement(reader); break;
                        } // switch
                     } break;
                  case XmlNodeType.Text:
                  case XmlNodeType.CDATA: // the Title, Question and Answer texts come as CDATA sections
                     {
                        switch (tagName)
                        {
                           case "ID":
                              // Only the stored value changes; the dictionary key stays the page
                              // number given by the course.
                              elements[currPageNum].PageNum = XmlConvert.ToInt32(reader.Value);
                              break;
                           case "Type":
                              elements[currPageNum].Type = reader.Value.Trim();
                              break;
                           case "Title":
                              elements[currPageNum].Title = reader.Value.Trim();//cdata
                              break;
                           case "Question":
                              {
                                 //strip html tags
                                 string txt = XmlHelper.stripHtml(reader.Value.Trim());//handles cdata
                                 txt = XmlHelper.unescapeEntities(txt);
                                 txt = HTMLHelper.EntityNumbersToEntityValues(txt, new int[] { 160 });
                                 // The text is unescaped, code 160 references are converted, and
                                 // then escaped again, so the stored question stays
                                 // entity-escaped; saveCourseData replaces "&nbsp;" when it builds
                                 // a title from it.
                                 txt = XmlHelper.escapeEntities(txt);
                                 elements[currPageNum].Question = txt;
                              } break;
                           case "Answer":
                              {
                                 //strip html tags
                                 string txt = XmlHelper.stripHtml(reader.Value.Trim());//handles cdata
                                 txt = XmlHelper.unescapeEntities(txt);
                                 txt = HTMLHelper.EntityNumbersToEntityValues(txt, new int[] { 160 });
                                 txt = XmlHelper.escapeEntities(txt);
                                 elements[currPageNum].Answer = txt;
                              } break;
                           case "Interval":
                              elements[currPageNum].Interval = (int)XmlConvert.ToInt32(reader.Value);
                              break;
                           case "Repetitions":
                              elements[currPageNum].Repetitions = (int)XmlConvert.ToInt32(reader.Value);
                              break;
                           case "Lapses":
                              elements[currPageNum].Lapses = (int)XmlConvert.ToInt32(reader.Value);
                              break;
                           case "LastRepetition":
                              {
                                 // The value must be day.month.year with dots; anything else
                                 // throws FormatException. The date is stored as a day count from
                                 // DateInDays.toDays.
                                 DateTime date = XmlConvert.ToDateTime(reader.Value, "dd.MM.yyyy");
                                 elements[currPageNum].LastRepetition = DateInDays.toDays(date);
                              } break;
                           case "AFactor":
                              // we need to make sure we parse as parsable with C#
                              elements[currPageNum].AFactor = XmlConvert.ToDouble(reader.Value.Replace(',','.'));
                              break;
                           case "UFactor":
                              // XmlConvert accepts only '.' as the decimal point, so a value such
                              // as 2,5 becomes 2.5 before parsing.
                              elements[currPageNum].UFactor = XmlConvert.ToDouble(reader.Value.Replace(',','.'));
                              break;
                        } // switch

                     } break;
                  case XmlNodeType.EndElement:
                     {
                        tagName = reader.Name;
                        // Only a record's closing tag moves the cursor; closing field tags just
                        // update tagName.
                        if (tagName.Equals("SyroTroElement"))
                        {
                           endElement(reader);
                        }
                     } break;
                  case XmlNodeType.Attribute:
                     {
                     } break;

               } // switch
            } // while

         } // using

      } // func



      private void beginElement(XmlReader reader)
      {
         // Moves at most one level per call. With depth 1, a record nested in another arrives at
         // reader depth 2, so the cursor steps into the last node added (the enclosing record) and
         // depth becomes 2.
         if (reader.Depth > depth)
         {
            currRoot = currRoot.LastNode;
            depth++;
         }
         else if (reader.Depth < depth)
         {
            currRoot = currRoot.Parent;
            depth--;
         }

         ItemNode node = new ItemNode();

         // empty item node
         node.Init();
         // Dictionary.Add below throws ArgumentException if this id is already a key.
         node.pageNum = data.course.items.GetNextFreeId();

         // append child
         currRoot.Nodes.Add(node);

         // switch current page
         currPageNum = node.pageNum;
         elements.Add(currPageNum, new Sm2006Element());
      }
      private void endElement(XmlReader reader)
      {
         if (reader.Depth < depth)
         {
            currRoot = currRoot.Parent;
            depth--;
         }
         // Text after a nested record's closing tag belongs to the enclosing record. A nested
         // record closes at reader depth 2 while depth is 2, so currRoot stays on the parent and
         // its page becomes current. The parent's closing tag at depth 1 then climbs back to the
         // root.
         currPageNum = currRoot.pageNum;
      }

      // save course data
      private void saveCourseData()
      {     
         int counter = 0;
         Sm2006Element elem;
         string title;

         // create item types and items
         foreach (ItemNode node in data.course.items)
         {
            // Every item in the course must have a parsed element; otherwise the indexer throws
            // KeyNotFoundException and the import fails.
            elem = elements[node.pageNum];

            // process element
            title = elem.Title.Length>0? elem.Title: elem.Question.Replace("&nbsp;", " ");
            // The title is cut to 32 characters; when both title and question are empty, the node
            // keeps its existing name.
            if (title.Length > 0) { node.name = Txt.getFirstNChars(title, 32); }

            // type
            node.type = (elem.Type.Equals("Topic") || node.hasChildren) ? ITEM_TYPE.PRESENTATION : ITEM_TYPE.EXERCISE_REPEATIBLE;

            // save body
            using (ItemBody body = new ItemBody(data.storage))
            {
               // question/answer
               body.init(node.pageNum, data.course.defTemplateId);
               body.question = elem.Question;
               body.answer = elem.Answer;

               // save file
               body.save();
            }

            // set progress
            counter++;
            // Progress is reported every 100 pages. With 300 elements, the bar shows 33% at page
            // 100 and 66% at page 200.
            if (counter % 100 == 0)
            {
               setStatus(Txt.get("import.status.pages"), counter, elements.Count);
            }

         } // foreach

         // save course structure
         data.course.save(true);
      }

      // save learning data (tasks, stats)
      private void saveLearningData()
      {
         // since course has been subscribed, we can perform action on items
         MemoCourse sc = host.getMemoCourseByGuid(data.course.guid);
         // If the course cannot be found after subscribing, no history is written and imported
         // stays 0, so the final message reports zero.
         if (sc == null)
            return;

         SQLite mdb = SQLite.getInstance();
         SQLiteTransaction trans = mdb.beginTransaction();
         Sm2006Element elem;
         MemoItem item;
         MemoItemExerRepeatible repetible;
         foreach (ItemNode node in data.course.items)
         {
            item = sc.GetMemoItem(node.pageNum);
            if (item != null)
            {
               elem = elements[node.pageNum];
               item.lastRepetition = elem.LastRepetition;
               // Only repeatable exercises receive interval, factors and counters; every other type
               // keeps just the last repetition day.
               if (item.type == ITEM_TYPE.EXERCISE_REPEATIBLE)
               {
                  repetible = (MemoItemExerRepeatible)item;
                  repetible.lapses = (byte)elem.Lapses;
                  repetible.newInterval = elem.Interval;
                  repetible.aFactor = (float)elem.AFactor;
                  repetible.uFactor = (float)elem.UFactor;
                  repetible.repetitions = (byte)elem.Repetitions;
                  // An item with repetitions is learnt, so the course plans it on its next date
                  // (last repetition plus interval, as save stores it); one without stays new.
                  if (elem.Repetitions > 0) repetible.status = ITEM_STATUS.MEMORIZED;
               }
               
               // save
               item.save();
            }

            // Counts every node, including those for which no memo item was returned.
            imported++;
         } // foreach

         // The commit happens only after every item is saved; an exception inside the loop leaves
         // this line unreached.
         mdb.commitTransaction(trans);
      }

      private void setStatus(string msg, int done, int total)
      {
         if (InvokeRequired)
         {
            Invoke(new setProgressCallback(setStatus), msg, done, total);
            return;
         }
         // Empty messages and out-of-range counts are ignored instead of setting an invalid bar
         // value or indexing msg[0].
         if (msg.Length == 0 || done > total || done < 0 || total <= 0)
            return;

         status.Text = string.Format("{0}{1}...", Char.ToUpper(msg[0]), msg.Substring(1));
         // Integer percentage: done 200 of total 300 gives 20000 / 300 = 66.
         progressBar.Value = (100 * done) / total;
      }

      private void showMessage(string msg, bool error)
      {
         // EndInvoke blocks the calling thread until the message box is closed, so the import
         // thread sets DialogResult only after the user dismisses it.
         Txt.MainForm.EndInvoke(
            Txt.MainForm.BeginInvoke(
                (MethodInvoker)
                    delegate
                    {
                        if (error)
                            Txt.MessageError(msg);
                        else
                            Txt.MessageInfo(msg);
                    }
            )
         );
      }
   }
}
