using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DORDANOR.data.learn
{
partial class LearningPlan {
	
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	#region Component Designer generated code
	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LearningPlan));
		this.tree = new System.Windows.Forms.TreeView();
		this.panelExam = new System.Windows.Forms.Panel();
		this.label1 = new System.Windows.Forms.Label();
		this.panelTimer = new System.Windows.Forms.Panel();
		this.timerProgress = new System.Windows.Forms.ProgressBar();
		this.timerLabel1 = new System.Windows.Forms.Label();
		this.timerLabel2 = new System.Windows.Forms.Label();
		this.bConclude = new System.Windows.Forms.Button();
		this.timer1 = new System.Windows.Forms.Timer(this.components);
		this.panelExam.SuspendLayout();
		this.panelTimer.SuspendLayout();
		this.SuspendLayout();
		this.tree.AccessibleDescription = null;
		this.tree.AccessibleName = null;
		resources.ApplyResources(this.tree, "tree");
		this.tree.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
		this.tree.BackgroundImage = null;
		this.tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.tree.Font = null;
		this.tree.HideSelection = false;
		this.tree.Name = "tree";
		this.tree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tree.Nodes")))});
		this.tree.ShowLines = false;
		this.tree.ShowPlusMinus = false;
		this.tree.ShowRootLines = false;
		this.tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeCollapse);
		this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
		this.tree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeSelect);
		this.panelExam.AccessibleDescription = null;
		this.panelExam.AccessibleName = null;
		resources.ApplyResources(this.panelExam, "panelExam");
		this.panelExam.BackColor = System.Drawing.Color.Transparent;
		this.panelExam.BackgroundImage = null;
		this.panelExam.Controls.Add(this.label1);
		this.panelExam.Controls.Add(this.panelTimer);
		this.panelExam.Controls.Add(this.bConclude);
		this.panelExam.Font = null;
		this.panelExam.Name = "panelExam";
		this.label1.AccessibleDescription = null;
		this.label1.AccessibleName = null;
		resources.ApplyResources(this.label1, "label1");
		this.label1.Font = null;
		this.label1.Name = "label1";
		this.panelTimer.AccessibleDescription = null;
		this.panelTimer.AccessibleName = null;
		resources.ApplyResources(this.panelTimer, "panelTimer");
		this.panelTimer.BackgroundImage = null;
		this.panelTimer.Controls.Add(this.timerProgress);
		this.panelTimer.Controls.Add(this.timerLabel1);
		this.panelTimer.Controls.Add(this.timerLabel2);
		this.panelTimer.Font = null;
		this.panelTimer.Name = "panelTimer";
		this.timerProgress.AccessibleDescription = null;
		this.timerProgress.AccessibleName = null;
		resources.ApplyResources(this.timerProgress, "timerProgress");
		this.timerProgress.BackgroundImage = null;
		this.timerProgress.Font = null;
		this.timerProgress.Name = "timerProgress";
		this.timerProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
		this.timerProgress.Value = 34;
		this.timerLabel1.AccessibleDescription = null;
		this.timerLabel1.AccessibleName = null;
		resources.ApplyResources(this.timerLabel1, "timerLabel1");
		this.timerLabel1.Font = null;
		this.timerLabel1.Name = "timerLabel1";
		this.timerLabel2.AccessibleDescription = null;
		this.timerLabel2.AccessibleName = null;
		resources.ApplyResources(this.timerLabel2, "timerLabel2");
		this.timerLabel2.ForeColor = System.Drawing.Color.MediumBlue;
		this.timerLabel2.Name = "timerLabel2";
		this.bConclude.AccessibleDescription = null;
		this.bConclude.AccessibleName = null;
		resources.ApplyResources(this.bConclude, "bConclude");
		this.bConclude.FlatAppearance.BorderColor = System.Drawing.Color.BlueViolet;
		this.bConclude.FlatAppearance.BorderSize = 0;
		this.bConclude.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
		this.bConclude.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
		this.bConclude.Font = null;
		this.bConclude.ForeColor = System.Drawing.Color.White;
		this.bConclude.Name = "bConclude";
		this.bConclude.UseVisualStyleBackColor = true;
		this.bConclude.MouseLeave += new System.EventHandler(this.bConclude_MouseLeave);
		this.bConclude.Click += new System.EventHandler(this.bConclude_Click);
		this.bConclude.MouseDown += new System.Windows.Forms.MouseEventHandler(this.bConclude_MouseDown);
		this.bConclude.MouseUp += new System.Windows.Forms.MouseEventHandler(this.bConclude_MouseUp);
		this.bConclude.MouseEnter += new System.EventHandler(this.bConclude_MouseEnter);
		this.timer1.Interval = 1000;
		this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
		this.AccessibleDescription = null;
		this.AccessibleName = null;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackgroundImage = null;
		this.Controls.Add(this.panelExam);
		this.Controls.Add(this.tree);
		this.Font = null;
		this.Name = "LearningPlan";
		this.panelExam.ResumeLayout(false);
		this.panelTimer.ResumeLayout(false);
		this.panelTimer.PerformLayout();
		this.ResumeLayout(false);
	}

	private System.Windows.Forms.TreeView tree;
	private System.Windows.Forms.Panel panelExam;
	private System.Windows.Forms.Button bConclude;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Panel panelTimer;
	private System.Windows.Forms.Label timerLabel1;
	private System.Windows.Forms.Label timerLabel2;
	private System.Windows.Forms.ProgressBar timerProgress;
	private System.Windows.Forms.Timer timer1;
	#endregion
	}
}
