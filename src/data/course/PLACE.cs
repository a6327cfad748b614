namespace DORDANOR.data.course
{
	/// <summary>
	/// Where a text searched for was found (<see cref="Found"/>).
	/// </summary>
	public enum PLACE
	{
		NODE_NAME,
		TITLE,
		CHAPTER_NAME,
		LESSON_NAME,
		COMPONENT,
		TEMPLATE,
		PLAIN_TEXT
	}

	public enum MEDIA_SERIALIZATION_MODE
	{
		NO_MEDIA,
		MEDIA
	}
}
