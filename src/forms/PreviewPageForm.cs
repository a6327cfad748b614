/*
 * Shows a read-only preview of one course page in an embedded web browser. The constructor builds
 * a separate Visualizer from a prototype, loads the requested page into that visualizer's item
 * data, renders it in answer mode and sizes the window to fit the rendered content. When the form
 * closes, the page number the prototype had is loaded back. If the requested page is already the
 * selected one, nothing is built and the Load handler closes the form. The IVisualizerHost members
 * mostly do nothing or return false or null; only the browser, the bridge and the course tree are
 * exposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AxSHDocVw;

using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.template.areas;
using DORDANOR.visualize;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.forms
{
  public partial class PreviewPageForm : Form, IVisualizerHost
  {
    private readonly Visualizer vis;
    private readonly TreeCourse _treeCourse;
    private readonly BrowserBridge bridge;
    private readonly int origPageId;
    /// <summary>
    /// Set first in the constructor, so when it is true the readonly fields stay null and the form
    /// closes itself on Load.
    /// </summary>
    private bool exit;

    public PreviewPageForm(Visualizer prototype, int pageId)
    {
      InitializeComponent();
      exit = prototype.host.TreeCourse.SelectedPageNum == pageId;
      if (exit) return;
      try
      {
        // Read before the new visualizer loads pageId, so FormClosed can reload it afterwards.
        origPageId = prototype.data.itemBody.pageNum;
        _treeCourse = prototype.host.TreeCourse;
        vis = new Visualizer(this, prototype);
        bridge = new BrowserBridge(vis);

        vis.data.itemBody.load(pageId, true);
        vis.context = Visualizer.CONTEXT.ITEM;
        vis.mode = Visualizer.MODE.ANSWER;
        vis.render();
        // Window size is the content size plus the border and title bar; e.g. content 800x600 on a
        // 300x200 form with a 284x161 client area gives 816x639.
        Size winSize = new Size()
        {
          Width = vis.size.Width + Size.Width - ClientRectangle.Width,
          Height = vis.size.Height + Size.Height - ClientRectangle.Height
        };
        Size = winSize;
        // Stops the user from resizing the form beyond the rendered page.
        MaximumSize = winSize;
      }
      catch (Exception ex) { Txt.logException(ex); }
    }

    private void PreviewPageForm_Load(object sender, EventArgs e)
    {
      if (exit)
      {
        // The owner is closed as well unless it is the main form.
        if (Owner != null && Owner != Txt.MainForm)
          Owner.Close();
        this.Close();
      }
    }

    private void PreviewPageForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // vis is null when the preview exited early or construction failed before the visualizer was
      // created, so there is nothing to restore.
      if (vis != null)
        vis.data.itemBody.load(origPageId, true);
    }


    #region IVisualizerHost Members

    /// <summary>
    /// Always false, so the preview cannot be edited.
    /// </summary>
    bool IVisualizerHost.Editable
    {
      get { return false; }
    }

    bool IVisualizerHost.SuspendInterface
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    AxWebBrowser IVisualizerHost.WebBrowser
    {
      get { return web; }
    }

    void IVisualizerHost.UpdateMode(Visualizer.MODE mode, Visualizer.CONTEXT ctx)
    {
    }

    void IVisualizerHost.UpdateSelectedArea(AREATYPE area)
    {
    }

    void IVisualizerHost.UpdateExpectedMedia(bool question, bool answer)
    {
    }

    void IVisualizerHost.UpdateItemNumber(int itemId)
    {
    }

    void IVisualizerHost.ValidateXml(string xml)
    {
    }

    /// <summary>
    /// Returns the bridge built around this form's own visualizer.
    /// </summary>
    DORDANOR.visualize.interfaces.IWebBrowserHost IVisualizerHost.GetWebDispatcher()
    {
      return bridge;
    }

    void IVisualizerHost.CenterWebBrowser()
    {
    }

    void IVisualizerHost.DrawFill(string guid, string fileName)
    {
    }

    void IVisualizerHost.QuitEditing()
    {
    }

    void IVisualizerHost.ClearTemplateDropList()
    {
    }

    void IVisualizerHost.AddTemplateDropList(ToolStripMenuItem[] items, ToolStripMenuItem parent)
    {
    }

    void IVisualizerHost.UpdateTemplateDropList(DORDANOR.data.template.TemplateFamily tmpl)
    {
     }

    DORDANOR.data.course.TreeCourse IVisualizerHost.TreeCourse
    {
      get { return _treeCourse; }
    }

    TreeView IVisualizerHost.TreeTemplate
    {
      get { return null; }
    }

    void IVisualizerHost.OpenCtxMenu(int x, int y)
    {
    }

    ContextMenuStrip IVisualizerHost.CtxMenuTreeCourse
    {
      get { return null; }
    }

    ContextMenuStrip IVisualizerHost.CtxMenuTreeTemplate
    {
      get { return null; }
    }

    /// <summary>
    /// Returns the text unchanged, so no phrases are highlighted.
    /// </summary>
    string IVisualizerHost.MarkFoundPhrases(string text)
    {
      return text;
    }
    #endregion
  }
}
