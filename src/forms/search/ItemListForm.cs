/*
 * Tool window listing search hits. setList fills the ListView from a copy of the hits, so list and
 * rows share indexes. A selection made by the user goes to that hit's page through the course
 * manager. getNextPage and getPrevPage only move the selection and return a page id for the caller
 * to open. Closing by the user only hides the window, so the list keeps serving next and previous.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data.course;

namespace DORDANOR.forms.search
{
	/// <summary>
	/// The hits of a course search, one row each. Picking a row goes to its page; next and previous
	/// walk the list from the page shown.
	/// </summary>
	public class ItemListForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListView hits;
		private System.Windows.Forms.ColumnHeader colPage;
		private System.Windows.Forms.ColumnHeader colTitle;
		private System.Windows.Forms.ColumnHeader colPlace;
		private System.Windows.Forms.Button bClose;

		private CourseManager mgr;
		private bool hideOnSelect;
		/// <summary>
		/// Row i of the ListView shows list[i].
		/// </summary>
		private List<Found> list = new List<Found>();
		/// <summary>
		/// Set while select changes the selection in code, so the change event does not navigate.
		/// </summary>
		private bool selecting;

		public ItemListForm(CourseManager mgr, bool hideOnSelect)
		{
			InitializeComponent();
			InitializeForm(panel1);
			this.mgr = mgr;
			this.hideOnSelect = hideOnSelect;
		}

		public void setList(List<Found> found)
		{
			// A copy, so later changes to the caller's list cannot shift rows.
			list = new List<Found>(found);
			hits.BeginUpdate();
			hits.Items.Clear();
			foreach (Found f in list)
			{
				string[] cols = f.toStringArray();
				// Columns: first string of the hit, page title, second string of the hit.
				hits.Items.Add(new ListViewItem(new string[] { cols[0], f.pageTitle, cols[1] }));
			}
			hits.EndUpdate();
		}

		public int getNextPage(int pageNum)
		{
			// Starts after the last hit on the shown page. For hits on pages 3, 3 and 7 while page
			// 3 is shown, index 1 gives row 2 and returns 7. A page without hits continues after
			// the selected row, or from row 0 when nothing is selected.
			int i = list.FindLastIndex(f => f.pageId == pageNum);
			if (i < 0)
				i = selectedIndex;
			return select(i + 1);
		}

		public int getPrevPage(int pageNum)
		{
			// Starts before the first hit on the shown page; with no hit there and no selection it
			// starts from list.Count, which selects the last row.
			int i = list.FindIndex(f => f.pageId == pageNum);
			if (i < 0)
				i = hits.SelectedIndices.Count > 0 ? selectedIndex : list.Count;
			return select(i - 1);
		}

		public Found getSelected()
		{
			int i = selectedIndex;
			return i >= 0 ? list[i] : null;
		}

		private int selectedIndex
		{
			get { return hits.SelectedIndices.Count > 0 ? hits.SelectedIndices[0] : -1; }
		}

		/// <summary>
		/// Selects the row without going to its page; the caller goes there. 0 when out of range.
		/// </summary>
		private int select(int index)
		{
			// 0 means no page: past either end the selection stays as it was.
			if (index < 0 || index >= list.Count)
				return 0;
			selecting = true;
			hits.SelectedIndices.Clear();
			hits.SelectedIndices.Add(index);
			hits.EnsureVisible(index);
			selecting = false;
			return list[index].pageId;
		}

		private void hits_SelectedIndexChanged(object sender, EventArgs e)
		{
			Found f = getSelected();
			// Clearing the selection also raises the event with no row selected, which getSelected
			// reports as null.
			if (selecting || f == null)
				return;
			mgr.goTo(f.pageId);
			if (hideOnSelect)
				Hide();
		}

		private void ItemListForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The list stays for next/previous and for showing it again.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
		}

		private void bClose_Click(object sender, EventArgs e)
		{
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
			this.hits = new System.Windows.Forms.ListView();
			this.colPage = new System.Windows.Forms.ColumnHeader();
			this.colTitle = new System.Windows.Forms.ColumnHeader();
			this.colPlace = new System.Windows.Forms.ColumnHeader();
			this.bClose = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// hits
			// 
			this.hits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colPage,
			this.colTitle,
			this.colPlace});
			this.hits.FullRowSelect = true;
			this.hits.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.hits.HideSelection = false;
			this.hits.Location = new System.Drawing.Point(12, 12);
			this.hits.MultiSelect = false;
			this.hits.Name = "hits";
			this.hits.Size = new System.Drawing.Size(416, 260);
			this.hits.TabIndex = 0;
			this.hits.UseCompatibleStateImageBehavior = false;
			this.hits.View = System.Windows.Forms.View.Details;
			this.hits.SelectedIndexChanged += new System.EventHandler(this.hits_SelectedIndexChanged);
			// 
			// colPage
			// 
			this.colPage.Text = "Page";
			this.colPage.Width = 50;
			// 
			// colTitle
			// 
			this.colTitle.Text = "Title";
			this.colTitle.Width = 200;
			// 
			// colPlace
			// 
			this.colPlace.Text = "Found in";
			this.colPlace.Width = 140;
			// 
			// bClose
			// 
			this.bClose.Location = new System.Drawing.Point(353, 282);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(75, 23);
			this.bClose.TabIndex = 1;
			this.bClose.Text = "Close";
			this.bClose.UseVisualStyleBackColor = true;
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.hits);
			this.panel1.Controls.Add(this.bClose);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(440, 317);
			this.panel1.TabIndex = 0;
			// 
			// ItemListForm
			// 
			this.ClientSize = new System.Drawing.Size(440, 317);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemListForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Found";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ItemListForm_FormClosing);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
