using System;
using System.Collections.Generic;
using DORDANOR.data.course.items;
using DORDANOR.data.files;

namespace DORDANOR.data.course.undo_redo
{
    /// <summary>
    /// A serializable copy of a page and of the pages under it (ItemNode itself is not
    /// serializable): number, name and type of each, with the place of the top page in its parent.
    /// </summary>
    [Serializable]
    public class UndoRedoTree : UndoRedoElement
    {
        public int pageNum;
        public string pageName;
        public ITEM_TYPE pageType;
        public int parentPageNum;
        public int inParentIndex;
        public List<UndoRedoTree> children = new List<UndoRedoTree>();

        private UNDOREDO_ACTION_TYPE actionType;

        public UndoRedoTree(ItemNode itemNode, UNDOREDO_ACTION_TYPE action)
        {
            this.actionType = action;
            this.pageNum = itemNode.pageNum;
            this.pageName = itemNode.name;
            this.pageType = itemNode.type;
            // A top-level page has parent number 0.
            this.parentPageNum = (itemNode.Parent != null) ? itemNode.Parent.pageNum : 0;
            this.inParentIndex = (itemNode.Parent != null) ? itemNode.Parent.Nodes.IndexOf(itemNode) : 0;
            foreach (ItemNode child in itemNode.Nodes)
                children.Add(new UndoRedoTree(child, action));
        }

        /// <summary>
        /// Gives the page and the pages under it the names and types recorded here.
        /// </summary>
        public void applyTo(ItemNode itemNode)
        {
            itemNode.name = pageName;
            itemNode.type = pageType;
            foreach (UndoRedoTree child in children)
            {
                ItemNode node = itemNode.FindNode(child.pageNum);
                if (node != null)
                    child.applyTo(node);
            }
        }

        /// <summary>
        /// New tree nodes for the page and the pages under it.
        /// </summary>
        public ItemNode createNode()
        {
            ItemNode node = new ItemNode();
            node.Init();
            node.pageNum = pageNum;
            node.name = pageName;
            node.type = pageType;
            foreach (UndoRedoTree child in children)
                node.Nodes.Add(child.createNode());
            return node;
        }

        public override UNDOREDO_ELEMENT_TYPE ElementType
        {
            get { return UNDOREDO_ELEMENT_TYPE.TREE; }
        }

        public override UNDOREDO_ACTION_TYPE ActionType
        {
            get { return this.actionType; }
        }
    }

    /// <summary>
    /// Pages cut, pasted, deleted or imported: the tree of the top page and, with media, the
    /// contents of every page under it, so that deleted pages can be written back.
    /// </summary>
    [Serializable]
    public class UndoRedoPages : UndoRedoElement
    {
        public UndoRedoTree tree;
        public string serializedPages;

        private UNDOREDO_ACTION_TYPE actionType;

        public UndoRedoPages(ItemNode itemNode, UNDOREDO_ACTION_TYPE action, Course course, Storage storage)
        {
            this.actionType = action;
            this.tree = new UndoRedoTree(itemNode, action);
            PagesSerializer serializer = new PagesSerializer(course, storage);
            serializer.SerializeAllPages(itemNode, MEDIA_SERIALIZATION_MODE.MEDIA);
            this.serializedPages = serializer.InnerXML;
        }

        /// <summary>
        /// Cut and deleted pages are taken away by the action; the other actions add them.
        /// </summary>
        public bool removesPages
        {
            get { return actionType == UNDOREDO_ACTION_TYPE.CUT || actionType == UNDOREDO_ACTION_TYPE.DELETE; }
        }

        public override UNDOREDO_ELEMENT_TYPE ElementType
        {
            get { return UNDOREDO_ELEMENT_TYPE.PAGES; }
        }

        public override UNDOREDO_ACTION_TYPE ActionType
        {
            get { return this.actionType; }
        }
    }
}
