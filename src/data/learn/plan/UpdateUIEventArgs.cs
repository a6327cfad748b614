/*
 * Event data carrying one MODE value, fixed at construction and read-only afterwards, that tells a
 * listener which user-interface change to make, such as starting an exam or showing a note.
 */
using System;

namespace DORDANOR.data.learn.plan
{
    public class UpdateUIEventArgs : EventArgs
    {
        private MODE _mode;

        public enum MODE
        {
            EXAM_START,
            EXAM_STOP,
            UPDATE_TITLE,
            SHOW_TOC,
            HIDE_TOC,
            EXIT_PHRASES,
            SHOW_NOTE
        }

        public UpdateUIEventArgs(MODE mode)
        {
            _mode = mode;
        }

        public MODE Mode
        {
            get
            {
                return _mode;
            }
        }
    }
}
