namespace DORDANOR.data.learn.items
{
	/// <summary>
	/// Learning state of a page.
	/// </summary>
	public enum ITEM_STATUS
	{
		UNTOUCHED,
		MEMORIZED,
		FINAL_DRILL,
		DISMISSED,
		AWAITS
	}
}
