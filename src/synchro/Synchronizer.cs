/*
 * Applies synchronization XML to courses stored on this computer. HandlePageContent writes page
 * text into course archives, adds pages missing from the local tree and moves media files both
 * ways, while HandleLearnProgress merges repetition data, course settings and free days into
 * SQLite inside one transaction per course. Both methods walk the children of synchro/courses and
 * skip any course whose guid has no local id. For each remaining course they open the archive,
 * open the course in the manager on the UI thread, process its nodes while reporting progress,
 * then reload and close the course and add the counts to the user log. SQL commands prepared once
 * in the constructor are reused through setCommand for every course.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data.SQLite;

using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.items;
using DORDANOR.data;
using DORDANOR.visualize.interfaces;
using DORDANOR.controllers;
using DORDANOR.forms.sql;

using DORDANOR.forms.activation;

namespace DORDANOR.synchro
{
	class Synchronizer
	{
		/// <summary>
		/// Bit in an item's "flags" attribute; UpdateItem turns a MEMORIZED status into DISMISSED
		/// when this bit is set.
		/// </summary>
		public const int IFLAG_REMEMBER_PERMANENTLY = 0x20;
		
		/// <summary>
		/// Updates one Items row, selected by PageNum and CourseId, with every repetition field;
		/// the values are bound by Utils.PrepareUpdateStatement and UpdateItem.
		/// </summary>
		private const string UPDATE_ITEM = "UPDATE items SET Status=$Status, LastRepetition=$LastRepetition, AFactor=$AFactor, EstimatedFI=$EstimatedFI, ExpectedFI=$ExpectedFI, FirstGrade=$FirstGrade, Flags=$Flags, Grades=$Grades, Lapses=$Lapses, NewInterval=$NewInterval, NormalizedGrade=$NormalizedGrade, Repetitions=$Repetitions, RepetitionsCategory=$RepetitionsCategory, UFactor=$UFactor, UsedInterval=$UsedInterval, NextRepetition=$NextRepetition, OrigNewInterval=$OrigNewInterval WHERE PageNum=$PageNum AND CourseId=$CourseId";
		private const string UPDATE_FREEWEEKDAYS = "UPDATE FreeWeekDays SET Flags=$Flags WHERE CourseId=$CourseId";
		private const string INSERT_FREEWEEKDAYS = "INSERT INTO FreeWeekDays (CourseId, Flags) VALUES ($CourseId, $Flags)";
		private const string DELETE_FREEDAYS = "DELETE FROM FreeDays WHERE CourseId=$CourseId";
		private const string INSERT_FREEDAYS = "INSERT INTO FreeDays (CourseId, Day) VALUES ($CourseId, $Day)";
		/// <summary>
		/// Reads the local values that UpdateItem compares against the incoming item to decide
		/// whether the remote data is newer.
		/// </summary>
		private const string SELECT_ITEM = "SELECT LastRepetition, Lapses, Repetitions, Status FROM Items WHERE PageNum=$PageNum AND CourseId=$CourseId";
		private const string INSERT_ITEM = "INSERT INTO Items (PageNum, CourseId) VALUES($PageNum, $CourseId)";

		/// <summary>
		/// Prepared once in the constructor and swapped into the shared SQLite instance with
		/// setCommand before each use.
		/// </summary>
		private SQLiteCommand updateCmd;
		private SQLiteCommand selectCmd;
		private SQLiteCommand insertCmd;

		private SQLiteCommand updateFreeWeekDaysCmd;
		private SQLiteCommand insertFreeWeekDaysCmd;
		private SQLiteCommand deleteFreeDaysCmd;
		private SQLiteCommand insertFreeDaysCmd;

		LearnManager mgr;

		Form mainForm;

		/// <summary>
		/// Takes the main form from Txt so that later course opening and closing can be marshalled
		/// onto the UI thread, and prepares all seven reusable commands.
		/// </summary>
		public Synchronizer(LearnManager mgr)
		{
			this.mgr = mgr;
			mainForm = Txt.MainForm;

			SQLite sqlite = SQLite.getInstance();

			updateCmd = sqlite.prepareQuery(UPDATE_ITEM);
			selectCmd = sqlite.prepareQuery(SELECT_ITEM);
			insertCmd = sqlite.prepareQuery(INSERT_ITEM);
			updateFreeWeekDaysCmd = sqlite.prepareQuery(UPDATE_FREEWEEKDAYS);
			insertFreeWeekDaysCmd = sqlite.prepareQuery(INSERT_FREEWEEKDAYS);
			deleteFreeDaysCmd = sqlite.prepareQuery(DELETE_FREEDAYS);
			insertFreeDaysCmd = sqlite.prepareQuery(INSERT_FREEDAYS);
		}

		/// <summary>
		/// Last percentage sent to the background worker, kept so that ReportProgress runs only
		/// when the integer value changes.
		/// </summary>
		int lastProgressVal;

		/// <summary>
		/// Returns the courses found locally, an empty list for null or empty XML, or null when
		/// progress checking asks to stop. Page text is written straight into the archive opened
		/// through Storage, and media go under "override/media" beside the course file.
		/// </summary>
		public List<Course> HandlePageContent(string xml, BackgroundWorker backgroundWorker, UserLog userLog, IPeer peer) {
			if (string.IsNullOrEmpty(xml)) {
				return new List<Course>(0);
			}

			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			List<Course> result = new List<Course>(16);

			// Throws if the document lacks a synchro root or a courses child.
			XmlNodeList courseNodeList = document["synchro"]["courses"].ChildNodes;
			int nodes = 0;
			int curNode = 0;

			// The total is counted only when progress is reported: one unit per content node plus
			// one per child of media and requestedMedia, matching the increments of curNode below.
			if (backgroundWorker != null) {
				foreach (XmlNode courseNode in courseNodeList) {
					foreach (XmlNode content in courseNode.ChildNodes) {
						if (content.Name.ToLower().CompareTo("content") == 0) {
							nodes++;
						} else if (content.Name.ToLower().CompareTo("media") == 0) {
							nodes += content.ChildNodes.Count;
						} else if (content.Name.ToLower().CompareTo("requestedmedia") == 0) {
							nodes += content.ChildNodes.Count;
						}
					}
				}
			}

			foreach (XmlNode courseNode in courseNodeList) {
				int updatedItems = 0;
				int notUpdatedItems = 0;

				// Everything after the first dot is dropped, so "abc.def" becomes "abc" before the
				// local id lookup.
				string guid = courseNode.Attributes["guid"].Value;
				if (guid.IndexOf('.') != -1) {
					guid = guid.Substring(0, guid.IndexOf('.'));
				}
				Course course = new Course(guid);

				XmlAttribute lastSynchroDateAttribute = courseNode.Attributes["lastSynchro"];
				if (lastSynchroDateAttribute != null && lastSynchroDateAttribute.Value.Length > 0) {
					course.lastSynchroDate = DateInDays.toDays(Utils.FromXMLDate(lastSynchroDateAttribute.Value));
				}

				int id = Utils.GetCourseId(guid);
				if (id == -1) { //course is not in local database
					continue;
				}
				course.id = id;
				result.Add(course); //add course

				if (courseNode.Attributes["rangeLimit"] != null) {
					course.limit = int.Parse(courseNode.Attributes["rangeLimit"].Value);
				}
				if (courseNode.Attributes["rangeOffset"] != null) {
					course.offset = int.Parse(courseNode.Attributes["rangeOffset"].Value);
				}

				// These two checks run in this order: a limit of zero resets the offset, and after
				// that any negative limit is set to zero.
				if (course.limit == 0) {
					course.offset = 0;
				}
				if (course.limit < 0) {
					course.limit = 0;
				}

				MemoCourse mc = new MemoCourse();
				mc.load(id);
				course.privateFlag = mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE);
				Storage storage = new Storage();
				GC.SuppressFinalize(storage);
				storage.openArchive(mc.path); //open course for editing!
				DORDANOR.data.course.Course courseObj = new DORDANOR.data.course.Course(null, storage);
				courseObj.load();
				// EndInvoke on the BeginInvoke result blocks this worker thread until the UI
				// thread has closed SQLite and opened the course in the manager.
				mainForm.EndInvoke(mainForm.BeginInvoke(new MethodInvoker(() => {
					SQLite.Close();
					mgr.openCourse(mc);
				})));

				int synchronizedPages = 0;
				int writtenPages = 0;

				// Deletions are handled before content, so pages removed here are not found by the
				// content step that follows.
				Utils.HandleDeletedPages(courseNode, courseObj, storage);

				// writtenPages counts only the pages whose text was actually written, while
				// synchronizedPages counts every content node received.
				foreach (XmlNode contentNode in courseNode.SelectNodes("content")) {
					synchronizedPages++;
					UpdatePageContentOrCreateNew(mc, storage, courseObj, ref writtenPages, contentNode);

					if (!UpdateAndCheckProgress(backgroundWorker, ++curNode, nodes, null)) {
						return null;
					}
				}

				#region Media updates
				// The result is "<course folder>/override/media"; it is created if missing.
				string mediaDirectory = Path.Combine(Path.GetDirectoryName(mc.path), Path.Combine("override", "media/".Replace("/", "")));
				Directory.CreateDirectory(mediaDirectory);
				UserLog.Entry log = userLog.Get(guid);

				#region Get media
				string mediaPath = "http://www.courses.example/";
				string sessionId = "";
				// When the peer is a SyroTroNetPeer, media URLs are built from its Url with
				// "synchro" removed, and its session id is sent with uploads.
				if (peer != null && peer is SyroTroNetPeer) {
					mediaPath = ((SyroTroNetPeer)peer).Url.Replace("synchro", "");
					sessionId = ((SyroTroNetPeer)peer).SessionId;
				}

				if (courseNode["media"] != null) {
					string downloadPath = mediaPath + courseNode["media"].Attributes["path"].Value;
					foreach (XmlNode item in courseNode["media"].SelectNodes("item")) {
						string fileName = item.Attributes["name"].Value;
						string absoluteMediaFile = Path.Combine(mediaDirectory, fileName);
						// The file name is resolved against the media directory, and nothing is
						// downloaded when the full path lands outside it; such items count as
						// failed downloads.
						bool fileWasDownloaded = IsInsideDirectory(mediaDirectory, absoluteMediaFile) &&
							Utils.DownloadFile(downloadPath + "/" + fileName, absoluteMediaFile);
						if (!fileWasDownloaded) {
							log.failedDownloadMedia++;
						} else {
							log.downloadedMedia++;
							log.downloadedMediaSize += Utils.GetFileSize(absoluteMediaFile);
						}

						if (!UpdateAndCheckProgress(backgroundWorker, ++curNode, nodes, null)) {
							return null;
						}
					}
				}
				#endregion

				#region Put media
				// Requested items name files the server wants from this computer; items whose path
				// resolves outside the media folder are skipped without counting progress.
				if (courseNode["requestedMedia"] != null) {
					foreach (XmlNode item in courseNode["requestedMedia"].SelectNodes("item")) {
						string fileName = item.Attributes["name"].Value;
						string fileExtension = Path.GetExtension(fileName);
						if (fileExtension.Length > 0) {
							fileName = fileName.Replace(fileExtension, "");
						}

						string absoluteMediaFile = Path.Combine(mediaDirectory, fileName);
						if (!IsInsideDirectory(mediaDirectory, absoluteMediaFile)) {
							continue;
						}
						// The upload uses the extension this call returns for the local file, and
						// the extension from the request is not used again.
						fileExtension = Utils.GetProperExtension(absoluteMediaFile);
						if (fileExtension.Length == 0) {
							//file doesn't exists on local computer
							continue;
						} else {
							bool fileWasUploaded = Utils.UploadFile(mediaPath + "synchroMedia/?filename=" + fileName + fileExtension + "&guid=" + mc.guid, sessionId, absoluteMediaFile + fileExtension);
							if (!fileWasUploaded) {
								log.failedUploadedMedia++;
							} else {
								log.uploadedMedia++;
								log.uploadedMediaSize += Utils.GetFileSize(absoluteMediaFile + fileExtension);
							} 
						}

						if (!UpdateAndCheckProgress(backgroundWorker, ++curNode, nodes, null)) {
							return null;
						}
					}
				}
				#endregion
				#endregion

				// After all pages and media, the manager reloads and closes the course on the UI
				// thread before the archive here is disposed and closed.
				mainForm.EndInvoke(mainForm.BeginInvoke(new MethodInvoker(() => {
					mgr.course.load();
					mgr.closeCourse();
				})));
				courseObj.Dispose();
				storage.closeArchive();

				Utils.UpdateUserLog(userLog, updatedItems, notUpdatedItems, course, synchronizedPages, writtenPages);
			}

			if (backgroundWorker != null)
				backgroundWorker.ReportProgress(100, null);

			return result;
		}

		/// <summary>
		/// Processes only the item, freeDays and course attributes of each course. It returns null
		/// when a cancellation rolls back the open transaction.
		/// </summary>
		public List<Course> HandleLearnProgress(string xml, BackgroundWorker backgroundWorker, UserLog userLog, IPeer peer) {
			if (string.IsNullOrEmpty(xml)) {
				return new List<Course>(0);
			}

			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			List<Course> result = new List<Course>(16);

			XmlNodeList courseNodeList = document["synchro"]["courses"].ChildNodes;
			int nodes = 0;
			int curNode = 0;

			// Only direct "item" children are counted, the same nodes the update loop visits.
			if (backgroundWorker != null) {
				foreach (XmlNode courseNode in courseNodeList) {
					foreach (XmlNode item in courseNode.ChildNodes) {
						if (item.Name.ToLower().CompareTo("item") == 0) {
							nodes++;
						}
					}
				}
			}

			foreach (XmlNode courseNode in courseNodeList) {
				int updatedItems = 0;
				int notUpdatedItems = 0;

				string guid = courseNode.Attributes["guid"].Value;
				if (guid.IndexOf('.') != -1) {
					guid = guid.Substring(0, guid.IndexOf('.'));
				}
				Course course = new Course(guid);

				XmlAttribute lastSynchroDateAttribute = courseNode.Attributes["lastSynchro"];
				if (lastSynchroDateAttribute != null && lastSynchroDateAttribute.Value.Length > 0) {
					course.lastSynchroDate = DateInDays.toDays(Utils.FromXMLDate(lastSynchroDateAttribute.Value));
				}

				SQLite sqlite = SQLite.getInstance();

				int id = Utils.GetCourseId(guid);
				if (id == -1) { //course is not in local database
					continue;
				}
				course.id = id;
				result.Add(course); //add course

				if (courseNode.Attributes["rangeLimit"] != null) {
					course.limit = int.Parse(courseNode.Attributes["rangeLimit"].Value);
				}
				if (courseNode.Attributes["rangeOffset"] != null) {
					course.offset = int.Parse(courseNode.Attributes["rangeOffset"].Value);
				}

				if (course.limit == 0) {
					course.offset = 0;
				}
				if (course.limit < 0) {
					course.limit = 0;
				}

				MemoCourse mc = new MemoCourse();
				mc.load(id);
				course.privateFlag = mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE);
				Storage storage = null;
				DORDANOR.data.course.Course courseObj = null;

				#region Open secured course
				short value = 0;
				string userPass = null;
				Dictionary<string, string> dicPatches = null;
				// Course and patch passwords are collected only for courses flagged as secured,
				// then passed to openArchive.
				if ((mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_COURSE) ||
					mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_PATCHES))) {
					//Secured course or secured patches
					if (DataInputStream.isArchiveSecured(mc.path, out value)) {
						if (!Activation.CheckCourseActivation(value, mc.title, out userPass))
							continue;
					}
					
					bool pressedCancelButton = false; 
					dicPatches = Activation.CheckPatchesActivation(
						out pressedCancelButton, mc.path, mc.title);
					if (!pressedCancelButton)
						continue;
				}
				storage = new Storage();
				GC.SuppressFinalize(storage);
				storage.openArchive(mc.path, userPass, dicPatches); //open course for editing!
				courseObj = new DORDANOR.data.course.Course(null, storage);
				courseObj.load();
				#endregion

				mainForm.EndInvoke(mainForm.BeginInvoke(new MethodInvoker(() => {
					SQLite.Close();
					mgr.openCourse(mc);
				})));
				// The instance is fetched again because the UI-thread step above closed SQLite,
				// and the transaction must run on the fresh instance.
				sqlite = SQLite.getInstance();

				SQLiteTransaction trans = sqlite.beginTransaction();

				// Course values and free days are written before items, and MoveFreeDayRepetitions
				// runs after the new free days are in place.
				UpdateCourseValues(courseNode, mc);
				UpdateFreeDays(userLog, course, mc, courseNode.SelectSingleNode("freeDays"));

				mc.MoveFreeDayRepetitions();

				updatedItems = notUpdatedItems = 0;

				foreach (XmlNode itemNode in courseNode.SelectNodes("./item")) {
					UpdateItem(ref updatedItems, ref notUpdatedItems, course, id, itemNode);

					// On cancellation UpdateAndCheckProgress has already rolled back this
					// transaction, so returning here leaves the course open in the manager.
					if (!UpdateAndCheckProgress(backgroundWorker, ++curNode, nodes, trans)) {
						return null;
					}
				}

				sqlite.commitTransaction(trans);

				mainForm.EndInvoke(mainForm.BeginInvoke(new MethodInvoker(() => {
					mgr.course.load();
					mgr.closeCourse();
				})));
				courseObj.Dispose();
				storage.closeArchive();

				Utils.UpdateUserLog(userLog, updatedItems, notUpdatedItems, course, 0, 0);
			}

			if (backgroundWorker != null)
				backgroundWorker.ReportProgress(100, null);

			return result;
		}

		/// <summary>
		/// Writes one page's text from contentNode into the archive, creating the page first when
		/// the course tree lacks it. The ref counter, writtenPages at the call site, goes up only
		/// when text is written.
		/// </summary>
		private void UpdatePageContentOrCreateNew(MemoCourse mc, Storage storage, DORDANOR.data.course.Course courseObj, ref int synchronizedPages, XmlNode contentNode) {
			int pageNum = int.Parse(contentNode.Attributes["num"].Value);
			int parent = int.Parse(contentNode.Attributes["parent"].Value);
			int prev = int.Parse(contentNode.Attributes["prev"].Value);
			bool newAddedPage = false;
			ItemBody ib = new ItemBody(storage);
			DateTime quMod = Utils.FromXMLDate(contentNode.Attributes["modified"].Value);

			// Before recreating a missing page, DeletedPages is checked for a deletion of the same
			// page at the same parent and predecessor dated after the remote modification; if one
			// exists, nothing is written.
			if (courseObj.items.FindNode(pageNum) == null) { //we need to create new page
				#region check deleted pages
				SQLite sqlite = SQLite.getInstance();
				sqlite.prepareQuery("SELECT COUNT(*) FROM DeletedPages WHERE CourseId=$courseId" +
					" AND PageNum=$pageNum AND ParentNum=$parentNum AND PrevNum=$prevNum AND Date>$date");
				sqlite.addParam("courseId", mc.id);
				sqlite.addParam("pageNum", pageNum);
				sqlite.addParam("parentNum", parent);
				sqlite.addParam("prevNum", prev);
				sqlite.addParam("date", quMod);
				if (sqlite.executeInt() > 0) {
					return;
				}
				#endregion
				
				// A "chapter" attribute of true marks the new node as a presentation.
				ItemNode newNode = mgr.editAddNewPage(pageNum);
				if (contentNode.Attributes["chapter"] != null) {
					bool odp = bool.Parse(contentNode.Attributes["chapter"].Value);
					if (odp) {
						newNode.type = ITEM_TYPE.PRESENTATION;
					}
				}
				ib.load(pageNum, false);
				newAddedPage = true;
			} else {
				ib.load(pageNum, true); //content should already be initialized (from tree, where loadContent was true)
			}

			if (newAddedPage) {
				ItemNode parentNode = null;
				if (parent == 0) {
					parentNode = courseObj.items;
				} else {
					parentNode = courseObj.items.FindNode(parent);
				}
				// A parent that is zero or missing from the tree falls back to the root.
				if (parentNode == null) {
					parentNode = courseObj.items;
				}
				ItemNode newItemNode = new ItemNode();
				newItemNode.Init();
				newItemNode.pageNum = pageNum;
				newItemNode.name = contentNode.Attributes["name"].Value;
				newItemNode.type = ItemType.FromString(contentNode.Attributes["type"].Value);
				// With prev zero the node is appended. Otherwise idx counts children up to and
				// including prev, so for children [4,7,9] and prev 7, idx is 2 and the node lands
				// between 7 and 9. If prev is not found, idx is 0 and the node goes first; if prev
				// is found but is not a child of this parent, the node is appended.
				if (prev == 0) {
					parentNode.Nodes.Add(newItemNode);
				} else {
					int idx = 0;
					ItemNode prevNode = courseObj.items.FindNode(prev);
					if (prevNode != null) {
						foreach (ItemNode node in parentNode.Nodes) {
							idx++;
							if (node.pageNum == prevNode.pageNum) {
								break;
							}
						}
					}
					parentNode.Nodes.Insert(idx, newItemNode);
				}
				// The tree is saved to the archive, then rebuilt on the UI thread with the new
				// node selected, and then the node row is saved for this course id.
				courseObj.save(true);
				mainForm.EndInvoke(mainForm.BeginInvoke(new MethodInvoker(() => {
					SQLite.Close();
					mgr.TreeCourse.rebuildAndSelect(newItemNode);
				})));

				ItemNodeConverter nodeConverter = new ItemNodeConverter();
				nodeConverter.setCourseId(mc.id);
				nodeConverter.save(newItemNode);
				ib.Dispose();
			}

			// For an existing page, only calendar days are compared: a local modification on a
			// later day keeps the local text, and the same day lets the remote text overwrite it.
			if (!newAddedPage) {
				if (ib.modified.Date > quMod.Date) {
					return;
				}
			}

			// A null output stream means nothing is written and the counter is not increased.
			using (Stream output = storage.getOutputStream(ib.getXmlName())) {
				if (output != null) {
					using (StreamWriter writer = new StreamWriter(output)) {
						writer.Write(contentNode.InnerText);
						synchronizedPages++;
					}
				}
			}
		}

		/// <summary>
		/// Both paths are made absolute and the base gets a trailing separator, so "media2/x" does
		/// not match base "media"; the comparison ignores case.
		/// </summary>
		private static bool IsInsideDirectory(string directory, string path) {
			string baseDir = Path.GetFullPath(directory);
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
				baseDir += Path.DirectorySeparatorChar;
			}
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns without change when the node is absent or its lastUpdate is earlier than the
		/// date part of the local free-days stamp. Otherwise it stamps the course with the current
		/// time and replaces the week flags and the whole FreeDays set for the course.
		/// </summary>
		private void UpdateFreeDays(UserLog userLog, Course course, MemoCourse mc, XmlNode freeDaysNode) {
			if (freeDaysNode == null) {
				return;
			}

			DateTime lastUpdate = Utils.FromXMLDate(freeDaysNode.Attributes["lastUpdate"].Value);
			if (lastUpdate < mc.lastFreeDaysUpdate.Date) {
				return;
			}
			mc.lastFreeDaysUpdate = DateTime.Now;
			mc.save();

			if (userLog != null)
				userLog.Get(course.guid).calendar = true;

			// The week flags are upserted: the UPDATE is tried first, and the INSERT runs only
			// when no row was changed.
			int weekFlags = int.Parse(freeDaysNode.Attributes["week"].Value);
			SQLite sqlite = SQLite.getInstance();
			sqlite.setCommand(updateFreeWeekDaysCmd);
			sqlite.addParam("CourseId", course.id);
			sqlite.addParam("Flags", weekFlags);
			if (sqlite.executeNonQuery() == 0) {
				sqlite.setCommand(insertFreeWeekDaysCmd);
				sqlite.addParam("CourseId", course.id);
				sqlite.addParam("Flags", weekFlags);
				sqlite.executeNonQuery();
			}

			// All existing free days of the course are removed before the incoming list is
			// inserted, so the local set ends up matching the remote one exactly.
			sqlite.setCommand(deleteFreeDaysCmd);
			sqlite.addParam("CourseId", course.id);
			sqlite.executeNonQuery();

			// Each child node's "num" date becomes a day number through DateInDays, and one row is
			// inserted per child.
			sqlite.setCommand(insertFreeDaysCmd);
			foreach (XmlNode monthNode in freeDaysNode.ChildNodes) {
				int day = DateInDays.toDays(Utils.FromXMLDate(monthNode.Attributes["num"].Value));
				sqlite.addParam("CourseId", course.id);
				sqlite.addParam("Day", day);
				sqlite.executeNonQuery();
			}
		}

		/// <summary>
		/// Always returns true without a worker. With a worker it reports progress and returns
		/// false only when cancellation is pending and a transaction was given, after rolling that
		/// transaction back.
		/// </summary>
		private bool UpdateAndCheckProgress(BackgroundWorker backgroundWorker, int itemNum, int allItems, SQLiteTransaction tranzaction) {
			if (backgroundWorker == null) {
				return true;
			}

			// Example: item 3 of 8 gives 37.5, cast to 37.
			int actualProgress = (int)((double)itemNum / (double)allItems * 100.0);
			if (lastProgressVal != actualProgress) {
				backgroundWorker.ReportProgress(actualProgress, Txt.get("synchro.processing"));
				lastProgressVal = actualProgress;
			}

			// Sleep(0) gives up the rest of the time slice, so other threads, such as the one
			// requesting cancellation, can run.
			System.Threading.Thread.Sleep(0);
			if (backgroundWorker.CancellationPending && tranzaction != null) {
				SQLite sqlite = SQLite.getInstance();
				sqlite.rollbackTransaction(tranzaction);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The daily counters and requested forgetting index are taken from the node only when its
		/// "today" is later than the local one. The last synchro time is set and saved in every
		/// case.
		/// </summary>
		static void UpdateCourseValues(XmlNode courseNode, MemoCourse mc) {
			int today = DateInDays.toDays(Utils.FromXMLDate(courseNode.Attributes["today"].Value));
			if (today > mc.today) {
				mc.today = today;
				mc.newItemsDaily = short.Parse(courseNode.Attributes["itemsPerDay"].Value);
				mc.todayItemsDone = short.Parse(courseNode.Attributes["todayDone"].Value);
				mc.requestedFI = float.Parse(courseNode.Attributes["requestedFI"].Value);
				if (courseNode.Attributes["lastPageNum"] != null) {
					mc.lastPageNum = int.Parse(courseNode.Attributes["lastPageNum"].Value);
				}
			}

			mc.lastSynchro = DateTime.Now;
			mc.save();
		}

		/// <summary>
		/// Merges one item node into the Items table. Nodes without "num" count as not updated. A
		/// page with no local row is inserted empty and added through the manager first, so its
		/// zero LastRepetition makes the remote data win.
		/// </summary>
		private void UpdateItem(ref int updatedItems, ref int notUpdatedItems, Course course, int id, XmlNode itemNode) {
			XmlAttribute num = itemNode.Attributes["num"];
			if (num == null) {
				notUpdatedItems++;
				return;
			}

			SQLite sqlite = SQLite.getInstance();
			sqlite.setCommand(selectCmd);
			sqlite.addParam("CourseId", id);
			int pageNum = XmlConvert.ToInt32(num.Value);
			sqlite.addParam("PageNum", pageNum);

			ITEM_STATUS oldStatus = ITEM_STATUS.UNTOUCHED;
			int oldLastRep = 0;
			int oldLapses = 0;
			int oldRepetitions = 0;

			// Database values are unboxed as long for LastRepetition and as short for the other
			// columns, so columns stored with other types would throw here.
			using (SQLiteDataReader reader = sqlite.executeReader()) {
				if (reader.Read()) {
					oldLastRep = (int)(long)reader["LastRepetition"];
					oldLapses = (short)reader["Lapses"];
					oldRepetitions = (short)reader["Repetitions"];
					oldStatus = (ITEM_STATUS)(short)reader["Status"];
				} else {
					sqlite.setCommand(insertCmd);
					sqlite.addParam("CourseId", id);
					sqlite.addParam("PageNum", pageNum);
					sqlite.executeNonQuery();

					mgr.editAddNewPage(pageNum);
				}
			}

			int lastRepetitionDays = Utils.StringDate2Days(Utils.GetAttribute("lastRep", itemNode.Attributes));
			int lapses = Utils.GetAttributeInt("lap", itemNode.Attributes);
			int repetitions = Utils.GetAttributeInt("rep", itemNode.Attributes);
			// A missing "stat" attribute is read as MEMORIZED.
			ITEM_STATUS newStatus = ItemStatus.FromString(Utils.GetAttribute("stat", itemNode.Attributes) ?? ItemStatus.ToString(ITEM_STATUS.MEMORIZED));
			int flags = Utils.GetAttributeInt("flags", itemNode.Attributes);
			if (newStatus == ITEM_STATUS.MEMORIZED && (flags & IFLAG_REMEMBER_PERMANENTLY) > 0) {
				newStatus = ITEM_STATUS.DISMISSED;
			}

			// Remote data wins when the item was never repeated locally, when it has more lapses,
			// or, with equal lapses, more repetitions. Example: local lapses 2 and repetitions 5
			// against remote 2 and 6 updates. Equal counts update only when the local status is
			// FINAL_DRILL and the remote one is MEMORIZED.
			bool updateItem = false;
			if (oldLastRep == 0) {
				updateItem = true;
			} else if (oldLapses < lapses) {
				updateItem = true;
			} else if (oldLapses == lapses) {
				if (oldRepetitions < repetitions) {
					updateItem = true;
				}
				if (oldRepetitions == repetitions && oldStatus == ITEM_STATUS.FINAL_DRILL && newStatus == ITEM_STATUS.MEMORIZED) {
					updateItem = true;
				}
			}

			if (!updateItem) {
				notUpdatedItems++;
				return;
			}

			sqlite.setCommand(updateCmd);
			sqlite.addParam("CourseId", id);
			Utils.PrepareUpdateStatement(itemNode.Attributes, sqlite, newStatus);
			// Only a single changed row counts as an update and records the page in
			// course.updatedPages.
			if (sqlite.executeNonQuery() == 1) {
				updatedItems++;
				course.updatedPages.Add(pageNum);
			}
		}
	}
}
