using DORDANOR.controllers.interfaces;
using DORDANOR.data.template;
using DORDANOR.data.template.areas;

namespace DORDANOR.visualize.interfaces
{
	/// <summary>
	/// What the template areas read when they render their styles and divs.
	/// </summary>
	public interface ITemplateHost
	{
		Visualizer.MODE mode { get; }
		AREATYPE selectedArea { get; }
		TemplateMember tmpl { get; }
		bool noTransitions { set; }
		Visualizer.CONTEXT context { get; }
		ICourseData data { get; }
		string focusElementId { get; set; }
	}
}
