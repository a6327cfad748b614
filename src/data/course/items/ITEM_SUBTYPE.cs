namespace DORDANOR.data.course.items
{
	/// <summary>
	/// Subtype numbers of vocabulary pages stored in Items.Subtype: 0 is a category, 1000 the phrase
	/// itself; exercise subtypes lie in between.
	/// </summary>
	public enum ITEM_SUBTYPE
	{
		LEVEL = 1000
	}
}
