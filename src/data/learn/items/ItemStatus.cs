/*
 * Maps ITEM_STATUS values to localized labels and to fixed lowercase keys, and parses those keys
 * back. Unknown values give an empty label, while an unknown status gives the key "untouched".
 */
namespace DORDANOR.data.learn.items
{
	public static class ItemStatus
	{
		public static string ToLocalizedString(ITEM_STATUS status)
		{
			switch (status)
			{
				case ITEM_STATUS.UNTOUCHED: return Txt.get("learn.properties.status-untouched");
				case ITEM_STATUS.MEMORIZED: return Txt.get("learn.properties.status-memorized");
				case ITEM_STATUS.FINAL_DRILL: return Txt.get("learn.properties.status-final-drill");
				case ITEM_STATUS.DISMISSED: return Txt.get("learn.properties.status-dismissed");
			}
			return "";
		}

		public static string ToString(ITEM_STATUS status)
		{
			switch (status)
			{
				case ITEM_STATUS.UNTOUCHED: return "untouched";
				case ITEM_STATUS.MEMORIZED: return "memorized";
				case ITEM_STATUS.FINAL_DRILL: return "final-drill";
				case ITEM_STATUS.DISMISSED: return "dismissed";
			}
			return "untouched";
		}

		/// <summary>
		/// An unknown or null string parses to UNTOUCHED, so the four keys round-trip through
		/// ToString.
		/// </summary>
		public static ITEM_STATUS FromString(string status)
		{
			switch (status)
			{
				case "memorized": return ITEM_STATUS.MEMORIZED;
				case "final-drill": return ITEM_STATUS.FINAL_DRILL;
				case "dismissed": return ITEM_STATUS.DISMISSED;
				case "untouched":
				default: return ITEM_STATUS.UNTOUCHED;
			}
		} 
	}
}
