/*
 * A user task that may point to a page of a course. It is read from and written to a user-task XML
 * element whose attributes carry the fields and whose text carries the body. A new task gets a
 * fresh GUID and a finish date seven days ahead. Equality compares GUIDs only.
 */
using System;
using System.Xml;
using DORDANOR.data.files.helpers;

namespace DORDANOR.data.task
{
	[System.Diagnostics.DebuggerDisplay("Title = {title}")]
	public class Task : IEquatable<Task>
	{
		public const string XML_TAG = "user-task";

		public string guid;
		public string courseGuid;
		public string courseName;
		public int coursePage;

		public string title;
		public string body;

		public DateTime finishDate;
		public DateTime created;

		public TASK_STATUS status;

		public Task()
		{
			guid = System.Guid.NewGuid().ToString();
			courseGuid = null;
			courseName = "";
			coursePage = 0;
			finishDate = DateTime.Now.AddDays(7);
		}

		public void CopyTo(Task dest)
		{
			dest.guid = guid;
			dest.courseGuid = courseGuid;
			dest.courseName = courseName;
			dest.coursePage = coursePage;
			dest.title = title;
			dest.body = body;
			dest.finishDate = finishDate;
			dest.created = created;
			dest.status = status;
		}

		public void load(XmlNodeReader reader)
		{
			// Does nothing unless the reader is on a user-task element. Absent string attributes
			// become null, while absent page and date attributes keep their current values.
			if (reader.Name == XML_TAG)
			{
				guid = reader.GetAttribute("task-guid");
				courseGuid = reader.GetAttribute("course-guid");
				courseName = reader.GetAttribute("course-name");

				String val = reader.GetAttribute("course-page");
				if (val != null) coursePage = XmlConvert.ToInt32(val);

				title = reader.GetAttribute("title");

				val = reader.GetAttribute("finish-date");
				if (val != null) finishDate = XmlConvert.ToDateTime(val, "yyyy-MM-dd HH:mm:ss");

				val = reader.GetAttribute("created-date");
				if (val != null) created = XmlConvert.ToDateTime(val, "yyyy-MM-dd HH:mm:ss");

				status = TaskStatus.fromString(reader.GetAttribute("status"));
				// ReadString moves the reader through the element's text, so it runs after every
				// attribute has been read. The unescaping reverses the escapeEntities call in
				// save.
				body = XmlHelper.unescapeEntities(reader.ReadString());
			}
		}

		public void save(XmlTextWriter xml)
		{
			xml.WriteStartElement(XML_TAG);
			xml.WriteAttributeString("task-guid", guid);
			// Course attributes are written only when there is a course GUID. Without them, load
			// leaves coursePage at its prior value.
			if (!string.IsNullOrEmpty(courseGuid))
			{
				xml.WriteAttributeString("course-guid", courseGuid);
				xml.WriteAttributeString("course-name", courseName);
				xml.WriteAttributeString("course-page", coursePage.ToString());
			}
			xml.WriteAttributeString("title", title);
			// Dates use the same pattern that load parses, so a save and load round trip keeps
			// them to the second.
			xml.WriteAttributeString("finish-date", XmlConvert.ToString(finishDate, "yyyy-MM-dd HH:mm:ss"));
			xml.WriteAttributeString("created-date", XmlConvert.ToString(created, "yyyy-MM-dd HH:mm:ss"));
			xml.WriteAttributeString("status", TaskStatus.toString(status));
			xml.WriteString(XmlHelper.escapeEntities(body));
			xml.WriteEndElement();
		}


		#region IEquatable<Task> Members

		public bool Equals(Task other)
		{
			return guid.Equals(other.guid);
		}

		#endregion
	}
}
