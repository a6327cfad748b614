/*
 * Runs a course synchronization with a remote peer on a BackgroundWorker, showing its progress in
 * a small dialog and on the taskbar. Loading the form starts the worker with the course list.
 * DoWork creates or reuses local course archives when needed, then exchanges page-content and item
 * lists with the peer and hands each answer to a Synchronizer. The peer's user log is shared by
 * the worker, the synchronizer and the summary window shown at the end. Hiding the form while the
 * worker is busy requests cancellation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using DORDANOR.data.Windows7;
using DORDANOR.forms;
using DORDANOR.visualize.interfaces;
using System.Web.Services.Protocols;
using DORDANOR.controllers;

namespace DORDANOR.synchro {
	public class SynchroProgressForm : CustomForm {
		private LearnManager mgr;
		private IPeer peer;
		private User user;
		private Taskbar taskbar;
		private UserLog userLog;
		private List<Course> courses;
		private Form mainForm;

		/// <summary>
		/// Set only when the form is hidden while the worker is busy; a true value suppresses the
		/// summary window after completion.
		/// </summary>
		private bool formClosedByUser;

		#region Designer code
		private System.ComponentModel.IContainer components;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private Panel panel;
		private Label labStatus;
		private ProgressBar progressBar;

		/// <summary>
		/// The user log is fetched from the peer once, here, so every phase and the final summary
		/// use the same object.
		/// </summary>
		public SynchroProgressForm(List<Course> courses, LearnManager mgr, User user, IPeer peer, Form mainForm) {
			InitializeComponent();
			InitializeForm(panel);
			Text = Txt.get("synchro.title");
			taskbar = new Taskbar();
			formClosedByUser = false;

			this.courses = courses;
			this.userLog = peer.GetUserLog();
			this.mainForm = mainForm;
			this.user = user;
			this.peer = peer;
			this.mgr = mgr;
		}


		private void ProgressForm_Load(object sender, EventArgs e) {
			// The list is handed to DoWork through e.Argument rather than read from the field.
			backgroundWorker.RunWorkerAsync(courses);
		}

		/// <summary>
		/// Runs on the UI thread. A percentage of -1 switches both bars to indeterminate. Other
		/// values reach the taskbar unchanged but are clamped for the bar, so 105 shows as 100.
		/// </summary>
		private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
			if(e.ProgressPercentage == -1) {
				taskbar.Indeterminate = true;

				if(progressBar.Style != ProgressBarStyle.Marquee) {
					progressBar.Style = ProgressBarStyle.Marquee;
				}
				if (e.UserState != null) {
					labStatus.Text = e.UserState.ToString();
				}
				return;
			}
			taskbar.Indeterminate = false;
			taskbar.ProgressValue = e.ProgressPercentage;
			if(progressBar.Style == ProgressBarStyle.Marquee) {
				progressBar.Style = ProgressBarStyle.Blocks;
			}
			progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
			
			if(e.UserState != null) {
				labStatus.Text = e.UserState.ToString();
			}
		}

		/// <summary>
		/// Checked in order: an unhandled exception ends the application, then cancellation, then a
		/// non-empty Result holding a network or SOAP message set by DoWork.
		/// </summary>
		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if(e.Error != null) {
				Txt.catchException(e.Error);

				Application.Exit();
				return;
			}

			if(e.Cancelled) {
				MessageBox.Show("Synchro canceled!");
				return;
			}

			if(e.Result.ToString().Length > 0) {
				MessageBox.Show(this, Txt.get("synchro.general-error") + "\n\n" + e.Result, Txt.get("synchro.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				Invoke(new MethodInvoker(delegate { Close(); }));
				return;
			}

			// Queued on the main form's thread so that prepareLearning runs there. The IsDisposed
			// check covers a form that is already closed.
			mainForm.BeginInvoke(new MethodInvoker(delegate {
				mgr.prepareLearning(user);

				if(!IsDisposed) {
					Close();
				}

				taskbar.ProgressValue = 0;

				if(!formClosedByUser) {
					// The 100 ms timer defers the summary until this delegate has returned. It
					// disables itself on its first tick, so it fires once, and it carries the user
					// log in Tag.
					Timer showResultsTimer = new Timer();
					showResultsTimer.Tick += delegate(object innerSender, EventArgs ee) {
						Timer timer = (Timer) innerSender;
						timer.Enabled = false;

						UserOptionsFile userOptionsIni = Reg.personal;
						// The logout notice appears only on the first synchronization; the flag is
						// then cleared and saved.
						if(userOptionsIni.firstSynchronization) {
							using(MessageDelayedForm mdf = new MessageDelayedForm(Txt.get("global.title.info"), Txt.get("synchro.logout_info"))) {
								mdf.ShowDialog(mainForm);
							}
							userOptionsIni.firstSynchronization = false;
							userOptionsIni.save();
						}
						using(SynchroSummaryForm sf = new SynchroSummaryForm((UserLog) timer.Tag)) {
							sf.ShowDialog(Parent);
						}
					};
					showResultsTimer.Tag = userLog;
					showResultsTimer.Interval = 100;
					showResultsTimer.Enabled = true;
				}
			}));
		}

		/// <summary>
		/// Runs on the worker thread. Result starts empty and becomes error text only for
		/// WebException or SoapException; any other exception reaches RunWorkerCompleted as
		/// e.Error. The elapsed time is added only when the method reaches its end, not on the
		/// early cancellation returns.
		/// </summary>
		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
			DateTime start = DateTime.Now;
			e.Result = "";

			try {
				backgroundWorker.ReportProgress(0, Txt.get("synchro.create_list"));

				// The peer is asked for course details only if at least one course needs creating.
				bool createRequired = false;
				List<Course> courses = (List<Course>) e.Argument;
				foreach(Course course in courses) {
					if(course.createRequired) {
						createRequired = true;
						break;
					}
				}

				XMLSerializer xs = new XMLSerializer();
				if(createRequired) {
					string listParams = xs.GetPrivateCourseList(courses);
					string privateCoursesList = peer.SendReceiveCourses(listParams);
					List<CourseDetails> courseList = Utils.ParseCourseDetailsXML(privateCoursesList);
					int value = 0;
					// Each course advances the bar by an integer share of 100. With 3 courses,
					// step is 33 and the bar reaches 99 before the 100 reported after the loop;
					// with more than 100 courses, step is 0 and no per-course progress is
					// reported.
					int step = (int)((float)100 / (float)courseList.Count);
					foreach(CourseDetails cd in courseList) {
						// A course the peer rejects keeps its error code in the user log and is
						// skipped.
						if(cd.errorCode != 0) {
							userLog.Get(cd.guid).errorCode = cd.errorCode;
							continue;
						}

						int index = courses.FindIndex(delegate(Course courseFind) {
							return (cd.guid == courseFind.guid);
						});
						if(index == -1) {
							continue;
						}
						// Dots and invalid file-name characters become underscores, so "Basics
						// v1.2" gives the folder "Basics v1_2".
						string folderName = cd.title.Replace('.', '_');
						foreach(char invalidChar in Path.GetInvalidFileNameChars()) {
							folderName = folderName.Replace(invalidChar, '_');
						}

						//check in the common courses folder
						Storage storage = null;
						{
							string commonFolder = Path.Combine(Storage.defaultPath, folderName);
							string smpakFile = Path.Combine(commonFolder, "course.smpak");

							// An archive in the common folder is reused: matching courses are
							// marked as existing and subscribed if the database has no id for
							// them. EndInvoke blocks the worker until the owner's thread has
							// finished.
							if(Directory.Exists(commonFolder) && File.Exists(smpakFile)) {
								foreach(Course courseFind in courses) {
									if(courseFind.guid == cd.guid) {
										courseFind.alreadyExist = true;
										Owner.EndInvoke(Owner.BeginInvoke(new MethodInvoker(delegate {
											SQLite conn = SQLite.getInstance();
											if(Utils.GetCourseId(cd.guid) == -1) {
												mgr.subscribe(smpakFile, cd.title);
												Utils.SetCourseSelectedFlag(cd.guid, conn);
											}
										})));
									}
								}
								value = value + step;
								if(step > 0) {
									backgroundWorker.ReportProgress(value, null);
								}
								continue;
							}
						}

						//check in the user's courses folder
						bool existing = false;
						{
							// Otherwise an archive in the user's folder is opened. If there is
							// none, any leftover folder is deleted and a new storage is created.
							string privateFolder = Path.Combine(Path.Combine(Storage.myCoursesPath, folderName), "course.smpak");
							if(File.Exists(privateFolder)) {
								existing = true;
								storage = new Storage();
								storage.openArchive(privateFolder);
							} else {
								string urhFolder = Path.Combine(Storage.myCoursesPath, folderName);
								//delete the folder if it exists
								if(Directory.Exists(urhFolder)) {
									Directory.Delete(urhFolder, true);
								}
								storage = Storage.create(folderName, true, !cd.editable);
							}
						}
						DORDANOR.data.course.Course course = new DORDANOR.data.course.Course((IVisualizerHost) null, storage);
						// an existing course keeps its pages
						if(existing) {
							course.load();
						}
						// The peer's details overwrite the course metadata before saving, whether
						// the course is new or loaded.
						course.author = cd.author;
						course.created = cd.created;
						course.guid = cd.guid;
						course.languageSource = cd.nativeLanguage;
						course.languageTaught = cd.taughtLanguage;
						course.title = cd.title;
						course.descriptions = new TrackingDictionary<int, string>(cd.descriptions);
						course.save(true);
						GC.SuppressFinalize(storage);
						// Subscription, flagging and disposal of the storage and course run on the
						// owner's thread while the worker waits.
						Owner.EndInvoke(Owner.BeginInvoke(new MethodInvoker(delegate {
							// a course of the user's folder may be subscribed already
							if(Utils.GetCourseId(cd.guid) == -1) {
								mgr.subscribe(Path.Combine(storage.openedPath, "course.smpak"), cd.title);
							}
							Utils.SetCourseSelectedFlag(cd.guid, SQLite.getInstance());
							storage.closeArchive();
							course.Dispose();
							storage.Dispose();
						})));

						value = value + step;
						if(step > 0) {
							backgroundWorker.ReportProgress(value, null);
						}
					}
				}
				backgroundWorker.ReportProgress(100, null);

				backgroundWorker.ReportProgress(0, Txt.get("synchro.sending_list"));
				string pageContentParams = xs.CreatePageContentList(courses, backgroundWorker, userLog);
				// Cancellation is checked between phases, and the method returns early without a
				// result text.
				if(backgroundWorker.CancellationPending) {
					return;
				}

				Synchronizer synch = new Synchronizer(mgr);
				// A null list skips the page-content exchange entirely.
				if(pageContentParams != null) {
					string serializedPageContent = peer.SendReceivePageContent(pageContentParams, backgroundWorker);
					backgroundWorker.ReportProgress(0, Txt.get("synchro.processing_pages"));
					synch.HandlePageContent(serializedPageContent, backgroundWorker, userLog, peer);
				}

				backgroundWorker.ReportProgress(0, Txt.get("synchro.sending_list"));
				string serializedList = xs.CreateItemsList(courses, backgroundWorker, userLog);
				if(backgroundWorker.CancellationPending) return;

				// -1 shows an indeterminate bar while waiting for the peer's answer.
				backgroundWorker.ReportProgress(-1, Txt.get("synchro.receiving_data"));
				string answer = peer.SendReceiveItems(serializedList, backgroundWorker);
				backgroundWorker.ReportProgress(0, Txt.get("synchro.processing"));
				if(backgroundWorker.CancellationPending) return;
				synch.HandleLearnProgress(answer, backgroundWorker, userLog, peer);
				backgroundWorker.ReportProgress(100, Txt.get("synchro.success"));

				// The last synchronization date is stored only when no cancellation was requested.
				if(backgroundWorker.CancellationPending == false) {
					GlobalOptionsReg options = Reg.options;
					options.lastSynchroDate = DateTime.Now;
				}
			} catch(WebException ex) {
				e.Result = ex.Message;
			} catch(SoapException ex) {
				e.Result = "Error code: " + ex.Message;
			}

			userLog.totalTime += (DateTime.Now - start);
		}

		/// <summary>
		/// Hiding the form while the worker runs counts as the user closing it.
		/// </summary>
		private void ProgressForm_VisibleChanged(object sender, EventArgs e) {
			if(Visible == false && backgroundWorker.IsBusy) {
				formClosedByUser = true;
				backgroundWorker.CancelAsync();
			}
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.panel = new System.Windows.Forms.Panel();
			this.labStatus = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// backgroundWorker
			// 
			this.backgroundWorker.WorkerReportsProgress = true;
			this.backgroundWorker.WorkerSupportsCancellation = true;
			this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
			// 
			// panel
			// 
			this.panel.Controls.Add(this.labStatus);
			this.panel.Controls.Add(this.progressBar);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(310, 46);
			this.panel.TabIndex = 0;
			// 
			// labStatus
			// 
			this.labStatus.BackColor = System.Drawing.Color.Transparent;
			this.labStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labStatus.Location = new System.Drawing.Point(5, 27);
			this.labStatus.Name = "labStatus";
			this.labStatus.Size = new System.Drawing.Size(303, 16);
			this.labStatus.TabIndex = 60;
			this.labStatus.Text = "...";
			// 
			// progressBar
			// 
			this.progressBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.progressBar.Location = new System.Drawing.Point(2, 4);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(306, 16);
			this.progressBar.Step = 1;
			this.progressBar.TabIndex = 59;
			// 
			// ProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(310, 46);
			this.ControlBox = false;
			this.Controls.Add(this.panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ProgressForm";
			this.Load += new System.EventHandler(this.ProgressForm_Load);
			this.VisibleChanged += new System.EventHandler(this.ProgressForm_VisibleChanged);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
