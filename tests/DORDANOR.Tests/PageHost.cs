using System.Windows.Forms;
using AxSHDocVw;
using DORDANOR.data.course;
using DORDANOR.data.template;
using DORDANOR.data.template.areas;
using DORDANOR.visualize;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.Tests
{
    /// <summary>
    /// A window that shows a visualizer's pages in place of the main window: the page control and
    /// the course tree, the rest of the host's interface left idle.
    /// </summary>
    public class PageHost : Form, IVisualizerHost
    {
        public readonly AxWebBrowser web = new AxWebBrowser();
        public readonly TreeCourse tree;
        public bool editable;

        public PageHost() : this(new TreeCourse()) { }

        // The learning side's host holds the learning contents tree.
        public PageHost(TreeCourse tree)
        {
            this.tree = tree;
            web.Size = new System.Drawing.Size(800, 600);
            Controls.Add(web);
            Controls.Add(tree);
        }

        public bool Editable { get { return editable; } }
        public bool SuspendInterface { get; set; }
        public AxWebBrowser WebBrowser { get { return web; } }
        public void UpdateMode(Visualizer.MODE mode, Visualizer.CONTEXT ctx) { }
        public void UpdateSelectedArea(AREATYPE area) { }
        public void UpdateExpectedMedia(bool question, bool answer) { }
        public void UpdateItemNumber(int itemId) { }
        public void ValidateXml(string xml) { }
        public IWebBrowserHost GetWebDispatcher() { return null; }
        public void CenterWebBrowser() { }
        public void DrawFill(string guid, string fileName) { }
        public void QuitEditing() { }
        public void ClearTemplateDropList() { }
        public void AddTemplateDropList(ToolStripMenuItem[] items, ToolStripMenuItem parent) { }
        public void UpdateTemplateDropList(TemplateFamily tmpl) { }
        public TreeCourse TreeCourse { get { return tree; } }
        public TreeView TreeTemplate { get { return null; } }
        public void OpenCtxMenu(int x, int y) { }
        public ContextMenuStrip CtxMenuTreeCourse { get { return null; } }
        public ContextMenuStrip CtxMenuTreeTemplate { get { return null; } }
        public string MarkFoundPhrases(string text) { return text; }

        /// <summary>
        /// Shows the course's first page in a new visualizer on this window, as the main window
        /// opens a course for editing.
        /// </summary>
        public controllers.CourseManager Open(string path, out Visualizer vis)
        {
            Show();
            vis = new Visualizer(this);
            controllers.CourseManager mgr = new controllers.CourseManager(vis);
            mgr.openCourse(path, null, null, COURSE_SORTING.CATEGORY);
            vis.context = Visualizer.CONTEXT.ITEM;
            mgr.goTo(1);
            return mgr;
        }
    }
}
