/*
 * A course item that only presents content. It records no grade, shows next-style navigation
 * buttons and writes no extra XML attributes.
 */
using System.Xml;

using DORDANOR.controllers;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;
using DORDANOR.forms.navi;

namespace DORDANOR.data.learn.items
{
    /// <summary>
    /// Represents a single interactive item for a presentation
    /// </summary>
    public class MemoItemPresentation : MemoItem
    {
        public MemoItemPresentation(int courseId) : base(courseId)
        {
            this._type = ITEM_TYPE.PRESENTATION;
        }

        /// <summary>
        /// The review stage gets the resume variant of the next button.
        /// </summary>
        public override NaviHelper.CONFIGS getButtonsQuestion(LearnManager.STAGE stage)
        {
            if (stage == LearnManager.STAGE.REVIEW)
                return NaviHelper.CONFIGS.QUESTION_RESUME_NEXT;
            else
                return NaviHelper.CONFIGS.QUESTION_NEXT;
        }

        protected override void SerializeAttributes(XmlTextWriter xml)
        {

            //nothing to do -> clear overrided method
        }
    }
}
