/*
 * Models an exam-test memo item. At the question stage it always offers only a Next button. Any
 * assessment removes the item's page from the matching course queue and ignores the grade. It adds
 * no XML attributes of its own to what MemoItem serializes.
 */
namespace DORDANOR.data.learn.items
{
    using System.Xml;
    using System.Windows.Forms;
    using System.Security.Cryptography;
    using course = DORDANOR.data.course.items;
    using learn = DORDANOR.data.learn;
	using form = DORDANOR.forms.navi.NaviHelper;

	public class MemoItemExamTest : MemoItem
	{
        #region constructors
        public MemoItemExamTest (int courseId) : base (courseId) {
            this._type = course.ITEM_TYPE.EXAM_TEST;
        } // constructor
        #endregion

        #region methods
        public override form.CONFIGS getButtonsQuestion (controllers.LearnManager.STAGE stage) {
            return form.CONFIGS.QUESTION_NEXT;
        } // getFormConfig Question, overridden

        /// <summary>
        /// The page number comes from data.memoItem, not from this instance, and picks what leaves
        /// the repetition queue. The new and drill overrides below do the same for their queues.
        /// </summary>
        public override void assessItemRepetition (controllers.interfaces.ILearnData data, byte grade) {
            // nye assesment.
            data.memoCourse.repsRemove(data.memoItem.pageNum);
        } // assessItemRepetition, overridden

        public override void assessItemNew (controllers.interfaces.ILearnData data, byte grade) {
            // nye assesment.
            data.memoCourse.newRemove(data.memoItem.pageNum);
        } // assessItemNew, overridden

        public override void assessItemDrill (controllers.interfaces.ILearnData data, byte grade) {
            // nye assesment.
            data.memoCourse.drillsRemove(data.memoItem.pageNum);
        } // assessItemDrill, overridden

        protected override void SerializeAttributes (System.Xml.XmlTextWriter xml) {
            // nyehehe, hier gibt's nischt zu geben
        } // SerializeAttributes, overridden
        #endregion
    } // class MemoItemExamTest
} // namespace DORDANOR.data.learn.items
