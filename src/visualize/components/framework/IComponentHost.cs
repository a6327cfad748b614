/*
 * Lists what a page component reads from the visualizer that renders it: course data, mode, type,
 * resolution, template and the list of rendered components. Through it, components render child
 * XML into a buffer, set the focused element, and add script to the page's load, mouse-move and
 * mouse-up handlers or HTML to its footer.
 */
using System.Text;
using System.Xml;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.template;
using DORDANOR.data.template.areas;
using DORDANOR.visualize.helpers;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.visualize.components.framework
{
	/// <summary>
	/// What page components read from the visualizer that renders them.
	/// </summary>
	public interface IComponentHost
	{
		ICourseData data { get; }
		Visualizer.MODE mode { get; }
		Visualizer.TYPE type { get; }
		RESOLUTION resolution { get; }
		AREATYPE renderedArea { get; }
		TemplateMember tmpl { get; }
		bool isModeEdit { get; }
		bool isExamEvalPenality { get; }
		int uiLang { get; }
		UsedComponentList usedComponents { get; }
		string focusElementId { get; set; }
		IVisualizerHost host { get; }
		void renderComponents(XmlNode parent, StringBuilder res);
		void addOnLoadCall(string instr);
		void addOnMouseMoveCall(string instr);
		void addOnMouseUpCall(string instr);
		void addFooterHtml(string html);
	}
}
