/*
 * Coordinates an open course: it opens and closes the course archive, follows the page selected in
 * the course tree, moves that selection in answer to navigation commands, and edits the page tree
 * by insert, clone, delete, cut/copy/paste, type change and import. The loaded page body is the
 * central shared state. The current tree item is derived from that body's page number, so any call
 * that loads a different body also changes which node the edit methods act on. Most edits follow
 * the same order: save the current body, change the item tree, save the course, call the extension
 * hook, rebuild or reselect the tree, then record an undo entry. Search results are kept in a
 * separate list form and are highlighted in page text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

using DORDANOR.forms;
using DORDANOR.forms.search;
using DORDANOR.forms.import;

using DORDANOR.data;
using DORDANOR.data.files;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.course.undo_redo;
using DORDANOR.data.clipboard;

using DORDANOR.visualize;
using DORDANOR.controllers.interfaces;

namespace DORDANOR.controllers
{
    /// <summary>
    /// Acts as the ICourseData behind the tree view and the visualizer, which both get a reference
    /// to this instance in the constructor. Derived classes can change which items count as
    /// available for navigation and can react to added or removed items through the virtual hooks.
    /// </summary>
    public class CourseManager : System.IDisposable, ICourseData
    {
        //INTERFACES
        private Visualizer vis;
        /// <summary>
        /// The course tree control. Each tree node's Tag holds the page number of its item, or null
        /// for nodes that are not pages.
        /// </summary>
        private TreeCourse treeCourse;
        /// <summary>
        /// Created only once a course has been opened successfully, because it is bound to that
        /// course and its storage. It stays null until then, so system clipboard operations need an
        /// open course.
        /// </summary>
        private ClipboardManager clipboardMgr;
        /// <summary>
        /// Result list of the last search. It is reused while it is still alive and recreated after
        /// the user closes it; itemListAvailable checks which case applies.
        /// </summary>
        public ItemListForm itemListForm;

        //private fields--------------------------------
        private bool caseSensitive = false;
        /// <summary>
        /// The last phrase submitted in the find dialog. It is stored only after a search runs and
        /// is used again by MarkFoundPhrases to highlight matches.
        /// </summary>
        public string searchPhrase = "";
        private bool searchOtherTexts = true;
        private bool matchWholeWord = false;
        /// <summary>
        /// Replaced when a different course is opened, so undo history stays tied to one course
        /// GUID.
        /// </summary>
        private UndoRedoManager undoRedoMgr;

        //data
        private Storage _storage = null;
        /// <summary>
        /// Replaced with a new, empty Course on every open and close, so it is non-null after
        /// construction.
        /// </summary>
        private Course _course = null;
        private ItemBody _itemBody = null;
        /// <summary>
        /// Cache for the itemNode property. Do not read it directly, except where the cached value
        /// is wanted without a lookup.
        /// </summary>
        private ItemNode _itemNode = null;

        //clipboard
        List<int> clipboardItems;
        /// <summary>
        /// Holds page numbers rather than node references; editPaste resolves them against the
        /// course tree at paste time.
        /// </summary>
        bool clipboardCutMode; // if cut mode is on copy is not available

        //-------------------------------
        public TreeCourse TreeCourse
        {
            get { return treeCourse; }
        }
        public bool itemListAvailable
        {
            // False both before the first search and after the user has closed the result form,
            // which disposes it.
            get { return (itemListForm != null && !itemListForm.IsDisposed); }            
        }
        public UndoRedoManager UndoRedoMgr
        {
            get { return undoRedoMgr; }
        }
        //-------------------------------
        public Storage storage
        {
            get { return _storage; }
            protected set { _storage = value; }
        }
        public Course course
        {
            get { return _course; }
            protected set { _course = value; }
        }
        public ItemBody itemBody
        {
            get { return _itemBody; }
            protected set { _itemBody = value; }
        }
        public ItemNode itemNode
        {
            get
            {
                // With no loaded body there is no current item, so the cache is cleared as well.
                if (itemBody == null || course == null)
                {
                    this._itemNode = null;
                    return null;
                }

                // The cache is used only if it still points at the loaded page and is still
                // attached to the tree. A node detached by delete or cut has a null Parent, so it
                // is looked up again.
                if (_itemNode != null && itemBody.pageNum == _itemNode.pageNum && _itemNode.Parent != null)
                    return _itemNode;

                // Looks the node up by the body's page number. This is why loading a different
                // body, as removeChildren and TreeCourse_AfterSelect do, moves itemNode along with
                // it.
                _itemNode = course.items.FindNode(itemBody.pageNum);

                return _itemNode;
            }
            protected set
            {
                // Any assigned value is ignored; assigning only drops the cache so the next read
                // looks the node up again.
                _itemNode = null;
            }
        }
        public bool inLocalClipboard
        {
            // True when editCut, editCopy or one of the multi or chapter variants has stored at
            // least one page number.
            get { return (clipboardItems != null && clipboardItems.Count > 0); }
        }
        public bool inSystemClipboardText
        {
            get { return Clipboard.ContainsText(); }
        }
        //-------------------------------       
        public CourseManager(Visualizer vis)
        {


            // have a hold on the container components
            treeCourse = vis.host.TreeCourse;
            // Gives the tree and, below, the visualizer a back reference to this manager so they
            // can read course data through ICourseData.
            treeCourse.data = this;
            treeCourse.AfterSelect += new TreeViewEventHandler(this.TreeCourse_AfterSelect);


            this.vis = vis;
            // The visualizer must know this manager before any course is loaded, because
            // openCourse and closeCourse call vis.init.
            this.vis.data = this;

            // Starts with no archive open and an empty course and body, so the properties are
            // non-null before the first openCourse.
            storage = new Storage();
            course = new Course(vis.host, storage);
            itemBody = new ItemBody(storage);
            clipboardMgr = null;
            undoRedoMgr = new UndoRedoManager(this);

            // An empty GUID never matches a loaded course, so the first openCourse always creates
            // a fresh undo manager.
            undoRedoMgr.courseGUID = string.Empty;
        }

        ~CourseManager()
        {
            // Reaching the finalizer means Dispose was never called. Dispose(false) releases
            // nothing, so only the log entry records the leak.
            Txt.log("CourseManager.Destructor", "Object not disposed!!!");
            Dispose(false);
        }
        //=========================================================
        public virtual void openCourse(string fullPath, string password, Dictionary<string, string> passwords, COURSE_SORTING sorting)
        {
            // Pending edits of the previous course are saved before its archive is closed below;
            // after closeArchive nothing could be written.
            if (itemBody != null)
                itemBody.save();

            if (course != null)
                course.save();

            // Clipboard entries are page numbers of the old course and would mean different pages
            // in the new one.
            initClipboard(false);

            storage.closeArchive();

            if (fullPath != null)
            {
                storage.openArchive(fullPath, password, passwords);
                // Resets the visualizer before the new course is built and loaded.
                vis.init();

                if (course != null)
                    course.Dispose();

                // The new course is bound to the storage that now holds the newly opened archive,
                // and the cached node of the old course is dropped.
                course = new Course(vis.host, storage);
                itemNode = null;

                //templates
                course.templates.load();
                // Templates and images are loaded before the course itself, which comes last in
                // this sequence.
                course.templates.rebuildTree();
                course.templates.selectFamily(-1);
                //images
                course.images.load();
                //course
                if (!course.load(sorting) || !storage.validateSecuredPatches())
                {
                    // A course that does not load or fails the secured patch check is closed again
                    // before the exception, so callers are left with an empty course rather than a
                    // half-loaded one.
                    closeCourse();
                    throw new ApplicationException("wrong");
                }

                // Raised only after a successful load. Handlers can read the new course but must
                // not expect the tree to be rebuilt yet, because rebuildTree runs last.
                if (OpenedCourse != null)
                    OpenedCourse(this, new EventArgs());

                initClipboard(false);
                clipboardMgr = new ClipboardManager(_course, _storage);

                // Reopening the course with the same GUID keeps the existing undo history. Any
                // other course gets a fresh manager.
                if (undoRedoMgr.courseGUID != course.guid)
                    undoRedoMgr = new UndoRedoManager(this);

                treeCourse.rebuildTree();
            }
            else
            {
                // A null path works as a request to close the current course.
                closeCourse();
            }
        }

        public virtual void closeCourse()
        {
            // Raised first, while the archive is still open and the old course is still loaded, so
            // handlers can still read it.
            if (ClosingCourse != null)
                ClosingCourse(this, new EventArgs());

            if (storage.opened)
                storage.closeArchive();

            vis.init();

            // The tree is cleared while its course is loaded: under Mono, collapsing a branch can
            // expand it again, which reads the course's pages.
            treeCourse.Clear();

            if (course != null)
                course.Dispose();

            // Leaves a fresh, empty course on the same storage, so course is never null after
            // closing.
            course = new Course(vis.host, storage);
            itemNode = null;
        }

        public void InitUndoRedoManager()
        {
             undoRedoMgr = new UndoRedoManager(this);
        }
        //=========================================================
        protected virtual bool isAvaiable(ItemNode it)
        {
            // Base rule: an item is available unless it is disabled. Derived classes may override
            // this together with the two neighbour lookups below.
            return !it.disabled;
        }
        protected virtual ItemNode getNextAvailable(ItemNode it)
        {
            return it.NextEnabled();
        }
        protected virtual ItemNode getPrevAvailable(ItemNode it)
        {
            return it.PrevEnabled();
        }
        //--------------------------------
        public void goPrev(bool activeOnly)
        {
            // Steps backwards in depth-first order. The previous sibling is entered at its deepest
            // last descendant, expanding branches on the way, and the branch being left is
            // collapsed. Without a previous sibling the parent is selected. For example, from the
            // first child of B, whose previous sibling A has children A1 and A2, the selection
            // moves to the parent B; from B itself it moves to A2.
            TreeNode tn = treeCourse.SelectedNode;

            if (tn == null)
                return;

            if (tn.PrevNode != null)
            {
                if (tn.Nodes.Count > 0)
                    tn.Collapse();

                tn = tn.PrevNode;
                while (tn.Nodes.Count > 0)
                {
                    tn.Expand();
                    tn = tn.LastNode;
                }
            }
            else
            {
                if (tn.Parent != null)
                    tn.Collapse();

                tn = tn.Parent;
            }

            if (activeOnly)
            {
                // Tag holds the page number. A null Tag, or stepping above the top, leaves the
                // selection unchanged in active-only mode.
                if (tn == null || tn.Tag == null)
                    return;

                ItemNode itemSelected = _course.items.FindNode((int)tn.Tag);
                if (!isAvaiable(itemSelected))
                {
                    // A disabled target is skipped by jumping to the nearest enabled item before
                    // it; when there is none, the selection stays where it was.
                    itemSelected = getPrevAvailable(itemSelected);
                    if (itemSelected != null)
                    {
                        tn.Collapse();
                        goTo(itemSelected.pageNum);
                    }
                    return;
                }   
            }

            if (tn != null)
                treeCourse.SelectedNode = tn;
        }
        //--------------------------------
        public void goNext(bool activeOnly)
        {
            // Steps forward in depth-first order: into the first child, else to the next sibling,
            // else up to the nearest ancestor that has a next sibling. Branches that are left are
            // collapsed. Nodes are expanded even when collapsed, so hidden items are visited too.
            TreeNode tn = treeCourse.SelectedNode;

            if (tn == null)
                return;

            if (tn.Nodes.Count > 0)
            {
                tn.Expand();
                tn = tn.FirstNode;
            }
            else if (tn.NextNode != null)
            {
                tn = tn.NextNode;
            }
            else
            {
                TreeNode hn = tn;
                // First checks that some ancestor has a following sibling. If none has, the
                // selection is at the last item of the whole tree and the call ends without
                // moving.
                while ((hn = hn.Parent) != null)
                {
                    if (hn.NextNode != null)
                    {
                        do
                        {
                            // Climbs from the current node to that ancestor, collapsing each
                            // branch it leaves, then takes the ancestor's next sibling.
                            tn = tn.Parent;
                            tn.Collapse();
                        } while (tn.NextNode == null);
                        tn = tn.NextNode;
                        break;
                    }
                }

                if (hn == null)
                    return;
            }

            if (activeOnly)
            {
                if (tn == null || tn.Tag == null)
                    return;

                ItemNode itemSelected = _course.items.FindNode((int)tn.Tag);
                if (!isAvaiable(itemSelected))
                {
                    // Moves to the nearest enabled item after a disabled target; goTo makes it
                    // visible and selects it.
                    itemSelected = getNextAvailable(itemSelected);
                    if (itemSelected != null)
                        goTo(itemSelected.pageNum);

                    return;
                }
            }

            if (tn != null)
                treeCourse.SelectedNode = tn;
        }
        //--------------------------------
        public void goRight()
        {
            // Works on the current selection. A collapsed branch is only expanded; a second call
            // then enters its first child. Leaves do nothing.
            TreeNode tn = treeCourse.SelectedNode;

            if (tn.Nodes.Count > 0)
            {
                if (tn.IsExpanded)
                {
                    tn = tn.FirstNode;
                    if (tn != null)
                        treeCourse.SelectedNode = tn;
                }
                else 
                    tn.Expand();
            }
        }
        //--------------------------------
        public void goLeft()
        {
            // Collapses an expanded branch; otherwise, including for leaves, moves the selection
            // to the parent. At top level the selection stays unchanged.
            TreeNode tn = treeCourse.SelectedNode;

            if (tn.Nodes.Count > 0 && tn.IsExpanded)
            {
                tn.Collapse();
            }
            else
            {
                tn = tn.Parent;
                if (tn != null)
                    treeCourse.SelectedNode = tn;
            }
        }
        //--------------------------------
        public void goUp()
        {
            // Moves to the visually previous row: the previous sibling's last visible descendant,
            // following only expanded branches, or else the parent. Unlike goPrev it never expands
            // or collapses anything.
            TreeNode tn = treeCourse.SelectedNode;

            if (tn == null)
                return;

            if (tn.PrevNode != null)
            {
                tn = tn.PrevNode;
                while (tn.Nodes.Count > 0 && tn.IsExpanded)
                {
                    tn = tn.LastNode;
                }
            }
            else
            {
                tn = tn.Parent;
            }

            // At the first top-level node tn becomes null here; whether the tree accepts a null
            // selection is up to the tree control.
            treeCourse.SelectedNode = tn;
        }
        //--------------------------------
        public void goDown()
        {
            // Moves to the visually next row. It enters only branches that are already expanded,
            // and when leaving a subtree it climbs to the nearest ancestor with a next sibling
            // without collapsing anything.
            TreeNode tn = treeCourse.SelectedNode;

            if (tn.Nodes.Count > 0 && tn.IsExpanded)
            {
                tn = tn.FirstNode;
            }
            else if (tn.NextNode != null)
            {
                tn = tn.NextNode;
            }
            else
            {
                TreeNode hn = tn;
                while ((hn = hn.Parent) != null)
                {
                    if (hn.NextNode != null)
                    {
                        while ((tn = tn.Parent).NextNode == null)
                        { /* empty loop */ }

                        tn = tn.NextNode;
                        break;
                    }
                }

                if (hn == null)
                    return;
            }

            if (tn != null)
                treeCourse.SelectedNode = tn;
        }
        //--------------------------------
        public void goHome()
        {
            // Jumps to the first sibling of the selected node within the same parent, not to the
            // first node of the whole tree.
            TreeNode tn = treeCourse.SelectedNode;

            while (tn.PrevNode != null)
                tn = tn.PrevNode;

            treeCourse.SelectedNode = tn;
        }
        //--------------------------------
        public void goEnd()
        {
            // Jumps to the last sibling of the selected node within the same parent.
            TreeNode tn = treeCourse.SelectedNode;

            while (tn.NextNode != null)
                tn = tn.NextNode;

            treeCourse.SelectedNode = tn;
        }
        //-------------------
        public bool goTo(int itemId)
        {
            // Takes a page number, not a tree index. The result comes from the tree's
            // ensureVisible and tells the caller whether the page was shown.
            return treeCourse.ensureVisible(itemId);
        }
        //--------------------------------
        private void initClipboard(bool isCutMode)
        {
            // Empties the list in place, or creates it on first use, and sets whether the next
            // paste moves the items or duplicates them.
            if (clipboardItems != null)
                clipboardItems.Clear();
            else
                clipboardItems = new List<int>();

            clipboardCutMode = isCutMode;
        }
        //--------------------------------
        public void editCut()
        {
            // Pages with a number of zero or less are not cut or copied.
            if (itemNode.pageNum <= 0)
                return;

            initClipboard(true);

            clipboardItems.Add(itemNode.pageNum);
        }
        //--------------------------------
        public void editCopy()
        {
            if (itemNode.pageNum <= 0)
                return;

            initClipboard(false);

            clipboardItems.Add(itemNode.pageNum);
        }
        //--------------------------------
        public void editPaste()
        {
            // An empty clipboard or a missing current item makes paste do nothing. The pasted
            // items go in front of the current item, under the same parent.
            if (clipboardItems == null || clipboardItems.Count == 0)
                return;

            if (itemNode == null)
                return;

            ItemNode it = null;
            int firstItemId = 0;
            List<ItemNode> cutNodes = null;
            // The current body is saved first because pasting rebuilds the tree and reloads pages.
            itemBody.save();

            if (clipboardCutMode)
            {
                // In cut mode every node is first detached from its old parent, with an undo
                // record each, before any insertion. The insertion index below is therefore
                // computed after the removals.
                cutNodes = new List<ItemNode>();

                //remove from original parents
                foreach (int itemId in clipboardItems)
                {
                    it = _course.items.FindNode(itemId);
                    UndoRedoMgr.SavePagesState(it, UNDOREDO_ACTION_TYPE.CUT);
                    it.Parent.Nodes.Remove(it);
                    cutNodes.Add(it);
                }
            }

            int newItemId;
            // Items at top level have no parent node, so the course's root collection serves as
            // the parent.
            ItemNode ti = _course.items; // for parent == top level

            if (itemNode.Parent != null)
                ti = itemNode.Parent;

            // A result of -1 means the current item is not in ti's child list, as when it was
            // itself among the cut nodes; the pasted items are then appended at the end.
            int ind = ti.Nodes.IndexOf(itemNode);

            int j = 0;
            foreach (int itemId in clipboardItems)
            {
                if (clipboardCutMode)
                {
                    it = cutNodes[j++];

                    // Cut nodes keep their page numbers, so the first original id is the one to
                    // select afterwards.
                    if (firstItemId == 0)
                        firstItemId = itemId;

                    // Moved items are converted to match the target parent: learning or exam type,
                    // depending on ti.isExam.
                    castChapterType(it, ti.isExam);
                }
                else
                {
                    it = _course.items.FindNode(itemId);
                    // Copies get new page numbers, and copyChapter numbers any nested copies from
                    // there.
                    newItemId = _course.items.GetNextFreeId();

                    if (firstItemId == 0)
                        firstItemId = newItemId;

                    it = copyChapter(it, ti.isExam, ref newItemId);
                }

                if (ind >= 0)
                {
                    // Incrementing the index keeps the clipboard order. With two items at index 2,
                    // the first goes to 2 and the second to 3, and the former current item moves
                    // to 4.
                    ti.Nodes.Insert(ind, it);
                    ind++;
                }
                else
                {
                    ti.Nodes.Add(it);
                }
                //save undo information
                UndoRedoMgr.SavePagesState(it, UNDOREDO_ACTION_TYPE.PASTE_LOC);
                afterAddedHook(it);
            }

            _course.save(true);
            
            treeCourse.rebuildTree();
            // Selects the first pasted page after the rebuild.
            goTo(firstItemId);
            
        }
        //--------------------------------
        public void editCopyToClipboard()
        {
            try
            {
                // The busy state is turned off again in finally, even when the copy throws.
                Txt.Busy(true);

                this.clipboardMgr.CopyPagesToSystemClipboard(itemNode);
            }
            finally
            {
                Txt.Busy(false);
            }
        }
        //--------------------------------
        public void editPasteFromClipboard()
        { 
            try
            {
                Txt.Busy(true);

                // Returning here still runs the finally block, so the busy state is cleared.
                if (!inSystemClipboardText)
                    return;

                itemBody.save();

                // Records the previous sibling's page number, or the current page's number when
                // there is none. After pasting, a different previous sibling means new pages were
                // inserted in front of the current item.
                int prevPageNum = (itemNode.PrevNode != null) ? itemNode.PrevNode.pageNum : itemNode.pageNum;
                clipboardMgr.PastePagesFromSystemClipboard(itemNode);
                if (itemNode.PrevNode != null)
                {
                    if (itemNode.PrevNode.pageNum != prevPageNum)
                    {
                        //prevPage was changed, need to rebuild tree
                        treeCourse.rebuildAndSelect(itemNode.PrevNode);
                    }
                }
                UndoRedoMgr.SavePagesState(itemNode, UNDOREDO_ACTION_TYPE.PASTE_CLIP);
            }
            finally
            {
                Txt.Busy(false);
            }
        }
        //--------------------------------
        private void castChapterType(ItemNode ti, bool destExam)
        {
            // Children are cast against the parent's type as it is after this cast, so a whole
            // moved subtree follows the destination.
            ti.type = ItemType.castExam(ti.type, destExam);

            foreach (ItemNode itc in ti.Nodes)
                castChapterType(itc, ti.isExam);
        }
        //--------------------------------
        private ItemNode copyChapter(ItemNode ti, bool destExam, ref int id)
        {
            // The copy gets the supplied id and a type cast to the destination. Its body is a
            // loaded copy of the source body, saved under the new id.
            ItemNode cp = new ItemNode(ti);
            cp.pageNum = id;
            cp.type = ItemType.castExam(ti.type, destExam);

            //DUPLICATE BODY OF THE COPIED QUESTION
            ItemBody newItemBody = new ItemBody(_storage);
            newItemBody.load(ti.pageNum);
            newItemBody.pageNum = cp.pageNum; //save with new Id.
            // Media in the copied body are pointed back at the source page through item-id
            // attributes.
            changeMediaToReferences(newItemBody, ti.pageNum);
            newItemBody.save();

            // id is passed by ref, so every nested copy advances the same counter and later
            // siblings start from the last number used.
            foreach (ItemNode itc in ti.Nodes)
            {
                id = _course.items.GetNextFreeId(id);
                cp.Nodes.Add(copyChapter(itc, cp.isExam, ref id));
            }

            return cp;
        }
        //-----------------------
        private void changeMediaToReferences(ItemBody body, int pageId)
        {
            // One document serves only to create nodes. Each text field is parsed inside a
            // temporary wrapper element, so fragments with several top-level nodes can be parsed
            // and written back.
            XmlDocument xDoc = new XmlDocument();

            //============================================================
            //QUESTION TRANSFORM
            if (body.question.Contains("<sfx") || body.question.Contains("<gfx"))
            {
                XmlNode qNode = xDoc.CreateElement("q");
                qNode.InnerXml = body.question;

                parseMediaReference(qNode, xDoc, pageId);

                body.question = qNode.InnerXml;
            }
            //============================================================
            //ANSWER TRANSFORM
            if (body.answer.Contains("<sfx") || body.answer.Contains("<gfx"))
            {
                XmlNode aNode = xDoc.CreateElement("a");
                aNode.InnerXml = body.answer;

                parseMediaReference(aNode, xDoc, pageId);

                body.answer = aNode.InnerXml;
            }
            //============================================================
            //COMMAND TRANSFORM
            if (body.command.Contains("<sfx") || body.command.Contains("<gfx"))
            {
                XmlNode cNode = xDoc.CreateElement("c");
                cNode.InnerXml = body.command;

                parseMediaReference(cNode, xDoc, pageId);

                body.command = cNode.InnerXml;
            }
            //============================================================
        }
        //--------------------------------
        private void parseMediaReference(XmlNode node, XmlDocument doc, int pageId)
        {
            foreach (XmlNode mNode in node)
            {
                // Only sfx and gfx elements are tagged. For example, with pageId 17, <gfx
                // file="a"/> becomes <gfx file="a" item-id="17"/>.
                if (mNode.Name == "sfx" || mNode.Name == "gfx")
                {
                    //search only for a lack attribute, not for a correct one
                    if (mNode.Attributes["item-id"] == null)
                    {
                        XmlAttribute attr = doc.CreateAttribute("item-id");
                        attr.Value = pageId.ToString();
                        mNode.Attributes.Append(attr);
                    }
                }

                // Recurses so media nested inside other markup are found at any depth.
                if (mNode.HasChildNodes)
                    parseMediaReference(mNode, doc, pageId);
            }
        }
        //--------------------------------
        public void editRename()
        {
            if (this.treeCourse.SelectedNode != null && !this.treeCourse.SelectedNode.IsEditing)
            {
                // Label editing is switched on only for this one BeginEdit call and switched off
                // again right after.
                this.treeCourse.LabelEdit = true;
                this.treeCourse.SelectedNode.BeginEdit();

                this.treeCourse.LabelEdit = false;
            }
        }
        //--------------------------------
        public void editAutoPrepareName()
        {
            // Renames the item from its question text. Only the tree node's text is updated, not
            // the whole tree, and the course is saved only when a new name was set.
            if (itemNode.AutoPrepareName(itemBody.question))
            {
                TreeNode tn = treeCourse.findTreeNode(itemNode);
                if (tn != null)
                    tn.Text = itemNode.name;

                course.save(true);
            }
        }
        //--------------------------------
        public void editNewInsert()
        {
            // Unsaved edits are written before insertNewItem adds a page and reselects in the
            // tree.
            if (vis != null && itemBody != null)
                itemBody.save();

            insertNewItem(true);
        }        
        //--------------------------------
        public void editNewInsert(ItemNode parentNode, bool redraw)
        {
            // Appends a new page as the last child of parentNode. It takes its template from the
            // current page, or the course default when the current page has templateId 0.
            if (parentNode == null)
                return;

            int nextPageNum = _course.items.GetNextFreeId();
            int prefTml = (itemBody.templateId == 0) ? _course.defTemplateId : itemBody.templateId;

            ItemBody newItemBody = new ItemBody(_storage);
            newItemBody.init(nextPageNum, prefTml);
            newItemBody.save();

            ItemNode newItemNode = new ItemNode();
            newItemNode.Init();
            newItemNode.pageNum = newItemBody.pageNum;

            if (itemNode != null)
                newItemNode.type = ItemType.castExam(newItemNode.type, itemNode.isExam);

			parentNode.Nodes.Add(newItemNode);
            _course.save(true);

            afterAddedHook(newItemNode);

            if (redraw)
                treeCourse.rebuildAndSelect(newItemNode);
            else
                itemBody.load(nextPageNum);

            UndoRedoMgr.SavePageState(itemNode, UNDOREDO_ACTION_TYPE.INSERT);
        }
        //--------------------------------
        public void editNewAdd()
        {
            if (vis != null && itemBody != null)
                itemBody.save();

            insertNewItem(false);
        }
        //--------------------------------
        public ItemNode editAddNewPage(int num)
        {
            // Creates a page with the page number supplied by the caller and the course's default
            // template, appended at top level. It records no undo entry, calls no hook and does
            // not rebuild the tree.
            int prefTmlId = _course.defTemplateId;

            ItemBody newItemBody = new ItemBody(_storage);
            newItemBody.init(num, prefTmlId);
            newItemBody.save();

            ItemNode newItemNode = new ItemNode();
            newItemNode.Init();
            newItemNode.pageNum = newItemBody.pageNum;

            _course.items.Nodes.Add(newItemNode);
            _course.save(true);

            return newItemNode;
        }
        //--------------------------------
        public void editNewAddExternal(string questionXml, string answerXml, bool rebuildTree, bool setAsFirstPage)
        {
            // With setAsFirstPage, the question and answer overwrite the first top-level page
            // instead of adding a page. Only the branch that adds a page records undo.
            if (setAsFirstPage && _course.items.FirstNode != null)
            {
                ItemNode firstNode = _course.items.FirstNode;

                ItemBody firstBody = new ItemBody(_storage);
                firstBody.load(firstNode.pageNum);

                firstBody.question = questionXml;
                firstBody.answer = answerXml;
                firstBody.save();

                // The item is named from the imported question text.
                firstNode.AutoPrepareName(firstBody.question);
                _course.save(true);

                afterAddedHook(firstNode);
            }
            else
            {            
                int nextPageNum = _course.items.GetNextFreeId();
                int prefTml = _course.defTemplateId;

                ItemBody newItemBody = new ItemBody(_storage);
                newItemBody.init(nextPageNum, prefTml);
                newItemBody.question = questionXml;
                newItemBody.answer = answerXml;
                newItemBody.save();

                ItemNode newItemNode = new ItemNode();
                newItemNode.Init();
                newItemNode.pageNum = newItemBody.pageNum;
                newItemNode.AutoPrepareName(newItemBody.question);

                _course.items.Nodes.Add(newItemNode);
                _course.save(true);

                afterAddedHook(newItemNode);
            
                UndoRedoMgr.SavePageState(newItemNode, UNDOREDO_ACTION_TYPE.INSERT);
            }

            // Callers importing many pages in a row can skip the rebuild and do it once at the
            // end.
            if (rebuildTree)
                treeCourse.rebuildTree();
        }
        //--------------------------------
        private void insertNewItem(bool insertMode)
        {
            int nextPageNum = _course.items.GetNextFreeId();
            // The template is chosen the same way as in editNewInsert: the current page's
            // template, or the course default when that is 0.
            int prefTml = (itemBody.templateId == 0) ? _course.defTemplateId : itemBody.templateId;

            ItemBody newItemBody = new ItemBody(_storage);
            newItemBody.init(nextPageNum, prefTml);
            newItemBody.save();

            ItemNode newItemNode = new ItemNode();
            newItemNode.Init();
            newItemNode.pageNum = newItemBody.pageNum;

            if (itemNode != null)
                newItemNode.type = ItemType.castExam(newItemNode.type, itemNode.isExam);


            ItemNode ti = _course.items; // for parent == top level
            // New items go under the current item's parent, or at top level when there is no
            // current item or it has no parent.
            if (itemNode != null && itemNode.Parent != null)
                ti = itemNode.Parent;

            if (insertMode)
            {
                // Insert mode puts the new item in front of the current one. Add mode, and a
                // current item that cannot be found, append it at the end of the sibling list.
                int ind = ti.Nodes.IndexOf(itemNode);
                if (ind >= 0)
                {
                    ti.Nodes.Insert(ind, newItemNode);
                }
                else
                {
                    ti.Nodes.Add(newItemNode);
                }
            }
            else
            {
                ti.Nodes.Add(newItemNode);
            }

            _course.save(true);
            afterAddedHook(newItemNode);

            treeCourse.rebuildAndSelect(newItemNode);

            // Called after rebuildAndSelect, so the undo entry is taken from whatever itemNode
            // resolves to at that point.
            UndoRedoMgr.SavePageState(itemNode, UNDOREDO_ACTION_TYPE.INSERT);
        }
        //--------------------------------
        public void editClone()
        {
            if (itemNode == null)
                return;

            itemBody.save();

            int nextPageNum = _course.items.GetNextFreeId();

            // The clone keeps the body's other settings from the current page, but its question
            // and answer are cleared, and it gets a new page number.
            ItemBody newItemBody = new ItemBody(itemBody, _storage);
            newItemBody.question = "";
            newItemBody.answer = "";
            newItemBody.pageNum = nextPageNum;
            newItemBody.save();


            ItemNode newItemNode = new ItemNode(itemNode);
            newItemNode.pageNum = newItemBody.pageNum;
            
            // An exam definition is cloned as an exam presentation.
            if (newItemNode.type == ITEM_TYPE.EXAM_DEFINITION)
                newItemNode.type = ITEM_TYPE.EXAM_PRESENTATION;


            ItemNode ti = _course.items; // for parent == top level
            if (itemNode.Parent != null)
                ti = itemNode.Parent;

            int ind = ti.Nodes.IndexOf(itemNode);
            if (ind >= 0)
            {
                // The clone is placed directly after the original, while the original stays
                // selected.
                ti.Nodes.Insert(ind + 1, newItemNode);
            }
            else
            {
                ti.Nodes.Add(newItemNode);
            }


            _course.save(true);

            afterAddedHook(newItemNode);

            treeCourse.rebuildAndSelect(itemNode);

            // Two undo records are stored for the clone: one for the insertion and one for its
            // edit state.
            UndoRedoMgr.SavePageState(newItemNode, UNDOREDO_ACTION_TYPE.INSERT);
            UndoRedoMgr.SavePageState(newItemNode, UNDOREDO_ACTION_TYPE.EDIT);

        }
        //--------------------------------
        public void editDelete()
        {            
            // The user confirms first; the page number guard comes after the dialog.
            if (Txt.MessageRequest_No(Txt.get("item.info.delete")) == DialogResult.No)
                return;

            if (itemNode.pageNum <= 0)
                return;

            itemBody.save();

            UndoRedoMgr.SavePagesState(itemNode, UNDOREDO_ACTION_TYPE.DELETE);

            ItemNode itParent = itemNode.Parent;
            // Whether the parent had children before removal. If it loses its last child, its tree
            // node changes shape and a full rebuild is needed.
            bool hasChildens = itParent.hasChildren;
            // Focus afterwards goes to the next sibling, else to the previous one, else to the
            // parent.
            ItemNode nextFocusNode = itemNode.NextNode;
            
            if (nextFocusNode == null)
                nextFocusNode = itemNode.PrevNode;
            if (nextFocusNode == null)
                nextFocusNode = itParent;

            // The hook runs before removal, while the item and its subtree are still in the tree.
            afterRemovedHook(itemNode);
            removeChildren(itemNode);

            //number of pages must always be grater then 0
            if (_course.items.countPages == 0)
            {
                insertNewItem(false);
            }

            _course.save(true);

            if (!itParent.hasChildren && hasChildens)
            {
                treeCourse.rebuildTree();
                // After a full rebuild the saved focus node is found again by its page number.
                goTo(nextFocusNode.pageNum);
            }
            else
                treeCourse.rebuildAndSelect(nextFocusNode);
        }
        //--------------------------------
        private void removeChildren(ItemNode ti)
        {
            // Post-order: descendants are removed before the node itself.
            ItemNode it1 = ti.FirstNode;

            while (it1 != null)
            {
                // The next sibling is taken before the child is detached.
                ItemNode next = it1.NextNode;
                removeChildren(it1);

                it1 = next;
            }

            // Loading the page into itemBody also switches itemNode to this node through the page
            // number lookup, so the two Remove calls below act on the node being visited.
            itemBody.load(ti.pageNum);
            itemNode.Remove();
            itemBody.Remove();
        }
        //--------------------------------
        public void editMultiCut()
        {
            // Collects the current item and up to N-1 following siblings, stopping at the end of
            // the sibling list. For example, N = 5 with only two siblings after the current item
            // gives three ids.
            if (itemNode.pageNum <= 0)
                return;

            using (RequestIntegerForm integerForm = new RequestIntegerForm())
            {
                integerForm.init(Txt.get("item.title.cut"), Txt.get("item.info.cutcopy"));

                if (integerForm.ShowDialog(vis.host) == DialogResult.OK)
                {
                    // Only after OK is the clipboard reset and set to cut mode; cancelling leaves
                    // the old clipboard untouched.
                    initClipboard(true);

                    ItemNode tinext = itemNode;

                    for (int i = 0; i < integerForm.result; i++)
                    {
                        clipboardItems.Add(tinext.pageNum);

                        tinext = tinext.NextNode;

                        if (tinext == null)
                            break;
                    }
                }
            }
        }
        //--------------------------------
        public void editMultiCopy()
        {
            // Same as editMultiCut, but the collected pages are pasted as copies.
            if (itemNode.pageNum <= 0)
                return;

            using (RequestIntegerForm integerForm = new RequestIntegerForm())
            {
                integerForm.init(Txt.get("item.title.copy"), Txt.get("item.info.cutcopy"));

                if (integerForm.ShowDialog(vis.host) == DialogResult.OK)
                {
                    initClipboard(false);

                    ItemNode tinext = itemNode;

                    for (int i = 0; i < integerForm.result; i++)
                    {
                        clipboardItems.Add(tinext.pageNum);

                        tinext = tinext.NextNode;

                        if (tinext == null)
                            break;
                    }
                }
            }
        }
        //--------------------------------
        public void editChapterCut()
        {
            // Collects the children of the current item, not the item itself. For a leaf the
            // clipboard ends up empty and editPaste does nothing.
            if (itemNode.pageNum <= 0)
                return;

            initClipboard(true);

            foreach (ItemNode chapItem in itemNode.Nodes)
            {
                clipboardItems.Add(chapItem.pageNum);
            }
        }
        //--------------------------------
        public void editChapterCopy()
        {
            // Copy counterpart of editChapterCut: takes only the direct children of the current
            // item.
            if (itemNode.pageNum <= 0)
                return;

            initClipboard(false);

            foreach (ItemNode chapItem in itemNode.Nodes)
            {
                clipboardItems.Add(chapItem.pageNum);
            }
        }
        //--------------------------------
        public void editChapterImportQA()
        {            
            // The current item is kept because the import dialog may change the selection; it is
            // reselected afterwards.
            ItemNode current = itemNode;

            using (ImportTxt importForm = new ImportTxt(this))
            {
                importForm.ShowDialog(vis.host);
            }

            afterAddedHook(itemNode);

            treeCourse.rebuildAndSelect(current);
        }
        //--------------------------------
        public void editChangeItemType(ITEM_TYPE type, bool branch)
        {
            // Nothing is done when the type already matches and the item already has children
            // exactly when branch is set.
            if (itemNode.type == type && itemNode.hasChildren == branch)
                return;

            int prefTml = (itemBody.templateId == 0) ? _course.defTemplateId : itemBody.templateId;

            // A snapshot of the item before the change. A second one is taken at the end, and the
            // pair forms one undo step.
            UndoRedoTree undoRedoTreeCont = new UndoRedoTree(itemNode, UNDOREDO_ACTION_TYPE.TYPE_CHANGE);
            ItemNode createdNode = null;

            // Branches have their answer audio switched off.
            if (branch)
                itemBody.answerAudio = false;

            switch (type)
            {
                case ITEM_TYPE.EXERCISE_REPEATIBLE:
                case ITEM_TYPE.EXERCISE_ONCE:
                case ITEM_TYPE.PRESENTATION:
                case ITEM_TYPE.EXAM_GROUP:
                    {
                        itemNode.type = type;

                        // An item turned into a branch gets one new child: a repeatable exercise
                        // under learning types, or an exam test under exam types.
                        if (branch && !itemNode.hasChildren)
                        {
                            int nextPageNum = _course.items.GetNextFreeId();

                            ItemBody newItemBody = new ItemBody(_storage);
                            newItemBody.init(nextPageNum, prefTml);
                            newItemBody.save();

                            ItemNode newItemNode = new ItemNode();
                            newItemNode.Init();
                            newItemNode.type = ITEM_TYPE.EXERCISE_REPEATIBLE;
                            newItemNode.pageNum = newItemBody.pageNum;

                            ItemNode ti = itemNode;
                            ti.Nodes.Add(newItemNode);
                            createdNode = newItemNode;
                            afterAddedHook(newItemNode);
                        }

                        _course.save(true);
                    }
                    break;
                case ITEM_TYPE.EXAM_DEFINITION:
                case ITEM_TYPE.EXAM_TEST:
                case ITEM_TYPE.EXAM_PRESENTATION:
                    {
                        itemNode.type = type;

                        if (branch && !itemNode.hasChildren)
                        {
                            int nextPageNum = _course.items.GetNextFreeId();

                            ItemBody newItemBody = new ItemBody(_storage);
                            newItemBody.init(nextPageNum, prefTml);
                            newItemBody.save();

                            ItemNode newItemNode = new ItemNode();
                            newItemNode.Init();
                            newItemNode.type = ITEM_TYPE.EXAM_TEST;
                            newItemNode.pageNum = newItemBody.pageNum;

                            ItemNode ti = itemNode;
                            ti.Nodes.Add(newItemNode);
                            createdNode = newItemNode;
                            afterAddedHook(newItemNode);
                        }

                        _course.save(true);
                    }
                    break;
            }

            // Item types without an answer also have their answer audio switched off.
            if (!itemNode.hasAnswer)
                itemBody.answerAudio = false;

            treeCourse.rebuildAndSelect(itemNode);

            UndoRedoTree undoRedoTreeCont2 = new UndoRedoTree(itemNode, UNDOREDO_ACTION_TYPE.TYPE_CHANGE);
            UndoRedoTreeContainer container;

            // The created child is passed with the snapshots so undo and redo can take the added
            // page into account.
            if (createdNode != null)
                container = new UndoRedoTreeContainer(undoRedoTreeCont, undoRedoTreeCont2, createdNode);
            else
                container = new UndoRedoTreeContainer(undoRedoTreeCont, undoRedoTreeCont2);

            // A type outside both case groups changes nothing, but the before and after snapshots
            // are still stored.
            undoRedoMgr.SaveTreeState(container);
        }
        //--------------------------------
        protected virtual void afterAddedHook(ItemNode parent)
        {
        }
        //--------------------------------
        protected virtual void afterRemovedHook(ItemNode parent)
        {
        }
        //--------------------------------
        public void itemUndo()
        {
            // A null element ends the call with nothing to undo. TREE and TEMPLATE elements are
            // skipped; the other element types are passed to the matching handler.
            UndoRedoElement el = undoRedoMgr.PreviousElement();
            if (el == null)
                return;
            switch (el.ElementType)
            {
                case UNDOREDO_ELEMENT_TYPE.TREE:
                case UNDOREDO_ELEMENT_TYPE.TEMPLATE:
                    break;
                case UNDOREDO_ELEMENT_TYPE.PAGE:
                    undoRedoMgr.UndoPageState((UndoRedoPage)el);
                    break;
                case UNDOREDO_ELEMENT_TYPE.PAGES:
                    undoRedoMgr.UndoPagesState((UndoRedoPages)el);
                    break;
                case UNDOREDO_ELEMENT_TYPE.PAGE_CONTAINER:
                    undoRedoMgr.UndoPageState((UndoRedoPageContainer)el);
                    break;
                case UNDOREDO_ELEMENT_TYPE.TREE_CONTAINER:
                    undoRedoMgr.UndoTreeState((UndoRedoTreeContainer)el);
                    break;
            }
        }
        //--------------------------------
        public void itemRedo()
        {
            // Mirrors itemUndo, using the next element and the redo handlers.
            UndoRedoElement el = undoRedoMgr.NextElement();
            if (el == null)
                return;
            switch (el.ElementType)
            {
                case UNDOREDO_ELEMENT_TYPE.TREE:
                case UNDOREDO_ELEMENT_TYPE.TEMPLATE:
                    break;
                case UNDOREDO_ELEMENT_TYPE.PAGE:
                    undoRedoMgr.RedoPageState((UndoRedoPage)el);
                    break;
                case UNDOREDO_ELEMENT_TYPE.PAGES:
                    undoRedoMgr.RedoPagesState((UndoRedoPages)el);
                    break;
                case UNDOREDO_ELEMENT_TYPE.PAGE_CONTAINER:
                    undoRedoMgr.RedoPageState((UndoRedoPageContainer)el);
                    break;
                case UNDOREDO_ELEMENT_TYPE.TREE_CONTAINER:
                    undoRedoMgr.RedoTreeState((UndoRedoTreeContainer)el);
                    break;
            }
        }
        //---------------------------
        public void Find()
        {
            using (FindItemForm findForm = new FindItemForm(vis))
            {
                // The dialog is prefilled with the settings of the last search.
                findForm.init(searchPhrase, caseSensitive,
                    searchOtherTexts, matchWholeWord);

                if (findForm.ShowDialog(vis.host) == DialogResult.OK)
                {
                    List<Found> f = new List<Found>();

                    // The local variable hides the field; the field and the options are updated
                    // only after the search has run.
                    string searchPhrase = findForm.searchText;

                    Txt.Busy(true);
                    // The phrase is escaped so characters such as "(" are matched literally.
                    f = _course.findText(Regex.Escape(searchPhrase),  // in case for "(", ")"
                        findForm.caseSensitive, findForm.searchOtherTexts,
                        findForm.matchWholeWord, false);

                    this.searchPhrase = searchPhrase;
                    this.caseSensitive = findForm.caseSensitive;
                    this.searchOtherTexts = findForm.searchOtherTexts;
                    this.matchWholeWord = findForm.matchWholeWord;

                    if (f.Count != 0)
                    {
                        if (!itemListAvailable)
                            itemListForm = new ItemListForm(this, false);

                        // The list is hidden while it is refilled and then shown again over the
                        // main window.
                        itemListForm.Hide();

                        itemListForm.setList(f);

                        itemListForm.Show(vis.host);

                    }
                    else
                        Txt.MessageInfo(Txt.get("search.info.not-found"));

                    Txt.Busy(false);
                }
            }
        }
        //--------------------------------
        public void FindNext()
        {
            if (itemListAvailable)
            {
                // Asks the result list for the next hit after the current page; a result of 0 or
                // less means no further hit.
                int result = itemListForm.getNextPage(itemBody.pageNum);
                if (result > 0)
                    goTo(result);
            }
        }
        //--------------------------------
        public void FindPrev()
        {
            if (itemListAvailable)
            {
                // Counterpart of FindNext for the previous hit.
                int result = itemListForm.getPrevPage(itemBody.pageNum);
                if (result > 0)
                    goTo(result);
            }
        }
        //--------------------------------
        public void FoundList()
        {
            if (itemListAvailable)
                itemListForm.Show(vis.host);
        }
        //--------------------------------
        public string MarkFoundPhrases(string text)
        {
            // Highlighting happens only while the result list is visible and a hit is selected in
            // it.
            if (itemListAvailable && text != null && itemListForm.Visible)
            {
                Found f = itemListForm.getSelected();
                if (f != null)
                {
                    switch (f.place)
                    {
                         case PLACE.PLAIN_TEXT:
                         case PLACE.COMPONENT:
                         case PLACE.CHAPTER_NAME:
                         case PLACE.LESSON_NAME:
                             {
                                 // Each match, found without regard to case, is replaced by the
                                 // search phrase in upper case. For "cat", the text "Cat sat"
                                 // becomes "CAT sat"; with whole-word matching the pattern is
                                 // wrapped in \b so "cats" stays unchanged.
                                 string upSearchPhrase = searchPhrase.ToUpper();
                                 string processedSearchPhrase = Regex.Escape(searchPhrase);

                                 if (matchWholeWord)
                                     processedSearchPhrase = String.Format(@"\b{0}\b", processedSearchPhrase);

                                 return Regex.Replace(text, processedSearchPhrase, upSearchPhrase, RegexOptions.IgnoreCase);
                                 
                             }
                    }
                }
            }

            return text;
        }
        //--------------------------------
        protected virtual void TreeCourse_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            // Tag holds the page number of the item; nodes without a Tag switch the visualizer to
            // its no-item context.
            TreeNode tn = (TreeNode)e.Node;

            if (tn.Tag != null)
            {
                int itemNum = (int)tn.Tag;

                bool itemHasChanged = false;
                if (vis.mode == Visualizer.MODE.EDIT)
                {
                    // The changed flag is read from the cache before anything is reloaded, and
                    // edit mode ends here.
                    itemHasChanged = _itemNode.changed;                    
                    vis.mode = Visualizer.MODE.SELECT;
                }

                //SAVE OLD STATE BEFORE ITEMLOAD
                UndoRedoPage editStateBefore = null;
                UndoRedoPage editStateAfter  = null;
                PagesSerializer serializer   = null;
                // Taken before itemBody.load below, because loading moves itemNode to the newly
                // selected page. parentItem keeps the page that was being edited.
                ItemNode parentItem = itemNode;

                if (itemHasChanged)
                {
                    serializer = new PagesSerializer(_course, _storage);
                    editStateBefore = new UndoRedoPage(parentItem, UNDOREDO_ACTION_TYPE.EDIT);
                    // The edited page is serialized without media before and after the new page is
                    // loaded. Both snapshots are pushed as one undo step.
                    editStateBefore.serializedPage = serializer.CreateSerializedPage(parentItem, MEDIA_SERIALIZATION_MODE.NO_MEDIA);
                }

                //ITEM-SELECT
                itemBody.load(itemNum);
                // Moves the visualizer to the new page; the render call at the end runs for both
                // branches.
                vis.host.UpdateItemNumber(itemNum);
                vis.context = Visualizer.CONTEXT.ITEM;
                vis.clearAnswers();

                if (itemHasChanged)
                {
                    editStateAfter = new UndoRedoPage(parentItem, UNDOREDO_ACTION_TYPE.EDIT);
                    editStateAfter.serializedPage = serializer.CreateSerializedPage(parentItem, MEDIA_SERIALIZATION_MODE.NO_MEDIA);

                    undoRedoMgr.SavePageState(new UndoRedoPageContainer(editStateBefore, editStateAfter));
                }
            }
            else
            {
                vis.context = Visualizer.CONTEXT.ITEM_NONE;
            }

            vis.render();
        }
        //==================================================
        public event EventHandler OpenedCourse;
        /// <summary>
        /// ClosingCourse is raised at the start of closeCourse while the old course is still
        /// loaded; OpenedCourse is raised by openCourse after a successful load.
        /// </summary>
        public event EventHandler ClosingCourse;
        //==================================================
        #region IDisposable Members
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose the finalizer, which would only log a leak, is suppressed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the body, the course and the storage; the
            // finalizer path releases nothing.
            if (disposing)
            {
                DisposeObject(itemBody);
                DisposeObject(course);

                if (storage != null)
                {
                    // The archive is closed before the storage object itself is disposed.
                    storage.closeArchive();
                    DisposeObject(storage);
                }
            }
        }

        protected void DisposeObject(IDisposable obj)
        {
            if (obj != null)
            {
                obj.Dispose();
                // Clears only the local parameter; the caller's field keeps its reference.
                obj = null;
            }
        }
        #endregion
    }
}
