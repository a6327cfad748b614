/*
 * Runs a course synchronization with a server peer in a BackgroundWorker while this small form
 * shows progress in its bar, status label and the taskbar. DoWork first creates or subscribes the
 * private courses the server describes. It then sends page content and item lists to the peer and
 * hands the replies to a Synchronizer; steps that use the course manager or database are
 * marshalled to the owner form and awaited. On success the completion handler prepares learning on
 * the main form and closes this form. Unless the user hid it, it then shows a summary of the
 * shared user log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Net;
using DORDANOR.data;
using System.Windows.Forms;
using DORDANOR.data.files;
using DORDANOR.forms;
using DORDANOR.data.registry;
using DORDANOR.controllers;
using DORDANOR.data.learn;
using DORDANOR.data.Windows7;
using DORDANOR.data.course;
using System.IO;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.course.items.view;
using DORDANOR.data.learn.view;
using DORDANOR.data.profiling;
using DORDANOR.data.learn.items;

namespace DORDANOR.synchro
{
    public partial class ProgressForm : CustomForm
    {
        private DORDANOR.controllers.LearnManager mgr;
        private IPeer peer;
        private User user;
        private Taskbar taskbar;

        /// <summary>
        /// The worker is started only after every field is set, because DoWork reads peer, mgr and
        /// userLog as soon as it runs.
        /// </summary>
        public ProgressForm(List<Course> courses, LearnManager mgr, User user, IPeer peer, Form mainForm)
        {
            InitializeComponent();
            InitializeForm(panel);

            this.Text = Txt.get("synchro.title");

            taskbar = new Taskbar();

            // One user log from the peer is shared: DoWork and the Synchronizer record into it,
            // and the summary form later displays it.
            userLog = peer.GetUserLog();

            this.mainForm = mainForm;
            this.user = user;
            this.peer = peer;
            this.mgr = mgr;

            backgroundWorker.RunWorkerAsync(courses);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // -1 means unknown progress and puts the taskbar and bar into indeterminate mode; any
            // other value switches both back to a determinate value.
            if (e.ProgressPercentage == -1)
            {
                taskbar.Indeterminate = true;

                if (progressBar.Style != ProgressBarStyle.Marquee)
                    progressBar.Style = ProgressBarStyle.Marquee;

                if (e.UserState != null)
                    labStatus.Text = e.UserState.ToString();
            }
            else
            {
                taskbar.Indeterminate = false;
                taskbar.ProgressValue = e.ProgressPercentage;

                if (progressBar.Style == ProgressBarStyle.Marquee)
                    progressBar.Style = ProgressBarStyle.Blocks;

                progressBar.Value = e.ProgressPercentage;
                if (e.UserState != null)
                    labStatus.Text = e.UserState.ToString();
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception escaping DoWork is reported and ends the whole application; only
            // WebException and SoapException are caught inside DoWork.
            if (e.Error != null)
            {
                Txt.catchException(e.Error);
                Application.Exit();
                return;
            }

            if (e.Cancelled)
            {
                MessageBox.Show("Synchro canceled!");
                return;
            }

            // DoWork sets Result to an empty string at the start, so a non-empty Result is the
            // text of a caught network or SOAP error, shown before the form closes.
            if (e.Result.ToString().Length > 0)
            {
                MessageBox.Show(this, 
                                 Txt.get("synchro.general-error") + "\n\n" + e.Result,
                                 Txt.get("synchro.title"),
                                 MessageBoxButtons.OK,
                                 MessageBoxIcon.Error);
                Invoke(new MethodInvoker(
                        delegate
                        {
                            Close();
                        }));
                return;
            }

            //Apply items
            mainForm.BeginInvoke(new MethodInvoker(
            delegate()
            {
                // Runs queued on the main form's thread, so learning is prepared after
                // synchronization; the IsDisposed check skips Close on a form already disposed.
                mgr.prepareLearning(user);

                if (!IsDisposed)
                    Close();

                // Clears the taskbar progress left at 100 by the final success report.
                taskbar.ProgressValue = 0;

                if (!formClosedByUser)
                {
                    // The summary is deferred through a 100 ms timer that disables itself on its
                    // first tick, so it opens once, after the close and prepareLearning have run.
                    Timer tm = new Timer();
                    tm.Tick += new EventHandler(
                        delegate(object innerSender, EventArgs ee)
                        {
                            Timer t = (Timer)innerSender;
                            t.Enabled = false;

                            UserOptionsFile user = Reg.personal;


                            // The logout notice appears only on the first synchronization; the
                            // flag is then cleared and saved, so later runs skip it.
                            if (user.firstSynchronization)
                            {
                                MessageDelayedForm mdf = new MessageDelayedForm((Txt.get("global.title.info")),
                                                                            Txt.get("synchro.logout_info"));
                                mdf.ShowDialog(mainForm);

                                user.firstSynchronization = false;
                                user.save();
                            }

                            // The user log reaches the tick handler through the timer's Tag.
                            SynchroSummaryForm f = new SynchroSummaryForm((UserLog)t.Tag);
                            f.ShowDialog(Parent);                            
                        });
                    tm.Tag = userLog;
                    tm.Interval = 100;
                    tm.Enabled = true;
                }
            }));
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DateTime startSynchro = DateTime.Now;
            e.Result = "";

            try
            {
                // Each stage reports 0 with a new status text, so the bar restarts for that stage.
                backgroundWorker.ReportProgress(0, Txt.get("synchro.create_list"));

                bool containsPrivateCourses = false;

                List<Course> listArgument = (List<Course>)e.Argument;

                // One course flagged createRequired is enough to run the private-course stage
                // before the content lists are built.
                foreach (Course c in listArgument)
                    if (c.createRequired == true)
                        containsPrivateCourses = true;

                XMLSerializer xsSend = new XMLSerializer();


                /**
                 * Creo i corsi privati se presenti
                 * */
                if (containsPrivateCourses)
                {
                    
                    string xmlCourseList = xsSend.GetPrivateCourseList(listArgument);
                    string xmlCourseDetailsReceive = peer.SendReceiveCourses(xmlCourseList);

                    List<CourseDetails> details = Utils.ParseCourseDetailsXML(xmlCourseDetailsReceive);

                    int pBarValue = 0;
                    // Each detail gets an equal, truncated share of 100. With 3 details the
                    // increment is 33 and the bar reaches 99 before the later 100 report. With
                    // more than 100 details it is 0 and no per-course progress is reported.
                    int pBarIncrement = (int)(100d / details.Count);
                    foreach (CourseDetails det in details)
                    {
                        // A detail with a non-zero error code is only recorded in the user log
                        // under its guid; no course is created for it.
                        if (det.errorCode != 0)
                            userLog.Get(det.guid).errorCode = det.errorCode;
                        else
                        {
                            // Details whose guid matches no course in the argument list are
                            // skipped without advancing the bar.
                            int courseIndex = listArgument.FindIndex(
                                                                    delegate(Course courseFind)
                                                                    {
                                                                        return det.guid.CompareTo(courseFind.guid) == 0;
                                                                    });
                            if (courseIndex != -1)
                            {
                                //Cerco caratteri non permessi.
                                string courseTitleFile = det.title.Replace('.', '_');
                                // Dots and every invalid file name character become underscores,
                                // so "A.B/C" gives the folder name "A_B_C".
                                foreach (char ci in Path.GetInvalidFileNameChars())
                                    courseTitleFile = courseTitleFile.Replace(ci, '_');

                                Storage stg = null;

                                //Check if course already exist
                                String courseFolder = Path.Combine(Storage.defaultPath, courseTitleFile);
                                String smpakFile = Path.Combine(courseFolder, "course.smpak");
                                // An existing package means the course is already on disk. It
                                // is only subscribed if the database has no id for its guid.
                                if (Directory.Exists(courseFolder) && File.Exists(smpakFile))
                                {
                                    // Every argument course with this guid is marked alreadyExist,
                                    // and the subscription check runs once for each of them.
                                    foreach (Course courseLocal in listArgument)
                                    {
                                        if (courseLocal.guid.CompareTo(det.guid) == 0)
                                        {
                                            courseLocal.alreadyExist = true;

                                            Form ownerInvoke = this.Owner;
                                            Form ownerBeginInvoke = this.Owner;
                                            // BeginInvoke followed by EndInvoke blocks this worker
                                            // until the delegate has finished on the owner's UI
                                            // thread.
                                            ownerInvoke.EndInvoke(ownerBeginInvoke.BeginInvoke(new MethodInvoker(
                                                delegate()
                                                {
                                                    SQLite db = SQLite.getInstance();

                                                    if (Utils.GetCourseId(det.guid, db) == -1)
                                                    {
                                                        mgr.subscribe(smpakFile);
                                                        Utils.SetCourseSelectedFlag(det.guid, db);
                                                    }
                                                })));
                                        }
                                    }
                                }
                                else
                                {
                                    // A course with no package on disk gets a new storage and a
                                    // course built from the server details, saved before it is
                                    // subscribed.
                                    stg = Storage.create(courseTitleFile, true, !det.editable);

                                    DORDANOR.data.course.Course c = new DORDANOR.data.course.Course(null, stg);
                                    c.author = det.author;
                                    c.created = det.created;
                                    c.guid = det.guid;
                                    c.languageSource = det.nativeLanguage;
                                    c.languageTaught = det.taughtLanguage;
                                    c.title = det.title;
                                    c.descriptions = new TrackingDictionary<int, string>(det.descriptions);
                                    c.save(true);

                                    GC.SuppressFinalize(stg);

                                    // Subscribing and releasing the course and storage run
                                    // together on the owner's thread, and the worker waits for
                                    // them before advancing the bar.
                                    Owner.EndInvoke(Owner.BeginInvoke(new MethodInvoker(
                                    delegate()
                                    {
                                        mgr.subscribe(Path.Combine(stg.openedPath, "course.smpak"));
                                        Utils.SetCourseSelectedFlag(det.guid, SQLite.getInstance());

                                        stg.closeArchive();
                                        c.Dispose();
                                        stg.Dispose();
                                    })));
                                }

                                pBarValue = pBarValue + pBarIncrement;
                                if (pBarIncrement > 0)
                                    backgroundWorker.ReportProgress(pBarValue, null);
                            }
                        }
                    }
                }

                // Fills the bar after the private-course stage, whether or not that stage ran.
                backgroundWorker.ReportProgress(100, null);

                /**
                 * Preparo il xml
                 * */
                
                
                backgroundWorker.ReportProgress(0, Txt.get("synchro.sending_list"));

                string pageContentList = xsSend.CreatePageContentList(listArgument, backgroundWorker, userLog);                               

                // Cancellation is checked only between stages. An early return leaves Result empty
                // and also skips adding to the log's total time.
                if (backgroundWorker.CancellationPending)
                    return;

                Synchronizer sync = new Synchronizer(mgr);

                string pageContentReceive;
                /**
                 * Invio richiesta per i pagecontent dei corsi ed aggiorno su db
                 * */
                if (pageContentList != null)
                {
                    // Reached only when a page content list was built; the reply is processed by
                    // the Synchronizer along with the user log.
                    pageContentReceive = peer.SendReceivePageContent(pageContentList, backgroundWorker);
                    backgroundWorker.ReportProgress(0, Txt.get("synchro.processing_pages"));
                    sync.HandlePageContent(pageContentReceive, backgroundWorker, userLog, peer);
                }

                backgroundWorker.ReportProgress(0, Txt.get("synchro.sending_list"));

                /**
                 * Preparo il xml di tutti i contenuti dei corsi
                 * */
                string playsEnrolments = xsSend.CreateItemsList(listArgument, backgroundWorker, userLog);

                if (backgroundWorker.CancellationPending)
                    return;

                // The items exchange has no known size, so -1 shows a marquee until processing
                // reports 0.
                backgroundWorker.ReportProgress(-1, Txt.get("synchro.receiving_data"));
                /**
                 * Invio richiesta per i contenuti dei corsi
                 * */
                string learnProgressReceive = peer.SendReceiveItems(playsEnrolments, backgroundWorker);               

                backgroundWorker.ReportProgress(0, Txt.get("synchro.processing"));

                if (backgroundWorker.CancellationPending)
                    return;

                sync.HandleLearnProgress(learnProgressReceive, backgroundWorker, userLog , peer);
                
                backgroundWorker.ReportProgress(100, Txt.get("synchro.success"));

                // The last synchronization date is stored only if no cancellation was requested
                // during processing.
                if (!backgroundWorker.CancellationPending)
                {                    
                    GlobalOptionsReg go = Reg.options;
                    go.lastSynchroDate = DateTime.Now;                    
                }
            }
            catch (WebException we)
            {
                // Network and SOAP failures become the Result text shown by the completion
                // handler; other exceptions reach it as e.Error.
                e.Result = we.Message;
            }
            catch (SoapException se)
            {
                e.Result = "Error code: " + se.Message;
            }
            // Elapsed time is added after a caught error as well as after success.
            userLog.totalTime += (DateTime.Now - startSynchro);
        }

        private bool formClosedByUser;
        private UserLog userLog;
        private Form mainForm;

        private void ProgressForm_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding the form while the worker runs counts as a user close: the flag suppresses
            // the summary timer and cancellation is requested.
            if (!Visible && backgroundWorker.IsBusy)
            {
                formClosedByUser = true;
                backgroundWorker.CancelAsync();
            }
        }
    }
}
