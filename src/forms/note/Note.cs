/*
 * Data holder for a note tied to a course id and page number, with its text, visibility, position
 * and size. The properties read and write the fields directly, except the X and Y setters, which
 * clamp to 0 through 10000. The full constructor and Clear bypass that clamp. IsEmpty reports
 * whether the note lacks a course, a page or any text.
 */
namespace DORDANOR.forms.note
{
    using System;

    public class Note
    {
        private int courseId, pageNum, x, y;
        private string text;
        private bool visible;
        private int width, height;

        #region акцессоры
        public int CourseId
        {
            get { return courseId; }
            set { courseId = value; }
        }

        public int PageNum
        {
            get { return pageNum; }
            set { pageNum = value; }
        }

        public int X
        {
            get { return x; }
            // Example: -5 stores 0, and 12000 stores 10000.
            set { x = Math.Min(10000, Math.Max(0, value)); }
        }

        public int Y
        {
            get { return y; }
            set { y = Math.Min(10000, Math.Max(0, value)); }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        #endregion

        public Note()
        {
            Clear();
        }

        /// <summary>
        /// Values go straight into the fields, so x and y are not clamped here and text may be
        /// null.
        /// </summary>
        public Note(int courseId, int pageNum, int x, int y, string text, bool visible, int width, int height)
        {
            this.courseId = courseId;
            this.pageNum = pageNum;
            this.x = x;
            this.y = y;
            this.text = text;
            this.visible = visible;
            this.width = width;
            this.height = height;
        }

        public void Clear()
        {
            courseId = 0;
            pageNum = 0;
            x = 0;
            y = 0;
            text = string.Empty;
            visible = false;
            height = 0;
            width = 0;
        }

        /// <summary>
        /// A zero id or page counts as unset, as does whitespace-only text, so a freshly cleared
        /// note is empty. A null text makes Trim throw.
        /// </summary>
        public bool IsEmpty()
        {
            if (courseId == 0) return true;
            if (pageNum == 0) return true;
            if (text.Trim() == String.Empty) return true;
            return false;
        }
    }
}
