/*
 * Shows the note stored for one course page in a tool window owned by the main window, at an
 * offset from that window. ShowNote saves the note on display, then loads or creates the new one
 * and places it. Hiding the window saves text and size through NoteManager, and a user close
 * becomes a hide.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data.learn.items;

namespace DORDANOR.forms.note
{
    /// <summary>
    /// The sticky note of the current page, kept above the main window at its stored offset.
    /// The note is written to the Notes table whenever the window hides or another page's note
    /// is shown; a blank note is deleted.
    /// </summary>
    public class NoteForm : Form
    {
        public delegate void noteCloseDelegate();

        /// <summary>
        /// Raised when the user closes the note with the window's close button.
        /// </summary>
        public event noteCloseDelegate OnNoteClose;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox tText;

        private Form owner;
        private Note note;
        /// <summary>
        /// True while code sets the size or location, so NoteForm_LocationChanged does not record
        /// those moves as the user's offset.
        /// </summary>
        private bool placing;

        public NoteForm(Form owner)
        {
            InitializeComponent();
            this.owner = owner;
            this.Owner = owner;
        }

        public void ShowNote(MemoItem item, bool showEmpty)
        {
            // Saves the previous page's note before the field is replaced; on the first call note
            // is null and nothing is saved.
            saveNote();
            note = NoteManager.Load(item.courseId, item.pageNum);
            if (note.IsEmpty())
            {
                // With no stored note, a new one starts at offset 40, 80 with empty text and the
                // window's current size, and is visible only when showEmpty is set.
                note = new Note(item.courseId, item.pageNum, 40, 80, string.Empty, showEmpty, Width, Height);
            }
            else if (showEmpty)
            {
                note.Visible = true;
            }

            placing = true;
            tText.Text = note.Text;
            // A stored size of zero keeps the current window size.
            if (note.Width > 0 && note.Height > 0)
                Size = new Size(note.Width, note.Height);
            placing = false;
            RefreshLocation(true);
            Visible = note.Visible;
            if (Visible)
                tText.Focus();
        }

        public void CloseNote()
        {
            // The note is marked hidden before the window hides, so the save run by VisibleChanged
            // stores it as hidden. When the window is already hidden no event fires, so the note
            // is saved directly.
            if (note != null)
                note.Visible = false;
            if (Visible)
                Visible = false;
            else
                saveNote();
        }

        public bool IsEmptyNote()
        {
            return note == null || tText.Text.Trim() == string.Empty;
        }

        /// <summary>
        /// Puts the note back at its offset from the main window, inside the main window when
        /// keepInside is set.
        /// </summary>
        public void RefreshLocation(bool keepInside)
        {
            if (note == null)
                return;
            Point pos = new Point(owner.Left + note.X, owner.Top + note.Y);
            if (keepInside)
            {
                // Clamps the note into the owner's bounds: with the owner at Left 100 and Right
                // 900, a note 200 wide and an offset X of 750 gives 850, which is clamped to 700.
                pos.X = Math.Max(owner.Left, Math.Min(pos.X, owner.Right - Width));
                pos.Y = Math.Max(owner.Top, Math.Min(pos.Y, owner.Bottom - Height));
            }
            placing = true;
            Location = pos;
            placing = false;
        }

        private void saveNote()
        {
            if (note == null)
                return;
            note.Text = tText.Text;
            note.Width = Width;
            note.Height = Height;
            NoteManager.Save(note);
        }

        private void NoteForm_LocationChanged(object sender, EventArgs e)
        {
            if (placing || note == null || !Visible)
                return;
            note.X = Left - owner.Left;
            note.Y = Top - owner.Top;
        }

        private void NoteForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                saveNote();
        }

        private void NoteForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
            {
                saveNote();
                return;
            }
            // Cancelling keeps the form alive for the next ShowNote; closes for any other reason
            // only save.
            e.Cancel = true;
            CloseNote();
            if (OnNoteClose != null)
                OnNoteClose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.tText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tText
            // 
            this.tText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.tText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tText.Multiline = true;
            this.tText.Name = "tText";
            this.tText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tText.TabIndex = 0;
            // 
            // NoteForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.ClientSize = new System.Drawing.Size(200, 150);
            this.Controls.Add(this.tText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NoteForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Note";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NoteForm_FormClosing);
            this.LocationChanged += new System.EventHandler(this.NoteForm_LocationChanged);
            this.VisibleChanged += new System.EventHandler(this.NoteForm_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
