namespace DORDANOR.data.Windows7
{
    /// <summary>
    /// The progress that the program's button in the task bar shows: a value in percent, or a
    /// state of unknown length. Where the desktop draws no progress on task bar buttons (as on
    /// Linux) it is only kept here.
    /// </summary>
    public class Taskbar
    {
        private bool indeterminate;
        private int progressValue;

        public bool Indeterminate
        {
            set { indeterminate = value; }
        }

        public int ProgressValue
        {
            set { progressValue = value; }
        }
    }
}
