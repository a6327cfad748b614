using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using DORDANOR.controllers.interfaces;
using DORDANOR.controllers;

namespace DORDANOR.data.learn
{
	public partial class LearningPlan : UserControl
	{
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public ImageList ImageList
		{
			get { return this.tree.ImageList; }
			set { this.tree.ImageList = value; }
		}

		public override System.Drawing.Color BackColor
		{
			get { return tree.BackColor; }
			set
			{
				tree.BackColor = value;

				// Set the color in the control, so we can paint the region
				tree.BackColor = value;
			}
		}

		private Color _inactiveColor;
		
		public Color InactiveColor
		{
			get { return _inactiveColor; }
			set { _inactiveColor = value; }
		}

		protected ILearnData _data;
		
		public virtual ILearnData data
		{
			get { return _data; }
			set { _data = value; }
		}

		public LearningPlan() : base()
		{
			InitializeComponent();
		}

		/**
		 * Builds learn plan tree.
		 */
		private void buildTree(bool holdUpdating)
		{
			tree.BeginUpdate();
			// Mono selects another node while the selected one is removed: no choice of the user.
			tree.AfterSelect -= tree_AfterSelect;
			tree.Nodes.Clear();
			tree.AfterSelect += tree_AfterSelect;

			int statCountRepsTotal = 0;
			int statCountNewTotal = 0;

			// start node
			string objTxt = Txt.get("learn.misc.start");
			TreeNode nodeStart = new TreeNode(objTxt, 48, 49);
			nodeStart.Tag = this.makeTag(LearnManager.STAGE.START, null);
			tree.Nodes.Add(nodeStart);

			foreach (DORDANOR.data.learn.course.MemoCourse mc in data)
			{
				// Node text is the course title and its total count; a course with a zero total is
				// drawn in InactiveColor rather than ForeColor.
				int acountTotal = mc.totalCount;
				// A course with pages uses image 52 and a course without uses 54; each node's
				// selected image is the next index up.
				int objI = mc.countPages > 0 ? 52 : 54;
				objTxt = mc.title + " - " + acountTotal;
				TreeNode node = new TreeNode(objTxt, objI, objI + 1);
				node.Tag = this.makeTag(LearnManager.STAGE.UNDEFINED, mc.guid);
				node.ForeColor = acountTotal > 0 ? this.ForeColor : InactiveColor;
				tree.Nodes.Add(node);

				// special current course stages
				if (data.stage == LearnManager.STAGE.REVIEW && mc.guid == data.memoCourse.guid)
				{
					objTxt = Txt.get("learn.misc.review");
					TreeNode nodeStage = new TreeNode(objTxt, 56, 57);
					nodeStage.Tag = this.makeTag(LearnManager.STAGE.REVIEW, mc.guid);
					node.Nodes.Add(nodeStage);
				}
				if (data.stage == LearnManager.STAGE.EDIT && mc.guid == data.memoCourse.guid)
				{
					objTxt = Txt.get("learn.misc.edit");
					TreeNode nodeStage = new TreeNode(objTxt, 68, 69);
					nodeStage.Tag = this.makeTag(LearnManager.STAGE.EDIT, mc.guid);
					node.Nodes.Add(nodeStage);
				}

				// repetitions node
				objTxt = Txt.get("learn.misc.repetitions") + " - " + mc.repsCount;
				TreeNode nodeReps = new TreeNode(objTxt, 60, 61);
				nodeReps.Tag = this.makeTag(LearnManager.STAGE.REPETITIONS, mc.guid);
				node.Nodes.Add(nodeReps);

				// count this course
				statCountRepsTotal += mc.repsCount;

				// new material node
				objTxt = Txt.get("learn.misc.new-material") + " - " + mc.newCount;
				TreeNode nodeNew = new TreeNode(objTxt, 56, 57);
				nodeNew.Tag = this.makeTag(LearnManager.STAGE.NEW_MATERIAL, mc.guid);
				node.Nodes.Add(nodeNew);
	
				// count this course
				statCountNewTotal += mc.newCount;

				// drills node
				if (mc.drillsCount > 0)
				{
					objTxt = Txt.get("learn.misc.final-drill") + " - " + mc.drillsCount;
					TreeNode nodeDrills = new TreeNode(objTxt, 64, 65);
					nodeDrills.Tag = this.makeTag(LearnManager.STAGE.DRILLS, mc.guid);
					node.Nodes.Add(nodeDrills);
				}
			}

			// With holdUpdating true the tree stays inside BeginUpdate, and the caller must call
			// EndUpdate itself.
			if(!holdUpdating) {
				tree.EndUpdate();
			}
		}

		public void buildTreeSelected()
		{
			try
			{
				// save tag
				string guid = data.memoCourse != null ? data.memoCourse.guid : null;
				// The tag is captured before rebuilding because the new nodes are compared against
				// it to restore the selection.
				string selectedTag = this.makeTag(data.stage, guid);

				// build tree inside begin/end calls
				buildTree(true);

				// select
				selectNode(selectedTag, tree.Nodes);

				// This closes the BeginUpdate left open by buildTree(true), so selection happens
				// before the tree repaints.
				tree.EndUpdate();

				if(tree.SelectedNode != null) {
					tree.SelectedNode.EnsureVisible();
				}
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private bool selectNode(string tag, TreeNodeCollection tc)
		{
			foreach (TreeNode tn in tc)
			{
				// Every node is given a tag in buildTree, so ToString here relies on that;
				// matching is exact on "stage|guid".
				if (tn.Tag.ToString() == tag)
				{
					tree.SelectedNode = tn;
					return true;
				}
				if (tn.Nodes.Count > 0)
				{
					if (selectNode(tag, tn.Nodes))
					{
						return true;
					}
				}
			}
			return false;
		}

		/**
		 * Create node tag from stage and course guid
		 */
		private string makeTag(LearnManager.STAGE stage, string guid)
		{
			// A null guid becomes "-", and tree_AfterSelect turns "-" back into null. For example,
			// the start node is "<START value>|-".
			if (guid == null) guid = "-";
			return ((int)stage).ToString() + "|" + guid;
		}

		#region EXAM

		int examTimeLeft;

		/**
		 * Puts panel on top of the tree in Exam mode
		 */
		public void examStart(int examTimeTotal)
		{
			this.panelExam.Dock = DockStyle.Fill;
			tree.Visible = false;
			panelExam.Visible = true;
			// show timer only for limited exams
			examTimeLeft = examTimeTotal;
			// A total of zero or less means the exam has no time limit, so the timer panel stays
			// hidden and no countdown runs.
			if (examTimeLeft > 0)
			{
				panelTimer.Visible = true;
				// The bar starts full, for example at 600 of 600, and drops by one each second.
				timerProgress.Maximum = examTimeLeft;
				timer1.Enabled = true;
				timerDraw();
			}
			else
			{
				panelTimer.Visible = false;
			}
		}

		/**
		 * Clears Exam panel ans shows tree in exam mode
		 */
		public void examStop()
		{
			tree.Visible = true;
			panelExam.Visible = false;
			timer1.Enabled = false;
			panelTimer.Visible = false;
		}

		#endregion

		#region EVENTS

		/**
		 * Ignores arrow keys
		 */
		private void tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Keyboard moves are cancelled, so stages change only by mouse clicks or code.
			e.Cancel = e.Action == TreeViewAction.ByKeyboard;
		}

		/**
		 * Courses and stages changes
		 */
		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Tag == null) return;

			string[] tags = ((string)e.Node.Tag).Split('|');
			int stage = 0;
			int.TryParse(tags[0], out stage);

			// This restores the null guid that makeTag encoded as "-".
			if (tags[1] == "-") tags[1] = null;
			string existingGuid = null;
			if (data.memoCourse != null) existingGuid = data.memoCourse.guid;

			LearnManager.STAGE treeStage = (LearnManager.STAGE)stage;
			// Leaving the edit stage for any other stage ends editing before the new stage is set.
			if (data.stage == LearnManager.STAGE.EDIT && treeStage != LearnManager.STAGE.EDIT)
			{
				data.stopEdit();
			}

			// setStage runs only when the course or the stage really changes, so rebuilding the
			// tree and reselecting the same node triggers nothing.
			if (existingGuid != tags[1] || data.stage != treeStage)
			{
				data.setStage(tags[1], treeStage);
			}
		}

		/**
		 * Prevent clicking on stages to collapse tree
		 */
		private void tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			if (e.Node == null) return;
			if (e.Node.Tag == null) e.Cancel = true;
		}

		#endregion

		#region EXAM Panel EVENTS

		private void bConclude_MouseEnter(object sender, EventArgs e)
		{
			bConclude.BackgroundImage = Properties.Resources.xx_red_button2;
		}

		private void bConclude_MouseLeave(object sender, EventArgs e)
		{
			bConclude.BackgroundImage = Properties.Resources.xx_red_button1;
		}

		private void bConclude_MouseUp(object sender, MouseEventArgs e)
		{
			bConclude.BackgroundImage = Properties.Resources.xx_red_button1;
		}

		private void bConclude_MouseDown(object sender, MouseEventArgs e)
		{
			bConclude.BackgroundImage = Properties.Resources.xx_red_button3;
		}

		private void bConclude_Click(object sender, EventArgs e)
		{
			data.examConclude();
		}

		private void timerDraw() 
		{
			// Seconds are shown as hh:mm:ss, for example 600 gives 00:10:00.
			TimeSpan time = new TimeSpan(0, 0, examTimeLeft);
			timerLabel2.Text = time.ToString();
			timerProgress.Value = examTimeLeft;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			examTimeLeft--;
			timerDraw();
			// When the count reaches zero the exam is concluded; the timer is stopped only by
			// examStop.
			if (examTimeLeft <= 0)
			{
				data.examConclude();
			}
		}

		#endregion
	}
}
