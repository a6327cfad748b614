/*
 * Builds the XML strings exchanged during synchronisation. Each string opens with XML_HEADER and
 * closes with the closing synchro tag. The public methods read course rows from the shared SQLite
 * instance and load a MemoCourse per course for its flags, version and dates. Private Dump helpers
 * then append per-course sections to the same StringBuilder: items, page contents, deleted pages,
 * statistics and free days. Course archives are opened through Storage and closed explicitly,
 * progress goes to an optional BackgroundWorker, and an optional UserLog collects per-course
 * counts of what was sent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Data.SQLite;
using System.Security;
using System.Globalization;
using System.Runtime.InteropServices;

using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.course;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.items;
using DORDANOR.data.course.items;

namespace DORDANOR.synchro
{
	class XMLSerializer
	{
		/// <summary>
		/// The header opens the synchro root element but does not close it, so every builder
		/// appends the matching closing tag itself.
		/// </summary>
		public const string XML_HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<synchro>\n";

		/// <summary>
		/// Options advertised by CreateCourseList; the per-course options checked while dumping
		/// come from each Course's own options dictionary, not from this one.
		/// </summary>
		IDictionary<string, bool> supportedOptions = new Dictionary<string, bool>(4);

		public XMLSerializer()
		{
			// Add throws on a duplicate key, so each name appears once; FreeDays is the only
			// option marked as supported.
			supportedOptions.Add("ExamsResults", false);
			supportedOptions.Add("FreeDays", true);
			supportedOptions.Add("CoursesStats", false);
			supportedOptions.Add("Media", false);
		}

		/// <summary>
		/// Création de la liste des cours privés de cet utilisateur
		/// </summary>
		public string GetPrivateCourseList(List<Course> selectedCourses)
		{
			// Only courses carrying the COURSE_EDITABLE flag are written; a null selectedCourses
			// lists every editable course.
			StringBuilder sb = new StringBuilder(512);

			sb.Append(XML_HEADER);

			sb.Append("<courses>\n");

			SQLite dtb = DORDANOR.data.database.SQLite.getInstance();

			dtb.prepareQuery("SELECT Id, Path, Guid FROM Courses");
			using (SQLiteDataReader rd = dtb.executeReader())
				while (rd.Read())
				{
					// A row is skipped when no selected course has a guid comparing equal to
					// column 2, the Guid.
					if (selectedCourses != null && selectedCourses.FindIndex(match => match.guid.CompareTo(rd.GetString(2)) == 0) == -1)
						continue;
					DORDANOR.data.learn.course.MemoCourse mc = new MemoCourse();
					// Column 0 is the course Id that MemoCourse loads its learning state from.
					mc.load(rd.GetInt32(0));

					if (mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE))
					{
						Storage memoArchive = new Storage();
						// With finalization suppressed, closing the archive depends on the
						// explicit closeArchive call after the course is written.
						GC.SuppressFinalize(memoArchive);
						// Column 1 is the archive path on disk.
						memoArchive.openArchive(rd.GetString(1));
						DORDANOR.data.course.Course course = new DORDANOR.data.course.Course(null, memoArchive);
						course.load();

						// Title, author and description text pass through SecurityElement.Escape
						// because they are free text inside attributes or element content, while
						// guid, numbers, dates and languages are written unescaped; the course
						// element is self-closed, so description elements follow it as siblings.
						sb.AppendFormat("\t<course guid=\"{0}\" title=\"{1}\" isEditable=\"true\" author=\"{2}\" created=\"{3}\" modified=\"{4}\" pagesDaily=\"{5}\" forgettingIndex=\"{6}\" nativeLanguage=\"{7}\" taughtLanguage=\"{8}\" />\n",
							mc.guid, SecurityElement.Escape(mc.title),
							SecurityElement.Escape(course.author), Utils.FormatXMLDate(course.created), Utils.FormatXMLDate(course.modified),
                            mc.newItemsDaily,
                            mc.requestedFI,
							Language.ToString(mc.langSource), Language.ToString(mc.langTaught));
						foreach (KeyValuePair<int, string> d in course.descriptions)
							sb.AppendFormat("\t\t<description language=\"{0}\">{1}</description>\n", Language.ToString(d.Key), SecurityElement.Escape(d.Value));

						// The Course is disposed before the archive it was read from is closed.
						course.Dispose();
						memoArchive.closeArchive();
					}
				}

			sb.Append("</courses>\n</synchro>");

			return sb.ToString();
		}

		/// <summary>
		/// Création de la liste des pages à dumper
		/// </summary>
		public string CreatePageContentList(List<Course> courses, BackgroundWorker backgroundWorker, UserLog userLog)
		{
			// Returns null rather than an empty document when no course produced output, that is
			// when every course is marked alreadyExist or none is editable.
			StringBuilder sb = new StringBuilder(10240);

			sb.Append(XML_HEADER);

			sb.Append("<courses>\n");

			DORDANOR.data.database.SQLite.getInstance();
			bool wasPages = false;
			foreach (Course c in courses)
				if (c.alreadyExist == false)
				{
					DORDANOR.data.learn.course.MemoCourse mc = new MemoCourse();
					// An id of 0 means the id is not yet known; it is looked up from the guid and
					// stored back on the Course, so later calls reuse it.
					if (c.id == 0)
						c.id = Utils.GetCourseId(c.guid);
					mc.load(c.id);

					if (mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE) == false)
						continue;

					// Set only after the editable check, so read-only courses never make the
					// result non-null.
					wasPages = true;

					// The page contents, deleted page list and optional statistics are all nested
					// inside this course element before it is closed.
					sb.AppendFormat("<course guid=\"{0}\" version=\"{1}\" lastSynchro=\"{2}\" >\n", c.guid, mc.versionSave, Utils.FormatXMLDate(mc.lastSynchro));
                    StringBuilder limitStrBuilder = new StringBuilder(3 * c.updatedPages.Count);
					foreach (int i in c.updatedPages)
						limitStrBuilder.AppendFormat("{0},", i);
					if (limitStrBuilder.Length > 0)
						limitStrBuilder.Length -= 1;

                    string limitStr = limitStrBuilder.ToString();

					if (c.limit > 0)
						string.Format(" LIMIT {0} OFFSET {1} ", c.limit, c.offset);

					if (mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE) == true)
					{
						// Page contents are written before the list of deleted pages.
						DumpPagesContent(sb, c, mc, userLog, backgroundWorker);
						DumpDeletedPagesList(sb, c);
					}

					// A missing CoursesStats key counts as false, so statistics are sent only when
					// the course explicitly asks for them.
					if (c.options.ContainsKey("CoursesStats") && c.options["CoursesStats"] == true)
						DumpStats(sb, c);

					sb.Append("</course>\n");

					mc.Dispose();
				}

			if (!wasPages)
				return null;

			sb.Append("</courses>\n</synchro>");

			return sb.ToString();
		}

		/// <summary>
		/// Create item lists of all or subset courses
		/// </summary>
		public string CreateItemsList(List<Course> courses, BackgroundWorker backgroundWorker, UserLog userLog)
		{
			StringBuilder sb = new StringBuilder(10240);
			sb.Append(XML_HEADER);

			sb.Append("<courses>\n");

			SQLite dtb = DORDANOR.data.database.SQLite.getInstance();

			foreach (Course c in courses)
			{
				DORDANOR.data.learn.course.MemoCourse mc = new MemoCourse();
				if (c.id == 0)
					c.id = Utils.GetCourseId(c.guid);
				mc.load(c.id);

				// private is the COURSE_EDITABLE flag as lowercase true or false; today is stored
				// as a day number and converted to a date through DateInDays.
				sb.AppendFormat("<course guid=\"{0}\" private=\"{1}\" version=\"{2}\" " +
					"today=\"{3}\" todayDone=\"{4}\" requestedFI=\"{5}\" lastPageNum=\"{6}\" itemsPerDay=\"{7}\" lastSynchro=\"{8}\" >\n", c.guid, mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE).ToString().ToLower(), mc.versionSave,
					Utils.FormatXMLDate(DateInDays.fromDays(mc.today)), mc.todayItemsDone, mc.requestedFI, mc.lastPageNum, mc.newItemsDaily, Utils.FormatXMLDate(mc.lastSynchro));

				// Créer la limit commune à ces deux requêtes
				StringBuilder limitStrBuilder = new StringBuilder(3 * c.updatedPages.Count);
				// Pages 4, 7 and 9 give "4,7,9" once the trailing comma is removed; an empty list
				// gives "", and both queries then omit the NOT IN clause.
				foreach (int i in c.updatedPages)
					limitStrBuilder.AppendFormat("{0},", i);
				if (limitStrBuilder.Length > 0)
					limitStrBuilder.Length -= 1;
				string limitStr = limitStrBuilder.ToString();

				// Free days are written before any item, at the start of the course element.
				if (c.options.ContainsKey("FreeDays") && c.options["FreeDays"] == true)
					DumpFreeDays(sb, c);

				// numItems is the progress denominator: the page size c.limit when paginating,
				// otherwise a COUNT using the same filters as the item query.
				int numItems = c.limit;
				if (c.limit == 0)
				{
					dtb.prepareQuery("SELECT COUNT(*) FROM Items WHERE CourseId = $courseId AND LastRepetition>=$LastRepetition AND Status > 0 " + (limitStr.Length > 0 ? "AND PageNum NOT IN (" + limitStr + ")" : ""));
					dtb.addParam("LastRepetition", c.lastSynchroDate);
					dtb.addParam("courseId", c.id);
					numItems = dtb.executeInt();
				}

				// pagination
				String limit = "";
				// With c.limit = 50 and c.offset = 100 the query ends with " LIMIT 50 OFFSET 100
				// ", returning rows 101 to 150 in PageNum order.
				if (c.limit > 0)
					limit = string.Format(" LIMIT {0} OFFSET {1} ", c.limit, c.offset);

				// On trie par pageNum pour que l'utilisateur n'importera pas les items s'il reçoit aucune page en premier
				dtb.prepareQuery("SELECT PageNum AS num, Status AS stat, LastRepetition AS lastRep, Round(AFactor, 4) AS af, EstimatedFI AS estFI, ExpectedFI AS expFI, FirstGrade AS frstGrd, Flags AS flags,"
						+ "Grades AS grd, Lapses AS lap, NewInterval AS nwIntrv,"
						+ "NormalizedGrade AS nrmGrd, Repetitions AS rep, RepetitionsCategory AS repCat,"
						+ "UFactor AS uf, OrigNewInterval AS orgNwIntrv  FROM Items WHERE CourseId = $courseId AND LastRepetition>=$LastRepetition AND Status > 0 "
						+ (limitStr.Length > 0 ? "AND PageNum NOT IN (" + limitStr + ")" : "")
						+ " ORDER BY num " + limit);

				// Both parameters are bound again for this second statement. The column aliases
				// become attribute names in DumpItem, and the column order matters because
				// DumpItem treats index 1 as the status and index 2 as a day-number date.
				dtb.addParam("LastRepetition", c.lastSynchroDate);
				dtb.addParam("courseId", c.id);

				using (SQLiteDataReader rd = dtb.executeReader())
				{
					int numItem = 0;
					int lastReported = 0;
					while (rd.Read())
					{
						DumpItem(sb, rd);

						// When cancellation is pending, the whole document is abandoned and an
						// empty string returned, even if some courses were already written.
						if (backgroundWorker != null)
						{
							// Progress is computed before numItem is incremented, so the first row
							// reports 0; with 40 of 200 rows done, (40 / 200) * 100 gives 20, and
							// a report is sent only when this integer changes.
							int currentProgress = (int)(((double)numItem / (double)numItems) * 100);
							if (lastReported != currentProgress)
							{
								backgroundWorker.ReportProgress(currentProgress);
								lastReported = currentProgress;
							}
							// cancel the backgroundworker on demand
							if (backgroundWorker.CancellationPending)
								return "";
						}

						++numItem;
					}

					// update the user log
					if (userLog != null)
					{
						// sentItems is overwritten with the number of rows this call wrote for the
						// course, not added to an earlier count.
						UserLog.Entry ule = userLog.Get(c.guid);
						ule.sentItems = numItem;
						ule.name = c.title;
						ule.lastSynchroDate = mc.lastSynchro;
					}
				}

				sb.Append("</course>\n");

				mc.Dispose();
			}

			sb.Append("</courses>\n</synchro>");

			// The loop's last report is (n - 1) / n of 100, so 100 is reported once the document
			// is complete.
			string retstring = sb.ToString();
			if (backgroundWorker != null)
				backgroundWorker.ReportProgress(100);
			return retstring;
		}

		/// <summary>
		/// Each column becomes an attribute named after its alias. A value whose text is "0" is
		/// left out, and so is status 1, so an absent attribute stands for 0 or, for the status, 1.
		/// </summary>
		private static void DumpItem(StringBuilder sb, SQLiteDataReader rd)
		{
			sb.Append("\t<item");

			for (int i = 0, numFields = rd.FieldCount; i < numFields; i++)
			{
				// The test is on the text form, so a double whose text is "0" is left out too,
				// while "0.5" is kept.
				if (rd.GetValue(i).ToString().CompareTo("0") != 0)
				{
					// Ne pas insérer le status vu = 1 par défaut
					if (i == 1 && rd.GetInt32(i) == 1)
						continue;

					sb.AppendFormat(" {0}=\"", rd.GetName(i));

					// Index 1 is Status, written by its ItemStatus name; index 2 is
					// LastRepetition, a day number written as a date.
					if (i == 1)
						sb.Append(ItemStatus.ToString((ITEM_STATUS)rd.GetInt32(i)));
					else if (i == 2 || i == 16)
						sb.Append(Utils.FormatXMLDate(DateInDays.fromDays(rd.GetInt32(i))));
					else
					{
						// on renvoi un nombre, décimale avec un '.' comme séparateur
                        object val = rd.GetValue(i);
                        // Doubles such as af, rounded to four places by the query, are formatted
                        // with the invariant culture, so 2.5 stays "2.5" under a locale using
                        // commas; other values use their default text.
                        if (val is double)
						    sb.Append((val as double?).Value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                        else
                            sb.Append(val);
					}

					sb.Append("\"");
				}
			}

			sb.Append(" />\n");
		}

		/// <summary>
		/// Writes the deletedPages element only when the course has rows in DeletedPages, and
		/// nothing at all otherwise; Date is read as a DateTime, unlike the day-number columns
		/// elsewhere.
		/// </summary>
		private void DumpDeletedPagesList(StringBuilder sb, Course course)
		{
			SQLite dtb = DORDANOR.data.database.SQLite.getInstance();

			dtb.prepareQuery("SELECT PageNum, Date, PrevNum, ParentNum FROM DeletedPages WHERE CourseId=$courseId");
			dtb.addParam("courseId", course.id);
			using (SQLiteDataReader rd = dtb.executeReader())
				if (rd.HasRows)
				{
					sb.Append("\t<deletedPages>\n");
					while (rd.Read())
						sb.AppendFormat("\t\t<page num=\"{0}\" date=\"{1}\" prev=\"{2}\" parent=\"{3}\"/>\n", rd.GetInt32(0), Utils.FormatXMLDate(rd.GetDateTime(1)), rd.GetInt32(2), rd.GetInt32(3));
					sb.Append("\t</deletedPages>\n");
				}
		}

		/// <summary>
		/// Rows come in Day order. The first Read decides whether a stat element is written at all,
		/// and the do/while writes that already-read row before advancing. Attributes are filled by
		/// column index, not by the column aliases.
		/// </summary>
		private void DumpStats(StringBuilder sb, Course course)
		{
			SQLite dtb = SQLite.getInstance();

			dtb.prepareQuery("SELECT Day, AllPagesDone AS NumTotalItems, AllRepsDone AS IntroducedRepetitions, RepsLeft AS NumTotalRepetitions, " +
					"RepsDone AS NumRepetitions, NewPagesDone AS NumNewItems, Lapses AS NumLapses FROM LearnStats WHERE CourseId=$CourseId ORDER BY Day");
			dtb.addParam("CourseId", course.id);

			using (SQLiteDataReader rd = dtb.executeReader())
				if (rd.Read() == true)
				{
					sb.Append("\t<stat>\n");
					do
						sb.AppendFormat("\t\t<item date=\"{0}\" totalItems=\"{1}\" introducedRepetitions=\"{2}\" totalRepetitions=\"{3}\" repetitions=\"{4}\" newItems=\"{5}\" lapses=\"{6}\"/>\n",
							Utils.FormatXMLDate(DateInDays.fromDays(rd.GetInt32(0))), rd.GetInt32(1), rd.GetInt32(2), rd.GetInt32(3), rd.GetInt32(4), rd.GetInt32(5), rd.GetInt32(6));
					while (rd.Read());
					sb.Append("\t</stat>\n");
				}
		}

		/// <summary>
		/// Only the first FreeWeekDays row is used, written as the raw integer flags; a course
		/// without such a row gets no freeDays element, not even its individual days.
		/// </summary>
		private void DumpFreeDays(StringBuilder sb, Course course)
		{
			SQLite dtb = SQLite.getInstance();

			dtb.prepareQuery("SELECT F.Flags, C.LastFreeDaysUpdate FROM FreeWeekDays F, Courses C WHERE C.ID = F.CourseId AND C.Guid=$Guid");
			dtb.addParam("Guid", course.guid);
			using (SQLiteDataReader rd = dtb.executeReader())
				if (rd.Read() == true)
				{
					int flags = rd.GetInt32(0);
					DateTime lastUpdate = rd.GetDateTime(1);
					sb.AppendFormat("\t<freeDays week=\"{0}\" lastUpdate=\"{1}\">\n", flags, Utils.FormatXMLDate(lastUpdate));

					// This second query is prepared on the same instance while the first reader is
					// still open inside its using block.
					dtb.prepareQuery("SELECT F.Day FROM FreeDays F, Courses C WHERE C.ID = F.CourseId AND C.Guid=$Guid");
					dtb.addParam("Guid", course.guid);
					using (SQLiteDataReader rd2 = dtb.executeReader())
						while (rd2.Read())
							sb.AppendFormat("\t\t<day num=\"{0}\"/>\n", Utils.FormatXMLDate(DateInDays.fromDays(rd2.GetInt32(0))));

					sb.Append("\t</freeDays>\n");
				}
		}

		/// <summary>
		/// Opens the course archive at mc.path, loads each page body, and writes a content element
		/// for each page modified since the last synchronisation. Progress advances for every node,
		/// skipped ones included, by 100 / countPages: 400 pages give 0.25 per page, so a report is
		/// sent every four pages.
		/// </summary>
		private static void DumpPagesContent(StringBuilder sb, Course course, MemoCourse mc, UserLog userLog, BackgroundWorker backgroundWorker)
		{
			Storage memoFile = new Storage();
			GC.SuppressFinalize(memoFile);
			memoFile.openArchive(mc.path);

			DORDANOR.data.course.Course c = new DORDANOR.data.course.Course(null, memoFile);
			c.load();

			ItemBody ib = new ItemBody(memoFile);
			XmlDocument doc = new XmlDocument();
			int numMaj = 0;

			double prog = 0;
			double unit = 100.0 / c.items.countPages;

			foreach (ItemNode node in c.items)
			{
				ib.load(node.pageNum);

				prog += unit;
				if (backgroundWorker != null && numMaj != (int)prog)
				{
					backgroundWorker.ReportProgress((int)prog);
					numMaj = (int)prog;
				}

				// Only pages modified strictly before the last synchronisation date are skipped; a
				// page modified exactly on it is still sent.
				if (DateInDays.fromDays(course.lastSynchroDate) > ib.modified)
					continue;

				using (Stream xhtmlStream = memoFile.getInputStream(ib.getXmlName(), false))
					if (xhtmlStream != null)
					{
						using (StreamReader reader = new StreamReader(xhtmlStream))
						{
							// The page text is wrapped in a CDATA section so its markup travels
							// unparsed inside content; the XmlDocument serves only to create that
							// section.
							string xhtmlContent = doc.CreateCDataSection(reader.ReadToEnd()).OuterXml;

							string hasChildrenStr = "";
							// chapter is written only for nodes with children, so its value is
							// always "true"; active="false" appears only for disabled nodes, and
							// prev stays 0 when there is no previous node.
							if (node.hasChildren)
								hasChildrenStr = string.Format(" chapter=\"{0}\"", node.hasChildren.ToString().ToLower());
							string activeStr = "";
							if (node.disabled)
								activeStr = " active=\"false\"";
							int prev = 0;
							if (node.PrevNode != null)
								prev = node.PrevNode.pageNum;

							sb.AppendFormat("<content num=\"{0}\" prev=\"{1}\" parent=\"{2}\" modified=\"{3}\" type=\"{4}\" name=\"{5}\"{6}{7}>{8}</content>\n",
								node.pageNum, prev, node.Parent.pageNum, Utils.FormatXMLDate(ib.modified),
								ItemType.ToString(node.type), SecurityElement.Escape(node.name), hasChildrenStr, activeStr, xhtmlContent);

							if (userLog != null)
								userLog.Get(course.guid).sendPages++;
						}
					}
			}

			if (backgroundWorker != null)
				backgroundWorker.ReportProgress(100);

			// The body reader and Course are disposed before the archive they read from is closed.
			ib.Dispose();
			c.Dispose();
			memoFile.closeArchive();
		}

		/// <summary>
		/// Création de la liste des cours
		/// </summary>
		public string CreateCourseList()
		{
			// Lists every course in Courses whatever its editable flag, with avail taken from
			// mc.exists. The supported options follow in their own block after the closing courses
			// tag.
			StringBuilder sb = new StringBuilder(512);
			sb.Append(XML_HEADER);

			sb.Append("<courses>\n");

			SQLite db = SQLite.getInstance();

			db.prepareQuery("SELECT Id FROM Courses");
			using (SQLiteDataReader rd = db.executeReader())
				while (rd.Read())
				{
					DORDANOR.data.learn.course.MemoCourse mc = new MemoCourse();
					mc.load(rd.GetInt32(0));

					sb.AppendFormat("\t<course title=\"{0}\" guid=\"{1}\" private=\"{2}\" version=\"{3}\" avail=\"{4}\" lastSynchro=\"{5}\" />\n", SecurityElement.Escape(mc.title),
						mc.guid, mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE).ToString().ToLower(), mc.versionSave, mc.exists.ToString().ToLower(), Utils.FormatXMLDate(mc.lastSynchro));
				}

			sb.Append("</courses>\n<options>\n");
			foreach (KeyValuePair<string, bool> kvp in supportedOptions)
				sb.AppendFormat("\t<option name=\"{0}\" value=\"{1}\"/>\n", kvp.Key, kvp.Value.ToString().ToLower());

			sb.Append("</options>\n</synchro>");

			return sb.ToString();
		}

        /// <summary>
        /// Calls to this method are removed by the compiler unless DEBUG is defined. The file "sync
        /// &lt;fileName&gt;.xml" goes to the root of d:\ when that directory exists and to c:\
        /// otherwise; on UnauthorizedAccessException it goes to the user's Desktop instead, and any
        /// other exception reaches the caller.
        /// </summary>
        [Conditional("DEBUG")]
		public static void DumpToFile(string xml, string fileName)
		{
			string toDesktop = @"c:\sync " + fileName;

			if (Directory.Exists(@"d:\"))
				toDesktop = @"d:\sync " + fileName;

			toDesktop += ".xml";

			try
			{
				using (StreamWriter writer = new StreamWriter(toDesktop, false, Encoding.UTF8))
					writer.Write(xml);
			}
			catch (UnauthorizedAccessException)
			{
				string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

				using (StreamWriter writer = new StreamWriter(Path.Combine(path, @"sync " + fileName + ".xml"), false, Encoding.UTF8))
					writer.Write(xml);
			}
		}
	}
}
