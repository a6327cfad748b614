/*
 * Keeps the undo/redo history of the edited course and applies its recorded states through the
 * CourseManager. The Save methods append elements to the file-backed history. Each Undo method has
 * a Redo twin that does the mirror step: attaching or detaching pages in the course tree, or
 * writing back recorded page data or a tree state. Each change that is made ends in changed, which
 * saves the course and rebuilds the tree view on the node concerned.
 */
using System;
using DORDANOR.controllers;
using DORDANOR.data.course.items;

namespace DORDANOR.data.course.undo_redo
{
    /// <summary>
    /// The undo/redo history of the course being edited. States are kept in a temporary file by
    /// <see cref="UndoRedoFileManager"/>; undo puts back what a state recorded, redo does the
    /// recorded change again.
    /// </summary>
    public class UndoRedoManager
    {
        /// <summary>
        /// Size (MB) of the temporary file of the history.
        /// </summary>
        private const int HISTORY_FILE_MB = 100;

        /// <summary>
        /// Supplies the course, its storage, the open page and body, and the tree view; each step
        /// reads them at the time it runs.
        /// </summary>
        private CourseManager manager;
        private UndoRedoFileManager history;

        /// <summary>
        /// The course the history belongs to; another course gets a new history.
        /// </summary>
        public string courseGUID;

        public UndoRedoManager(CourseManager manager)
        {
            this.manager = manager;
            this.history = new UndoRedoFileManager(HISTORY_FILE_MB);
            this.courseGUID = (manager.course != null) ? manager.course.guid : string.Empty;
        }

        #region recording
        /// <summary>
        /// An INSERT record makes undo take the page out and redo put it back; any other action
        /// makes both write the recorded page data.
        /// </summary>
        public void SavePageState(ItemNode itemNode, UNDOREDO_ACTION_TYPE action)
        {
            history.Add(new UndoRedoPage(itemNode, action));
        }

        public void SavePageState(UndoRedoPageContainer container)
        {
            history.Add(container);
        }

        public void SavePagesState(ItemNode itemNode, UNDOREDO_ACTION_TYPE action)
        {
            history.Add(new UndoRedoPages(itemNode, action, manager.course, manager.storage));
        }

        public void SaveTreeState(UndoRedoTreeContainer container)
        {
            history.Add(container);
        }

        public UndoRedoElement PreviousElement()
        {
            return history.Previous();
        }

        public UndoRedoElement NextElement()
        {
            return history.Next();
        }
        #endregion

        #region undo
        /// <summary>
        /// An inserted page is taken out again.
        /// </summary>
        public void UndoPageState(UndoRedoPage page)
        {
            if (page.ActionType == UNDOREDO_ACTION_TYPE.INSERT)
                detach(page.PageNum);
            else
                writePage(page);
        }

        /// <summary>
        /// The page gets its contents from before the edit.
        /// </summary>
        public void UndoPageState(UndoRedoPageContainer container)
        {
            writePage(container.FirstPageState);
        }

        public void UndoPagesState(UndoRedoPages pages)
        {
            // removesPages turns the meaning around: undoing a removal attaches the recorded
            // pages, and undoing an addition detaches them; redo does the opposite.
            if (pages.removesPages)
                attach(pages);
            else
                detach(pages.tree.pageNum);
        }

        public void UndoTreeState(UndoRedoTreeContainer container)
        {
            // Undo takes out the added page before restoring the earlier tree; redo restores the
            // later tree first and adds the page last, the same steps in reverse order.
            if (container.AddedPage != null)
                detach(container.AddedPage.PageNum);
            applyTree(container.FirstTreeState);
        }
        #endregion

        #region redo
        public void RedoPageState(UndoRedoPage page)
        {
            if (page.ActionType == UNDOREDO_ACTION_TYPE.INSERT)
                attach(page);
            else
                writePage(page);
        }

        public void RedoPageState(UndoRedoPageContainer container)
        {
            writePage(container.SecontPageState);
        }

        public void RedoPagesState(UndoRedoPages pages)
        {
            if (pages.removesPages)
                detach(pages.tree.pageNum);
            else
                attach(pages);
        }

        public void RedoTreeState(UndoRedoTreeContainer container)
        {
            applyTree(container.SecontTreeState);
            if (container.AddedPage != null)
                attach(container.AddedPage);
        }
        #endregion

        #region changes of the course
        private void detach(int pageNum)
        {
            ItemNode node = manager.course.items.FindNode(pageNum);
            // A page not in the tree, or the root, which has no parent, is left as it is.
            if (node == null || node.Parent == null)
                return;
            ItemNode parent = node.Parent;
            // Only the node is unlinked; the page's files stay in storage, and
            // attach(UndoRedoPages) checks for them.
            parent.Nodes.Remove(node);
            changed(parent);
        }

        private ItemNode parentOf(int parentPageNum)
        {
            // A page number of 0 or less, or a parent no longer in the tree, places the node at
            // top level: parentPageNum 0 gives course.items.
            ItemNode parent = (parentPageNum > 0) ? manager.course.items.FindNode(parentPageNum) : null;
            return parent ?? manager.course.items;
        }

        private void insert(ItemNode parent, int index, ItemNode node)
        {
            // An index the parent no longer has is appended instead: with 3 children, index 5 or
            // -1 adds at position 3.
            if (index >= 0 && index <= parent.Nodes.Count)
                parent.Nodes.Insert(index, node);
            else
                parent.Nodes.Add(node);
            changed(node);
        }

        private void attach(UndoRedoPage page)
        {
            // A page already in the tree is not added twice, so a repeated redo does nothing.
            if (manager.course.items.FindNode(page.PageNum) != null)
                return;
            ItemNode node = new ItemNode();
            node.Init();
            node.pageNum = page.PageNum;
            node.name = page.PageName;
            node.type = page.PageType;
            // The page data is written before the node joins the tree; a record without data adds
            // the node alone.
            if (page.serializedPage != null)
                new PagesSerializer(manager.course, manager.storage).WritePageData(page.serializedPage, page.PageNum, true, true);
            insert(parentOf(page.ParentPageNum), page.InParentIndex, node);
        }

        /// <summary>
        /// Pages that are gone are written back from their recorded contents.
        /// </summary>
        private void attach(UndoRedoPages pages)
        {
            if (manager.course.items.FindNode(pages.tree.pageNum) != null)
                return;
            ItemNode parent = parentOf(pages.tree.parentPageNum);
            // If the page file is gone, the whole recorded subtree is deserialized into the
            // parent; if it still exists, only the nodes are rebuilt from the recorded tree.
            if (!manager.storage.fileExists(ItemBody.getXmlName(pages.tree.pageNum)))
            {
                PagesSerializer serializer = new PagesSerializer(manager.course, manager.storage);
                serializer.LoadXML(pages.serializedPages);
                // The index is capped at the child count: index 4 under a parent with 2 children
                // inserts at 2, the end.
                serializer.DeserializeAllPages(parent, Math.Min(pages.tree.inParentIndex, parent.Nodes.Count), true, true);
                changed(parent);
                return;
            }
            insert(parent, pages.tree.inParentIndex, pages.tree.createNode());
        }

        private void writePage(UndoRedoPage page)
        {
            if (page == null || page.serializedPage == null)
                return;
            new PagesSerializer(manager.course, manager.storage).WritePageData(page.serializedPage, page.PageNum, false, true);
            // The page open in the editor is reloaded so it shows the restored data.
            if (manager.itemNode != null && manager.itemNode.pageNum == page.PageNum)
                manager.itemBody.load(page.PageNum);
            changed(manager.course.items.FindNode(page.PageNum));
        }

        private void applyTree(UndoRedoTree tree)
        {
            ItemNode node = manager.course.items.FindNode(tree.pageNum);
            // A page no longer in the tree gets no tree state, and the course is not saved.
            if (node == null)
                return;
            tree.applyTo(node);
            changed(node);
        }

        private void changed(ItemNode node)
        {
            manager.course.save(true);
            if (manager.TreeCourse != null && node != null)
                manager.TreeCourse.rebuildAndSelect(node);
        }
        #endregion
    }
}
