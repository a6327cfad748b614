/*
 * Runs one shared HTTP server on a background thread that answers a desktop client's
 * synchronization requests with XML. Init must create the instance before Start, which launches
 * MyThread with the configured port. MyThread opens the listener and polls every 500 ms; the
 * handledRequest flag keeps at most one pending BeginGetContext. OnContextReceived handles each
 * request on a thread-pool thread and marshals all form work to the UI thread. A GetItems request
 * closes the open course, shows a modal progress form, processes the client's XML and then
 * restarts learning, while Stop sets an Interlocked flag that ends the loop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using DORDANOR.forms;
using DORDANOR.data;
using DORDANOR.data.registry;
using DORDANOR.data.learn.plan;
using DORDANOR.controllers;

namespace DORDANOR.synchro
{
	class HttpServer
	{
		/// <summary>
		/// Paths are matched exactly against RawUrl, so a query string or trailing slash gets the
		/// "Malformed request" reply.
		/// </summary>
		public const string GET_COURSES = "/GetCourses";
		public const string GET_COURSES_DETAILS = "/GetCoursesDetails";
		public const string GET_ITEMS = "/GetItems";
		public const string GET_NUM_ITEMS = "/GetNumItems";
		public const string TEXT_XML = "text/xml";

		Synchronizer synchronizer = null;
		XMLSerializer xmlSerializer = null;
		Thread listener = null;
		/// <summary>
		/// Set for each request in HandleRequest and read by WriteResponse and by the body reader,
		/// so it holds the current request's value.
		/// </summary>
		bool compress;
		/// <summary>
		/// 0 while running, 1 once a stop is requested; it is read and written through Interlocked
		/// so the listener thread sees Stop's change.
		/// </summary>
		long shutdown = 0;
		/// <summary>
		/// When true, the polling loop issues a new BeginGetContext and clears it;
		/// OnContextReceived sets it back once a request ends, even after an error.
		/// </summary>
		private bool handledRequest = true;
		private static MainForm mainForm;
		private static LearnManager mgr;
		private forms.ProgressForm progressForm; // Fenetre de progression

		#region Static
		/// <summary>
		/// Created by Init and cleared by StopFinally; Start and Stop return early while it is
		/// null.
		/// </summary>
		static HttpServer thiz = null;

		private HttpServer() { }

		public static void Init(MainForm mainForm, LearnManager mgr)
		{
			HttpServer.mainForm = mainForm;
			HttpServer.mgr = mgr;
			thiz = new HttpServer();
		}

		/// <summary>
		/// Start http server on the configured port number.
		/// </summary>
		/// <returns>True if the server thread was started</returns>
		public static bool Start()
		{
			if (!System.Net.HttpListener.IsSupported)
				return false;

			if (thiz == null)
				return false;

			GlobalOptionsReg options = Reg.options;

			// The shutdown flag is cleared before the thread starts, so an earlier Stop does not
			// end the new loop at once.
			thiz.listener = new Thread(thiz.MyThread);
			Interlocked.Exchange(ref thiz.shutdown, 0);
			thiz.listener.Start(options.ListenSynchroPort);
			return true;
		}

		/// <summary>
		/// Stop server and wait until it finishes.
		/// </summary>
		public static void Stop()
		{
			if (thiz == null)
				return;

			// The flag only ends MyThread's loop, which checks it every 500 ms; the join waits at
			// most 10 seconds and then returns even if the thread is still running.
			Interlocked.Exchange(ref thiz.shutdown, 1);
			if (thiz.listener != null)
				thiz.listener.Join(10000);
		}

		/// <summary>
		/// Stop server and release it.
		/// </summary>
		public static void StopFinally()
		{
			Stop();
			thiz = null;
		}

		#endregion

		bool isShutdown { get { if (Interlocked.Read(ref shutdown) != 0) return true; return false; } }

		/// <summary>
		/// Отправка ответа
		/// </summary>
		private void WriteResponse(string txt, System.Net.HttpListenerResponse response)
		{
			byte[] b = System.Text.Encoding.UTF8.GetBytes(txt);
			response.ContentType = TEXT_XML;

			if (compress)
			{
				// The GZip stream leaves ms open, so disposing it flushes the compressed data and
				// ms.Position then equals the compressed length, which is copied back from offset
				// 0.
				System.IO.MemoryStream ms = new System.IO.MemoryStream(65536);

				using (System.IO.Compression.GZipStream stream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
					stream.Write(b, 0, b.Length);

				b = new byte[ms.Position];
				ms.Position = 0;
				ms.Read(b, 0, b.Length);
				response.Headers.Add("Content-Encoding", "gzip");
				ms.Close();
			}
			else
				response.ContentEncoding = System.Text.Encoding.UTF8;

			// This is the length after optional compression: a 1000-byte UTF-8 body that
			// compresses to 300 bytes sends 300.
			response.ContentLength64 = b.Length;
			response.OutputStream.Write(b, 0, b.Length);
			response.OutputStream.Close();
			response.Close();
		}

		/// <summary>
		/// Обработка запроса
		/// </summary>
		private void HandleRequest(System.Net.HttpListenerRequest request, System.Net.HttpListenerResponse response)
		{
			// Quelle version du client parle avec moi? Je verif si ce client peut recevoir du contenu compressé
			string encoding = request.Headers["Accept-Encoding"];
			// A header of "gzip, deflate" sets compress to true, and a missing header leaves it
			// false.
			compress = false;
			if (encoding != null && encoding.ToLower().Contains("gzip"))
				compress = true;

			switch (request.RawUrl)
			{
				case GET_COURSES:
					string courseList = xmlSerializer.CreateCourseList();
					WriteResponse(courseList, response);
					return;
				case GET_COURSES_DETAILS:
					string privateCourseList = xmlSerializer.GetPrivateCourseList(null);
					WriteResponse(privateCourseList, response);
					return;
				// Only this path continues to the synchronization below; the two list requests
				// reply at once without touching the UI.
				case GET_ITEMS:
					break;
				default:
					WriteResponse("Malformed request", response);
					return;
			}

			string clientAddress = request.RemoteEndPoint.Address.ToString();

			// EndInvoke blocks this callback thread until the UI thread has stopped editing and
			// learning and closed the course, so the course is closed before the client's data is
			// processed.
			mainForm.EndInvoke(mainForm.BeginInvoke(new MethodInvoker(delegate()
				{
					// stop the manager if the user was learning
					if (mgr.isInEditMode)
						mgr.stopEdit();
					
					mgr.stopLearn();
					
					mgr.closeCourse();
				})));

			DORDANOR.data.Windows7.Taskbar taskbar = null; // marquee progress bar in taskbar
			// This call is not awaited, because ShowDialog keeps the delegate running until the
			// form is disposed; the request goes on while the modal form is shown.
			mainForm.BeginInvoke(new MethodInvoker(delegate()
				{
					System.Windows.Forms.Form calendar = System.Windows.Forms.Application.OpenForms["CalendarForm"];
					if (calendar != null)
						calendar.Close();

					if (progressForm != null)
						progressForm.Dispose();

					taskbar = new DORDANOR.data.Windows7.Taskbar();
					taskbar.Indeterminate = true;

					progressForm = new forms.ProgressForm(System.Windows.Forms.ProgressBarStyle.Marquee, false);
					progressForm.setLabelText(Txt.get("synchro.connection") + clientAddress);
					progressForm.setTitleText(Txt.get("synchro.title"));
					progressForm.ShowDialog(mainForm);
				}));

			string requestString = null;

			#region Extraction de la requete du client
			System.IO.Stream inStream = request.InputStream;
			// The body is read as gzip whenever the client accepted gzip replies, because one flag
			// governs both directions.
			if (compress)
				inStream = new System.IO.Compression.GZipStream(inStream, System.IO.Compression.CompressionMode.Decompress);
			using (System.IO.StreamReader inputStream = new System.IO.StreamReader(inStream, System.Text.Encoding.UTF8))
				requestString = inputStream.ReadToEnd();
			#endregion

			// Взять список курсов и их uuid которые выбрал пользователь
			var newCourses = synchronizer.HandleLearnProgress(requestString, null, null, null);

			string itemsList = xmlSerializer.CreateItemsList(newCourses, null, null);

			WriteResponse(itemsList, response);

			// This is queued only after the reply has been sent, and it also turns off the taskbar
			// marquee.
			mainForm.BeginInvoke(new MethodInvoker(delegate()
				{
					mgr.prepareLearning(mgr.user);
					if (taskbar != null)
						taskbar.Indeterminate = false;
				}));
		}

		/// <summary>
		/// Вызываеться из другого потока
		/// </summary>
		private void OnContextReceived(IAsyncResult res)
		{
			// AsyncState is the listener that MyThread passed to BeginGetContext.
			System.Net.HttpListener listener = (System.Net.HttpListener)res.AsyncState;

			if (!listener.IsListening)
				return;

			System.Net.HttpListenerContext context = null;
			MethodInvoker endProgressForm = null;
			bool wasException = false; // Si il y a eu une exception, je n'ai pas besoin de temporiser l'arrêt de la fenetre de progression 
			try
			{
				context = listener.EndGetContext(res);
				HandleRequest(context.Request, context.Response);
			}
			catch (System.Net.HttpListenerException excep)
			{
				wasException = true;
				// context stays null if EndGetContext threw, and then there is no response to
				// abort.
				if (context != null)
					context.Response.Abort();
				Txt.log("Handle request: (" + excep.ErrorCode + ") " + excep.Message);
			}
			catch (Exception e)
			{
				wasException = true;
				if (context != null)
					context.Response.Abort();
				Txt.logException(e);
			}
			finally
			{
				// Runs after success or failure. On error the progress form is disposed at once;
				// on success it is closed one second later and learning is prepared again.
				if (!mainForm.IsDisposed)
					mainForm.BeginInvoke(endProgressForm ?? (endProgressForm = new MethodInvoker(delegate()
					{
						if (wasException)
						{
							if (progressForm != null)
								progressForm.Dispose();
							progressForm = null;
						}
						else
						{
							// The timer is created on the UI thread, so its Tick fires there too;
							// it stops itself on the first tick, so it fires only once.
							System.Windows.Forms.Timer delayClosing = new System.Windows.Forms.Timer();
							delayClosing.Tick += new EventHandler(delegate(object o, EventArgs ea)
							{
								delayClosing.Stop();
								if (progressForm != null)
									progressForm.Dispose();
								progressForm = null;
								mgr.prepareLearning(mgr.user);
							});
							delayClosing.Interval = 1000; // Attendre 1s avant la fermeture de la fenetre de progression
							delayClosing.Start();
						}
					})));
				
				handledRequest = true;
			}
		}

		private System.Net.HttpListener startListenner(Object port)
		{
			System.Net.HttpListener la = new System.Net.HttpListener();
			la.Prefixes.Add("http://+:" + port.ToString() + "/");
			la.Start();
			return la;
		}

		private void MyThread(Object port)
		{
			System.Net.HttpListener httpListener = null;

			try
			{
				httpListener = startListenner(port);
			}
			catch (System.Net.HttpListenerException excep)
			{
				// ERROR_ACCESS_DENIED
				if (excep.ErrorCode == 5)
				{
					// Attente que mainForm soit bien lancé pour pouvoir faire les invokes
					while (Txt.MainForm == null)
						System.Threading.Thread.Sleep(500);

					// The question is asked on the UI thread, and EndInvoke waits for the user's
					// answer before this thread goes on.
					bool addAdditionalRights = true;
					Txt.MainForm.EndInvoke(Txt.MainForm.BeginInvoke(new MethodInvoker(delegate()
						{
							if (System.Windows.Forms.MessageBox.Show(Txt.MainForm, Txt.get("synchro.ask_netsh"), Txt.get("synchro.title"),
								System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
								System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
								addAdditionalRights = false;
						})));

					if (!addAdditionalRights)
						return;
					
					// Starts this executable elevated with a /urlReservation argument for the
					// prefix and waits for it to exit before one retry; a second failure is logged
					// and the thread ends.
					System.Diagnostics.Process process =  VistaSecurity.StartElevated(System.Windows.Forms.Application.ExecutablePath, "/urlReservation " + String.Format("http://+:{0}/", port));
					process.WaitForExit();

					try
					{
						httpListener = startListenner(port);
					}
					catch (System.Net.HttpListenerException e)
					{
						Txt.log(String.Format("Second try HTTP listenner: ({0}) {1}", e.ErrorCode, e.Message));
						return;
					}
				}
				else
				{
					Txt.log(String.Format("HTTP listenner: ({0}) {1}", excep.ErrorCode, excep.Message));
					return;
				}
			}

			// These are created only after the listener has started, before the first
			// BeginGetContext, so no request finds them null.
			synchronizer = new Synchronizer(mgr);
			xmlSerializer = new XMLSerializer();

			while (!isShutdown)
			{
				if (handledRequest)
				{
					handledRequest = false;
					httpListener.BeginGetContext(OnContextReceived, httpListener);
				}

				Thread.Sleep(500); // wait half a second then return to loop
			}

			// Reset so the next Start can issue a request straight away; after Stop, a callback
			// that runs sees IsListening false and returns early.
			handledRequest = true;
			httpListener.Stop();
			httpListener.Close();
			httpListener.Abort();
		}
	}
}
