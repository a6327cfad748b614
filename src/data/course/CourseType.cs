namespace DORDANOR.data.course
{
	public enum COURSE_TYPE
	{
		REGULAR,
		VOCABULARY
	}

	/// <summary>
	/// Order of the pages of a vocabulary course. Stored as an int in the learning database.
	/// </summary>
	public enum COURSE_SORTING
	{
		UNDEF,
		CATEGORY,
		ALPHABETICALLY,
		FREQUENCY
	}

	/// <summary>
	/// The names under which course.xml keeps the course type.
	/// </summary>
	public static class CourseType
	{
		public static COURSE_TYPE FromString(string type)
		{
			return type != null && type.ToLower() == "vocabulary" ? COURSE_TYPE.VOCABULARY : COURSE_TYPE.REGULAR;
		}

		public static string ToString(COURSE_TYPE type)
		{
			return type == COURSE_TYPE.VOCABULARY ? "vocabulary" : "regular";
		}
	}

	/// <summary>
	/// The names under which course.xml keeps the sorting, and the course file of each sorting.
	/// </summary>
	public static class CourseSorting
	{
		public static COURSE_SORTING FromString(string sorting)
		{
			switch (sorting == null ? null : sorting.ToLower())
			{
				case "category": return COURSE_SORTING.CATEGORY;
				case "alphabetically": return COURSE_SORTING.ALPHABETICALLY;
				case "frequency": return COURSE_SORTING.FREQUENCY;
			}
			return COURSE_SORTING.UNDEF;
		}

		public static string ToString(COURSE_SORTING sorting)
		{
			return sorting == COURSE_SORTING.UNDEF ? "undef" : sorting.ToString().ToLower();
		}

		/// <summary>
		/// The category order is the one of course.xml; the others have a file of their own.
		/// </summary>
		public static string getFileName(COURSE_SORTING sorting)
		{
			switch (sorting)
			{
				case COURSE_SORTING.ALPHABETICALLY:
				case COURSE_SORTING.FREQUENCY:
					return "course-" + ToString(sorting) + ".xml";
			}
			return "course.xml";
		}
	}
}
