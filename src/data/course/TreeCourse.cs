using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data.course.items;
using DORDANOR.data.course.undo_redo;
using DORDANOR.forms;
using DORDANOR.controllers.interfaces;

namespace DORDANOR.data.course
{
	/// <summary>
	/// Tree Course
	/// </summary>
	public class TreeCourse : TreeView
	{
		private bool _readOnly;
		protected ICourseData ep;

		/// <summary>
		/// Read only
		/// </summary>
		public bool readOnly
		{
			set { _readOnly = value; }
			get { return _readOnly; }
		}

		/// <summary>
		/// Data
		/// </summary>
		public virtual ICourseData data
		{
			set { ep = value; }
			get { return ep; }
		}

		/// <summary>
		/// Selected page num
		/// </summary>
		public int SelectedPageNum
		{
			get
			{
				TreeNode tn = SelectedNode;
				if (tn != null)
					return (int)tn.Tag;
				// Zero means no selection; page numbers at or below zero are never looked up.
				return 0;
			}
		}

		/// <summary>
		/// Implicit TreeCourse
		/// </summary>
		public TreeCourse()
			: base()
		{
		}

		/// <summary>
		/// Find the containing TreeNode
		/// </summary>
		public TreeNode findTreeNode(ItemNode ti)
		{
			// Items without a positive page number have no tree node.
			if (ti.pageNum > 0)
			{
				return findTreeNode(Nodes, ti.pageNum);
			}
			return null;
		}

		/// <summary>
		/// recursively goes through all the nodes until
		/// it finds the one with the concrete index
		/// </summary>
		private TreeNode findTreeNode(TreeNodeCollection tc, int itemId)
		{
			// Walks siblings through NextNode and recurses into loaded children; collapsed
			// branches only hold a placeholder and are not searched.
			if (tc.Count <= 0)
				return null;

			TreeNode tn;
			TreeNode node = tc[0];
			while (node != null)
			{

				if (node.Tag != null && (int)node.Tag == itemId)
				{
					return node;
				}

				if (node.Nodes.Count > 0)
				{
					tn = findTreeNode(node.Nodes, itemId);
					if (tn != null) return tn;
				}
				node = node.NextNode;
			}
			return null;
		}

		public TreeNode getNodeAt(Point pt)
		{
			return GetNodeAt(pt);
		}

		/// <summary>
		/// Select the tree view node which corresponds to the given page number
		/// </summary>
		/// <param name="pageNum">Page number</param>
		/// <returns>Success flag</returns>
		public bool ensureVisible(int pageNum)
		{
			// try exact match firstly

			if (data.course.items.Nodes.Count == 0)
				return false;

			if (pageNum <= 0)
				return false;
			ItemNode ti = data.course.items.FindNode(pageNum);
			if (ti == null)
				return false;
			// This is to avoid the TreeView redraw when
			// the requested tree node was already selected
			if (SelectedPageNum == pageNum)
				return true;
			
			// A node not yet in the tree sits under collapsed ancestors, so the path is rebuilt
			// from the root.
			TreeNode tn = findTreeNode(ti);
			if (tn != null)
			{
				SelectedNode = tn;
				return true;
			}
			else // search and expand
			{
				// build heritage list
				List<int> hl = new List<int>();
				ti = ti.Parent;
				while (ti != null)
				{
					if (ti.pageNum > 0)
					{
						// Inserting at the front orders ancestors from the top level down.
						hl.Insert(0, ti.pageNum);
					}
					ti = ti.Parent;
				}

				// found and expand nodes according to heritage list
				TreeNodeCollection nc = Nodes;
				foreach (int id in hl)
				{
					foreach (TreeNode node in nc)
					{
						if (id == (int)node.Tag)
						{
							ExpandFillChildNodes(node);
							nc = node.Nodes;
							break;
						}
						else
						{
							// Unrelated expanded siblings are collapsed along the way, leaving
							// only the path to the target open.
							if (node.IsExpanded)
								node.Collapse(true);
						}

					}
				}
				// finally, select actual node
				foreach (TreeNode node in nc)
				{
					if (pageNum == (int)node.Tag)
					{
						SelectedNode = node;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the whole tree
		/// </summary>
		public virtual void rebuildTree()
		{
			if (ep == null)
				return;

			BeginUpdate();
			buildBranch(ep.course.items, Nodes);
			EndUpdate();
		}

		/// <summary>
		/// Build Branch
		/// </summary>
		protected void buildBranch(ItemNode ti, TreeNodeCollection tc)
		{
			// Replaces all existing children, including a collapse placeholder. A whole tree is left
			// with no selection first, so that clearing it selects and announces no other page.
			if (tc == Nodes) SelectedNode = null;
			tc.Clear();
			tc.AddRange(createNodes(ti));
		}

		/// <summary>
		/// Create tree nodes from the children of this one
		/// </summary>
		protected virtual TreeNode[] createNodes(ItemNode parent)
		{
			int numChildren = parent.Nodes.Count;
			TreeNode[] tna = new TreeNode[numChildren];
			for (int i = 0; i < numChildren; i++)
			{
				TreeNode tnTmp = parent.Nodes[i].CreateTreeNode();
				tnTmp.ContextMenuStrip = ContextMenuStrip;
				tna[i] = tnTmp;
			}
			return tna;
		}

		protected void rebuildBranch(ItemNode ti)
		{
			TreeNode node = findTreeNode(ti);
			if (node != null)
			{
				BeginUpdate();
				buildBranch(ti, node.Nodes);
				EndUpdate();
			}
			else
			{
				// If the parent is not in the tree, the whole tree is rebuilt instead.
				rebuildTree();
			}
		}

		/// <summary>
		/// Rebuilds the tree and after that it searches for the given node
		/// (if is found, then it makes it selected EXCLUSIVELY)
		/// </summary>
		public void rebuildAndSelect(ItemNode ti)
		{
			if (ti == null) 
				return;
			if (ti.Parent != null)
			{
				rebuildBranch(ti.Parent);	
			}
			else
			{
				rebuildTree();
			}
			TreeNode node = findTreeNode(ti);
			if (node != null)
			{
				SelectedNode = node;
			}
		}

		public void Clear()
		{
			// Clearing during disposal is skipped; a disposed control is ignored.
			if (Disposing) return;
			try
			{
				BeginUpdate();
				CollapseAll();
				Nodes.Clear();
				EndUpdate();
			}
			catch (ObjectDisposedException) { }
		}

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			if (_readOnly)
			{
				// Read-only mode blocks only user selection, so code can still set SelectedNode.
				if (e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
				{
					e.Cancel = true;
				}
			}
			base.OnBeforeSelect(e);
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			if (_readOnly) return;
			TreeNode tn;
			if (e.Button == MouseButtons.Right)
			{
				tn = e.Node;
				// Right-click selects the node first so its context menu acts on it.
				SelectedNode = tn;
			}
			base.OnNodeMouseClick(e);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			ExpandFillChildNodes(e.Node);
			base.OnBeforeExpand(e);
		}

		/// <summary>
		/// Expand Fill Child Nodes
		/// </summary>
		public void ExpandFillChildNodes(TreeNode tn)
		{
			if (tn != null && tn.Tag != null && ep != null)
			{
				// A first child with ImageIndex -1 is the "?" placeholder from collapse; real
				// children mean the branch is already filled.
				if (tn.Nodes.Count > 0 && tn.Nodes[0].ImageIndex != -1)
					return;
				int itemID = (int)tn.Tag;
				ItemNode pi;
				pi = ep.course.items.FindNode(itemID);
				buildBranch(pi, tn.Nodes);
			}
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			if (e.Node.Tag != null && ep != null)
			{
				e.Node.Nodes.Clear();
				// Children are dropped on collapse and a placeholder keeps the expand sign;
				// ExpandFillChildNodes refills them.
				e.Node.Nodes.Add("?");
			}
			base.OnAfterCollapse(e);
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			if (e.Node.Tag != null && ep != null)
			{
				bool ok = false;
				string newText = showEditLabel(e.Node);
				if (newText != null)
				{
					UndoRedoTree urt = null;
					UndoRedoTree urtOld = null;
					// Undo state is recorded only when a manager exists and the text changed.
					if (data.UndoRedoMgr != null && newText != e.Node.Text)
					{
						ok = true;
					}
					if (ok)
					{
						urtOld = new UndoRedoTree(data.itemNode, UNDOREDO_ACTION_TYPE.RENAME);
					}
					int itemId = (int)e.Node.Tag;
					ItemNode ti = ep.course.items.FindNode(itemId);
					if (ti != null)
					{
						ti.name = newText;
						e.Node.Text = ti.name;
						// Saved before the hook so the stored course already has the new name.
						ep.course.save(true);
						afterRenameHook(ti);
					}
					if (ok)
					{
						urt = new UndoRedoTree(data.itemNode, UNDOREDO_ACTION_TYPE.RENAME);
						data.UndoRedoMgr.SaveTreeState(new UndoRedoTreeContainer(urtOld, urt));
					}
				}
			}

			// cancel since we do the edit ourselves
			e.CancelEdit = true;
			base.OnBeforeLabelEdit(e);
		}

		protected virtual void afterRenameHook(ItemNode parent)
		{ }

		private string showEditLabel(TreeNode node)
		{
			string text = null;
			using (EditLabelForm elf = new EditLabelForm(node.Text))
			{
				Rectangle screenCoords = RectangleToScreen(node.Bounds);
				// Offsets line the dialog's label up over the node text.
				elf.SetDesktopLocation(screenCoords.Left - elf.Label.Left - 1, screenCoords.Top - elf.Label.Top - 4);
				if (elf.ShowDialog(this) == DialogResult.OK)
				{
					text = elf.Label.Text;
				}
			}
			return text;
		}
	}
}
