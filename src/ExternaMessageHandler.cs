/*
 * Handles XML requests that another window sends in a DataMessage, and replies to that window with
 * a status. Process first refuses requests while the login form is active. It then parses the XML
 * and dispatches on the action name, either to a ping reply or to adding a question/answer page to
 * an editable course. Most outcomes are sent back to the sender as small XML holding a STATUS
 * message and code. The target course GUID and the isNewCourse flag are static and last between
 * messages. Once one AddPage picks or creates a course, later pages go to it without asking again,
 * until a failed open clears GUID.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DORDANOR.forms;
using DORDANOR.controllers;
using DORDANOR.forms.user;
using DORDANOR.forms.settings;
using DORDANOR.visualize;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.learn;
using DORDANOR.data.sync;
using DORDANOR.data.learn.course;

namespace DORDANOR
{
    class ExternaMessageHandler
    {
        #region actions

        /// <summary>
        /// Action names are compared by exact, case-sensitive match against the text of the
        /// action's "name" element.
        /// </summary>
        public const string PING = "Ping";
        public const string ADD_PAGE = "AddPage";

        #endregion actions

        /// <summary>
        /// Compared with ==, so a course whose top-level node count is exactly 1000 refuses further
        /// pages.
        /// </summary>
        private const int MAX_PAGES = 1000;

        /// <summary>
        /// The constructor is private, so only the static instances below exist. Codes of zero or
        /// more are informational and negative codes are errors. Each description is text looked up
        /// by key when the class is initialized.
        /// </summary>
        public class STATUS
        {
            private string description;
            private int code;

            private STATUS(string description, int code)
            {
                this.description = description;
                this.code = code;
            }

            public int Code
            {
                get
                {
                    return code;
                }
            }

            /// <summary>
            /// The description becomes the text of the "message" element in the reply that
            /// SendStatus builds.
            /// </summary>
            public override string ToString()
            {
                return description;
            }

            public static readonly STATUS OK = new STATUS(data.Txt.get("external.status.info.ok"), 0);
            public static readonly STATUS LOGIN_IN_PROGRESS = new STATUS(data.Txt.get("external.status.info.loging-in"), 1);

            public static readonly STATUS XML_ERR = new STATUS(data.Txt.get("external.status.error.xml-syntax"), -1);
            public static readonly STATUS COURSE_OPEN_ERR = new STATUS(data.Txt.get("external.status.error.open"), -2);
            public static readonly STATUS MAX_PAGES_ERR = new STATUS(data.Txt.get("external.status.error.max-pages"), -3);
            public static readonly STATUS EMPTY_QUESTION_ERR = new STATUS(data.Txt.get("external.status.error.no-question"), -4);
            public static readonly STATUS COURSE_TYPE_ERR = new STATUS(data.Txt.get("external.status.error.course-type"), -5);
            public static readonly STATUS GENERAL_ERR = new STATUS(data.Txt.get("external.status.error.general"), -10);
        }

        /// <summary>
        /// Set when a course is created here, passed to editNewAddExternal with the next page, then
        /// cleared once that add succeeds.
        /// </summary>
        public static bool isNewCourse = false;
        /// <summary>
        /// GUID of the course AddPage targets; empty means no course has been chosen yet, so the
        /// next AddPage asks.
        /// </summary>
        private static string GUID = string.Empty;

        private static void HandleAddPage(LearnManager mgr, VisualizerEx vis, LearningPlan treePlan, XmlElement xml, DataMessage.SMMessage msg, Form currentWindow)
        {
            // The null checks cover only the three collaborators; msg and currentWindow are used
            // unchecked to send the reply.
            if (mgr == null || vis == null || treePlan == null)
            {
                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.GENERAL_ERR);
                return;
            }

            // A new course is offered only when no course is chosen and no editable course exists.
            // If the dialog is cancelled, the method returns without sending any reply.
            if (string.IsNullOrEmpty(GUID) && countEditableCourses(mgr) == 0)
            {
                MemoCourse courseNew = createNewCourse(mgr, currentWindow);
                if (courseNew != null)
                {
                    GUID = courseNew.guid;
                    isNewCourse = true;
                }
                else
                {
                    return;
                }
            }

            if (string.IsNullOrEmpty(GUID))
            {
                // The user picks among editable courses. Cancelling re-renders and returns without
                // a reply, leaving GUID empty so the next request asks again.
                GUID = mgr.selectCourseFromList(SelectCourseForm.FILTER.EDITABLE_COURSES);

                if (string.IsNullOrEmpty(GUID))
                {
                    vis.render(mgr);     //just to render main menu
                    return;
                }

                // Any open storage is closed before the selected course is opened.
                if (mgr.storage.opened)
                {
                    mgr.closeCourse();
                }

                MemoCourse course = mgr.getMemoCourseByGuid(GUID);
                if (!mgr.openCourse(course))
                {
                    SendStatus(msg.hWnd, currentWindow.Handle, STATUS.COURSE_OPEN_ERR);
                    vis.render(mgr);    //to rerender main menu
                    // GUID is cleared so the failed course is not reused and the next request
                    // prompts again.
                    GUID = string.Empty;
                    return;
                }
            }
            else if (mgr.memoCourse == null || mgr.memoCourse.guid != GUID)
            {
                if (mgr.storage.opened)
                {
                    mgr.closeCourse();
                }
                MemoCourse course = mgr.getMemoCourseByGuid(GUID);
                if (mgr.openCourse(course))
                {
                    treePlan.buildTreeSelected();
                    if (mgr.course.items.LastNode != null)
                    {
                        mgr.TreeCourse.rebuildAndSelect(mgr.course.items.LastNode);
                    }
                }
                else
                {
                    SendStatus(msg.hWnd, currentWindow.Handle, STATUS.COURSE_OPEN_ERR);
                    vis.render(mgr);
                    GUID = string.Empty;
                    return;
                }
            }

            // InnerXml keeps any markup inside the elements. A missing answer becomes empty, but a
            // missing or empty question is rejected below.
            string answer = xml["answer"] != null ? xml["answer"].InnerXml : string.Empty;
            string question = xml["question"] != null ? xml["question"].InnerXml : string.Empty;
            if (question == string.Empty)
            {
                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.EMPTY_QUESTION_ERR);
                vis.render(mgr);
                return;
            }

            if (mgr.course.items.Nodes.Count == MAX_PAGES)
            {
                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.MAX_PAGES_ERR);
                vis.render(mgr);
                return;
            }

            // Failures while adding are logged and reported as GENERAL_ERR rather than rethrown,
            // so Process still returns true.
            try
            {
                mgr.editNewAddExternal(question, answer, false, isNewCourse);

                // The flag is cleared only after a successful add, so a failed first page is
                // retried with isNewCourse still true.
                if (isNewCourse)
                {
                    isNewCourse = false;
                }

                Rerender(mgr, vis);

                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.OK);
            }
            catch (Exception e)
            {
                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.GENERAL_ERR);
                data.Txt.logException(e);
            }
        }

        /// <summary>
        /// The action's content is ignored; a ping always answers OK.
        /// </summary>
        private static void HandlePingAction(XmlElement action, DataMessage.SMMessage msg, Form currentWindow)
        {
            SendStatus(msg.hWnd, currentWindow.Handle, STATUS.OK);
        }

        /// <summary>
        /// Returns false only for malformed XML or an unknown or missing action; handled requests,
        /// including ones that report errors, return true.
        /// </summary>
        public static bool Process(LearnManager mgr, VisualizerEx vis, LearningPlan plan, DataMessage.SMMessage msg, Form currentWindow)
        {
            if (currentWindow is UserLoginForm)
            {
                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.LOGIN_IN_PROGRESS);
                return true;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(msg.xml);

                XmlElement action = xmlDoc["action"];

                // A missing "action" root or "name" child, or an unknown name, is turned into an
                // XmlException so it gets the same XML_ERR reply as malformed input.
                if (action == null || action["name"] == null)
                {
                    throw new XmlException("Missing action");
                }
                switch (action["name"].InnerText)
                {
                    case PING:
                        HandlePingAction(action, msg, currentWindow);
                        break;
                    case ADD_PAGE:
                        HandleAddPage(mgr, vis, plan, action, msg, currentWindow);
                        break;
                    default:
                        throw new XmlException("Unsupported action");
                }
            }
            catch (XmlException)
            {
                SendStatus(msg.hWnd, currentWindow.Handle, STATUS.XML_ERR);
                return false;
            }
            return true;
        }

        private static void SendStatus(IntPtr dstWnd, IntPtr srcWnd, STATUS status)
        {
            // For OK, the reply is "<return><message>" followed by the OK text, then
            // "</message><code>0</code></return>". It is addressed to the requester's window, with
            // the current window as sender.
            DataMessage.SendMessage(new DataMessage.SMMessage()
                                    {
                                        hWnd = dstWnd,
                                        xml = @"<return><message>" + status.ToString() + @"</message><code>" + status.Code + @"</code></return>"
                                    },
                                    srcWnd);
        }

        /// <summary>
        /// Shows the dialog modally and subscribes "course.smpak" inside the chosen folder. It then
        /// scans the manager's courses for the one with that exact path. Returns null if the dialog
        /// is not confirmed or no course matches.
        /// </summary>
        private static MemoCourse createNewCourse(LearnManager mgr, Form host)
        {
            using (NewCourseForm form = new NewCourseForm())
            {
                if (form.ShowDialog(host) == DialogResult.OK)
                {
                    string path = System.IO.Path.Combine(form.path, "course.smpak");
                    mgr.subscribe(path, null);
                    foreach (MemoCourse course in mgr)
                    {
                        if (course.path == path)
                        {
                            return course;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Counts every course carrying the editable flag; the caller only tests whether the result
        /// is zero.
        /// </summary>
        private static int countEditableCourses(LearnManager mgr)
        {
            int count = 0;

            foreach (MemoCourse course in mgr)
            {
                if (course.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// At the START stage, the target course's learning is prepared for today and the tree is
        /// rebuilt if a course is loaded. If GUID matches no course there, nothing is rendered.
        /// </summary>
        private static void Rerender(LearnManager mgr, VisualizerEx vis)
        {
            if (mgr.stage == LearnManager.STAGE.START)
            {
                MemoCourse course = mgr.getMemoCourseByGuid(GUID);
                if (course != null)
                {
                    course.prepareLearning(course.today, false);
                    if (mgr.memoCourse != null && mgr.TreeCourse != null)
                    {
                        mgr.TreeCourse.rebuildTree();
                    }
                    vis.render(mgr);
                    return;
                }
            }
            else
            {
                // The render is wrapped between suspendRender and resumeRender, and only
                // afterwards is the newest top-level item selected in the tree.
                vis.suspendRender();
                vis.render(mgr);
                vis.resumeRender(false);

                if (mgr.course.items.LastNode != null)
                {
                    mgr.TreeCourse.rebuildAndSelect(mgr.course.items.LastNode);
                }
            }
        }
    }
}
