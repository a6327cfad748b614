namespace DORDANOR.controllers.views
{
	/// <summary>
	/// Commands of the vocabulary pages, sent by js/vocabulary.js through window.external.SinsClick
	/// with the same numbers. Negative commands do not enter the page history.
	/// </summary>
	public enum COMMAND
	{
		NOOP = -4,
		EXIT = -3,
		FORWARD = -2,
		BACK = -1,

		PHRASE_SHOW = 1,

		FOUND_SHOW_HIT = 10,
		FOUND_SHOW_PARTLY = 11,
		FOUND_OFFSET = 12,
		FOUND_SORTING = 13,

		CATEGORY_SHOW = 20,
		CATEGORY_CHANGE = 21,
		CATEGORY_LAST = 22,
		CATEGORY_SORTING = 23,

		LEVEL_SHOW = 30,
		LEVEL_CHANGE = 31,
		LEVEL_LAST = 32,
		LEVEL_SORTING = 33,

		EXAM_SHOW = 40,
		EXAM_CHANGE = 41,
		EXAM_LAST = 42,
		EXAM_SORTING = 43,

		PENDING_SHOW = 50,
		PENDING_SORTING = 51,
		ADD_PENDING = 52,
		REMOVE_PENDING = 53,
		ADD_PENDING_LIST = 54,
		REMOVE_PENDING_LIST = 55,
		// The checked-list links of the phrase tables carry the same "cid_page,..." list.
		PENDING_ADD = ADD_PENDING_LIST,
		PENDING_REMOVE = REMOVE_PENDING_LIST
	}
}
