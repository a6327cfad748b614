/*
 * Lists what a visualizer needs from the window that shows its page. That covers its web browser
 * control, the course and template trees with their context menus, and calls that bring the window
 * in line with the mode, selected area, expected media and item number. As an IWin32Window, it can
 * own dialogs.
 */
using System.Windows.Forms;
using AxSHDocVw;
using DORDANOR.data.course;
using DORDANOR.data.template;
using DORDANOR.data.template.areas;

namespace DORDANOR.visualize.interfaces
{
	/// <summary>
	/// The window that shows a visualizer's page: the main window or a preview.
	/// </summary>
	public interface IVisualizerHost : IWin32Window
	{
		bool Editable { get; }
		bool SuspendInterface { get; set; }
		AxWebBrowser WebBrowser { get; }
		void UpdateMode(Visualizer.MODE mode, Visualizer.CONTEXT ctx);
		void UpdateSelectedArea(AREATYPE area);
		void UpdateExpectedMedia(bool question, bool answer);
		void UpdateItemNumber(int itemId);
		void ValidateXml(string xml);
		IWebBrowserHost GetWebDispatcher();
		void CenterWebBrowser();
		void DrawFill(string guid, string fileName);
		void QuitEditing();
		void ClearTemplateDropList();
		void AddTemplateDropList(ToolStripMenuItem[] items, ToolStripMenuItem parent);
		void UpdateTemplateDropList(TemplateFamily tmpl);
		TreeCourse TreeCourse { get; }
		TreeView TreeTemplate { get; }
		void OpenCtxMenu(int x, int y);
		ContextMenuStrip CtxMenuTreeCourse { get; }
		ContextMenuStrip CtxMenuTreeTemplate { get; }
		string MarkFoundPhrases(string text);
	}
}
