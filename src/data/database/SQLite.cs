/*
 * Wraps System.Data.SQLite with one connection per managed thread; getInstance creates it from the
 * static Path and Password, which must be set before the first call. Each instance holds a single
 * current command: prepareQuery or setCommand replaces it, addParam fills its parameters, and the
 * execute and insert methods run it. Those runs take one static lock, also used by getInstance and
 * Close, so statements from different threads never run at the same moment. Close disposes every
 * connection and empties the map, so the next getInstance opens a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;

namespace DORDANOR.data.database
{
    public class SQLite
    {
        private static object lockObj = new object();
        private SQLiteConnection conn;
        private SQLiteCommand cmd;
        /// <summary>
        /// Keyed by managed thread id; an entry stays until Close.
        /// </summary>
        private static Dictionary<int, SQLite> instances = new Dictionary<int, SQLite>(4);
        private static string _path;
        private static string _password;


        public SQLiteConnection Connection
        {
            get { return conn; }
        }


        /// <summary>
        /// SQLite database file
        /// </summary>
        public static string Path
        {
            get { return _path; }
            set { _path = value; }
        }


        public static string Password
        {
            get { return _password; }
            set { _password = value; }
        }



        /// <summary>
        /// The dictionary is accessed under the shared lock, so threads calling this at once for the
        /// first time do not race on Add.
        /// </summary>
        public static SQLite getInstance()
        {
            int tid = Thread.CurrentThread.ManagedThreadId;

            lock (lockObj)
            {
                if (instances.ContainsKey(tid))
                    return instances[tid];

                SQLite sql = new SQLite();
                // Registered each time a new instance is created, before it is stored.
                SQLiteFunction.RegisterFunction(typeof(SQLiteStripAccentsScalar));
                instances.Add(tid, sql);
                return sql;
            }
        }



        private SQLite()
        {
            SQLiteConnectionStringBuilder connString = new SQLiteConnectionStringBuilder();
            connString.DataSource = _path;
            connString.Password = _password;
            connString.DefaultTimeout = 3000;

            // Establish a connection to SQLite database
            try
            {
                string connStr = connString.ToString();
                conn = new SQLiteConnection(connStr);
                conn.Open();

                // Runs through executeNonQuery(string), which sets cmd, so a new instance already
                // has a current command.
                executeNonQuery("PRAGMA cache_size=10000");
            }
            catch (Exception ex)
            {
                MessageBox.Show(Txt.get("learn.error.connection"));
                // The exception leaves getInstance before instances.Add, so no broken instance is
                // stored and the next call tries again.
                throw ex;
            }
        }



        /// <summary>
        /// Any exception is swallowed.
        /// </summary>
        public static void Close()
        {
            try
            {
                lock (lockObj)
                {
                    foreach (SQLite sql in instances.Values)
                    {
                        sql.conn.Close();
                        sql.conn.Dispose();
                        sql.conn = null;
                    }

                    instances.Clear();
                }
            }
            catch (Exception)
            {
            }
        }



        public static bool Exists()
        {
            // Returns true only when the directory exists and the first file matching the name
            // there is not empty.
            DirectoryInfo dir = new DirectoryInfo(System.IO.Path.GetDirectoryName(Path));
            if (!dir.Exists)
                return false;
            FileInfo[] files = dir.GetFiles(System.IO.Path.GetFileName(Path));

            if (files != null && files.Length > 0 && files[0].Length > 0)
                return true;

            return false;
        }
        


        public SQLiteCommand prepareQuery(string sql)
        {
            cmd = new SQLiteCommand(sql, conn);
            return cmd;
        }


        public void setCommand(SQLiteCommand command)
        {
            cmd = command;
            cmd.Connection = conn;
        }
        

        /// <summary>
        /// Only ExecuteReader runs inside the lock; the caller reads the rows afterwards.
        /// </summary>
        public SQLiteDataReader executeReader()
        {
            SQLiteDataReader dr;
            lock (lockObj)
            {
                dr = cmd.ExecuteReader();
            }
            
            return dr;
        }



        public int executeInt()
        {
            object value = null;

            lock (lockObj)
            {
                value = cmd.ExecuteScalar();
            }
            

            // Integer scalars such as COUNT(*) arrive as long and are narrowed to int; NULL or no
            // row gives 0.
            if (value == null || value == DBNull.Value)
                return 0;
            return (int)((long)value);
        }



        public object executeScalar()
        {
            object value;

            lock (lockObj)
            {
                value = cmd.ExecuteScalar();
            }

            return value;
        }



        public int executeInt(string sql)
        {
            prepareQuery(sql);
            return executeInt();
        }



        public int executeNonQuery()
        {
            int result;

            lock (lockObj)
            {
                result = cmd.ExecuteNonQuery();
            }

            return result;
        }

        
        
        public int executeNonQuery(string sql)
        {
            prepareQuery(sql);
            return executeNonQuery();
        }


        
        public int insert()
        {
            int rowId;

            lock (lockObj)
            {
                cmd.ExecuteNonQuery();
                // A separate command reads the row id, so the insert statement and its parameters
                // are kept.
                using (SQLiteCommand idCmd = new SQLiteCommand("SELECT last_insert_rowid()", conn))
                    rowId = (int)((long)idCmd.ExecuteScalar());
            }

            return rowId;
        }


        
        public int insert(string sql)
        {
            prepareQuery(sql);
            return insert();
        }


        
        public void clearParams()
        {
            cmd.Parameters.Clear();
        }



        public void addParam(SQLiteParameter param)
        {
            cmd.Parameters.Add(param);
        }


        /// <summary>
        /// A name already present has its value overwritten instead of being added twice, so a
        /// prepared command can be run again with new values.
        /// </summary>
        public void addParam(string name, object value)
        {
            if (cmd.Parameters.Contains(name))
            {
                cmd.Parameters[name].Value = value;
                return;
            }

            cmd.Parameters.Add(new SQLiteParameter(name, value));
        }



        /// <summary>
        /// Unlike the two-argument overload, this one always adds a parameter.
        /// </summary>
        public void addParam(string name, DbType type, object value)
        {
            SQLiteParameter param = new SQLiteParameter(name, type);
            param.Value = value;
            cmd.Parameters.Add(param);
        }


        
        public SQLiteTransaction beginTransaction()
        {
            // Not taken under the lock.
            return conn.BeginTransaction();
        }


        
        public void commitTransaction(SQLiteTransaction trans)
        {
            if (trans != null)
            {
                trans.Commit();
                trans.Dispose();
            }
        }


        
        public void rollbackTransaction(SQLiteTransaction trans)
        {
            try
            {
                // A transaction whose connection is already gone, or that was already committed
                // and disposed, is skipped, and SQLite errors from the rollback are ignored.
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                    trans.Dispose();
                    trans = null;
                }
            }
            catch(SQLiteException)
            {
            }
            catch(ObjectDisposedException)
            {
            }
        }
        
        

        /// <summary>
        /// Write-only: true selects synchronous=NORMAL and false selects OFF.
        /// </summary>
        public bool synchronized
        {
            set
            {
                if (value == true)
                    executeNonQuery("PRAGMA synchronous=NORMAL");
                else
                    executeNonQuery("PRAGMA synchronous=OFF");
            }
        }



        public void vacuumDatabase()
        {
            // Replaces the current command, so any statement prepared earlier and its parameters
            // are lost.
            cmd = new SQLiteCommand("VACUUM", conn);

            lock (lockObj)
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
