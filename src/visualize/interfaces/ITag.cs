namespace DORDANOR.visualize.interfaces
{
	/// <summary>
	/// An html tag of a picture or movie whose source and size the page editor sets.
	/// </summary>
	public interface ITag
	{
		string src { get; set; }
		int width { get; set; }
		int height { get; set; }
	}
}
