namespace DORDANOR.data.course.items
{
	/// <summary>
	/// Which part of a vocabulary page a <see cref="ItemPart"/> belongs to.
	/// </summary>
	public enum PART_NAME
	{
		PHRASE,
		DEFINITION,
		EXAMPLE,
		GFX,
		SYNONYMS,
		PLURALS,
		NEGATIVES,
		COLLOCATIONS
	}

	/// <summary>
	/// What a <see cref="ItemPart"/> holds.
	/// </summary>
	public enum PART_TYPE
	{
		TEXT,
		TRANSLATION_PL,
		TRANSLATION_EN,
		PART_OF_SPEECH,
		GFX_ID,
		SFX_ID,
		ALT_TEXT,
		DROP_LIST_OPTIONS
	}
}
