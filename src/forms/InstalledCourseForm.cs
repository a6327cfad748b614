/*
 * Dialog that lists course packages found on the machine as checkable items, plus buttons to open
 * a package file or create a new course. The buttons return different DialogResult values: OK for
 * the checked list, Yes for Open, Retry for New, Cancel to dismiss. The caller shows the form
 * modally and then calls ProcessResult, which acts on that result and passes each chosen course
 * path to the host's subscribe method. checkInstalledCourses does all of this, but only when the
 * options registry has a newer install date than the personal one.
 */
using System.IO;
using System.Windows.Forms;

using DORDANOR.data;
using DORDANOR.data.registry;
using DORDANOR.data.files;
using DORDANOR.controllers;
using DORDANOR.forms.settings;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.learn.plan;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course;


namespace DORDANOR.forms
{
    public partial class InstalledCourseForm : CustomForm
    {
        #region Static Values
        /// <summary>
        /// Static, so every instance in the process shares it; the folder last chosen in the
        /// open-file dialog is reused the next time that dialog appears.
        /// </summary>
        static string lastPath;
        #endregion Static Values

        #region Variables & Properties

        private ICourseList host;
        private ICourseData data;

        /// <summary>
        /// Created once in the constructor and reused across ProcessResult calls; it is released in
        /// Dispose.
        /// </summary>
        private OpenFileDialog openCourseDialog;

        #endregion Variables & Properties

        #region Constructor

        public InstalledCourseForm(ICourseList host, ICourseData data)
        {
            InitializeComponent();
            InitializeForm(panel);

            this.host = host;
            this.data = data;

            // add installedCourses info
            courses.SuspendLayout();
            courses.Items.Clear();

            // Entries whose path is null are skipped, so the list can be empty even when the host
            // reports installed courses. The list box is sorted, so items appear in the list's own
            // sort order rather than array order.
            LearnManager.CoursePath[] paths = host.getInstalledCourses(false);
            foreach (LearnManager.CoursePath path in paths)
            {
                if (path.path != null)
                {
                    courses.Items.Add(path);
                }
            }

            courses.ResumeLayout(true);

            // create for later use
            openCourseDialog = new OpenFileDialog();
            openCourseDialog.DefaultExt = @"smpak";
            openCourseDialog.Title = Txt.get("learn.title.select-course");
            openCourseDialog.Filter = Txt.get("learn.misc.select-filter");
            // The filter and title are localized strings, looked up once here.
            openCourseDialog.ReadOnlyChecked = true;

            // Only the first instance sets the starting folder; later instances keep whatever the
            // user last browsed to.
            if (lastPath == null)
            {
                lastPath = Storage.defaultPath;
            }
        }

        #endregion Constructor

        #region GUI events

        /// <summary>
        /// Gdy użytkownik zatwierdzi swój wybór
        /// </summary>
        private void courses_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Any check-state change enables OK; nothing here disables it again if every item is
            // later unchecked.
            bOK.Enabled = true;
        }

        /// <summary>
        /// Gdy użytkownik kliknie na pozycję
        /// </summary>
        private void courses_MouseClick(object sender, MouseEventArgs e)
        {
            // zaztacza wybraną pozycję
            if (courses.SelectedIndices != null && courses.SelectedIndices.Count > 0)
            {
                // A click anywhere in the list toggles the first selected item, so one click is
                // enough to check or uncheck an entry.
                int ind = courses.SelectedIndices[0];
                courses.SetItemChecked(ind, !courses.GetItemChecked(ind));
            }
        }

        #endregion GUI events

        #region Results

        /// <summary>
        /// Obsługuje wynik okna - okno nie jest wtedy
        /// zamykane
        /// </summary>
        public void ProcessResult()
        {
            string path = null;
            // The designer maps OK to the checked list, Yes to Open, Retry to New and Cancel to
            // dismiss, so the branches below line up with those buttons.
            switch(DialogResult)
            {
                case DialogResult.OK:

                    // dla każdego z zaznaczonych kursów
                    for (int i = 0; i < courses.Items.Count; i++)
                    {
                        if (courses.GetItemChecked(i))
                        {
                            LearnManager.CoursePath fname;
                            // Repeats until the file exists or the user gives up, so a course on
                            // removable media can be inserted and retried.
                            while (true)
                            {
                                fname = (LearnManager.CoursePath)courses.Items[i];

                                // jeżeli plik nie istnieje - wiadom obserwatora 
                                // i zapytaj się czy użytkownik chce mu podać nową
                                // lokalizację ?
                                if (File.Exists(fname.fullPath))
                                {
                                    // dodaj kurs do swoich
                                    bool selected = i == courses.Items.Count - 1;
                                    // selected is true only when i is the list's last index. If
                                    // that last entry is unchecked, no subscribed course is passed
                                    // as selected.
                                    this.host.subscribe(fname.fullPath, fname.name, selected);
                                    break;
                                }
                                // prosi o podanie lustra/dysku CD z plikiem
                                // jeżeli się poddaje, to znikamy
                                else if (Txt.MessageRequest_OK(string.Format(Txt.get("learn.request.insert_disk"), fname.name)) == DialogResult.Cancel)
                                {
                                    // Cancel in the insert-disk prompt skips this course only; any
                                    // other answer loops back and checks the file again.
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case DialogResult.Retry:
                    // pozwól użytkownikowi stworzyć
                    // nowy kurs
                    using (NewCourseForm form = new NewCourseForm(host))
                    {
                        DialogResult dr = form.ShowDialog((IWin32Window)host);
                        if (dr == DialogResult.OK)
                        {
                            if (form.path != null)
                            {
                                // The new course form returns a folder, and the package file name
                                // is appended to it. Example: folder X becomes X\course.smpak.
                                path = Path.Combine(form.path, "course.smpak");
                            }
                        }
                    }
                    break;

                case DialogResult.Yes:
                    openCourseDialog.RestoreDirectory = true;
                    openCourseDialog.FileName = null;
                    openCourseDialog.InitialDirectory = lastPath;
                    if (openCourseDialog.ShowDialog((IWin32Window)host) == DialogResult.OK)
                    {
                        path = openCourseDialog.FileName;
                        // Remembered only after a successful pick, so cancelling keeps the
                        // previous folder.
                        lastPath = Path.GetDirectoryName(path);
                    }
                    openCourseDialog.FileName = null;
                    break;

                case DialogResult.Ignore:
                    break;
            }

            // Reached from the Open and New branches. Each path is subscribed with a null name and
            // no selection flag.
            if (path != null)
            {
                this.host.subscribe(path, null);
            }
        }

        #endregion Results

        public static void checkInstalledCourses(ICourseList host, ICourseData data)
        {
            // The personal date is updated and saved before the dialog opens, so the dialog
            // appears once per new install date, even if the user cancels.
            if (Reg.options.lastInstallDate > Reg.personal.lastInstallDate)
            {
                Reg.personal.lastInstallDate = Reg.options.lastInstallDate;
                Reg.personal.save();

                // Skips the dialog when the host reports no installed courses at all.
                if (host.getInstalledCourses(false).Length > 0)
                {
                    using (InstalledCourseForm form = new InstalledCourseForm(host, data))
                    {
                        form.ShowDialog((IWin32Window)host);
                        form.ProcessResult();
                    }
                }
            }
        }

        /// <summary>
        /// The open-file dialog is disposed here along with the designer components, but only when
        /// disposing and components is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (openCourseDialog != null)
                {
                    openCourseDialog.Dispose();
                    openCourseDialog = null;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
