/*
 * Course tree view that colours each page by its learning status and hides pages that have no
 * status entry. It can switch to showing an exam's item tree instead of the course. setExamMode
 * builds an Exam from a page and rebuilds the tree; setNormalMode clears it and rebuilds.
 * Expansion is refused for exam pages in normal mode, and for every node while the current exam
 * item is time limited. After the base class saves a rename, the renamed item is also passed to an
 * ItemNodeConverter.
 */
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.exam;
using DORDANOR.data.learn.items;
using DORDANOR.data.course.undo_redo;
using DORDANOR.controllers.interfaces;
using System.Collections.Generic;

namespace DORDANOR.data.course
{
	public class TreeCourseLearn : TreeCourse
	{
		private bool examMode;
		private Exam examDef;
		protected ILearnData _data;

		private Color _taughtColor;
		private Color _dismissedColor;
		private Color _drillColor;
		private Color _filteredColor;

		/// <summary>
		/// Hides the base property; the setter also assigns ep so that base-class code such as
		/// ExpandFillChildNodes and label editing works on the same object.
		/// </summary>
		public new ILearnData data
		{
			set
			{
				_data = value;
				ep = value;
			}
			get { return _data; }
		}

		public Color TaughtColor
		{
			get { return _taughtColor; }
			set { _taughtColor = value; }
		}

		public Color DismissedColor
		{
			get { return _dismissedColor; }
			set { _dismissedColor = value; }
		}

		public Color DrillColor
		{
			get { return _drillColor; }
			set { _drillColor = value; }
		}

		public Color FilteredColor
		{
			get { return _filteredColor; }
			set { _filteredColor = value; }
		}

		public TreeCourseLearn() : base()
		{
			examMode = false;
		}

		public override void rebuildTree()
		{
			BeginUpdate();
			TreeNodeCollection tc = Nodes;

			// In exam mode examDef must already be set, which setExamMode does before it calls
			// this method.
			ItemNode nodeRoot = examMode ? (ItemNode)examDef.Items : _data.course.items;
			buildBranch(nodeRoot, tc);
			EndUpdate();
		}

		protected override TreeNode[] createNodes(ItemNode parent)
		{
			int numChildren = parent.Nodes.Count;
			List<TreeNode> tna = new List<TreeNode>(numChildren);
			TreeNode tnTmp;
            			
			// Statuses are keyed by page number, so they are looked up with each child's pageNum
			// below.
			Dictionary<int, ITEM_STATUS> statuses = _data.memoCourse.GetChildrenStatus(parent);

			for (int i = 0; i < numChildren; i++)
			{
				ItemNode it = parent.Nodes[i];
				tnTmp = it.CreateTreeNode();
				tnTmp.ContextMenuStrip = ContextMenuStrip;
				// A child with no status entry gets no tree node, so the returned array can be
				// shorter than parent.Nodes.Count.
				if (statuses.ContainsKey(it.pageNum))
				{
					updateNode(tnTmp, statuses[it.pageNum]);
					tna.Add(tnTmp);
				}

			}
			return tna.ToArray();
		}

		public void updateNode(int pageId)
		{
			ItemNode itemNode = _data.course.items.FindNode(pageId); 
			TreeNode treeNode = findTreeNode(itemNode);
			// Returns quietly when the page has no tree node yet (for example, when a collapsed
			// branch has not been filled) or there is no memo data.
			if (treeNode == null || _data == null || _data.memoCourse == null) return;
			MemoItem mi = _data.memoCourse.GetMemoItem(pageId);
			if (mi != null)
			{
				updateNode(treeNode, mi.status);
			}
		}

		private void updateNode(TreeNode node, ITEM_STATUS status)
		{
			if (node == null) return;
			switch (status)
			{
				case ITEM_STATUS.MEMORIZED:
					node.ForeColor = _taughtColor;
					break;
				case ITEM_STATUS.FINAL_DRILL:
					node.ForeColor = _drillColor;
					break;
				case ITEM_STATUS.DISMISSED:
					node.ForeColor = _dismissedColor;
					break;
				// UNTOUCHED and any other status fall back to the tree's own text colour.
				default:
					node.ForeColor = ForeColor;
					break;
			}
		}

		public Exam setExamMode(int pageId)
		{
			// When the page is not found, null is returned and the mode and examDef are left
			// unchanged.
			ItemNode em = _data.course.items.FindNode(pageId);
			if (em == null) return null;
			examMode = true;
			examDef = new Exam(em, _data.storage);

			// Rebuilds with the exam's item tree as the root, which replaces the course nodes.
			rebuildTree();
			return examDef;
		}

		public void setNormalMode()
		{
			examMode = false;
			// examDef is cleared before rebuildTree, which then takes the course root because
			// examMode is false.
			examDef = null;
			rebuildTree();
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			if (e.Node != null && !examMode)
			{
				// Normal-mode nodes carry their page number in Tag, so an exam page's children are
				// never filled in here.
				int nodeId = (int)e.Node.Tag;
				ItemNode itNode = _data.course.items.FindNode(nodeId);
				if (itNode.isExam)
				{
					e.Cancel = true;
					return;
				}
			}

			// While the current exam item is time limited, no node can be expanded.
			if (examMode && examDef.Current.isTimeLimited)
			{
				e.Cancel = true;
				return;
			}

			base.OnBeforeExpand(e);
		}

		protected override void afterRenameHook(ItemNode it)
		{
			if (data == null)
				return;
			// Runs after the base class has saved the new name, and passes the item to the
			// converter with the memo course id.
			DORDANOR.forms.sql.ItemNodeConverter inc = new DORDANOR.forms.sql.ItemNodeConverter();
			inc.setCourseId(data.memoCourse.id);
			inc.update(it);
		}
	}
}
