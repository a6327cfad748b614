using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;
using DORDANOR.forms.navi;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.data.learn.items {
    /// <summary>
    /// MemoItemExamPresentation is a memo item that provides functionality for
    /// learning, and assessments of exam items; EXAM_TEST type.
    /// </summary>
    public class MemoItemExamPresentation : MemoItemExamTest {

        /// <summary>
        /// Exam test pages carry no extra state; they differ from the base exam item only in their
        /// type.
        /// </summary>
        public MemoItemExamPresentation(int courseId) :base(courseId) {
            _type = ITEM_TYPE.EXAM_TEST;
        }
    }
}
