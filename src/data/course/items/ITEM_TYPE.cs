namespace DORDANOR.data.course.items
{
	/// <summary>
	/// Kind of a page. Stored as an int in the learning database, so the order of the values stays.
	/// The XML codes are in <see cref="ItemType"/>.
	/// </summary>
	public enum ITEM_TYPE
	{
		EXERCISE_REPEATIBLE,
		EXERCISE_ONCE,
		PRESENTATION,
		EXAM_DEFINITION,
		EXAM_TEST,
		EXAM_PRESENTATION,
		EXAM_GROUP,
		// Names of older versions, given no meaning here.
		EVALUATION,
		RANDOM_EXERCISE,
		INTRODUCTION
	}
}
