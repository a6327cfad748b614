namespace DORDANOR.controllers.stemming
{
	/// <summary>
	/// Reduces a word to the base forms under which vocabulary search looks it up.
	/// </summary>
	public interface IStemming
	{
		string[] process(string word);
	}
}
