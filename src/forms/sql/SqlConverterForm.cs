using System;
using System.Threading;
using System.Windows.Forms;
using DORDANOR.data;

namespace DORDANOR.forms.sql
{
	/// <summary>
	/// The progress dialog of a CourseConverter job: when shown, it runs cc.process() on its own
	/// thread, shows the job's progress, asks the job's questions, and closes with the result the
	/// job gives to finished (Cancel if the job ends without one).
	/// </summary>
	public class SqlConverterForm : ProgressForm
	{
		private delegate void finishedCallback(DialogResult result);

		private ManualResetEvent userRequest;
		private bool isFinished;
		public DialogResult requestResult;

		public SqlConverterForm(CourseConverter cc, string title)
			: base(ProgressBarStyle.Blocks, false, title)
		{
			ExecuteMode = EXECUTE_MODE.ASYNC;
			ExecuteMethod = (arg) => {
				cc.process();
				if (!isFinished)
					finished(DialogResult.Cancel);
			};
			userRequest = cc.userRequest;
		}

		public void progress(string text, int done, int total)
		{
			setLabelText(text);
			setProgress(done, Math.Max(total, 1));
		}

		/// <summary>
		/// Asks OK/Cancel on the dialog's thread, keeps the answer in requestResult and lets the
		/// waiting job go on.
		/// </summary>
		public void request(string msg)
		{
			userRequest.Reset();
			requestResult = (DialogResult)Invoke(new Func<DialogResult>(() => Txt.MessageRequest_OK(msg)));
			userRequest.Set();
		}

		public void finished(DialogResult result)
		{
			if (InvokeRequired) {
				// The job gives one result and does not wait for the dialog: closing it aborts the
				// job's thread.
				if (isFinished) return;
				isFinished = true;
				BeginInvoke(new finishedCallback(finished), new object[] { result });
				return;
			}
			isFinished = true;
			setFinish();
			DialogResult = result;
		}
	}
}
