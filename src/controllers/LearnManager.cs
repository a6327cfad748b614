/*
 * Drives a learning session over the user's subscribed courses. prepareLearning loads every course
 * id from SQLite into courseList, and setStage, autoselectItem and renderItem then move through
 * the stages (start, repetitions, new material, drills, review, exam and edit). Along the way they
 * pick the current MemoItem, grade it, save it and draw it through the visualizer, while the
 * course tree, plan tree, navigation form and verbose form stay in step. These methods share
 * _stage, _mode, _memoCourse, _memoItem and _stageIndex, and openCourse must succeed before
 * renderItem can load an item body. Subscribing, activating, resetting, deleting and reordering
 * courses each end by rebuilding the list or redrawing.
 */
using DORDANOR.controllers.interfaces;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.forms.stats;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.exam;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.data.task;
using DORDANOR.forms;
using DORDANOR.forms.activation;
using DORDANOR.forms.backup;
using DORDANOR.forms.navi;
using DORDANOR.forms.navi.interfaces;
using DORDANOR.forms.player;
using DORDANOR.forms.settings;
using DORDANOR.forms.sql;
using DORDANOR.forms.task;
using DORDANOR.forms.updating;
using DORDANOR.forms.user;
using DORDANOR.visualize;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Windows.Forms;

namespace DORDANOR.controllers
{
	/// <summary>
	/// LearnManager supports learning process including I/O operations with both course and user
	/// data.
	///
	/// LearnManager is a universal gateway for user interface events and adjacent modules.
	/// </summary>
	[DebuggerDisplay("#Courses={courseList.Count}, Stage={_stage}, Mode={_mode}")]
	public class LearnManager : CourseManager, ILearnData, ICourseData, IEnumerable<MemoCourse>, System.Collections.IEnumerable, INavigation, ICourseList, IWin32Window
	{
		#region Disposable

		/// <summary>
		/// Releases the verbose form, sound player and debounce timer only when disposing is true,
		/// then lets the base class release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Uses the backing field rather than the verboseForm property, because the
				// property getter would create a fresh form only to dispose it.
				DisposeObject(_verboseForm);
				DisposeObject(wavePlayer);
				DisposeObject(lazyTimer);
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Navigation
		public const string DATABASE_NAME = "Repetitions.dat";

		/// <summary>
		/// Subscribed courses in menu order. prepareLearning rebuilds it, courseReorder renumbers
		/// it, and autoselectItem scans it by index starting at the current course.
		/// </summary>
		private List<MemoCourse> courseList;
		/// <summary>
		/// Selects what renderItem draws: a question, an answer, the stand-by start page or the
		/// edit view.
		/// </summary>
		private LearnManager.MODE _mode;
		/// <summary>
		/// Set by examStart and cleared at the end of examConclude, so the exam handlers rely on it
		/// only while _stage is EXAM.
		/// </summary>
		private Exam exam;
	
		private SoundPlayer wavePlayer;
		private DORDANOR.forms.controls.RepsGraph repsGraph;
		private VisualizerEx vis;
		private TreeCourseLearn treeCourse;
		private data.learn.LearningPlan treePlan;
		/// <summary>
		/// Page id of the latest tree selection, read by lazyTimer_Tick when the debounce interval
		/// ends.
		/// </summary>
		private int lazyPageNum;
		/// <summary>
		/// One-shot 10 ms timer that collapses a burst of tree selections into a single gotoPage
		/// call.
		/// </summary>
		private Timer lazyTimer;
		private LearnStats stats;
		private VerboseForm _verboseForm;
		/// <summary>
		/// The getter recreates the form whenever it is null or has been disposed, so callers can
		/// always call Show or update on it. The setter hides and disposes the old form before
		/// storing the new one.
		/// </summary>
		private VerboseForm verboseForm
		{
			get
			{
				 if (_verboseForm == null || _verboseForm.IsDisposed)
				 {
					 _verboseForm = new DORDANOR.forms.VerboseForm();
				 }

				return _verboseForm;
			}
			set
			{
				if (_verboseForm != null)
				{
					_verboseForm.Hide();
					_verboseForm.Dispose();
				}

				_verboseForm = value;
			}
		}

		/// <summary>
		/// Day number taken from DateInDays.today in prepareLearning, and passed to every later
		/// prepareLearning call so the whole session schedules against one day.
		/// </summary>
		private int _today;
		public int today { get { return _today; } }

		private LearnManager.STAGE _stage;
		public LearnManager.STAGE stage { get { return _stage; } }

		private User _user;
		public User user { get { return _user; } }	

		private TaskList _tasks;
		
		public TaskList tasks { get { return _tasks; } }

		private INaviForm _naviForm;
		

		public INaviForm naviForm { get { return _naviForm; } set { _naviForm = value; } }
		
		/// <summary>
		/// Current item, replaced only through the write-only pageNum setter.
		/// </summary>
		private MemoItem _memoItem;
		
		public MemoItem memoItem { get { return _memoItem; } }

		private MemoCourse _memoCourse;
		public MemoCourse memoCourse  { get { return _memoCourse; } protected set { _memoCourse = value; } }

		/// <summary>
		/// Returns at once when UI sounds are turned off in the personal registry settings.
		/// Otherwise it plays the good or wrong sound from the opened storage, and only if storage
		/// returned a path for it.
		/// </summary>
		private void playSoundAfterGrade(bool correct)
		{
			if (!Reg.personal.playUISounds) return;

			string filePath;
			if (correct) filePath = storage.getTempFileAbsolute( "sounds/good.wav", false );
			else filePath = storage.getTempFileAbsolute( "sounds/wrong.wav", false );

			if (filePath != null)
			{
				wavePlayer.SoundLocation = filePath;
				wavePlayer.Play();
			}
		}
		#endregion

		#region Construction, navigation methods

		/// <summary>
		/// Registers this manager as the data source of the course tree, the repetitions graph and
		/// the plan tree. The cast on the next line requires the host's tree to be a
		/// TreeCourseLearn.
		/// </summary>
		public LearnManager( VisualizerEx vis, data.learn.LearningPlan plan, DORDANOR.forms.controls.RepsGraph reps, IBackupHost backup ) : base(vis)
		{
			treeCourse = (TreeCourseLearn) vis.host.TreeCourse;
			treeCourse.data = this;

			this.vis = vis;
			backupHost = backup;
			repsGraph = reps;
			repsGraph.data = this;
			treePlan = plan;
			treePlan.data = this;
			courseList = new List<MemoCourse>();
			_user = null;
			wavePlayer = new SoundPlayer();

			// The tick handler stops the timer first, so each start gives exactly one gotoPage
			// call.
			lazyTimer = new Timer();
			lazyTimer.Interval = 10;
			lazyTimer.Tick += new EventHandler( lazyTimer_Tick );
		}

		public void prepareLearning(User usr)
		{
			prepareLearning(usr, /* rerender */ true);
		}

		/// <summary>
		/// Rebuilds courseList for the given user from the COURSES table and resets the UI to the
		/// start stage. Passing rerender false leaves the start page undrawn.
		/// </summary>
		public void prepareLearning(User usr, bool rerender)
		{
			MemoCourse mc = null;
			// All ids are read and the reader disposed before any course loads, so the per-course
			// loads below run with the reader closed.
			List<int> ids = new List<int>();
			courseList.Clear();
			_user = usr;
			_today = DateInDays.today;

			try
			{
				SQLite sql = SQLite.getInstance();
				sql.prepareQuery("SELECT Id FROM COURSES");

				using (System.Data.SQLite.SQLiteDataReader reader = sql.executeReader())
				{
					while (reader.Read())
					{
						ids.Add(reader.GetInt32(0));
					}
				}

				foreach( int id in ids) 
				{
					// Each course is loaded and prepared on its own, so an error shows a message
					// and the loop continues. The finally adds the course object either way,
					// giving one list entry per id.
					try
					{
						mc = new MemoCourse();
						mc.load(id);
						mc.prepareLearning(_today, false);
					}
					catch( Exception e ) { Txt.MessageError(e.Message); }
					finally { courseList.Add(mc); }
				}
			}
			finally
			{
				// Runs even when the id query throws: the list is sorted by MemoCourse's own
				// ordering, the user's tasks are reloaded, and the stage goes back to START with
				// the mode set to STAND_BY.
				courseList.Sort();
				_tasks = new TaskList(_user);
				_tasks.load();

				// Rendering stays suspended while the plan tree is rebuilt, and
				// resumeRender(false) does not draw. The start page is drawn by setStage below
				// only when rerender is true.
				vis.suspendRender();
				_mode = LearnManager.MODE.STAND_BY;
				naviForm.Config = NaviHelper.CONFIGS.UNDEFINED_START;
				_stage = LearnManager.STAGE.START;

				treePlan.buildTreeSelected();

				vis.resumeRender(false);

				if (rerender)
				{
					setStage(null, LearnManager.STAGE.START);
				}
			}
		}

		public void subscribe(string fullPath, string courseName)
		{
			subscribe(fullPath, courseName, true);
		}

		/// <summary>
		/// Installs the course archive at fullPath and reloads the list. An ArgumentException
		/// carries a message for the user, and an empty message means a quiet abort, for example
		/// after a failed activation.
		/// </summary>
		public void subscribe(string fullPath, string courseName, bool checkForUpdate)
		{
			short flags = 0;
			string secret = null;

			try
			{
				// A null or missing path returns without any message.
				if (fullPath == null || !File.Exists(fullPath)) return;
				// A secured archive must pass course activation, which also yields the secret used
				// to open it.
				if (DataInputStream.isArchiveSecured(fullPath, out flags))
				{
					if (!Activation.CheckCourseActivation(flags, courseName, out secret))
						throw new ArgumentException("");
				}

				bool allGood;
				// Patch passwords for the archive. Any patch that fails activation aborts the
				// subscription without a message.
				Dictionary<string, string> passwords = Activation.CheckPatchesActivation(out allGood, fullPath);
				if (!allGood) throw new ArgumentException("");

				Txt.Busy(true);
				// DialogResult.Ignore from the converter means the course is already subscribed,
				// which is reported to the user as an info message.
				if (CourseConverter.subscribeCourse(fullPath, secret, passwords) == DialogResult.Ignore)
				{
					throw new ArgumentException( Txt.get("learn.error.already-subscribed") );
				}
				else
				{
					// Reloads the list so the new course appears, then finds it by its file path.
					// Only a course without the editable flag starts an update check.
					prepareLearning(user);

					if (checkForUpdate && courseList != null)
					{
						foreach (MemoCourse mc in courseList)
						{
							if (mc.path == fullPath)
							{
								if (!mc.isFlag( MemoCourse.ARCHFLAGS.COURSE_EDITABLE ))
								{
									UpdateChecker uch = new UpdateChecker(this, this);
									uch.checkNow();
								}
								break;
							}
						}
					}
				}
			}
			catch (ArgumentException e)
			{
				if (!string.IsNullOrEmpty(e.Message)) Txt.MessageInfo(e.Message);
			}
			catch (Exception e) { Txt.logException(e); }
			finally { Txt.Busy(false); }
		}

		/// <summary>
		/// Asks first when ask is true. An unknown guid does nothing. Otherwise the course leaves
		/// the list and its subscription, and the list is rebuilt from the database.
		/// </summary>
		public void unsubscribe(string guid, bool ask)
		{
			if (ask)
			{
				if (Txt.MessageRequestImportant_No(Txt.get("learn.request.unsubscribe")) != DialogResult.Yes) return;
			}

			MemoCourse mc = getMemoCourseByGuid(guid);

			if (mc != null)
			{
				courseList.Remove(mc);
				CourseConverter.unsubscribeCourse(guid);
				prepareLearning(user);
			}
		}
		
		/// <summary>
		/// Only courses flagged as secured (the course or its patches) can be deactivated. The open
		/// course is closed after a successful deactivation, and false comes back in every other
		/// case.
		/// </summary>
		public bool deactivate(string guid)
		{
			MemoCourse mc = getMemoCourseByGuid(guid);
			if (mc == null) return false;

			if (mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_COURSE)
				|| mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_PATCHES))
			{
				if (Activation.DeactivateCourse(mc.path, mc.title, this))
				{
					closeCourse();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Re-runs the activation checks for an existing course. A failed course check returns
		/// false before the patches are checked, and otherwise the result of the patch check is
		/// returned.
		/// </summary>
		public bool activate(string guid)
		{
			MemoCourse mc = getMemoCourseByGuid(guid);
			if (mc == null) return false;

			short flags;
			string secret;

			if (DataInputStream.isArchiveSecured(mc.path, out flags))
			{
				if (!Activation.CheckCourseActivation(flags, mc.title, out secret))
				return false;
			}

			bool allGood;
			Activation.CheckPatchesActivation(out allGood, mc.path, mc.title);
			return allGood;
		}

		/// <summary>
		/// After the user confirms, opens the course if another one is current, because resetCourse
		/// takes both the memo data and the opened course. The list is then rebuilt.
		/// </summary>
		public void reset(string guid)
		{
			if (Txt.MessageRequestImportant_No(Txt.get("learn.request.reset")) == DialogResult.Yes)
			{
				MemoCourse mc = getMemoCourseByGuid(guid);
				if (mc != null)
				{
					if (course.guid != guid)
						if (!openCourse(mc)) return;

					CourseConverter.resetCourse(mc, course);
					prepareLearning(user);
				}
			}
		}

		public void resetOptRec(string guid)
		{
			if (Txt.MessageRequestImportant_No(Txt.get("learn.request.reset-optrec")) == DialogResult.Yes)
			{
				MemoCourse mc = getMemoCourseByGuid(guid);
				if (mc != null)
				{
					mc.resetOptRec();
				}
			}
		}

		/// <summary>
		/// With the course file present, this unsubscribes, closes the course and archive if they
		/// belong to it, and deletes the whole directory that holds the file. A missing file only
		/// unsubscribes. A failure is reported with the directory and the error text.
		/// </summary>
		public void delete(string guid)
		{
			if (Txt.MessageRequestImportant_No(Txt.get("learn.request.delete")) == DialogResult.Yes)
			{
				MemoCourse mc = getMemoCourseByGuid(guid);

				string fullPath = mc.path;
				if (File.Exists(fullPath))
				{
					string directory = Path.GetDirectoryName(fullPath);

					try
					{
						unsubscribe(guid, false);

						if (course.guid == guid) closeCourse();
						if (storage.openedPath == fullPath) storage.closeArchive();
						Storage.deleteCourse(directory);
					}
					catch (Exception e)
					{
						Txt.MessageInfo(string.Format(Txt.get("learn.error.delete-failed"), directory, e.Message));
					}
				}
				else
				{
					unsubscribe(guid, false);
				}
			}
		}

		/// <summary>
		/// Copies the title into the stored memo course and refreshes the plan tree. Courses not in
		/// the list are ignored.
		/// </summary>
		public void updateCourseName(Course c)
		{
			MemoCourse mc = getMemoCourseByGuid(c.guid);
			if (mc != null)
			{
				mc.title = c.title;
				mc.save();
				treePlan.buildTreeSelected();
			}
		}

		/// <summary>
		/// Copies course values into the memo record, marks it with MEMO_COURSE_UPDATED and saves
		/// it. The plan tree is rebuilt only on request.
		/// </summary>
		public void updateCourseData(Course c, bool rebuildPlanTree)
		{
			MemoCourse mc = getMemoCourseByGuid(c.guid);
			if (mc != null)
			{
				mc.copyValuesFromCourse(c);
				mc.setFlag(MemoCourse.ARCHFLAGS.MEMO_COURSE_UPDATED);
				mc.save();

				if (rebuildPlanTree) treePlan.buildTreeSelected();
			}
		}

		/// <summary>
		/// Closes the open course and returns to the start page, then runs CourseUpdater over the
		/// course file inside a modal marquee progress dialog. The backup manager is passed only
		/// when makeBackup is set. Afterwards the course is prepared again for its own day, and the
		/// result of the update is returned.
		/// </summary>
		public bool checkAndRepair(MemoCourse mc, bool makeBackup)
		{
			if (mc == null) return false;

			closeCourse();
			setStage( mc.guid, STAGE.START);

			bool done = false;
			ProgressForm.executeMethod method;
			using ( ProgressForm form = new ProgressForm(ProgressBarStyle.Marquee, false, mc.title) )
			{
				form.setLabelText( Txt.get("update.info.checking-course-data") );
				form.ExecuteMode = ProgressForm.EXECUTE_MODE.ASYNC;

				// The delegate closes the form when the update ends, which is what makes
				// ShowDialog return.
				form.ExecuteMethod = 
					method = delegate(object args)
					{
						using (CourseUpdater updater = new CourseUpdater(null))
						{
							done = updater.updateCourse(mc.path, mc.guid, makeBackup ? backupHost.BackupMgr : null);
						}

						form.Close();
					};	              

				form.ShowDialog(this);
			}

			mc.prepareLearning(mc.today, false);
			setStage( mc.guid, STAGE.START);

			if (done) Txt.MessageInfo( Txt.get("update.info.course-checking-complete") );
			return done;
		}

		/// <summary>
		/// Runs only for the current, non-editable course whose versionSave differs from the opened
		/// course's. It asks the user, then checks and repairs with a backup and rebuilds the list.
		/// </summary>
		public void checkAndRepairCourseVersion()
		{
			if (memoCourse == null || course == null) return;
			if (memoCourse.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE)) return;

			if (memoCourse.guid == course.guid
				&& memoCourse.versionSave != course.versionSave
				&& DialogResult.Yes == Txt.MessageRequest_Yes( string.Format( Txt.get("update.info.course-checking-required"), memoCourse.title) ) )
			{			
				checkAndRepair(memoCourse, true);
				prepareLearning(user);
			}
		}

		/// <summary>
		/// Returns the guid chosen in the modal dialog, or null when the dialog is not confirmed
		/// with OK.
		/// </summary>
		public string selectCourseFromList()
		{
			using ( SelectCourseForm frm = new SelectCourseForm(courseList) )
			{
				if (frm.ShowDialog(vis.host) == DialogResult.OK)
				{
					return frm.guid;
				}
				return null;
			}
		}

		public MemoCourse selectMemoCourseFromList()
		{
			string guid = selectCourseFromList();
			return getMemoCourseByGuid(guid);
		}

		public MemoCourse selectMemoCourseFromList(SelectCourseForm.FILTER filter)
		{
			string guid = selectCourseFromList(filter);
			return getMemoCourseByGuid(guid);
		}

		public string selectCourseFromList(SelectCourseForm.FILTER filter)
		{
			using ( SelectCourseForm frm = new SelectCourseForm(courseList, filter) )
			{
				if (frm.ShowDialog(vis.host) == DialogResult.OK)
				{
					return frm.guid;
				}
				return null;
			}
		}
		#endregion

		#region Helpers

		/// <summary>
		/// After nodes are added under parent, pushes them into the memo records of the current
		/// course in one batch. Nothing happens with no memo course.
		/// </summary>
		protected override void afterAddedHook(ItemNode parent)
		{
			if (_memoCourse == null) return;

			ItemNodeConverter converter = new ItemNodeConverter();
			converter.setCourseId(_memoCourse.id);
			converter.batchUpdate(parent);
		}

		/// <summary>
		/// Mirror of afterAddedHook: removes the memo records for the nodes under parent.
		/// </summary>
		protected override void afterRemovedHook(ItemNode parent)
		{
			if (_memoCourse == null) return;

			ItemNodeConverter converter = new ItemNodeConverter();
			converter.setCourseId(_memoCourse.id);
			converter.batchDelete(parent);
		}		
		
		/// <summary>
		/// Linear search by guid. It returns null for an unknown or null guid.
		/// </summary>
		public MemoCourse getMemoCourseByGuid(string guid)
		{
			for (int i = 0; i < courseList.Count; i++)
			{
				if (courseList[i].guid == guid) return courseList[i];
			}
			return null;
		}
		#endregion

		#region Item handlers

		/// <summary>
		/// A node counts as available when it is enabled and its memo item is queued or revised.
		/// Callers need memoCourse to be set.
		/// </summary>
		protected override bool isAvaiable(ItemNode it)
		{
			if (it.disabled) return false;
			
			MemoItem mi = memoCourse.GetMemoItem(it.pageNum);
			return (mi != null && (mi.isQueued || mi.isRevised));
		}

		/// <summary>
		/// Walks forward through enabled nodes until one has a queued or revised memo item. It
		/// returns null past the last node, and the starting node itself is never returned.
		/// </summary>
		protected override ItemNode getNextAvailable(ItemNode it)
		{
			MemoItem mi;

			do
			{
				it = it.NextEnabled(); if (it == null) break;
				mi = memoCourse.GetMemoItem(it.pageNum);
			}
			while (mi == null || !(mi.isQueued || mi.isRevised));

			return it;
		}

		protected override ItemNode getPrevAvailable(ItemNode it)
		{
			MemoItem mi;

			do
			{
				it = it.PrevEnabled(); if (it == null) break;
				mi = memoCourse.GetMemoItem(it.pageNum);
			}
			while (mi == null || !(mi.isQueued || mi.isRevised));

			return it;
		}

		/// <summary>
		/// Write-only: looks up the memo item for the page in the current course and makes it the
		/// current item.
		/// </summary>
		private int pageNum { set { _memoItem = memoCourse.GetMemoItem(value); } }

		/// <summary>
		/// Position of the current course in courseList. It is 0 when there is no course or the
		/// course is not found, so autoselectItem then starts its scan at the first course.
		/// </summary>
		private int courseIndex
		{ get
			{
				if (memoCourse == null) return 0;

				for (int i = 0; i < courseList.Count; i++)
				{
					if (courseList[i].guid == memoCourse.guid) return i;
				}
				return 0;
			}
		}

		/// <summary>
		/// Central stage switch. START and EDIT return early. Every other stage selects a course
		/// (the one with the guid, else the first), prepares it when its queue is empty, picks an
		/// item and draws it. An InvalidOperationException raised while opening, picking or drawing
		/// falls back to the start page, and false is returned.
		/// </summary>
		public bool setStage(string guid, LearnManager.STAGE stage)
		{
			try
			{
				memoCourse = null;
				_stage = stage;

				// With no subscribed courses, every requested stage becomes START.
				if (courseList.Count == 0) _stage = LearnManager.STAGE.START;					

				treeCourse.LabelEdit = false;
				
				switch (_stage)
				{
					case LearnManager.STAGE.UNDEFINED:
						// The field turns into REPETITIONS, but the parameter stage keeps
						// UNDEFINED, and the checks below read the parameter.
						_stage = STAGE.REPETITIONS;
						break;

					case LearnManager.STAGE.START:
						((INavigation)this).setStageStart();
						return true;

					case LearnManager.STAGE.EDIT:
						_mode = MODE.EDIT;
						memoCourse = getMemoCourseByGuid(guid);
						treeCourse.readOnly = false;
						treeCourse.LabelEdit = true;
						renderItem();
						return true;
				}

				// An unknown guid falls back to the first course. That course must exist, which
				// the START check above ensures for an empty list.
				memoCourse = getMemoCourseByGuid(guid);

				if (memoCourse == null)
				{
					guid = courseList[0].guid;
					memoCourse = courseList[0];
				}

				if (_stage == STAGE.NEW_MATERIAL)
				{
					// A new-material request with no new items, or an UNDEFINED request with
					// nothing at all queued, calls prepareLearning with true.
					if (memoCourse.newCount == 0) memoCourse.prepareLearning(_today, true);
				}
				else if (stage == STAGE.UNDEFINED)
				{
					if (memoCourse.totalCount == 0) memoCourse.prepareLearning(_today, true);
				}

				if (stage == STAGE.UNDEFINED)
				{
					// If the course is still empty after that, an UNDEFINED request ends in
					// REVIEW.
					if (memoCourse.totalCount == 0) _stage = STAGE.REVIEW;
				}

				itemBody.init(0, 0);
				vis.clearAnswers();
				autoselectItem();

				// Drill order is reshuffled each time a stage is entered.
				if (memoCourse != null && memoCourse.drillsCount > 0)
				{
					memoCourse.drillsShuffle();
				}

				renderItem();

				return true;
			}
			catch (InvalidOperationException)
			{
				GC.Collect();
				((INavigation)this).setStageStart();
				return false;
			}
		}

		/// <summary>
		/// Position within the current stage's queue. autoselectItem resets it to 0 whenever it
		/// drops to the next stage.
		/// </summary>
		private int _stageIndex;
		public int stageIndex { get { return _stageIndex; } set { _stageIndex = value; } }

		/// <summary>
		/// Picks the next question. Starting at the current course, each course cascades from
		/// REPETITIONS to NEW_MATERIAL to DRILLS. For example, with 0 reps and 2 new items at index
		/// 0, new item 0 is chosen. Drills wrap around by reshuffling once the index reaches the
		/// count. A course with no drills sends the scan on to the next course at REPETITIONS.
		/// </summary>
		private void autoselectItem()
		{
			_mode = LearnManager.MODE.QUESTION;

			while (true)
			{
				MemoCourse mc;

				for (int i = courseIndex; i < courseList.Count; i++)
				{
					mc = courseList[i];

					switch(_stage)
					{
						case LearnManager.STAGE.REPETITIONS:

							if (mc.repsCount > 0)
							{
								memoCourse = mc;
								if (_stageIndex < mc.repsCount)
								{
									pageNum = mc.repsGet(_stageIndex);
									naviForm.Config = _memoItem.getButtonsQuestion(_stage);
									return;
								}
							}

							_stage = LearnManager.STAGE.NEW_MATERIAL;
							_stageIndex = 0;		
								
							goto case LearnManager.STAGE.NEW_MATERIAL;

						case LearnManager.STAGE.NEW_MATERIAL:

							if (mc.newCount > 0) 
							{
								memoCourse = mc;
								if (_stageIndex < mc.newCount)
								{
									pageNum = mc.newGet(_stageIndex);
									naviForm.Config = _memoItem.getButtonsQuestion(_stage);
									return;
								}
							}

							_stage = LearnManager.STAGE.DRILLS;
							_stageIndex = 0;			
							mc.drillsShuffle();

							goto case LearnManager.STAGE.DRILLS;

						case LearnManager.STAGE.DRILLS: 

							if (mc.drillsCount > 0)
							{
								memoCourse = mc;
								if (_stageIndex >= mc.drillsCount)
								{
									mc.drillsShuffle();
									_stageIndex = 0;
								}
								pageNum = mc.drillsGet(_stageIndex);
								naviForm.Config = _memoItem.getButtonsQuestion(_stage);
								return;
							}

							_stageIndex = 0;

							break;

						// Review needs the course open, and it starts on the first node of the
						// course tree.
						case LearnManager.STAGE.REVIEW:

							if (!storage.opened || course == null || course.guid != memoCourse.guid)
							{
								if (!openCourse(memoCourse))
								{
									throw new InvalidOperationException();
								}
							}								
													
							pageNum = course.items.FirstNode.pageNum;
							naviForm.Config = _memoItem.getButtonsQuestion(_stage);
							_stageIndex = 0;
							return;
					}

					_stage = LearnManager.STAGE.REPETITIONS;
				}

				// When nothing is found and the scan began at the first course, this throws, and
				// callers go to the start page. Otherwise the course is cleared so the next pass
				// starts at index 0.
				if (courseIndex == 0) throw new InvalidOperationException();
				_memoCourse = null;
			};
		}

		/// <summary>
		/// Render is invoked just after the user assessment is complete.
		/// </summary>
		private void renderItem()
		{
			// The labelled Stop calls mark timing points around opening the course and scrolling
			// the tree.
			StopWatch sw = new StopWatch();

			if (memoCourse != null)
			{
				#region Open course if required

				// Opens the archive when none is open or a different course is open. A failure
				// throws InvalidOperationException, which the stage and grading callers catch.
				if (!storage.opened || course == null || course.guid != memoCourse.guid)
				{
					sw.Stop("a1");
					if (!openCourse(memoCourse))
					{
						throw new InvalidOperationException();
					}
					sw.Stop("a2");
				}

				#endregion

				#region Load item
				// Reloads the body only when the page changed. The player is cleared and the graph
				// goes back to faces at the same time.
				if (_memoItem.pageNum != itemBody.pageNum)
				{
					Player.Clear();
					repsGraph.GraphMode = DORDANOR.forms.controls.RepsGraph.MODE.FACES;
					itemBody.load(_memoItem.pageNum);
				}

				// New material, exam, review and edit leave the tree writable. Repetitions, drills
				// and any other stage make it read-only.
				switch (_stage)
				{
					case LearnManager.STAGE.NEW_MATERIAL:
					case LearnManager.STAGE.EXAM:
					case LearnManager.STAGE.REVIEW:
					case LearnManager.STAGE.EDIT:
						treeCourse.readOnly = false;
						break;

					case LearnManager.STAGE.REPETITIONS:
					case LearnManager.STAGE.DRILLS:
					default:
						treeCourse.readOnly = true;
						break;
				}

				// Scrolls the tree only when its selection differs from the current page. A busy
				// cursor shows and rendering stays suspended while it scrolls.
				if (treeCourse.SelectedPageNum != _memoItem.pageNum)
				{
					Txt.Busy(true);
					vis.suspendRender();
					sw.Stop("b1");
					treeCourse.ensureVisible(_memoItem.pageNum);
					sw.Stop("b2");
					vis.resumeRender(false);
					Txt.Busy(false);
				}
				#endregion
			}

			updateUI(UpdateUIEventArgs.MODE.UPDATE_TITLE);
			updateUI(UpdateUIEventArgs.MODE.SHOW_NOTE);
			Subtype subtype = _memoCourse != null ? _memoCourse.getSubtype(itemNode.subtypeId) : null;

			switch (_mode)
			{
				case LearnManager.MODE.QUESTION:
					vis.context = Visualizer.CONTEXT.ITEM;
					vis.mode = Visualizer.MODE.QUESTION;
					vis.render(_memoItem, subtype);
					verboseForm.update(_memoItem, memoCourse, repsGraph, false);

					// An exam test page whose components are not interactive switches to the
					// show-answer buttons, but only when rendering is not suspended.
					if (_stage == LearnManager.STAGE.EXAM && itemNode.type == ITEM_TYPE.EXAM_TEST
						&& !vis.suspendedRender && !vis.usedComponents.isInteractive)
					{
						naviForm.Config = NaviHelper.CONFIGS.QUESTION_SHOW_ANSWER;
					}
					break;

				case LearnManager.MODE.ANSWER:
					vis.context = Visualizer.CONTEXT.ITEM;
					vis.mode = Visualizer.MODE.ANSWER;
					vis.render(_memoItem, subtype);
					break;

				// The manager itself is handed to the visualizer to draw the start page.
				case LearnManager.MODE.STAND_BY:
					vis.render(this);
					break;

				case LearnManager.MODE.EDIT:
					vis.mode = Visualizer.MODE.SELECT;
					vis.rerender();
					break;
			}

			// Every render ends by reconfiguring the navigation buttons and rebuilding the plan
			// tree.
			naviForm.Reconfigure();
			treePlan.buildTreeSelected();
		}
		#endregion
	
		#region Additional methods
		/// <summary>
		/// Assigning a fresh form runs the setter, which hides and disposes the old one.
		/// </summary>
		public void switchFullScreen()
		{
			verboseForm = new VerboseForm();
		}
	
		/// <summary>
		/// Result value defines valid course file location. False means the process was terminated or path was corrupted.
		/// </summary>
		/// <param name="mc"></param>
		/// <returns></returns>
		public bool openCourse(MemoCourse mc)
		{
			if (mc == null || mc.path == null) return false;

			// When the course's directory is already the opened archive, this only makes it
			// current, without closing or reopening.
			if (storage.opened && storage.openedPath == Path.GetDirectoryName(mc.path))
			{
				_memoCourse = mc;
				return true;
			}

			try
			{
				vis.suspendRender();
				closeCourse();

				#region Problem Solving

				// A missing file is looked up by guid among the installed courses in the registry,
				// and the new path is saved into the memo course.
				if (!File.Exists(mc.path) && mc.guid != null)
				{
					LearnManager.CoursePath[] onHardDriveList = ((ICourseList)this).getInstalledCourses(true);

					for (int i = 0; i < onHardDriveList.Length; i++)
					{
						if (onHardDriveList[i].guid == mc.guid)
						{
							mc.path = onHardDriveList[i].fullPath;
							mc.save();
						}
					}
				}

				// A course marked as on the hard drive fails with an error. Otherwise the user is
				// asked to insert the disk again and again until the file appears or Cancel is
				// chosen.
				while (!File.Exists(mc.path))
				{
					if (mc.onHardDrive)
					{
						Txt.MessageError(string.Format(Txt.get("learn.error.course-not-found"), mc.title));
						return false;
					}

					if (Txt.MessageRequest_OK(string.Format(Txt.get("learn.request.insert_disk"), mc.title)) == DialogResult.Cancel)
					{
						return false;
					}
				}
				#endregion

				short flags = 0;
				string secret = null;

				// The archive's security is checked only for courses flagged SECURED_COURSE. The
				// patch check runs for every course.
				if (mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_COURSE) && DataInputStream.isArchiveSecured(mc.path, out flags))
				{
					if (!Activation.CheckCourseActivation(flags, mc.title, out secret))
						throw new ArgumentException("");
				}

				bool allGood;
				Dictionary<string, string> passwords = Activation.CheckPatchesActivation(out allGood, mc.path, mc.title);
				if (!allGood) throw new ArgumentException("");

				Txt.Busy(true);
		
				// Set before the base open, so hooks that run during opening see the course.
				_memoCourse = mc;

				base.openCourse(mc.path, secret, passwords, mc.Filter.sorting);
				// The title inside the archive wins over the stored one, and the stored copy is
				// saved when they differ.
				if (mc.title != course.title)
				{
					mc.title = course.title;
					mc.save();
				}

				stats = new LearnStats(mc);

				// A stored layout index past the installed input languages falls back to 0. For
				// example, with 3 languages installed, a stored 5 becomes 0.
				if (mc.keyboardLayout >= InputLanguage.InstalledInputLanguages.Count) mc.keyboardLayout = 0;
				InputLanguage.CurrentInputLanguage = InputLanguage.InstalledInputLanguages[(int) mc.keyboardLayout];

				treeCourse.Enabled = true;

				// Runs the CourseSinsFixer database update only when CourseSinsFixer.isProblem
				// reports the opened course.
				if (CourseSinsFixer.isProblem(course))
				{
					CourseSinsFixer csf = new CourseSinsFixer(storage, mc);
					csf.updateDatabase();
				}

				return true;
			}
			catch (IOException)
			{
				closeCourse();
				Txt.Busy(false);
				Txt.MessageError( string.Format(Txt.get("main.error.nofile"), mc.path) );
				return false;
			}
			catch (FormatException e)
			{
				closeCourse();
				Txt.Busy(false);
				Txt.MessageError(e.Message);
				return false;
			}
			catch (ArgumentException)
			{
				closeCourse();
				Txt.Busy(false);
				return false;
			}
			finally
			{
				Txt.Busy(false);
				vis.resumeRender(false);
			}
		}

		/// <summary>
		/// Blocks direct use of the path-based open, so every caller goes through
		/// openCourse(MemoCourse), which reaches the base version only through base.openCourse.
		/// </summary>
		public override void openCourse(string fullPath, string password, Dictionary<string, string> passwords, data.course.COURSE_SORTING sorting)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Stops playback, closes the base course, then clears the visualizer's item context,
		/// disables the tree and refreshes the title.
		/// </summary>
		public override void closeCourse()
		{
			Player.Stop();

			base.closeCourse();
			
			vis.context = Visualizer.CONTEXT.ITEM_NONE;
			treeCourse.Enabled = false;

			updateUI(UpdateUIEventArgs.MODE.UPDATE_TITLE);
		}
		#endregion

		#region Learn methods

		public event EventHandler SelectCourse;

		/// <summary>
		/// With no courses, raises SelectCourse when it has a handler. When nothing is due, the
		/// user may force fresh preparation of every course. Courses are then tried in list order
		/// until setStage succeeds for one.
		/// </summary>
		public void startLearn()
		{
			if (courseList.Count == 0 && SelectCourse != null)
			{
				SelectCourse(this, new EventArgs());
				return;
			}

			if (getTotalCount() == 0)
			{
				if (Txt.MessageRequest_No( Txt.get("learn.request.continue-learn") ) == DialogResult.Yes)
				{
					foreach (MemoCourse mc in courseList) mc.prepareLearning(_today, true);
				}
				else
				{
					return;
				}
			}

			if (getTotalCount() > 0) 
				for (int i = 0; i < courseList.Count; i++)
				{
					if (setStage(courseList[i].guid, LearnManager.STAGE.REPETITIONS))
					{
						updateUI(UpdateUIEventArgs.MODE.SHOW_TOC);
						checkAndRepairCourseVersion();
						break;
					}
				}
		}

		public void startLearn(string guid)
		{
			// The course's page is drawn here unless an outer caller holds rendering suspended.
			bool outermost = !vis.suspendedRender;
			vis.suspendRender();
			// The UNDEFINED stage lets setStage choose between repetitions and review for this
			// course.
			memoCourse = getMemoCourseByGuid(guid);
			setStage(guid, LearnManager.STAGE.UNDEFINED);
			checkAndRepairCourseVersion();
			vis.resumeRender(outermost);

			// The table of contents stays hidden when setStage fell back to the start page.
			if (_stage != LearnManager.STAGE.START)
			{
				updateUI(UpdateUIEventArgs.MODE.SHOW_TOC);
			}
		}

		public void stopLearn()
		{
			setStage(null, LearnManager.STAGE.START);
			verboseForm.update(null, memoCourse, repsGraph, false);
		}

		/// <summary>
		/// Sum of repetitions, new items and drills over all courses. For example, course A with 3
		/// reps and 2 new items plus course B with 4 drills gives 9.
		/// </summary>
		private int getTotalCount()
		{
			int count = 0; 

			foreach (MemoCourse mc in courseList) 
			{
				count += mc.repsCount;
				count += mc.newCount;
				count += mc.drillsCount;
			}

			return count;
		}
		#endregion

		#region Edit methods
		public void startEdit()
		{
			// Needs a current course, because its guid is read directly.
			setStage(memoCourse.guid, LearnManager.STAGE.EDIT);
		}

		/// <summary>
		/// Saves the edited body, copies the edited course back into the memo course, prepares it
		/// again and returns to repetitions.
		/// </summary>
		public void stopEdit()
		{
			vis.mode = Visualizer.MODE.SELECT;
			itemBody.save();

			memoCourse.update(course);
			memoCourse.prepareLearning(_today, false);

			setStage(memoCourse.guid, LearnManager.STAGE.REPETITIONS);
		}

		public bool isInEditMode
		{
			get { return _stage == LearnManager.STAGE.EDIT; }
		}
		#endregion

		#region Navigation methods

		/// <summary>
		/// Leaves the editor and saves an edited body before navigating. Exam and edit stages have
		/// their own rules, and every other stage uses normalGotoPage.
		/// </summary>
		public bool gotoPage(int id)
		{
			if (vis.mode == Visualizer.MODE.EDIT)
			{
				vis.host.QuitEditing();
			}

			if (itemBody.changed)
			{
				itemBody.save();
				editAutoPrepareName();
			}

			switch (_stage)
			{
				case LearnManager.STAGE.EXAM:
					return examGotoPage(id);
			
				case LearnManager.STAGE.EDIT:
					return editGotoPage(id);
	
				default:
					return normalGotoPage(id);
			}
		}

		/// <summary>
		/// Outside new material, review and edit this does nothing and reports success. An
		/// unavailable node moves on to the next available one. Exam nodes other than the
		/// definition are ignored.
		/// </summary>
		private bool normalGotoPage(int id)
		{
			if (!isNavigable) return true;

			ItemNode node = course.items.FindNode(id);
			if (node == null) return false;

			if (!isAvaiable(node)) node = getNextAvailable(node);
			if (node == null) return false;

			if (node.isExam && node.type != ITEM_TYPE.EXAM_DEFINITION) return true;

			pageNum = node.pageNum;
			// Stores the page as the course's last position, then prepares the course again and
			// saves it.
			memoCourse.lastPageNum = _memoItem.pageNum;
			memoCourse.prepareLearning(_today, false);
			memoCourse.save();

			vis.clearAnswers();

			// A revised item opens in review, and any other item opens as new material.
			if (_memoItem.isRevised)
			{
				_stage = LearnManager.STAGE.REVIEW;
			}
			else
			{
				_stage = LearnManager.STAGE.NEW_MATERIAL;
			}

			_mode = LearnManager.MODE.QUESTION;
			naviForm.Config = _memoItem.getButtonsQuestion(_stage);

			renderItem();

			return true;
		}

		/// <summary>
		/// In edit mode every existing node can be opened, without the availability check.
		/// </summary>
		private bool editGotoPage(int id)
		{
			if (!isNavigable) return true;

			ItemNode node = course.items.FindNode(id);
			if (node == null) return false;

			pageNum = node.pageNum;
			_stage = LearnManager.STAGE.EDIT;
			_mode = LearnManager.MODE.EDIT;
	
			renderItem();

			return true;
		}

		/// <summary>
		/// Moves to the next available node after the current item. It does nothing when navigation
		/// is not allowed or no such node exists.
		/// </summary>
		void INavigation.nextPage()
		{
			if (!isNavigable) return;

			ItemNode node = course.items.FindNode(_memoItem.pageNum);
			if (node == null) return;

			node = getNextAvailable(node);
			if (node == null) return;

			gotoPage(node.pageNum);
		}

		/// <summary>
		/// Called when a reviewed item is graded: the course is prepared again and learning
		/// continues with new material.
		/// </summary>
		public void resumeLearn()
		{
			memoCourse.prepareLearning(_today, false);
			setStage(memoCourse.guid, LearnManager.STAGE.NEW_MATERIAL);
		}

		/// <summary>
		/// Course and page remembered while phrases are shown. A value of 0 counts as nothing
		/// remembered.
		/// </summary>
		private int snapshotCourseId, snapshotPageNum;

		/// <summary>
		/// Saves the current position, then raises OnShowPhrases.
		/// </summary>
		public void suspendLearnBeforePhrases()
		{
			if (memoCourse != null) snapshotCourseId = memoCourse.id;
			if (memoItem != null) snapshotPageNum = memoItem.pageNum;

			if (OnShowPhrases != null) OnShowPhrases(this, new EventArgs() );
		}
	
		public void resumeLearnFromPhrases()
		{
			vis.clear();
			// The resumed page is drawn here unless an outer caller holds rendering suspended.
			bool outermost = !vis.suspendedRender;
			vis.suspendRender();

			// Switches back to the remembered course when another one is current.
			if (memoCourse != null && snapshotCourseId > 0 && memoCourse.id != snapshotCourseId)
			{
				memoCourse = getMemoCourseById(snapshotCourseId);
				openCourse(memoCourse);
			}

			// Phrases opened from the start page leave no course: the start page comes back.
			if (memoCourse != null) memoCourse.prepareLearning(_today, false);
			setStage(memoCourse != null ? memoCourse.guid : null, _stage);

			// Returns to the remembered page after the stage is rebuilt.
			if (snapshotPageNum > 0)
			{
				gotoPage(snapshotPageNum);
			}

			vis.resumeRender(outermost);

			if (_stage != LearnManager.STAGE.START)
			{
				updateUI(UpdateUIEventArgs.MODE.SHOW_TOC);
			}

			// Tells the interface to leave phrases before raising OnClosePhrases.
			updateUI(UpdateUIEventArgs.MODE.EXIT_PHRASES);
			if (OnClosePhrases != null) OnClosePhrases(this, new EventArgs() );
		}

		/// <summary>
		/// Linear search by database id. It returns null when no course matches.
		/// </summary>
		public MemoCourse getMemoCourseById(int courseId)
		{
			for (int i = 0; i < courseList.Count; i++)
			{
				if (courseList[i].id == courseId) return courseList[i];
			}
			return null;
		}

		#region Show answer

		/// <summary>
		/// Exam, review and every other stage each reveal the answer their own way.
		/// </summary>
		void INavigation.showAnswer()
		{
			switch (_stage)
			{
				case LearnManager.STAGE.EXAM:
					examShowAnswer();
					break;
				case LearnManager.STAGE.REVIEW:
					reviewShowAnswer();
					break;
				default:
					normalShowAnswer();
					break;
			}
		}

		/// <summary>
		/// Drills get their own reduced set of grade buttons. For interactive components the
		/// answers are checked: a correct answer preselects grade 5, a wrong one grade 0, and the
		/// matching sound plays. Other pages preselect 5.
		/// </summary>
		private void normalShowAnswer()
		{
			_mode = LearnManager.MODE.ANSWER;

			if (_stage == LearnManager.STAGE.DRILLS)
			{
				naviForm.Config = NaviHelper.CONFIGS.ANSWER_GRADES_DRILLS;
			}
			else
			{
				naviForm.Config = NaviHelper.CONFIGS.ANSWER_GRADES_ALL;
			}

			if (vis.usedComponents.isInteractive)
			{
				bool result = vis.retriveAnswers();

				if (result)
				{
					naviForm.Default = NaviHelper.TYPE.GRADE_GRADE_5;
				}
				else
				{
					naviForm.Default = NaviHelper.TYPE.GRADE_GRADE_0;
				}

				playSoundAfterGrade(result);
			}
			else
			{
				naviForm.Default = NaviHelper.TYPE.GRADE_GRADE_5;
			}

			renderItem();
		}

		/// <summary>
		/// A review only shows the answer with a resume button and records no grade. Interactive
		/// answers still trigger the sound.
		/// </summary>
		private void reviewShowAnswer()
		{
			_mode = LearnManager.MODE.ANSWER;
			naviForm.Config = NaviHelper.CONFIGS.QUESTION_RESUME_NEXT;

			if (vis.usedComponents.isInteractive)
			{
				bool result = vis.retriveAnswers();
				playSoundAfterGrade(result);
			}

			renderItem();
		}
		#endregion

		#region Assess current item
		/// <summary>
		/// In an exam the 0–5 grade becomes a percentage through integer math: 100*grade/5, so 3
		/// gives 60 and 5 gives 100. Grading a review resumes new material. Other stages grade
		/// normally and switch the graph back to faces.
		/// </summary>
		void INavigation.assessItem(byte grade)
		{
			switch (_stage)
			{
				case LearnManager.STAGE.EXAM:
					examAssessItem((byte)(100 * grade / 5));
					break;
				
				case LearnManager.STAGE.REVIEW:
					resumeLearn();
					break;

				default:
					normalAssessItem(grade);
					
					if (_stage == STAGE.REPETITIONS || _stage == STAGE.NEW_MATERIAL)
					{
						if (repsGraph.GraphMode != DORDANOR.forms.controls.RepsGraph.MODE.FACES)
						{
							repsGraph.GraphMode = DORDANOR.forms.controls.RepsGraph.MODE.FACES;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Percent grades apply only to exams, and every other stage ignores them.
		/// </summary>
		void INavigation.assessItemPercent(byte correctness)
		{
			switch (_stage)
			{
				case LearnManager.STAGE.EXAM:
					examAssessItem(correctness);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Grades the current item according to its stage and saves the item and its course. It
		/// updates the tree node and marks finished parents as memorized. When the verbose form or
		/// graph is on for a repeatable exercise in repetitions or new material, it pauses on the
		/// verbose view until verboseContinue. Otherwise it selects and draws the next item.
		/// Running out of items returns to the start page.
		/// </summary>
		private void normalAssessItem(byte grade)
		{
			try
			{
				if (memoCourse == null) return;

				MemoItem mi = _memoItem;

				switch (_stage)
				{
					case LearnManager.STAGE.REPETITIONS:
						mi.assessItemRepetition(this, grade);
						break;

					case LearnManager.STAGE.NEW_MATERIAL:
						mi.assessItemNew(this, grade);
						// Only new material counts toward today's done items.
						memoCourse.todayItemsDone++;
						break;

					case LearnManager.STAGE.DRILLS:
						mi.assessItemDrill(this, grade);
						break;
				}

				// Repeatable exercises are moved within the course's repetition queue after
				// grading.
				if (mi is MemoItemExerRepeatible)
				{
					memoCourse.MoveSingleRepetition((MemoItemExerRepeatible) mi);
				}

				mi.save();
				memoCourse.save();
				treeCourse.updateNode(mi.pageNum);

				memorizeParentItem(itemNode);

				vis.clearAnswers();

				if (verboseForm.Visible || Reg.personal.showGraph)
				{
					if (_stage == LearnManager.STAGE.NEW_MATERIAL || _stage == LearnManager.STAGE.REPETITIONS)
					{
						if (_memoItem is MemoItemExerRepeatible)
						{
							verboseForm.update(_memoItem, memoCourse, repsGraph, vis.mode == Visualizer.MODE.ANSWER);
							naviForm.Config = NaviHelper.CONFIGS.ANSWER_VERBOSE;
							naviForm.Reconfigure();
							treePlan.buildTreeSelected();
						}
						else
						{
							autoselectItem();
							renderItem();
						}
					}
					else
					{
						autoselectItem();
						renderItem();
					}
				}
				else
				{
					autoselectItem();
					renderItem();
				}
			}
			catch (InvalidOperationException)
			{
				setStage(null, LearnManager.STAGE.START);
			}
		}

		/// <summary>
		/// Climbs the parent chain. A disabled parent becomes MEMORIZED once none of its children
		/// is untouched or dismissed. The climb stops at the first parent that is missing, enabled
		/// or still incomplete.
		/// </summary>
		private void memorizeParentItem(ItemNode node)
		{
			if (node == null) return;

			ItemNode parent = node.Parent;
			if (parent == null || !parent.disabled) return;

			Dictionary<int, ITEM_STATUS> children = memoCourse.GetChildrenStatus(parent);

			foreach (KeyValuePair<int, ITEM_STATUS> p in children)
			{
				if (p.Value == ITEM_STATUS.UNTOUCHED || p.Value == ITEM_STATUS.DISMISSED ) return;
			}

			MemoItem mi = memoCourse.GetMemoItem(parent.pageNum);

			if (mi != null)
			{
				mi.status = ITEM_STATUS.MEMORIZED;
				mi.save();
			}

			treeCourse.updateNode(parent.pageNum);
			memorizeParentItem(parent);
		}
		#endregion

		#region Question
		/// <summary>
		/// Toggles the verbose form. It shows only when hidden, outside an exam, and with a current
		/// item, and it returns true only when it was shown.
		/// </summary>
		public bool verboseShow()
		{
			if (!verboseForm.Visible
				&& _stage != LearnManager.STAGE.EXAM
				&& _memoItem != null)
			{
				verboseForm.Show(vis.host);
				verboseForm.update(_memoItem, memoCourse, repsGraph, false);
				return true;
			}
			else
			{
				verboseForm.Hide();
				return false;
			}
		}

		/// <summary>
		/// Leaves the verbose pause by selecting and drawing the next item. Running out of items
		/// returns to the start page.
		/// </summary>
		void INavigation.verboseContinue()
		{
			try
			{
				autoselectItem();
				renderItem();
			}
			catch (InvalidOperationException)
			{
				setStage(null, LearnManager.STAGE.START);
			}
		}
		#endregion

		#region Exam
		/// <summary>
		/// Hides the verbose form and lets the tree build the exam from the current page. It starts
		/// the plan's timer with the exam's total time and opens the first exam item.
		/// </summary>
		void INavigation.examStart()
		{
			if (verboseForm.Visible) verboseForm.Hide();

			updateUI(UpdateUIEventArgs.MODE.EXAM_START);
			
			exam = treeCourse.setExamMode(_memoItem.pageNum);
			treePlan.examStart(exam.Items.examTimeTotal);

			_stage = LearnManager.STAGE.EXAM;
			_mode = LearnManager.MODE.QUESTION;
			naviForm.Config = NaviHelper.CONFIGS.QUESTION_NEXT;
			pageNum = exam.Current.pageNum;

			renderItem();
		}

		/// <summary>
		/// Stores the last interactive answers and stops the timer and exam tree mode. Points are
		/// then calculated into the definition item, which is graded with 0 and saved. Learning
		/// returns to new material on that page, and the exam reference is dropped last.
		/// </summary>
		public void examConclude()
		{
			if (vis.usedComponents.isInteractive)
			{
				exam.Current.answerCorectness = vis.retriveAnswersEx();
				exam.Current.answerList = vis.answers;
			}

			treePlan.examStop();
			treeCourse.setNormalMode();
			
			updateUI(UpdateUIEventArgs.MODE.EXAM_STOP);

			pageNum = exam.Items.pageNum;
			MemoItemExamDefinition mi = _memoItem as MemoItemExamDefinition;
			if (mi != null)
			{
				exam.calculatePoints(mi);
				mi.assessItemNew(this, 0);
				mi.save();
				memoCourse.save();
				treeCourse.updateNode(mi.pageNum);
			}

			_stage = LearnManager.STAGE.NEW_MATERIAL;
			_mode = LearnManager.MODE.QUESTION;

			pageNum = exam.Items.pageNum;
			naviForm.Config = _memoItem.getButtonsQuestion(_stage);

			renderItem();

			exam = null;
		}

		/// <summary>
		/// Preselects grade 5 above 50 percent correctness, so 51 gives 5 and exactly 50 gives 0.
		/// </summary>
		private void examShowAnswer()
		{
			_mode = LearnManager.MODE.ANSWER;
			naviForm.Config = NaviHelper.CONFIGS.ANSWER_EXAM_GRADES;

			if (exam.Current.answerCorectness > 50)
			{
				naviForm.Default = NaviHelper.TYPE.GRADE_GRADE_5;
			}
			else
			{
				naviForm.Default = NaviHelper.TYPE.GRADE_GRADE_0;
			}

			renderItem();
		}

		/// <summary>
		/// Measured answers from interactive components override the percentage passed in. The next
		/// exam item then opens with its previously saved answers restored.
		/// </summary>
		private void examAssessItem(byte correctness)
		{
			if (vis.usedComponents.isInteractive)
			{
				exam.Current.answerCorectness = vis.retriveAnswersEx();
				exam.Current.answerList = vis.answers;
			}
			else
			{
				exam.Current.answerCorectness = correctness;
			}

			exam.nextItem();
			_mode = LearnManager.MODE.QUESTION;
			naviForm.Config = NaviHelper.CONFIGS.QUESTION_NEXT;
			pageNum = exam.Current.pageNum;

			vis.answers = exam.Current.answerList;
			renderItem();
		}

		/// <summary>
		/// Before leaving a page, saves its answers, then restores the saved answers of the target
		/// page.
		/// </summary>
		private bool examGotoPage(int id)
		{
			if (exam.Current.pageNum != id)
			{
				exam.Current.answerCorectness = vis.retriveAnswersEx();
				exam.Current.answerList = vis.answers;

				exam.gotoItem(id);
			}

			_mode = LearnManager.MODE.QUESTION;
			pageNum = exam.Current.pageNum;
			vis.answers = exam.Current.answerList;
			naviForm.Config = _memoItem.getButtonsQuestion(_stage);

			renderItem();

			return true;
		}
		#endregion

		#region Course Settings
		/// <summary>
		/// Each dialog result stands for one action: OK saves, Yes unsubscribes, No resets, Retry
		/// deactivates, Ignore activates and Abort deletes. The course is prepared again and
		/// redrawn only after OK with refetch set.
		/// </summary>
		public void showSettings(string guid)
		{
			bool refetch = false;

			MemoCourse mc = getMemoCourseByGuid(guid);
			if (mc == null) return;

			using( SettingsForm frm = new SettingsForm(mc) )
			{
				switch (frm.ShowDialog(this))
				{
					case DialogResult.OK:
						refetch = frm.refetch;
						mc.save();
						break;
					case DialogResult.Yes:
						closeCourse();
						unsubscribe(guid, true);
						break;
					case DialogResult.No:
						reset(guid);
						closeCourse();
						((INavigation)this).setStageStart();
						break;
					case DialogResult.Retry:
						deactivate(guid);
						break;
					case DialogResult.Ignore:
						activate(guid);
						break;
					case DialogResult.Abort:
						closeCourse();
						delete(guid);
						break;
				}
			}

			if (refetch)
			{
				mc.prepareLearning(_today, false);
				renderItem();
			}
		}

		/// <summary>
		/// Shows the course statistics in a separate modal form, leaving the shared verbose form
		/// untouched.
		/// </summary>
		public void showStats(string guid)
		{
			MemoCourse mc = getMemoCourseByGuid(guid);
			if (mc == null) return;

			using(VerboseForm vfrm = new VerboseForm())
			{
				Statistics mcs = mc.GetStatistics();
				vfrm.update(mcs.verbose());
				vfrm.ShowDialog(this);
			}
		}
		#endregion	
	
		/// <summary>
		/// After confirmation, clears the item's learning data, prepares the course again, rebuilds
		/// the tree and reopens the same page.
		/// </summary>
		public void forgetItem()
		{
			if (Txt.MessageRequest_No(Txt.get("learn.request.reset-item")) == DialogResult.Yes)
			{
				MemoItem mi = _memoItem;

				mi.reset();
				mi.save();

				memoCourse.prepareLearning(_today, false);
				treeCourse.rebuildTree();

				gotoPage(mi.pageNum);
			}
		}

		/// <summary>
		/// Grades the item 5 in its stage, then marks it DISMISSED. The next stage falls back while
		/// queues are empty: drills to repetitions to new material to start. For example, drills
		/// with 0 drills, 0 reps and 0 new items end at START.
		/// </summary>
		public void dismissItem()
		{
			MemoItem mi = _memoItem;

			switch (stage)
			{
				case STAGE.REPETITIONS:
					mi.assessItemRepetition(this, 5);
					break;
				case STAGE.NEW_MATERIAL:
					mi.assessItemNew(this, 5);
					memoCourse.todayItemsDone++;
					break;
				case STAGE.DRILLS:
					mi.assessItemDrill(this, 5);
					break;
			}

			if (mi is MemoItemExerRepeatible)
			{
				memoCourse.MoveSingleRepetition((MemoItemExerRepeatible)mi);
			}
   
			mi.status = ITEM_STATUS.DISMISSED;
			mi.save();

			memoCourse.prepareLearning(_today, false);
			treeCourse.updateNode(mi.pageNum);

			STAGE transferStage = stage;
			if (transferStage == STAGE.DRILLS && (memoCourse.drillsCount == 0)) transferStage = STAGE.REPETITIONS;
			if (transferStage == STAGE.REPETITIONS && (memoCourse.repsCount == 0)) transferStage = STAGE.NEW_MATERIAL;
			if (transferStage == STAGE.NEW_MATERIAL && (memoCourse.newCount == 0)) transferStage = STAGE.START;

			Txt.MessageInfo(Txt.get("learn.info.page-dismissed"));
			setStage(memoCourse.guid, transferStage);
		}

		/// <summary>
		/// Ignores expand and collapse events and untagged nodes. Selections made while rendering
		/// is suspended are dropped. A running timer is not restarted, so its tick opens the most
		/// recent id.
		/// </summary>
		protected override void TreeCourse_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Action == TreeViewAction.Collapse || e.Action == TreeViewAction.Expand) return;
			if (e.Node == null || e.Node.Tag == null) return;

			int id = (int) e.Node.Tag;
			if (!vis.suspendedRender)
			{
				lazyPageNum = id;
				if (!lazyTimer.Enabled) lazyTimer.Start();
			}
		}

		private void lazyTimer_Tick(object sender, EventArgs e)
		{
			lazyTimer.Stop();
			gotoPage(lazyPageNum);
		}
		#endregion

		#region User login
		void INavigation.subscribe()
		{
			using (InstalledCourseForm frm = new InstalledCourseForm(this, this))
			{
				frm.ShowDialog(vis.host);
				frm.ProcessResult();
			}
		}

		/// <summary>
		/// Redraws the start page after the user details change, when that page is showing.
		/// </summary>
		void INavigation.changeUserData()
		{
			using( UserLoginForm frm = new UserLoginForm(false /* change mode*/) )
			{
				frm.ChangeDetails(user);
				if (vis.context == Visualizer.CONTEXT.CUSTOM)
				{
					vis.render(this);
				}
			}
		}
		#endregion

		#region Sound support
		void INavigation.playSoundClick()
		{
			if (Reg.personal.playUISounds)
			{
			}
		}

		/// <summary>
		/// Plays the question's audio when the body has any and the editor is closed. The media is
		/// located under the "q" key and played through the hidden player.
		/// </summary>
		void INavigation.playQuestion()
		{
			if (itemBody.questionAudio && vis.mode != Visualizer.MODE.EDIT)
			{
				string src = itemBody.seekForMedia("q");
				if (Media.isAudioFile(src))
				{
					string filePath = storage.getTempFileAbsolute(src, false);
					Player.PlayHidden(filePath);
				}
			}
		}

		/// <summary>
		/// Same as playQuestion for the answer's audio, found under the "a" key.
		/// </summary>
		void INavigation.playAnswer()
		{
			if (itemBody.answerAudio && vis.mode != Visualizer.MODE.EDIT)
			{
				string src = itemBody.seekForMedia("a");
				if (Media.isAudioFile(src))
				{
					string filePath = storage.getTempFileAbsolute(src, false);
					Player.PlayHidden(filePath);
				}
			}
		}

		void INavigation.playPause()
		{
			Player.Pause();
		}
		#endregion

		#region Tasks

		/// <summary>
		/// Yes in the task dialog jumps to the task's course page, or asks the user to subscribe
		/// when the course is missing. Any other result saves the tasks and redraws the start page.
		/// </summary>
		void INavigation.showTaskDetails(string guid)
		{
			using( TaskDetailsForm frm = new TaskDetailsForm(guid, this) )
			{
				if (frm.ShowDialog(vis.host) == DialogResult.Yes)
				{
					MemoCourse mc = getMemoCourseByGuid(frm.task.courseGuid);

					if (mc != null)
					{
						// The task's page is drawn here unless an outer caller holds rendering suspended.
						bool outermost = !vis.suspendedRender;
						vis.suspendRender();
						memoCourse = mc;
						setStage(frm.task.courseGuid, LearnManager.STAGE.NEW_MATERIAL);
						gotoPage(frm.task.coursePage);
						vis.resumeRender(outermost);

						updateUI(UpdateUIEventArgs.MODE.SHOW_TOC);
					}
					else
					{
						Txt.MessageInfo( string.Format(Txt.get("learn.request.subscribe-first"), frm.task.courseName));
						((INavigation)this).subscribe();
					}
				}
				else
				{
					tasks.save();
					vis.render(this);
				}
			}
		}
		#endregion
		#region INavigation Members
		/// <summary>
		/// Resets to the start page. With an empty list, the subscribe buttons replace the start
		/// buttons. An HTML_INJECTED context goes back to CUSTOM, and the table of contents is
		/// hidden.
		/// </summary>
		void INavigation.setStageStart()
		{
			_stage = LearnManager.STAGE.START;
			_mode = LearnManager.MODE.STAND_BY;
			_memoCourse = null;

			naviForm.Config = NaviHelper.CONFIGS.UNDEFINED_START;
			if (courseList.Count == 0) naviForm.Config = NaviHelper.CONFIGS.UNDEFINED_SUBSCRIBE;
			if (verboseForm.Visible) verboseForm.Hide();

			if (vis.context == Visualizer.CONTEXT.HTML_INJECTED) vis.context = Visualizer.CONTEXT.CUSTOM;
			// The start page is drawn here unless an outer caller holds rendering suspended.
			bool outermost = !vis.suspendedRender;
			vis.suspendRender();
			renderItem();
			vis.resumeRender(outermost);

			updateUI(UpdateUIEventArgs.MODE.HIDE_TOC);
		}
		#endregion

		#region Update Interface

		public event EventHandler<UpdateUIEventArgs> UpdateInterface;

		public event EventHandler OnShowPhrases;
		public event EventHandler OnClosePhrases;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		public void updateUI(UpdateUIEventArgs.MODE mode)
		{
			if (UpdateInterface == null) return;
			UpdateInterface(this, new UpdateUIEventArgs(mode) );
		}
		#endregion

		#region Enumeration

		/// <summary>
		/// Enumerates the courses in their current menu order.
		/// </summary>
		IEnumerator<MemoCourse> IEnumerable<MemoCourse>.GetEnumerator()
		{
			return courseList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return courseList.GetEnumerator();
		}
		#endregion

		#region LearnData Members

		/// <summary>
		/// Ignores out-of-range positions, unknown guids and moves to the same place. Otherwise it
		/// moves the course and renumbers every menuOrder from 1 inside one transaction: [A,B,C]
		/// with C moved to 0 becomes C=1, A=2, B=3.
		/// </summary>
		void INavigation.courseReorder(string guid, int pos)
		{
			MemoCourse mc = getMemoCourseByGuid(guid);

			if (pos < 0 || pos > courseList.Count - 1) return;
			if (mc == null || courseList.IndexOf(mc) == pos) return;

			courseList.Remove(mc);
			courseList.Insert(pos, mc);

			SQLite sql = SQLite.getInstance();
			System.Data.SQLite.SQLiteTransaction transaction = sql.beginTransaction();
			
			for (int i = 0; i < courseList.Count; i++) 
			{
				MemoCourse x = courseList[i];
				x.menuOrder = i + 1;
				x.save();
			}

			sql.commitTransaction(transaction);
			
			renderItem();
		}
		#endregion

		#region CourseDataSupplier Members

		/// <summary>
		/// Each subkey name under the LocalMachine courses key is a course guid. subscribed true
		/// keeps only the courses in courseList, and false keeps only the others. A missing key
		/// gives an empty array, and versionSave is filled only for subscribed courses.
		/// </summary>
		LearnManager.CoursePath[] ICourseList.getInstalledCourses(bool subscribed)
		{
			Microsoft.Win32.RegistryKey cKey = null;
			try
			{
				cKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\SyroTro World\SyroTro UX\Courses");
				if (cKey == null) return new LearnManager.CoursePath[0];

				List<LearnManager.CoursePath> list = new List<LearnManager.CoursePath>();
				string[] s = cKey.GetSubKeyNames();
				MemoCourse mc;

				foreach (string id in s)
				{
					Microsoft.Win32.RegistryKey key = cKey.OpenSubKey(id);
					mc = getMemoCourseByGuid(id);

					if (subscribed)
						{ if (mc == null) continue; }
					else
						{ if (mc != null) continue; }

					if (key != null) 
					{
						LearnManager.CoursePath item = new LearnManager.CoursePath();
						item.guid = id;
						item.name = key.GetValue("Name") as string;
						item.path = key.GetValue("Path") as string;
						if (mc != null) item.versionSave = mc.versionSave;
						list.Add(item);

						key.Close();
					}
				}

				return list.ToArray();
			}
			finally
			{
				if (cKey != null) cKey.Close();
			}
		}

		/// <summary>
		/// Snapshot of courseList in its current order.
		/// </summary>
		LearnManager.CoursePath[] ICourseList.getSubscribedCourses()
		{
			List<LearnManager.CoursePath> list = new List<LearnManager.CoursePath>();

			foreach (MemoCourse mc in courseList)
			{
				LearnManager.CoursePath item = new LearnManager.CoursePath();
				item.guid = mc.guid;
				item.name = mc.title;
				item.path = mc.path;
				item.versionSave = mc.versionSave;
				list.Add(item);
			}

			return list.ToArray();
		}
		#endregion

		#region nested structures
		/// <summary>
		/// The path field holds a directory, and fullPath appends the course archive's file name to
		/// it.
		/// </summary>
		public class CoursePath
		{
			public string name;
			public string guid;
			public string path;
			public int versionSave;
			public string fullPath { get { return Path.Combine(path, "course.smpak"); } }

			public override string ToString()
			{
				return name;
			}
		}

		public enum MODE
		{
			STAND_BY,
			QUESTION,
			ANSWER,
			EDIT,
		}

		/// <summary>
		/// UNDEFINED is only a request value that setStage resolves. START is the course list page.
		/// </summary>
		public enum STAGE
		{
			UNDEFINED,
			START,
			REPETITIONS,
			NEW_MATERIAL,
			DRILLS,
			EXAM,
			REVIEW,
			EDIT,
		}

		private IBackupHost backupHost;
		public IBackupHost BackupHost { get { return backupHost; } }
		#endregion

		/// <summary>
		/// Tree navigation and gotoPage are allowed only in new material, review and edit.
		/// </summary>
		public bool isNavigable { get 
		{ return stage == LearnManager.STAGE.NEW_MATERIAL
		|| stage == LearnManager.STAGE.REVIEW
		|| stage == LearnManager.STAGE.EDIT; } }

		#region IWin32Window Members

		/// <summary>
		/// Dialogs shown with this manager as owner are parented to the host window.
		/// </summary>
		public new IntPtr Handle
		{
			get { return vis.host.Handle; }
		}
		#endregion
	}
}
