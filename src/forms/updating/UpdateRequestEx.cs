/*
 * Extends the update request with one course-guid element per subscribed course, read from the
 * course list passed to the constructor.
 */
using DORDANOR.controllers;
using DORDANOR.data.learn.plan.interfaces;

namespace DORDANOR.forms.updating
{
    public class UpdateRequestEx : UpdateRequest
    {
        private ICourseList mgr;

        public UpdateRequestEx(ICourseList mgr)
        {
            this.mgr = mgr;
        }

        /// <summary>
        /// Runs inside CreateXMLRequest and appends to the shared root node. A null list adds
        /// nothing, and so does an empty array.
        /// </summary>
        protected override void additionalRequest()
        {
            if( mgr != null ) {
                LearnManager.CoursePath[] subscCourses = mgr.getSubscribedCourses();
                foreach(LearnManager.CoursePath path in subscCourses)
                {
                    elem = xml.CreateElement("course-guid");
                    text = xml.CreateTextNode( path.guid );
                    elem.AppendChild(text);
                    node.AppendChild(elem);
                }
            }
        }
    }
}
