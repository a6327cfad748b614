/*
 * Keeps a user's tasks in memory and persists them to an XML file in that user's data folder. load
 * reads the file only if it exists, builds a Task from each user-task element, and keeps only the
 * tasks whose finish date has not passed. save writes every listed task under a tasks root
 * element. addOrUpdate and getTask find tasks by equality and by guid respectively.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DORDANOR.data.learn;

namespace DORDANOR.data.task
{
	[DebuggerDisplay("Count = {list.Count}")]
	public class TaskList : IEnumerable<Task>
	{
		const string FILE_NAME = "Tasks.dat";
		const string XML_TAG = "tasks";
		
		#region properties
		public int Count {
			get {return list.Count;}
		}
		#endregion
		
		List<Task> list;
		string path;

		#region initialization
		public TaskList(User user)
		{
			path = Path.Combine(user.dataPath, FILE_NAME);
			list = new List<Task>();
		}
		#endregion

		#region load/save
		public void load() {
			XmlNodeReader reader = null;
			if (!File.Exists(path)) {
				return;
			}
			try {
				XmlDocument doc = new XmlDocument();
				// With a null resolver, the document loader does not fetch external resources
				// referenced by the file.
				doc.XmlResolver = null;
				doc.PreserveWhitespace = true;
				doc.Load(path);
				reader = new XmlNodeReader(doc);
				while (reader.Read()) {
					switch (reader.NodeType) {
						case XmlNodeType.Element:
							switch (reader.Name) {
								case "user-task":
									Task task = new Task();
									task.load(reader);
									// Tasks that are already finished are dropped at load, so the
									// next save leaves them out of the file.
									if (task.finishDate >= DateTime.Now)
										list.Add(task);
									break;
							}
							break;
					}
				}
			}
			catch (Exception e) {
				// Read or parse errors are logged and swallowed. Any tasks added before the
				// failure stay in the list.
				Txt.logException(e);
			}
			finally {
				if (reader != null)
					reader.Close();
			}
		}
		
		/// <summary>
		/// The directory is created when missing. Exceptions from writing reach the caller, and the
		/// finally block still closes the writer.
		/// </summary>
		public void save() {
			XmlTextWriter xml = null;
			try {
				string directory = Path.GetDirectoryName(path);
				if (!Directory.Exists(directory)) {
					Directory.CreateDirectory(directory);
				}
				xml = new XmlTextWriter(path, Encoding.UTF8);
				xml.Formatting = Formatting.Indented;
				xml.Namespaces = false;
				xml.WriteStartDocument();
				xml.WriteStartElement(XML_TAG);
				foreach (Task task in list) {
					task.save(xml);
				}
				xml.WriteEndElement();
				xml.WriteEndDocument();
				xml.Flush();
			}
			finally {
				if (xml != null) {
					xml.Close();
				}
			}
		}
		#endregion

		#region interface methods
		public void addOrUpdate(Task task) {
			// IndexOf matches through Task's equality. On a match, the incoming values are copied
			// into the stored instance, so references already held to that instance see the
			// update.
			int index = list.IndexOf(task);
			if (index >= 0) {
				Task listTask = list[index];
				task.CopyTo(listTask);
			} else {
				list.Add(task);
			}
		}
		
		/// <summary>
		/// This is a linear search that returns the first task with a matching guid, or null when
		/// none matches.
		/// </summary>
		public Task getTask(string guid) {
			foreach (Task task in list) {
				if (task.guid == guid) {
					return task;
				}
			}
			return null;
		}
		#endregion

		#region iterator
		public IEnumerator<Task> GetEnumerator()
		{
			return list.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}
		#endregion
	}
}
