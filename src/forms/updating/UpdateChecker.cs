/*
 * Checks for program updates on a background thread and offers an update dialog on the main form.
 * check starts the background check once the stored update date has passed. It then either opens
 * the dialog at once, when the UPDATE command-line argument is present, or asks the user. The
 * thread saves whether an update exists in Reg.options, downloads RSS entries and finally calls
 * askUser, which moves itself onto the UI thread with Invoke.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using DORDANOR.data.registry;
using DORDANOR.data;

namespace DORDANOR.forms.updating
{
    public class UpdateChecker
    {
        /// <summary>
        /// Static, so all instances share it; it is set only after the user accepts the prompt,
        /// after which no further prompt appears in this process.
        /// </summary>
        private static bool userAsked = false;

        private IWin32Window owner = null;
        private DORDANOR.data.learn.plan.interfaces.ICourseList mgr = null;

        public UpdateChecker(IWin32Window owner, DORDANOR.data.learn.plan.interfaces.ICourseList mgr)
        {
            this.owner = owner;
            this.mgr = mgr;
        }

        public void check()
        {
            // CompareTo is positive only when now is later than the stored date.
            if (DateTime.Now.CompareTo(Reg.options.updateDate) > 0)
            {
                // IsBackground lets the process exit without waiting for the network request.
                new Thread(new ThreadStart(checkThread)) { IsBackground = true }.Start();
            }

            if (CmdArguments.Contains(CmdArguments.UPDATE))
            {
                using (UpdateForm dlg = new UpdateForm(mgr, true))
                {
                    dlg.ShowDialog(owner);
                }
            }
            else if (!userAsked)
            {
                // This runs without waiting for the thread, so it only reacts to availability
                // saved by an earlier check; the thread calls askUser again when it finishes.
                askUser();
            }
        }

        public void checkNow()
        {
            new Thread(new ThreadStart(checkThread)) { IsBackground = true }.Start();
        }

        private void checkThread()
        {
            try
            {
                // The date is moved a week ahead before the request, so even a failed request
                // postpones the next automatic check by seven days.
                Reg.options.updateDate = DateTime.Now.AddDays(7d);
                UpdateRequestEx request = new UpdateRequestEx(mgr);
                byte[] data = request.send();

                // An empty response leaves updateAvailable at its earlier value.
                if (data.Length > 0)
                {
                    UpdateResultEx update = new UpdateResultEx(data, mgr);
                    if (update.isUpdateAvailable())
                    {
                        Reg.options.updateAvailable = true;
                    }
                }

                // rss
                DORDANOR.data.rss.RssEntryList list = new DORDANOR.data.rss.RssEntryList(Reg.personal.uiLang);
                list.download();
            }
            catch (Exception)
            {
                // catch all
            }
            finally
            {
                // finally also runs after a swallowed exception, so the new date is saved and
                // askUser still runs.
                Reg.options.save();
                askUser();
            }
        }

        private delegate void askUserCallback();
        private void askUser()
        {
            if (Txt.MainForm == null)
            {
                return;
            }
            else if (UpdateForm.IsOpened || userAsked)
            {
                // update window already opened 
                return;
            }
            else if (Txt.MainForm.InvokeRequired)
            {
                askUserCallback d = new askUserCallback(askUser);
                // Invoke blocks this worker thread until askUser has run on the UI thread,
                // including any modal dialog it shows.
                Txt.MainForm.Invoke(d);
            }
            else
            {
                try
                {
                    if (Reg.options.updateAvailable)
                    {
                        // The flag is cleared and saved before the question, so answering No does
                        // not prompt again until a later check finds an update.
                        Reg.options.updateAvailable = false;
                        Reg.options.save();
                        if (DialogResult.Yes == Txt.MessageRequest_Yes(Txt.get("update.info.new-available")))
                        {
                            using (UpdateForm dlg = new UpdateForm(mgr, true))
                            {
                                userAsked = true;
                                dlg.ShowDialog(Txt.MainForm);
                            }
                        }
                    }
                }
                catch (Exception e) { Txt.logException(e); }
            }
        }
    }
}
