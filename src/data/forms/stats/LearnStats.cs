/*
 * Keeps one day's learning counters for a course in the LearnStats table, keyed by mc.id and
 * mc.today. The constructor prepares a load, an insert and an update command, then reads the day's
 * row. If there is no row, it inserts one seeded from counts over the Items table and reads it
 * back. After that, the add_ methods change the counters in memory and each one writes the whole
 * set back at once through update. All database work goes through the shared SQLite instance,
 * which holds one current command at a time, so each method sets its command and runs it
 * immediately.
 */
using System.Data;
using System.Data.SQLite;
using DORDANOR.data.database;
using DORDANOR.data.learn.items;
using DORDANOR.data.course.items;

using DORDANOR.data.learn.course;

namespace DORDANOR.data.forms.stats
{
	/// <summary>
	/// Must be disposed to release its three prepared commands. load, insert and update read
	/// mc.today again on every call, so they always target whichever day the course reports at that
	/// moment.
	/// </summary>
	class LearnStats : System.IDisposable
	{
		MemoCourse mc;
		private SQLiteCommand cmdLoad;
		private SQLiteCommand cmdInsert;
		private SQLiteCommand cmdUpdate;

		// To store data
		private int allPagesDone;
		/// <summary>
		/// These six fields mirror the row's numeric columns in the order load reads them. They
		/// change only in memory and are saved together by update.
		/// </summary>
		private int newPagesDone;
		private int repsDone;
		private int repsLeft;
		private int lapses;
		private int allRepsDone;

		// on init data are loaded from the database or inserted when not existing
		// no add or remove operations

		public LearnStats(MemoCourse _mc)
		{
			this.mc = _mc;

			this.allPagesDone = 0;
			this.newPagesDone = 0;
			this.repsDone = 0;
			this.repsLeft = 0;
			this.lapses = 0;
			this.allRepsDone = 0;

			SQLite db = SQLite.getInstance();

			// LOAD
			this.cmdLoad = new SQLiteCommand(
				"SELECT AllPagesDone, NewPagesDone, RepsDone, RepsLeft, Lapses, AllRepsDone FROM LearnStats WHERE CourseId = $cid AND Day = $day"
				, db.Connection);
			this.cmdLoad.Parameters.Add("cid", DbType.Int32);
			this.cmdLoad.Parameters.Add("day", DbType.Int32);

			// INSERT
			this.cmdInsert = new SQLiteCommand(
				"INSERT OR REPLACE INTO LearnStats VALUES ($cid, $day, $allPagesDone, 0, 0, $repsLeft, 0, $allRepsDone)"
				, db.Connection);
			this.cmdInsert.Parameters.Add("cid", DbType.Int32);
			this.cmdInsert.Parameters.Add("day", DbType.Int32);
			this.cmdInsert.Parameters.Add("allPagesDone", DbType.Int32);
			this.cmdInsert.Parameters.Add("repsLeft", DbType.Int32);
			this.cmdInsert.Parameters.Add("allRepsDone", DbType.Int32);

			// UPDATE
			this.cmdUpdate = new SQLiteCommand(
				"UPDATE LearnStats SET AllPagesDone = $allPagesDone, NewPagesDone = $newPagesDone, RepsDone = $repsDone, RepsLeft = $repsLeft, Lapses = $lapses, AllRepsDone = $allRepsDone WHERE CourseId = $cid AND Day = $day"
				, db.Connection);
			this.cmdUpdate.Parameters.Add("cid", DbType.Int32);
			this.cmdUpdate.Parameters.Add("day", DbType.Int32);
			this.cmdUpdate.Parameters.Add("allPagesDone", DbType.Int32);
			this.cmdUpdate.Parameters.Add("newPagesDone", DbType.Int32);
			this.cmdUpdate.Parameters.Add("repsDone", DbType.Int32);
			this.cmdUpdate.Parameters.Add("repsLeft", DbType.Int32);
			this.cmdUpdate.Parameters.Add("lapses", DbType.Int32);
			this.cmdUpdate.Parameters.Add("allRepsDone", DbType.Int32);

			// If the row is missing, insert seeds it and load runs again to fill the fields. If
			// the insert affects no rows, every counter stays at zero.
			if (!load())
				if (insert())
					load();
		}

		public void add_NewPageDone(byte grade, bool isRepeatible)
		{
			newPagesDone++;
			allPagesDone++;

			// A grade below 5 counts as a lapse. For example, grade 3 on a repeatable page raises
			// newPagesDone, allPagesDone, lapses and allRepsDone by one each.
			if (grade < 5)
				lapses++;

			if (isRepeatible)
				allRepsDone++;

			update();
		}

		public void add_RepDone(byte grade)
		{
			repsDone++;
			// Each repetition moves one unit from repsLeft to repsDone, so their sum stays what it
			// was before the call.
			repsLeft--;

			if (grade < 5)
				lapses++;

			update();
		}

		private bool load()
		{
			SQLite db = SQLite.getInstance();

			((SQLiteParameter)this.cmdLoad.Parameters["cid"]).Value = this.mc.id;
			((SQLiteParameter)this.cmdLoad.Parameters["day"]).Value = this.mc.today;

			db.setCommand(this.cmdLoad);
			// The using block closes the reader before the constructor can go on to run insert
			// through the same shared instance.
			using (SQLiteDataReader reader = db.executeReader())
			{
				if (reader.Read())
				{
					this.allPagesDone = reader.GetInt32(0);
					this.newPagesDone = reader.GetInt32(1);
					this.repsDone = reader.GetInt32(2);
					this.repsLeft = reader.GetInt32(3);
					this.lapses = reader.GetInt32(4);
					this.allRepsDone = reader.GetInt32(5);

					return true;
				}
			}
			// No row matches this course and day, so the fields keep their current values and the
			// constructor decides whether to insert.
			return false;
		}

		private bool insert()
		{
			SQLite db = SQLite.getInstance();

			// Seeds the new row from Items. For example, 40 items with LastRepetition above 0, 12
			// repeatable items due by today and 30 repeatable items already repeated give the row
			// (cid, today, 40, 0, 0, 12, 0, 30).
			int totalDonePages = countAllPagesDone(this.mc.id);
			int totalReps = countRepetitions(this.mc.id);
			int totalRepsDone = countRepetitionsDone(this.mc.id);

			((SQLiteParameter)this.cmdInsert.Parameters["cid"]).Value = this.mc.id;
			((SQLiteParameter)this.cmdInsert.Parameters["day"]).Value = this.mc.today;
			((SQLiteParameter)this.cmdInsert.Parameters["allPagesDone"]).Value = totalDonePages;
			((SQLiteParameter)this.cmdInsert.Parameters["repsLeft"]).Value = totalReps;
			((SQLiteParameter)this.cmdInsert.Parameters["allRepsDone"]).Value = totalRepsDone;

			db.setCommand(this.cmdInsert);
			// The VALUES list names no columns, so it depends on the table's column order.
			// NewPagesDone, RepsDone and Lapses start at 0. The method reports success when at
			// least one row was affected.
			return (db.executeNonQuery() > 0);
		}

		private void update()
		{
			SQLite db = SQLite.getInstance();

			((SQLiteParameter)this.cmdUpdate.Parameters["cid"]).Value = this.mc.id;
			((SQLiteParameter)this.cmdUpdate.Parameters["day"]).Value = this.mc.today;
			((SQLiteParameter)this.cmdUpdate.Parameters["allPagesDone"]).Value = this.allPagesDone;
			((SQLiteParameter)this.cmdUpdate.Parameters["newPagesDone"]).Value = this.newPagesDone;
			((SQLiteParameter)this.cmdUpdate.Parameters["repsDone"]).Value = this.repsDone;
			((SQLiteParameter)this.cmdUpdate.Parameters["repsLeft"]).Value = this.repsLeft;
			((SQLiteParameter)this.cmdUpdate.Parameters["lapses"]).Value = this.lapses;
			((SQLiteParameter)this.cmdUpdate.Parameters["allRepsDone"]).Value = this.allRepsDone;

			db.setCommand(this.cmdUpdate);
			// The affected-row count is ignored; the statement only changes a row that already
			// exists for this course and day.
			db.executeNonQuery();
		}

		private int countAllPagesDone(int cid)
		{
			SQLite db = SQLite.getInstance();
			db.prepareQuery("SELECT COUNT(*) FROM Items WHERE CourseId = $cid AND LastRepetition > 0");
			db.addParam("cid", cid);
			return db.executeInt();
		}

		private int countRepetitions(int cid)
		{
			SQLite db = SQLite.getInstance();
			// Counts enabled repeatable items in memorized or final-drill status whose next
			// repetition falls on or before mc.today; this count seeds repsLeft.
			db.prepareQuery("SELECT COUNT(*) FROM Items WHERE CourseId = $cid AND NOT Disabled AND Type = $type AND Status IN ($status1, $status2) AND NextRepetition <= $date");
			db.addParam("cid", cid);
			db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
			db.addParam("status1", ITEM_STATUS.MEMORIZED);
			db.addParam("status2", ITEM_STATUS.FINAL_DRILL);
			db.addParam("date", mc.today);

			// count all
			return db.executeInt();
		}

		private int countRepetitionsDone(int cid)
		{
			SQLite db = SQLite.getInstance();
			// Uses the same item filter as countRepetitions but has no date test and counts only
			// items repeated at least once; this count seeds allRepsDone.
			db.prepareQuery("SELECT COUNT(*) FROM Items WHERE CourseId = $cid AND NOT Disabled AND Type = $type AND Status IN ($status1, $status2) AND LastRepetition > 0");
			db.addParam("cid", cid);
			db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
			db.addParam("status1", ITEM_STATUS.MEMORIZED);
			db.addParam("status2", ITEM_STATUS.FINAL_DRILL);

			// count all
			return db.executeInt();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Each command is disposed and then set to null, so a second Dispose call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.cmdInsert != null)
				{
					this.cmdInsert.Dispose();
					this.cmdInsert = null;
				}

				if (this.cmdLoad != null)
				{
					this.cmdLoad.Dispose();
					this.cmdLoad = null;
				}

				if (this.cmdUpdate != null)
				{
					this.cmdUpdate.Dispose();
					this.cmdUpdate = null;
				}
			}
		}

		#endregion
	}
}
