/*
 * Shows a dialog that asks for a course name, creates a new course storage under that name and
 * saves a course into it. The course holds either pages imported through a text or Sm2006 import
 * dialog, or one blank page. The form exposes its storage, course, item body and current node
 * through ICourseData so the import dialogs can fill the course while it is open. All three are
 * disposed before the dialog closes.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DORDANOR.data;
using DORDANOR.data.files;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.course.undo_redo;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.controllers.interfaces;
using DORDANOR.forms.import;

namespace DORDANOR.forms
{
	public class NewCourseForm : CustomForm, ICourseData
	{
		public string path;
		private ICourseList host;

		private Storage _storage;
		private Course _course;
		private ItemBody _itemBody;
		private ItemNode _itemNode;
		public Storage storage {get {return _storage;}}
		public Course course {get {return _course;}}
		public ItemBody itemBody { get { return _itemBody; } }
		public ItemNode itemNode { get { return _itemNode; } }
		public UndoRedoManager UndoRedoMgr { get { return null; } }

		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.TextBox newName;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bCreate;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.RadioButton rbImportQA;
		private System.Windows.Forms.RadioButton rbImportSm2006;
		private System.Windows.Forms.CheckBox cbImportPages;

		public NewCourseForm()
		{
			InitializeComponent();
			InitializeForm(panel);

			path = null;
			host = null;
		}

		public NewCourseForm(ICourseList host): this()
		{
			this.host = host;
		}

		private void bCreate_Click(object sender, EventArgs e)
		{
			try
			{
				string name = newName.Text;

				// Same three-character minimum that newName_TextChanged uses to enable the Create
				// button, checked again here because Enter triggers the accept button.
				if (name.Length < 3)
				{
					Txt.MessageError(Txt.get("newcourse.error.short"));
					return;
				}

				// A leading dot and both slash kinds are rejected on top of the platform's invalid
				// file-name characters.
				if (name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > -1
					|| name.StartsWith(".")
					|| name.IndexOf('/') > -1
					|| name.IndexOf('\\') > -1
				)
				{
					Txt.MessageError(Txt.get("newcourse.error.invalid-name"));
					return;
				}

				DialogResult dlgResult = DialogResult.OK;

				using (_storage = Storage.create(name, true))
				using (_course = new Course(null, _storage))
				{
					path = _storage.openedPath;

					_course.title = name;
					_course.defTemplateId = 1;

					using (_itemBody = new ItemBody(_storage))
					{
						if (cbImportPages.Checked)
						{
							// The import dialogs add pages under the course's root item collection
							// through this form's itemNode.
							_itemNode = _course.items;

							if (rbImportQA.Checked)
								using (ImportTxt imp = new ImportTxt(this))
									dlgResult = imp.ShowDialog(this);

							else if (rbImportSm2006.Checked)
								using (ImportSm2006Form imp = new ImportSm2006Form(host, this))
								{
									// After an Sm2006 import, path is left null instead of the
									// opened storage path.
									path = null;
									dlgResult = imp.ShowDialog(this);
								}
						}
						else
						{
							_itemBody.init(1, _course.defTemplateId);
							_itemBody.save();

							_itemNode = new ItemNode();
							_itemNode.Init();
							_itemNode.pageNum = _itemBody.pageNum;

							_course.items.Nodes.Add(_itemNode);
						}


						// The course is saved whatever the import dialog returned, so a cancelled
						// import still leaves a saved course.
						_course.save();
					}

					_storage.closeArchive();
				}

				this.DialogResult = dlgResult;
			}
			catch (DirectoryNotFoundException)
			{
				Txt.MessageInfo(Txt.get("course.error.alreadyexists"));
				DialogResult = DialogResult.None;
			}
		}

		private void NewCourseForm_Shown(object sender, EventArgs e)
		{
			newName.Focus();
		}

		private void newName_TextChanged(object sender, EventArgs e)
		{
			bCreate.Enabled = (newName.Text.Length >= 3);
		}

		private void cbImportPages_CheckedChanged(object sender, EventArgs e)
		{
			rbImportQA.Enabled = cbImportPages.Checked;
			// Sm2006 import needs the host course list, so it stays disabled without one.
			rbImportSm2006.Enabled = (cbImportPages.Checked && host != null);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewCourseForm));
			this.panel = new System.Windows.Forms.Panel();
			this.cbImportPages = new System.Windows.Forms.CheckBox();
			this.rbImportSm2006 = new System.Windows.Forms.RadioButton();
			this.rbImportQA = new System.Windows.Forms.RadioButton();
			this.label = new System.Windows.Forms.Label();
			this.newName = new System.Windows.Forms.TextBox();
			this.bCreate = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
			resources.ApplyResources(this.panel, "panel");
			this.panel.Controls.Add(this.cbImportPages);
			this.panel.Controls.Add(this.rbImportSm2006);
			this.panel.Controls.Add(this.rbImportQA);
			this.panel.Controls.Add(this.label);
			this.panel.Controls.Add(this.newName);
			this.panel.Controls.Add(this.bCreate);
			this.panel.Controls.Add(this.bCancel);
			this.panel.Name = "panel";
			// 
			// cbImportPages
			// 
			resources.ApplyResources(this.cbImportPages, "cbImportPages");
			this.cbImportPages.BackColor = System.Drawing.Color.Transparent;
			this.cbImportPages.Name = "cbImportPages";
			this.cbImportPages.UseVisualStyleBackColor = false;
			this.cbImportPages.CheckedChanged += new System.EventHandler(this.cbImportPages_CheckedChanged);
			// 
			// rbImportSm2006
			// 
			resources.ApplyResources(this.rbImportSm2006, "rbImportSm2006");
			this.rbImportSm2006.BackColor = System.Drawing.Color.Transparent;
			this.rbImportSm2006.Name = "rbImportSm2006";
			this.rbImportSm2006.UseVisualStyleBackColor = false;
			// 
			// rbImportQA
			// 
			resources.ApplyResources(this.rbImportQA, "rbImportQA");
			this.rbImportQA.BackColor = System.Drawing.Color.Transparent;
			this.rbImportQA.Checked = true;
			this.rbImportQA.Name = "rbImportQA";
			this.rbImportQA.TabStop = true;
			this.rbImportQA.UseVisualStyleBackColor = false;
			// 
			// label
			// 
			this.label.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label, "label");
			this.label.ForeColor = System.Drawing.Color.SlateGray;
			this.label.Name = "label";
			// 
			// newName
			// 
			resources.ApplyResources(this.newName, "newName");
			this.newName.Name = "newName";
			this.newName.TextChanged += new System.EventHandler(this.newName_TextChanged);
			// 
            // bCreate
            // 
			resources.ApplyResources(this.bCreate, "bCreate");
			this.bCreate.Name = "bCreate";
            this.bCreate.UseVisualStyleBackColor = true;
			this.bCreate.Click += new System.EventHandler(this.bCreate_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.bCancel, "bCancel");
			this.bCancel.Name = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// NewCourseForm
			// 
			this.AcceptButton = this.bCreate;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewCourseForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Shown += new System.EventHandler(this.NewCourseForm_Shown);
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
