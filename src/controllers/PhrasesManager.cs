/*
 * Drives the vocabulary phrase browser. Each public show overload builds a command, clears the
 * visualizer, suspends rendering and hands the command to dispatch; dispatch also receives
 * commands clicked in the browser once register is called. dispatch records each non-negative
 * command in a history stack and resolves BACK and FORWARD against the history and future stacks.
 * It then offers the command to the views in list order until one yields data to render. search
 * queries SQLite for matching vocabulary items, drops duplicates, fills in each hit's category by
 * walking parent pages, and sorts the hits by keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Forms;

using DORDANOR.data;
using DORDANOR.visualize;
using DORDANOR.controllers.views;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;

using System.Data.SQLite;
using DORDANOR.forms.navi;

namespace DORDANOR.controllers {
    public class PhrasesManager : IDisposable {

        public enum TAB { PENDING, EXAMS, LEVELS, CATEGORIES };

        /// <summary>
        /// One search hit. Two hits are equal when phrase and partOfSpeech match, which search uses
        /// to drop duplicate rows. Ordering compares keyword only, and List.Sort is unstable, so
        /// hits with equal keywords keep no defined order.
        /// </summary>
        public class Found : IEquatable<Found>, IComparable<Found> {
            public string phrase;
            public string partOfSpeech;

            public int cid;
            public int pageNum;
            public int parentId;

            public String categoryName;
            public String keyword;

            public override string ToString() {
                return string.Format("{0} ({1})", phrase, partOfSpeech);
            }

            /// <summary>
            /// Packs the course id and page number into one int; for example cid 3 and pageNum 42
            /// give 3000042.
            /// </summary>
            public int unique {
                get {
                    return cid * 1000000 + pageNum;
                }
            }

            #region IEquatable<Found> Members

            public bool Equals(Found other) {
                if (phrase != other.phrase )
                    return false;

                return partOfSpeech.Equals(other.partOfSpeech); 
            }

            #endregion

            #region IComparable<Found> Members

            public int CompareTo(Found other) {
                return keyword.CompareTo(other.keyword);
            }

            #endregion
        }

        LearnManager mgr;
        VisualizerEx vis;

        StringBuilder res;

        /// <summary>
        /// The top of historyStack is the page currently shown. BACK moves it onto futureStack,
        /// FORWARD moves it back, and any newly recorded command empties futureStack.
        /// </summary>
        Stack<SinsCommand> historyStack;
        Stack<SinsCommand> futureStack;

        Dictionary<int, bool> currentPageDefs;
        List<int> checkedPagesDefs;

        List<AbstractView> workers;

        public PhrasesManager(LearnManager mgr, VisualizerEx vis) {
            this.mgr = mgr;
            this.vis = vis;

            res = new StringBuilder();

            historyStack = new Stack<SinsCommand>();
            futureStack = new Stack<SinsCommand>();

            currentPageDefs = new Dictionary<int,bool>();
            checkedPagesDefs = new List<int>();

            // Order matters here, because dispatch offers each command to the views in this order
            // and stops at the first one that returns data.
            workers = new List<AbstractView>();
            workers.Add(new CategoryView(mgr, vis));
            workers.Add(new FoundView(mgr, vis));
            workers.Add(new LevelsView(mgr, vis));
            workers.Add(new ExamsView(mgr, vis));
            workers.Add(new PhraseView(mgr, vis));
            workers.Add(new PendingView(mgr, vis));
        }

        public void register(BrowserBridge bridge) {
            // Clicks go straight to dispatch, so unlike show they neither clear the visualizer nor
            // suspend rendering around the views.
            bridge.SinsClicked += dispatch;
        }

        public void show() {

            show(TAB.PENDING);
        }

        public void show(TAB tab) {
            SinsCommand sc = null;

            switch (tab) {

                case TAB.PENDING:
                     sc = new SinsCommand(COMMAND.PENDING_SHOW, 0, 0, "");
                    break;

                case TAB.CATEGORIES:
                     sc = new SinsCommand(COMMAND.CATEGORY_SHOW, 0, 0, "");
                    break;

                case TAB.EXAMS:
                    sc = new SinsCommand(COMMAND.EXAM_SHOW, 0, 0, "");
                    break;

                case TAB.LEVELS:
                    sc = new SinsCommand(COMMAND.LEVEL_SHOW, 0, 0, "");
                    break;
            }

            if (sc != null ) { 
                // Only the tab entry points pause learning; the page and search overloads call
                // show without doing so.
                mgr.suspendLearnBeforePhrases();
                show(sc); 
            }
        }

        public void show(int cid, int pageNum) {
            // The page number is passed before the course id.
            SinsCommand sc = new SinsCommand(COMMAND.PHRASE_SHOW, pageNum, cid, "");
            show( sc );
        }

        // called from outside to search phrase
        public void show(string phrase) {
            SinsCommand sc = new SinsCommand(COMMAND.FOUND_SHOW_HIT, 0, 0, phrase);
            show(sc);
        }


        /// <summary>
        /// Rendering stays suspended while the views run, so the page is drawn once after dispatch,
        /// unless an outer caller holds rendering suspended.
        /// </summary>
        void show(SinsCommand sc) {
            Txt.Busy(true);

            vis.clear();
            // Static view state is reset here, before dispatch sets the paging and navigation
            // flags again.
            AbstractView.clearStatics();
            // Read before suspendRender so it reflects whether an outer caller had already
            // suspended rendering.
            bool outermost = !vis.suspendedRender;
            vis.suspendRender();
            dispatch(this, sc);
            vis.resumeRender(outermost);
            mgr.updateUI(UpdateUIEventArgs.MODE.HIDE_TOC );

            mgr.naviForm.Config = NaviHelper.CONFIGS.VOCABULARY_RESUME_LEARN;
            mgr.naviForm.Reconfigure();

            Txt.Busy(false);
        }


        void dispatch( Object sender, SinsCommand e ) {
            try {

            // Commands with a negative cmd are not recorded, and a recorded command discards any
            // pages that FORWARD could have returned to.
            if ( e.cmd >= 0 ) {
                historyStack.Push(e);
                futureStack.Clear();
            }

            // loop only BACK and FORWARD ops   
            for (int nattempt = 0; nattempt < 3; nattempt++) {

                // Up to three passes. A BACK or FORWARD that cannot move continues without
                // rendering. Views also receive the command by ref, so a view that returns false
                // may rewrite it for the next pass. If three passes end without a render, nothing
                // is shown.
                switch (e.cmd) {

                    case COMMAND.BACK:
                        // At least two entries are needed because the top entry is the current
                        // page. For example, history [A, B] with B on top moves B into the future
                        // stack and redisplays A.
                        if (historyStack.Count <= 1)
                            continue;

                        // retrieve previous page and push it into the future stack     
                        e = historyStack.Pop();
                        futureStack.Push(e);
                        // Peek rather than Pop, so the previous page stays on history as the
                        // current page.
                        e = historyStack.Peek();

                        break;

                    case COMMAND.FORWARD:
                        if (futureStack.Count <= 0)
                            continue;

                        // retrieve the next page from the future stack and push it into the history stack 
                        e = futureStack.Pop();
                        // The page goes back onto history so it becomes the current page again.
                        historyStack.Push(e);

                        break;

                    case COMMAND.EXIT:
                        // Hands control back to learning and renders nothing.
                        mgr.resumeLearnFromPhrases();
                        return;

                    default:
                        break;
                }

                AbstractView.entriesPerPage = getEntriesPerPage();
                // Back needs a page below the current one on the history stack.
                AbstractView.backEnabled = (historyStack.Count > 1);
                AbstractView.forwardEnabled = (futureStack.Count > 0);

                foreach (AbstractView v in workers) {
                    VisualizerData d;
                    // render only when data exists
                    if (v.executeCommand(ref e.cmd, ref e.arg1, ref e.arg2, e.phrase, out d) && d != null) {
                        // The first view that handles the command and returns data wins. That data
                        // gets the course's default template before it is rendered.
                        d.templateId = vis.data.course.defTemplateId;
                        vis.render(d);
                        return;
                    }
                }
            }

            } catch (Exception ex) { Txt.logException(ex);  }
        }

        int getEntriesPerPage() {
            return 50;
        }

        #region search 

        public List<Found> search( string phrase  ) {
            SQLite sql = SQLite.getInstance();

            List<Found> founds = new List<Found>();

            // A null or empty phrase yields an empty list without touching the database.
            if (String.IsNullOrEmpty(phrase))
                return founds;

            // Accents are stripped, and the result is bound as the LIKE pattern on Keywords2 as
            // given, so any wildcards must come from the caller.
            phrase = Txt.removeAccents(phrase);
            sql.prepareQuery(
                @"SELECT I.Keywords, I.PartOfSpeech, I.PageNum, C.Id, I.ParentId, I.Keywords2 FROM Items I INDEXED BY i1, Courses C " +
                @"WHERE I.CourseId = C.Id AND I.Type = $itype AND I.Subtype = $subtype AND C.Type = $ctype AND C.LangTaught = $lang AND I.Keywords2 like $search ORDER BY I.Frequency "
                );

            sql.addParam("search", phrase);
            sql.addParam("itype", ITEM_TYPE.PRESENTATION);
            sql.addParam("subtype", 1000);
            sql.addParam("ctype", COURSE_TYPE.VOCABULARY);
            // Only vocabulary courses in the current course's taught language are searched.
            sql.addParam("lang", mgr.course.languageTaught);

            using (SQLiteDataReader rdr = sql.executeReader()) {

                while (rdr.Read()) {
                    Found f = new Found();
                    f.phrase = rdr.GetString(0);
                    f.partOfSpeech = rdr.GetString(1);
                    f.pageNum = rdr.GetInt32(2);
                    f.cid = rdr.GetInt32(3);                    
                    f.parentId = rdr.GetInt32(4);
                    f.keyword = rdr.GetString(5);

                    //Removing potential duplications:
                    if (!founds.Contains(f))
                        founds.Add(f);

                    // The limit counts distinct hits, so at most 20 are returned. Rows arrive in
                    // Frequency order, so the first of several duplicate rows is the one kept.
                    if (founds.Count >= 20)
                        break;
                }

            }

            // getting category names
            sql.prepareQuery("SELECT Name, ParentId FROM Items INDEXED BY i6 WHERE CourseId = $cid AND Type = $itype AND PageNum = $pageNum");

            // Each hit climbs its parent chain, and every row found overwrites categoryName and
            // parentId. The name therefore ends as that of the last ancestor read, and the climb
            // stops at parentId 0 or at a missing page. For example, parent page 5 whose own
            // parent is 0 takes its name from page 5 and stops. parentId no longer holds the
            // original parent afterwards.
            foreach (Found f in founds) { 
                while (f.parentId > 0) { 
                    sql.addParam("cid", f.cid);
                    sql.addParam("itype", ITEM_TYPE.PRESENTATION);
                    sql.addParam("pageNum", f.parentId);

                    using (SQLiteDataReader rdr = sql.executeReader()) {
                        if (rdr.Read()) { 
                            f.categoryName = rdr.GetString(0);
                            f.parentId = rdr.GetInt32(1);
                        }
                        else
                            break;
                    }
                }
            }

            // Sorting by keyword replaces the Frequency order that came from the query.
            founds.Sort();

            return founds;
        }

        #endregion

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed views are released; with disposing false nothing is done.
        /// </summary>
        void Dispose(bool disposing) {
            if (disposing) {
                foreach (AbstractView v in workers)
                    v.Dispose();

                workers.Clear();
            }
        }
    }
}
