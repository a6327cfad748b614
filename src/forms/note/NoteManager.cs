/*
 * Stores one positioned text note per course page in the SQLite Notes table through three prepared
 * commands that are static and reused on every call. Load reads a note, Save writes it with an
 * insert-or-replace and turns blank text into a delete, and Delete removes the row. Each call
 * first binds its command to the connection of the shared SQLite instance. Calls with a course id
 * or page number of zero or less do nothing.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;

namespace DORDANOR.forms.note
{
  static class NoteManager
  {
      /// <summary>
      /// Always returns a Note. When the ids are not positive or no row matches, it is the freshly
      /// constructed object with whatever defaults Note's constructor gives, so a missing note is
      /// not signalled by null.
      /// </summary>
      public static Note Load(int courseId, int pageNum)
      {
          Note note = new Note();
          if (courseId > 0 && pageNum > 0)
          {
              var cnn = data.database.SQLite.getInstance();
              // The command objects are shared between calls, so the parameters from the previous
              // call must be cleared before new ones are bound.
              cmdLoad.Parameters.Clear();
              cmdLoad.Connection = cnn.Connection;
              cmdLoad.Parameters.AddWithValue("CourseId", courseId);
              cmdLoad.Parameters.AddWithValue("PageNum", pageNum);

              using (var reader = cmdLoad.ExecuteReader())
                  if (reader.Read())
                  {
                      note.CourseId = courseId;
                      note.PageNum = pageNum;
                      // Column indexes follow the order of the SELECT in cmdLoad: X, Y, Text,
                      // Visible, Width, Height.
                      note.X = reader.GetInt32(0);
                      note.Y = reader.GetInt32(1);
                      note.Text = reader.GetString(2);
                      note.Visible = reader.GetBoolean(3);
                      note.Width = reader.GetInt32(4);
                      note.Height = reader.GetInt32(5);
                  }
          }
          return note;
      }

      public static void Save(Note note)
      {
          if (note == null) return;
          Save(note.CourseId, note.PageNum, note.X, note.Y, note.Text, note.Visible, note.Width, note.Height);
      }

      public static void Save(int courseId, int pageNum, int x, int y, string text, bool visible, int width, int height)
      {
          if (courseId > 0 && pageNum > 0)
          {
              // Blank text removes the note instead of storing it. For example, text "   " trims
              // to empty and deletes the row for that course and page.
              if (text == null || text.Trim() == String.Empty)
              {
                  Delete(courseId, pageNum);
                  return;
              }

              var cnn = data.database.SQLite.getInstance();
              cmdInsert.Parameters.Clear();
              cmdInsert.Connection = cnn.Connection;
              cmdInsert.Parameters.AddWithValue("CourseId", courseId);
              cmdInsert.Parameters.AddWithValue("PageNum", pageNum);
              cmdInsert.Parameters.AddWithValue("X", x);
              cmdInsert.Parameters.AddWithValue("Y", y);
              // Text is stored trimmed, so "  hi " is saved as "hi".
              cmdInsert.Parameters.AddWithValue("Text", text.Trim());
              cmdInsert.Parameters.AddWithValue("Visible", visible);
              cmdInsert.Parameters.AddWithValue("Width", width);
              cmdInsert.Parameters.AddWithValue("Height", height);
              // INSERT OR REPLACE overwrites an existing row only when it conflicts on a unique
              // key of Notes; that key is what keeps one row per course and page.
              cmdInsert.ExecuteNonQuery();
          }
      }

      public static bool Delete(int courseId, int pageNum)
      {
          if (courseId > 0 && pageNum > 0)
          {
              var cnn = data.database.SQLite.getInstance();
              cmdDelete.Parameters.Clear();
              cmdDelete.Connection = cnn.Connection;
              cmdDelete.Parameters.AddWithValue("CourseId", courseId);
              cmdDelete.Parameters.AddWithValue("PageNum", pageNum);
              // True only when at least one row was removed. Invalid ids also return false.
              return (cmdDelete.ExecuteNonQuery() > 0);
          }
          return false;
      }

      private static SQLiteCommand cmdLoad = new SQLiteCommand(
          "SELECT X, Y, Text, Visible, Width, Height FROM Notes " +
          "WHERE CourseId = $CourseId AND PageNum = $PageNum");

      private static SQLiteCommand cmdInsert = new SQLiteCommand(
          "INSERT OR REPLACE INTO Notes (CourseId, PageNum, X, Y, Text, Visible, Width, Height) " + 
          "VALUES ($CourseId, $PageNum, $X, $Y, $Text, $Visible, $Width, $Height)");

      private static SQLiteCommand cmdDelete = new SQLiteCommand(
          "DELETE FROM Notes WHERE CourseId = $CourseId AND PageNum = $PageNum");          
  }
}
