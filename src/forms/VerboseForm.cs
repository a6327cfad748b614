/*
 * Fills a two-column property list from a name-to-value dictionary and, when both a graph and a
 * course are given, first updates the graph with the item and the course's memorized data. A null
 * item becomes an empty dictionary, which clears the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.course;
using DORDANOR.forms.controls;

namespace DORDANOR.forms
{
	/// <summary>
	/// Lists the properties of the current item (or of a course's statistics) and brings the
	/// repetition graph up to date with the same item.
	/// </summary>
	public class VerboseForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListView properties;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colValue;
		private System.Windows.Forms.Button bClose;

		public VerboseForm()
		{
			InitializeComponent();
			InitializeForm(panel1);
		}

		public void update(MemoItem item, MemoCourse course, RepsGraph graph, bool answered)
		{
			if (graph != null && course != null)
				graph.update(item, course.GetMemorizedData(), answered);

			update(item != null ? item.verbose() : new Dictionary<string, string>());
		}

		public void update(Dictionary<string, string> values)
		{
			// BeginUpdate holds back repainting until every row is added, so the list redraws
			// once.
			properties.BeginUpdate();
			properties.Items.Clear();
			foreach (KeyValuePair<string, string> pair in values)
				properties.Items.Add(new ListViewItem(new string[] { pair.Key, pair.Value }));
			properties.EndUpdate();
		}

		private void bClose_Click(object sender, EventArgs e)
		{
			// Close is also the CancelButton, so a modal form already closes through its
			// DialogResult; a modeless one is only hidden, not closed.
			if (!Modal)
				Hide();
		}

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
			this.panel1 = new System.Windows.Forms.Panel();
			this.properties = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colValue = new System.Windows.Forms.ColumnHeader();
			this.bClose = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// properties
			// 
			this.properties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colName,
			this.colValue});
			this.properties.FullRowSelect = true;
			this.properties.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.properties.Location = new System.Drawing.Point(12, 12);
			this.properties.MultiSelect = false;
			this.properties.Name = "properties";
			this.properties.Size = new System.Drawing.Size(316, 300);
			this.properties.TabIndex = 0;
			this.properties.UseCompatibleStateImageBehavior = false;
			this.properties.View = System.Windows.Forms.View.Details;
			// 
			// colName
			// 
			this.colName.Text = "Property";
			this.colName.Width = 180;
			// 
			// colValue
			// 
			this.colValue.Text = "Value";
			this.colValue.Width = 110;
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.Location = new System.Drawing.Point(253, 322);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(75, 23);
			this.bClose.TabIndex = 1;
			this.bClose.Text = "Close";
			this.bClose.UseVisualStyleBackColor = true;
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.properties);
			this.panel1.Controls.Add(this.bClose);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(340, 357);
			this.panel1.TabIndex = 0;
			// 
			// VerboseForm
			// 
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(340, 357);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VerboseForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Details";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
