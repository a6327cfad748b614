namespace DORDANOR.data.template.areas
{
	/// <summary>
	/// Areas of a page. PRIMARY..GFX3 index the 11 layout slots of a template member (0..10); the
	/// others lie outside that range. Html ids are "area" + the int value.
	/// </summary>
	public enum AREATYPE
	{
		PRIMARY = 0,
		SECONDARY = 1,
		COMMAND = 2,
		TITLE = 3,
		LESSON = 4,
		CHAPTER = 5,
		MEDIA_Q = 6,
		MEDIA_A = 7,
		GFX1 = 8,
		GFX2 = 9,
		GFX3 = 10,
		QUESTION = 11,
		ANSWER = 12,
		BGND = 13,
		NONE = 14,
		PROBLEM = 15
	}

	public enum ALIGN
	{
		DEFAULT,
		LEFT,
		CENTER,
		RIGHT
	}
}
