namespace DORDANOR.data.course.items
{
	/// <summary>
	/// Subtype of a presentation page that is a row of the phrase list (Items.Subtype 1000).
	/// </summary>
	public enum PRESENTATION_TYPE
	{
		ITEM_ROW = 1000
	}
}
