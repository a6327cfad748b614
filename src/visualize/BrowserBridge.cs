/*
 * Receives calls from the page shown in the embedded browser and turns them into actions on the
 * Visualizer or the navigation plan. Area and component editing, previews, sounds and attachments
 * work through vis, while learning-plan actions are passed to plan, which is null when the
 * one-argument constructor is used. Grading and course reordering are delayed through WinForms
 * timers: the call stores its arguments in fields and starts a timer, and the tick stops the timer
 * and forwards whatever values were stored last. Most methods catch exceptions and report them
 * through Txt.catchException; OpenSaveFile and SinsClick do not. SinsClick passes commands out
 * through the SinsClicked event.
 */
using System;
using System.Windows.Forms;

using mshtml;

using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.template.areas;
using DORDANOR.forms.components.attachments;
using DORDANOR.forms;
using DORDANOR.forms.components.media;
using DORDANOR.visualize.components.framework;

using DORDANOR.controllers;
using DORDANOR.controllers.views;

namespace DORDANOR.visualize
{
    public class BrowserBridge : interfaces.IWebBrowserHost
    {
        Visualizer vis;

        /// <summary>
        /// Target of every learning-plan call; it stays null with the one-argument constructor.
        /// </summary>
        DORDANOR.data.learn.plan.interfaces.INavigation plan;

        // Таймер для оценок. 
        // Иначе при правильном ответе на вопрос, сначала видим вопрос, затем звук ошибки.
        Timer assessTimer;
        /// <summary>
        /// Grade held until assessTimer ticks.
        /// </summary>
        byte grade;

        /// <summary>
        /// Fires 100 ms after CourseReorder and forwards the guid and pos stored below it.
        /// </summary>
        Timer reorderTimer;
        string guid;
        int pos;

        public BrowserBridge(Visualizer vis)
        : this(vis, null)
        {
        }

        public BrowserBridge(Visualizer vis, DORDANOR.data.learn.plan.interfaces.INavigation plan)
        {
            this.vis = vis;
            this.plan = plan;

            // Grading is delayed 1000 ms and reordering 100 ms; both timers run on the UI thread.
            assessTimer = new Timer();
            assessTimer.Interval = 1000;
            assessTimer.Tick += new EventHandler(assessTimer_Tick);
            reorderTimer = new Timer();
            reorderTimer.Interval = 100;
            reorderTimer.Tick += new EventHandler(reorderTimer_Tick);
        }

        #region IWebBrowserHost implementation

        public void AreaUpdate(string areaId, int x, int y, int w, int h)
        {
        }
        

        /// <summary>
        /// Maps "question" and "answer" by name. Any other id has its characters from index 4
        /// onward parsed as an AREATYPE number, so an id with a four-character prefix followed by 3
        /// selects area value 3. An id that does not parse throws, and the catch below reports it.
        /// </summary>
        public void AreaEdit(string areaId)
        {
            try
            {
                AREATYPE area;
                switch (areaId)
                {
                    case "question":
                        area = AREATYPE.QUESTION;
                        break;
                    case "answer":
                        area = AREATYPE.ANSWER;
                        break;
                    default:
                        area = (AREATYPE)int.Parse(areaId.Substring(4));
                        break;
                }

                // In item context, graphics areas are ignored and media areas open MediaForm as a
                // modal dialog and then rerender; every other case switches to edit mode on the
                // chosen area.
                if (vis.context == Visualizer.CONTEXT.ITEM)
                {
                    switch (area)
                    {
                        case AREATYPE.GFX1: case AREATYPE.GFX2: case AREATYPE.GFX3:
                            // ничего не делать
                            return;

                        case AREATYPE.MEDIA_A:
                            using (MediaForm gfxForm = new MediaForm(vis, null))
                                gfxForm.ShowDialog(vis.host);
                            vis.rerender();
                            return;

                        case AREATYPE.MEDIA_Q:
                            using (MediaForm gfxForm = new MediaForm(vis, null))
                                gfxForm.ShowDialog(vis.host);
                            vis.rerender();
                            return;

                    }
                }
                
                vis.mode = Visualizer.MODE.EDIT;
                vis.selectedArea = area;
                vis.host.UpdateSelectedArea(area);
                vis.rerender();
            }
            catch (Exception ex) { Txt.catchException(ex); }
        }

        /// <summary>
        /// The component list is rebuilt from the document and rerendered before the lookup, so the
        /// id refers to the current markup; an id that is not found does nothing.
        /// </summary>
        public void ComponentEdit(string elementId)
        {
            try
            {

                ((interfaces.IVisualizerXml)vis).retriveComponents();
                vis.rerender();

                AnyComponent component = vis.usedComponents.find(elementId);
                if (component != null)
                {
                    ComponentFactory.edit(component, vis);
                }

            }
            catch (Exception e)
            {
                Txt.catchException(e);
            }

        }

        /// <summary>
        /// Walks up from the element under the point to the nearest ancestor with an area id. A
        /// click inside the selected area keeps editing; a click in another area, or outside every
        /// area, ends it.
        /// </summary>
        public void QuitEditing(int x, int y)
        {
            try
            {
                IHTMLElement el = vis.doc.elementFromPoint(x, y);

                while (el != null)
                {
                    AREATYPE area = AreaType.getTypeFromAreaId(el.id);
                    if (area != AREATYPE.NONE)
                    {
                        if (area == vis.selectedArea)
                            return;
                        else
                            break;
                    }
                    el = el.parentElement;
                }

                vis.host.QuitEditing();
            }
            catch (Exception e)
            {
                Txt.catchException(e);
            }


        }

        public void PlaySound(string fileName, bool hidden)
        {
            try
            {
                // fileName is taken relative to the storage's temporary folder.
                string fullName = System.IO.Path.Combine(vis.data.storage.tempPath, fileName);
                if (hidden)
                    DORDANOR.forms.player.Player.PlayHidden(fullName, true);
                else
                    DORDANOR.forms.player.Player.Play(fullName, true);
            }
            catch (Exception e)
            {
                Txt.catchException(e);
            }
        }

        public void PreviewImage(string fileName)
        {
            try
            {
                DORDANOR.forms.PreviewGfxForm previewForm =
                    new DORDANOR.forms.PreviewGfxForm(vis.data.storage, fileName);
                previewForm.ShowDialog(vis.host);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        public void PreviewPage(int pageId)
        {
            try
            {
                DORDANOR.forms.PreviewPageForm previewForm = new DORDANOR.forms.PreviewPageForm(vis, pageId);
                previewForm.ShowDialog(vis.host);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        /// <summary>
        /// The path is built from the current page number and the file id. open takes precedence
        /// over save, and if neither is set nothing happens.
        /// </summary>
        public void OpenSaveFile(string fileName, string fileId, bool open, bool save)
        {
            string path = Attachment.GetAttachmentFileName(vis.data.itemBody.pageNum, fileId, fileName);

            if (open)
                DORDANOR.forms.components.attachments.Attachment.OpenFileDefault(vis.data.storage, fileName, path);
            else if (save)
                DORDANOR.forms.components.attachments.Attachment.SaveFileAs(vis.data.storage, fileName, path);
        }


        public void StartLearn(string guid)
        {
            try
            {
                plan.startLearn(guid);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        public void ShowSettings(string guid)
        {
            try
            {
                plan.showSettings(guid);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        /// <summary>
        /// Only stores the arguments and starts the timer; plan.courseReorder runs on the tick.
        /// </summary>
        public void CourseReorder(string guid, int pos)
        {

            try
            {
                this.guid = guid;
                this.pos = pos;
                reorderTimer.Start();
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }

        }

        public void ShowStats(string guid)
        {
            try
            {
                plan.showStats(guid);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }


        public void Subscribe()
        {
            try
            {
                plan.subscribe();
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }

        }

        /// <summary>
        /// Forwards to setStageStart on the plan.
        /// </summary>
        public void ShowLearnPlan()
        {
            try
            {
                plan.setStageStart();
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        public void ChangeUserData()
        {
            try
            {
                plan.changeUserData();
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        /// <summary>
        /// The grade is stored as a byte and passed to plan.assessItem when assessTimer ticks.
        /// </summary>
        public void AssessItem(int grade)
        {
            try
            {
                this.grade = (byte)grade;
                assessTimer.Start();
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }

        }

        public void ShowTaskDetails(string guid)
        {
            try
            {
                plan.showTaskDetails(guid);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        void assessTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each Start produce a single forward.
            assessTimer.Stop();
            plan.assessItem(grade);
        }

        void reorderTimer_Tick(object sender, EventArgs e)
        {
            reorderTimer.Stop();
            plan.courseReorder(this.guid, this.pos);
        }

        #endregion

        /// <summary>
        /// The integer code is cast to COMMAND, and the event is raised only when there are
        /// subscribers.
        /// </summary>
        public void SinsClick(int code, int arg1, int arg2, string phrase)
        {
            SinsCommand cmd = new SinsCommand((COMMAND)code, arg1, arg2, phrase);
            if (SinsClicked != null)
                SinsClicked(this, cmd);
        }

        public event EventHandler<SinsCommand> SinsClicked;
    }



}
