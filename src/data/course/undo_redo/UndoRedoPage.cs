/*
 * Records one node of the page tree as a serializable snapshot, because the tree node itself
 * cannot be serialized. The constructor copies the node's name, type and page number, its parent's
 * page number and its position among the parent's nodes, and stores the action it was given. The
 * element type is always PAGE. The public template, insertion and serialized-page fields start
 * empty and are left for callers to set.
 */
using DORDANOR.data.course.items;
using System;

namespace DORDANOR.data.course.undo_redo
{
    /// <summary>
    /// Klasa opisujaca pojedyncza strone w drzewie <code>ItemNode</code>. ItemNode nie nadaje sie do serializacji, stad
    /// w klasie <class>UndoRedoPage</class> znalezc nalezy informacje o odpowiedniej stronie jej typie, nazwie itp.
    /// </summary>
    [Serializable]
    public class UndoRedoPage : UndoRedoElement
    {
        /// <summary>
        /// Public fields that the constructor only resets to -1, false and null; whoever creates
        /// the page fills them in afterwards.
        /// </summary>
        public int templateID;
        public bool isInserted;
        public SerializedPage serializedPage;

        private string pageName;
        private ITEM_TYPE pageType;
        private int pageNum;
        private int inParentIndex;
        private int parentPageNum;

        private UNDOREDO_ELEMENT_TYPE elementType;
        private UNDOREDO_ACTION_TYPE actionType;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="itemNode">Strona drzewa.</param>
        /// <param name="action">Typ zmiany.</param>
        public UndoRedoPage(ItemNode itemNode, UNDOREDO_ACTION_TYPE action)
        {
            this.actionType = action;
            this.elementType = UNDOREDO_ELEMENT_TYPE.PAGE;

            this.pageName = itemNode.name;
            this.pageType = itemNode.type;
            this.pageNum = itemNode.pageNum;
            // A node without a Parent records 0 here and 0 as its index. A root node therefore
            // looks like the first child of page 0, and these values cannot tell the two apart.
            this.parentPageNum = (itemNode.Parent != null) ? itemNode.Parent.pageNum : 0;
            // This is the node's position among its siblings when the snapshot is taken, so that
            // an undo can put the page back in the same slot.
            this.inParentIndex = (itemNode.Parent != null) ? itemNode.Parent.Nodes.IndexOf(itemNode) : 0;

            this.templateID = -1;
            this.isInserted = false;
            this.serializedPage = null;
        }

        public string PageName
        {
            get { return this.pageName; }
        }

        public ITEM_TYPE PageType
        {
            get { return this.pageType; }
        }

        public int PageNum
        {
            get { return this.pageNum; }
        }

        public int InParentIndex
        {
            get { return this.inParentIndex; }
        }

        public int ParentPageNum
        {
            get { return this.parentPageNum; }
        }

        public override UNDOREDO_ELEMENT_TYPE ElementType
        {
            get { return this.elementType; }
        }

        public override UNDOREDO_ACTION_TYPE ActionType
        {
            get { return this.actionType; }
        }

    }
}
