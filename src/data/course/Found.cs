/*
 * Records where a search hit was found: page number and name are copied from an ItemNode, and the
 * place kind is turned into a localized label for display rows.
 */
using DORDANOR.data.course.items;

namespace DORDANOR.data.course {
	/// <summary>
	/// Information about results of search.
	/// 
	/// Where does it appear/appeared.
	/// </summary>
	public class Found{
		public PLACE place;
		public int pageId;
		public string pageTitle;
		public string additional;
		public Found(ItemNode it, PLACE place):this(it, place, null){}
		public Found(ItemNode it, PLACE place, string add){
			this.pageId = it.pageNum;
			this.pageTitle = it.name;
			this.place = place;
			this.additional = add;
		}
		/// <summary>
		/// Use it only for lesson.
		/// </summary>
		/// <param name="place"></param>
		public Found(PLACE place){
			// Here pageId stays 0 and pageTitle stays null.
			this.place = place;
		}
		public string[] toStringArray(){
			// The row holds only the page number and the place label, not the page title.
			return new string[]{this.pageId.ToString(), getPlace()};
		}

		private string getPlace() {
			switch (this.place){
				case(PLACE.NODE_NAME): return Txt.get("item.place.node-name");
				// When additional is null, the label ends with the separator and nothing after it.
				case(PLACE.COMPONENT): return Txt.get("item.place.component")+": "+this.additional;
				case(PLACE.TITLE): return Txt.get("item.place.title");
				case(PLACE.CHAPTER_NAME): return Txt.get("item.place.chapter");
				case(PLACE.LESSON_NAME): return Txt.get("item.place.lesson");
				case(PLACE.TEMPLATE): return Txt.get("item.place.template");
				default: return Txt.get("item.place.plain-text");
			}
		}
	}
}
