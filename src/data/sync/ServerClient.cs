/*
 * Periodically syncs learning data with a server over TCP. A Windows Forms timer ticks at the
 * configured period and starts a worker thread that runs Connect, but only when no earlier worker
 * is still running. Connect sends one deflate-compressed XML request (the user, every course and
 * every task), then reads one compressed XML reply. From the reply it merges tasks and can change
 * the connection period. The period lives in Reg.options, shared with the rest of the program, and
 * the timer rereads it after every tick, so a value the server sends takes effect on a later tick.
 */
using System;
using System.Text;
using System.Xml;
using System.Net.Sockets;
using System.Xml.Schema;
using System.Threading;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.registry;
using System.Windows.Forms;

namespace DORDANOR.data.sync
{
    public class ServerClient : IDisposable
    {
        /// <summary>
        /// Supplies the user, the course list, the current course and the task list that are sent;
        /// the reply's tasks are merged back into the same task list.
        /// </summary>
        private ILearnData data;
        /// <summary>
        /// A finished Thread cannot be started again, so timer_Tick replaces a stopped worker with
        /// a new one.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Tick runs on the UI thread, not the worker, so all the network work happens in the
        /// worker thread.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        
        public ServerClient(ILearnData data)
        {
            this.data = data;

            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(timer_Tick);

            thread = new Thread(new ThreadStart(Connect));
        }

        public void Start()
        {
            // Without a server address the timer is not started, and nothing syncs until Start is
            // called again after an address is set.
            if (!String.IsNullOrEmpty(Reg.options.serverAddress))
            {
                setPeriod();
                timer.Start();
            }
        }

        public void Stop()
        {
            timer.Stop();
        }

        /// <summary>
        /// Runs a tick at once, outside the timer schedule; it also reapplies the interval, and it
        /// does not start a second sync while one is running.
        /// </summary>
        public void ConnectNow()
        {
            if ( !String.IsNullOrEmpty( Reg.options.serverAddress))
                timer_Tick(this, new EventArgs());
        }

        //sync data
        private void timer_Tick(object sender, EventArgs e)
        {
            // Only an unstarted or finished worker is started; in any other state the tick does
            // nothing, so a sync still in progress is not started twice.
            switch (thread.ThreadState)
            {
                case ThreadState.Unstarted:
                    thread.Start();
                    break;
                case ThreadState.Stopped:
                    thread = new Thread(new ThreadStart(Connect));
                    thread.Start();
                    break;
            }

            // The period is reread on every tick, so a value changed by the server reply applies
            // from a later interval.
            setPeriod();
        }

        private void setPeriod()
        {
            // The options hold the period in minutes, e.g. 2 gives 120000 ms; zero or a negative
            // value falls to the 5000 ms floor.
            int miliseconds = Reg.options.serverUpdatePeriod * 60000;

            if (miliseconds < 5000)
                miliseconds = 5000;

            timer.Interval = miliseconds;
        }

        /// <summary>
        /// Runs on the worker thread. It writes the whole request, then loads the whole reply, then
        /// applies the reply. Every exception is swallowed, and once the client has been created it
        /// is closed in the outer finally.
        /// </summary>
        private void Connect()
        {
            XmlTextWriter xmlWriterIn = null;
            XmlNodeReader xmlReaderOut = null;
            TcpClient tcpClient = null;
            learn.course.MemoCourse sentCourse = null;

            if (String.IsNullOrEmpty(Reg.options.serverAddress))
                return;

            try
            {
                try
                {
                    tcpClient = new TcpClient();
                    tcpClient.Connect(Reg.options.serverAddress, Reg.options.serverPort);

                    if (!tcpClient.Connected)
                    {
                        return;
                    }

                    // The last argument leaves the network stream open, so when the writer closes
                    // the deflate stream the request is completed and the stream can still be used
                    // to read the reply.
                    System.IO.Compression.DeflateStream gzo = new System.IO.Compression.DeflateStream(tcpClient.GetStream(), System.IO.Compression.CompressionMode.Compress, true);
                    xmlWriterIn = new XmlTextWriter(gzo, Encoding.UTF8);

                    xmlWriterIn.Formatting = Formatting.Indented;
                    xmlWriterIn.Namespaces = false;

                    xmlWriterIn.WriteStartDocument();
                    // The request's root holds one memo-user element, then each course as written
                    // by its Serialize, with the current course's full structure after it when
                    // needed, then each task as written by its save.
                    xmlWriterIn.WriteStartElement("syrotro");


                    xmlWriterIn.WriteStartElement("memo-user");
                    xmlWriterIn.WriteAttributeString("guid", data.user.guid);
                    xmlWriterIn.WriteAttributeString("login", data.user.login);
                    xmlWriterIn.WriteAttributeString("full-name", data.user.fullName);
                    xmlWriterIn.WriteEndElement();

                    foreach (learn.course.MemoCourse course in data)
                    {
                        course.Serialize(xmlWriterIn);

                        // Only the current course sends its full structure, and only once. Once
                        // the server has replied it is flagged and saved so later rounds skip it.
                        if (course.guid == data.course.guid)
                        {
                            if (!course.isFlag(learn.course.MemoCourse.ARCHFLAGS.STRUCTURE_SYNCHRONIZED))
                            {
                                data.course.save(xmlWriterIn);
                                sentCourse = course;
                            }
                            
                        }
                    }

                    foreach (task.Task task in data.tasks)
                    {
                        task.save(xmlWriterIn);
                    }

                    xmlWriterIn.WriteEndElement();
                    xmlWriterIn.WriteEndDocument();
                    xmlWriterIn.Flush();
                }
                finally
                {
                    // The request is complete on the wire only once the writer and its deflate
                    // stream are closed, so this must happen before the reply is read.
                    if (xmlWriterIn != null)
                    {
                        xmlWriterIn.Close();
                        xmlWriterIn = null;
                    }
                }

                XmlDocument document = new XmlDocument();
                // A null resolver means no external resources are fetched while the reply is
                // loaded.
                document.PreserveWhitespace = true;
                document.XmlResolver = null;
                // This deflate stream does not leave the network stream open, so disposing it also
                // closes the network stream.
                using (System.IO.Compression.DeflateStream gzi = new System.IO.Compression.DeflateStream(tcpClient.GetStream(), System.IO.Compression.CompressionMode.Decompress, false))
                {
                    document.Load(gzi);
                }
                // If sending or loading threw, control never reaches this point and the flag stays
                // clear, so the next round sends the structure again.
                if (sentCourse != null)
                {
                    sentCourse.setFlag(learn.course.MemoCourse.ARCHFLAGS.STRUCTURE_SYNCHRONIZED);
                    sentCourse.save();
                }
                xmlReaderOut = new XmlNodeReader(document);

                //
                // Read response
                //

                String xmlName;
                String xmlValue;

                try
                {
                    // Elements are matched by name wherever they sit in the reply; unknown names
                    // and other node types are ignored.
                    while (xmlReaderOut.Read())
                    {
                        switch (xmlReaderOut.NodeType)
                        {
                            case XmlNodeType.Element:
                                xmlName = xmlReaderOut.Name;
                                switch (xmlName)
                                {
                                    // Each user-task element becomes a new Task and is merged into
                                    // the list by addOrUpdate.
                                    case "user-task":
                                        task.Task appTask = new task.Task();
                                        appTask.load(xmlReaderOut);
                                        data.tasks.addOrUpdate(appTask);
                                        break;
                                    case "option-connection-period":
                                        // A missing value attribute counts as 0. A non-numeric
                                        // value throws, the outer catch swallows it, and the rest
                                        // of the reply goes unread.
                                        xmlValue = xmlReaderOut.GetAttribute("value");
                                        int v = 0;
                                        if (xmlValue != null)
                                            v = XmlConvert.ToInt32(xmlValue);
                                        // The option is saved only when it differs; the timer
                                        // picks the new value up at its next setPeriod call.
                                        if (v != Reg.options.serverUpdatePeriod)
                                        {
                                            Reg.options.serverUpdatePeriod = v;
                                            Reg.options.save();
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                }
                finally
                {
                    if (xmlReaderOut != null)
                        xmlReaderOut.Close();
                    // Tasks are saved even when reading stopped part way, which keeps the ones
                    // merged before the failure.
                    data.tasks.save();
                }
            }
            catch (SocketException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                // Reached on every path after the client exists, including the early return when
                // not connected.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient = null;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposal covers only the timer; a worker already running continues until Connect
        /// returns.
        /// </summary>
        public void Dispose()
        {
            timer.Dispose();
            timer = null;
        }

        #endregion
    }
}
