/*
 * Exam-group item: it tags itself EXAM_GROUP, picks the QUESTION_RESUME_NEXT buttons in the REVIEW
 * stage and QUESTION_NEXT in every other stage, and writes no extra attributes when serialized.
 */
using System.Data.SQLite;

using DORDANOR.data.course.items;
using DORDANOR.data.files;

namespace DORDANOR.data.learn.items
{
    public class MemoItemExamGroup : MemoItem
    {
        public MemoItemExamGroup(int courseId) : base(courseId)
        {
            _type = ITEM_TYPE.EXAM_GROUP;
        }

        public override global::DORDANOR.forms.navi.NaviHelper.CONFIGS getButtonsQuestion(controllers.LearnManager.STAGE stage)
        {
            if (stage == controllers.LearnManager.STAGE.REVIEW)
                return global::DORDANOR.forms.navi.NaviHelper.CONFIGS.QUESTION_RESUME_NEXT;
            else
                return global::DORDANOR.forms.navi.NaviHelper.CONFIGS.QUESTION_NEXT;
        }

        protected override void SerializeAttributes(System.Xml.XmlTextWriter xml)
        {
        }
    }
}
