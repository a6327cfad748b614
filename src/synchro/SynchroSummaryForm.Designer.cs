using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.forms;


namespace DORDANOR.synchro
{
    partial class SynchroSummaryForm : CustomForm
    {
        private IContainer components;
        private Panel panel;
        private Label labelInfo;
        private Button butOk;
        private ListView listView;
        private ColumnHeader columnName;
        private ColumnHeader columnCount;
        private Label label1;
        private Label labInfo;
        private LinkLabel linkSeeMore;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SynchroSummaryForm));
            this.panel = new Panel();
            this.linkSeeMore = new LinkLabel();
            this.labInfo = new Label();
            this.label1 = new Label();
            this.listView = new ListView();
            this.columnName = new ColumnHeader();
            this.columnCount = new ColumnHeader();
            this.labelInfo = new Label();
            this.butOk = new Button();
            this.panel.SuspendLayout();
            base.SuspendLayout();
            this.panel.Controls.Add(this.linkSeeMore);
            this.panel.Controls.Add(this.labInfo);
            this.panel.Controls.Add(this.label1);
            this.panel.Controls.Add(this.listView);
            this.panel.Controls.Add(this.labelInfo);
            this.panel.Controls.Add(this.butOk);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            resources.ApplyResources(this.linkSeeMore, "linkSeeMore");
            this.linkSeeMore.BackColor = Color.Transparent;
            this.linkSeeMore.Name = "linkSeeMore";
            this.linkSeeMore.TabStop = true;
            this.linkSeeMore.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSeeMore_LinkClicked);
            this.labInfo.BackColor = Color.Transparent;
            resources.ApplyResources(this.labInfo, "labInfo");
            this.labInfo.Name = "labInfo";
            this.label1.BackColor = Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.listView.AutoArrange = false;
            this.listView.BackColor = SystemColors.Control;
            this.listView.BorderStyle = BorderStyle.FixedSingle;
            this.listView.Columns.AddRange(new ColumnHeader[] { this.columnName, this.columnCount });
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = ColumnHeaderStyle.None;
            resources.ApplyResources(this.listView, "listView");
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShowGroups = false;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            resources.ApplyResources(this.columnName, "columnName");
            resources.ApplyResources(this.columnCount, "columnCount");
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.BackColor = Color.Transparent;
            this.labelInfo.Name = "labelInfo";
            this.butOk.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.butOk;
            base.ControlBox = false;
            base.Controls.Add(this.panel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "SynchroSummaryForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.Load += new EventHandler(this.SynchroSummaryForm_Load);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
