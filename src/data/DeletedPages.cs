/*
 * Records and removes rows in a DeletedPages table on the shared SQLite connection, keyed by
 * course id and page number. The constructor prepares two parameterized commands once, and Insert
 * and Delete reuse them. Those methods only set parameter values and hand the command to the
 * shared SQLite instance to run. Dispose releases both commands, after which Insert and Delete
 * would fail on the null commands.
 */
using System;
using DORDANOR.data.course.items;
using DORDANOR.data.database;

namespace DORDANOR.data {
	internal class DeletedPages : IDisposable {
		private System.Data.SQLite.SQLiteCommand cmdInsert;
		private System.Data.SQLite.SQLiteCommand cmdDelete;

		public DeletedPages() {
			SQLite dba = SQLite.getInstance();
			cmdInsert = new System.Data.SQLite.SQLiteCommand
				("INSERT OR REPLACE INTO DeletedPages VALUES($cid, $pageNum, $date, $parentNum, $prevNum)",
				 dba.Connection);
			cmdInsert.Parameters.Add("cid", System.Data.DbType.Int32);
			cmdInsert.Parameters.Add("pageNum", System.Data.DbType.Int32);
			cmdInsert.Parameters.Add("date", System.Data.DbType.DateTime);
			cmdInsert.Parameters.Add("parentNum", System.Data.DbType.Int32);
			cmdInsert.Parameters.Add("prevNum", System.Data.DbType.Int32);
			cmdDelete = new System.Data.SQLite.SQLiteCommand
				("DELETE FROM DeletedPages WHERE CourseId = $cid and PageNum = $pageNum", dba.Connection);
			cmdDelete.Parameters.Add("cid", System.Data.DbType.Int32);
			cmdDelete.Parameters.Add("pageNum", System.Data.DbType.Int32);
		}
		
		public void Insert(int cid, ItemNode item) {
			SQLite dba = SQLite.getInstance();
			cmdInsert.Parameters["cid"].Value = cid;
			cmdInsert.Parameters["pageNum"].Value = item.pageNum;
			// The deletion time is taken from the local clock.
			cmdInsert.Parameters["date"].Value = DateTime.Now;
			// A missing parent or previous node is stored as 0, so 0 stands for none in both
			// columns.
			cmdInsert.Parameters["parentNum"].Value = item.Parent != null ? item.Parent.pageNum : 0;
			cmdInsert.Parameters["prevNum"].Value = item.PrevNode != null ? item.PrevNode.pageNum : 0;
			dba.setCommand(cmdInsert);
			dba.executeNonQuery();
		}
		
		public void Delete(int cid, int pageNum) {
			SQLite dba = SQLite.getInstance();
			cmdDelete.Parameters["cid"].Value = cid;
			cmdDelete.Parameters["pageNum"].Value = pageNum;
			dba.setCommand(cmdDelete);
			dba.executeNonQuery();
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Only the managed path frees the commands, and setting them to null makes a second
		/// Dispose call do nothing.
		/// </summary>
		private void Dispose(bool disposing) {
			if (disposing) {
				if (cmdInsert != null) {
					cmdInsert.Dispose();
					cmdInsert = null;
				}
				if (cmdDelete != null) {
					cmdDelete.Dispose();
					cmdDelete = null;
				}
			}
		}
	}
}
