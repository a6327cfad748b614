/*
 * Lets the user choose which exercise subtypes of one course page are queued, then writes that
 * choice back to the Items table. The constructor reads a map from subtype to QueueOrder for the
 * page's items. It also notes the highest order and the pending date of the subtype 1000 row, then
 * ticks each subtype whose order is above zero. On OK, newly ticked subtypes get the highest
 * order, unticked ones get 0, and setItems applies the map to the page's untouched child items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.learn;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.course;
using System.Data.SQLite;

namespace DORDANOR.forms.sins {
    	public class ExerciseTypesForm : CustomForm {
        private MemoCourse mc;
        private Subtype[] tab;
        /// <summary>
        /// Subtype id to QueueOrder for the page's items; 0 means the subtype is not queued.
        /// </summary>
        private Dictionary<int, int> items;
        private int pageNum;
        private int maxOrder;
        /// <summary>
        /// Pending date of the subtype 1000 row; stays null when there is no such row or its date
        /// is NULL.
        /// </summary>
        private object pendingDate;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckedListBox ExerciseTypes;

        public ExerciseTypesForm(MemoCourse mc, int pageNum) {
            InitializeComponent();
            InitializeForm(panel1);
            this.mc = mc;
            this.pageNum = pageNum;
            getItems();
            tab = mc.getSubtypes();
            ExerciseTypes.BeginUpdate();
            ExerciseTypes.Items.Clear();
            foreach(Subtype subtype in tab) {
                // Expects getItems to have found a row for every course subtype; a subtype is
                // shown ticked when its stored order is above 0.
                ExerciseTypes.Items.Add(subtype, items[subtype.id] > 0);
            }
            ExerciseTypes.EndUpdate();
        }

        private void getItems() {
            items = new Dictionary<int, int>();
            pendingDate = null;
			SQLite db = SQLite.getInstance();
			db.prepareQuery(
                "SELECT Subtype, QueueOrder, PendingDate FROM Items "
                + "WHERE CourseId = $cid AND (PageNum = $page OR ParentId = $page) ");
			db.addParam("cid", mc.id);		
			db.addParam("page", pageNum);
			using(SQLiteDataReader rs = db.executeReader()) {
				while(rs.Read()) {
                    int subtype = rs.GetInt32(0);
                    int queueOrder = rs.GetInt32(1);
					// Add assumes each subtype appears in only one matching row.
					items.Add(subtype, queueOrder);
					if (queueOrder > maxOrder) {
					    maxOrder = queueOrder;
					}
                    if (subtype == 1000 && !rs.IsDBNull(2)) {
                        pendingDate = rs.GetDateTime(2);
                    }
				}
			}
        }

		private void bOK_Click(object sender, System.EventArgs e) {
            List<Subtype> toUncheck = new List<Subtype>(tab);
            foreach (object item in ExerciseTypes.CheckedItems) {
                Subtype subtype = item as Subtype;
                if (subtype != null) {
                    // A newly ticked subtype joins at the highest order already present, e.g.
                    // orders {3, 0, 8} give it 8; subtypes that were already queued keep their
                    // order.
                    if (items[subtype.id] == 0) {
                        items[subtype.id] = maxOrder;
                    }
                    toUncheck.Remove(subtype);
                }
            }
            // Anything left unticked, including subtypes queued before, is taken out of the queue.
            foreach(Subtype subtype in toUncheck) {
                items[subtype.id] = 0;
            }
            setItems();
		}

        private void setItems() {
            SQLite db = SQLite.getInstance();
            // Only children of the page (by ParentId) whose status is UNTOUCHED change, while the
            // read also matched PageNum.
            db.prepareQuery(
                "UPDATE Items SET QueueOrder = $order, PendingDate = $queue "
                + "WHERE CourseId = $cid AND ParentId = $page AND Subtype = $subtype "
                + "AND Status = $stat "
            );
            db.addParam("cid", mc.id);
            db.addParam("page", pageNum);
            db.addParam("stat", ITEM_STATUS.UNTOUCHED);

            foreach(KeyValuePair<int,int> value in items) {
                // The 1000 row is skipped, so its own order and pending date stay as read.
                if (value.Key != 1000) {
                    db.addParam("subtype", value.Key);
                    db.addParam("order", value.Value);
                    // Queued subtypes take the page's pending date; dequeued ones get NULL.
                    db.addParam("queue", (value.Value> 0 ?  pendingDate : null));
                    db.executeNonQuery();
                }
            }
        }

        private void ExerciseTypes_SelectedIndexChanged(object sender, System.EventArgs e) {
            // OK is enabled only while at least one subtype is ticked.
            bOK.Enabled = ExerciseTypes.CheckedItems.Count > 0;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExerciseTypesForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ExerciseTypes = new System.Windows.Forms.CheckedListBox();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.ExerciseTypes);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // ExerciseTypes
            // 
            this.ExerciseTypes.CheckOnClick = true;
            this.ExerciseTypes.FormattingEnabled = true;
            resources.ApplyResources(this.ExerciseTypes, "ExerciseTypes");
            this.ExerciseTypes.Name = "ExerciseTypes";
            this.ExerciseTypes.SelectedIndexChanged += new System.EventHandler(this.ExerciseTypes_SelectedIndexChanged);
            // 
            // bCancel
            // 
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bOK
            // 
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.bOK);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.bCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ExerciseTypesForm
            // 
            this.AcceptButton = this.bOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExerciseTypesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
