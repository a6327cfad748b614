namespace DORDANOR.visualize.interfaces
{
	/// <summary>
	/// A visualizer of TYPE.SCORM: pages shown in a SCORM package, whose translations are given in
	/// the package's own language.
	/// </summary>
	public interface IVisualizerSco
	{
		int LanguageOfTranslations { get; }
	}
}
