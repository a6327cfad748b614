using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using DORDANOR.data.files;
using DORDANOR.data.files.helpers;

namespace DORDANOR.data.course.glossary
{
	/// <summary>
	/// Collection of Bilingual Phrases defining the translation from one language to another.
	/// </summary>
	[DebuggerDisplay("#Items12={list12.Count}+{child12.Count}, #Items21={list21.Count}+{child21.Count}")]
	public class Glossary : IList<Phrase>
	{
		#region Properties

		public enum DIRECTION
		{
			LANG1_LANG2,
			LANG2_LANG1
		}
		public const string PATH = "glossary/";
		public const string XML_NAME = PATH + "glossary.xml";
		private DateTime _created;
		private DateTime _modified;
		private Storage storage;
		private List<Phrase> list12;
		private List<Phrase> list21;
		private List<Phrase> child12;
		private List<Phrase> child21;

		private int Lang1;
		private int Lang2;
        private List<GlossaryCourse> courses;

		public DIRECTION Direction;
		public static bool sortByLessons;

		/// <summary>
		/// Every list operation works on the lists of the current Direction.
		/// </summary>
		private List<Phrase> list
		{
			get { return Direction == DIRECTION.LANG1_LANG2 ? list12 : list21; }
		}

		private List<Phrase> children
		{
			get { return Direction == DIRECTION.LANG1_LANG2 ? child12 : child21; }
		}

		public string Lang1Name
		{
			get { return this.getLangName(Lang1, Lang2); }
		}

		public string Lang2Name
		{
			get { return this.getLangName(Lang2, Lang1); }
		}

		public int CountCourses
		{
			get { return courses.Count; }
		}

		#endregion


		/// <summary>
		/// C-tor.
		/// </summary>
		/// <param name="srcLang">Source language.</param>
		/// <param name="destLang">Destination language.</param>
		public Glossary(Storage stor, int srcLang, int destLang)
		{
			// _modified keeps its default until load or save sets it.
			storage = stor;
			_created = DateTime.Now;
			list12 = new List<Phrase>();
			list21 = new List<Phrase>();
			child12 = new List<Phrase>();
			child21 = new List<Phrase>();

			Direction = DIRECTION.LANG1_LANG2;
			Lang1 = srcLang;
			Lang2 = destLang;
            this.courses = new List<GlossaryCourse>();
		}

		/// <summary>
		/// Update the language names. This is useful when we update the raw translation Lang1->Lang2.
		/// For example, we can update from "French->August" into "French->English" twithout modifying
		/// the phrase translations (clean entries).
		/// </summary>
		public void updateLanguages(int srcLang, int destLang)
		{
			// The phrases are not touched, only the names shown for the two languages.
			Lang1 = srcLang;
			Lang2 = destLang;
		}

		private string getLangName(int l1, int l2)
		{
			// The first argument is named first, so Lang2Name reads "Lang2 - Lang1".
			return string.Format("{0} - {1}", Language.ToInternationalString(l1), Language.ToInternationalString(l2));
		}

		public void load()
		{
			string currentNode = "";

			XmlNodeReader xml = null;
			// Every list is cleared, since both sections are read.
			this.list12.Clear();
			this.list21.Clear();
			this.child12.Clear();
			this.child21.Clear();
			this.courses.Clear();
			Phrase ph = null; // processing phrase
			GlossaryCourse gc = null;

			if (storage == null)
				throw new NotSupportedException();
			if (storage.fileExists(XML_NAME) == false)
				return;

			try
			{
				string intAttr;
				// Load document.
				XmlDocument dom = new XmlDocument();
				dom.PreserveWhitespace = true;
				using (Stream stream = storage.getInputStream(XML_NAME, true))
				{
					dom.Load(stream);
				}

				xml = new XmlNodeReader(dom);
				while (xml.Read())
				{
					XmlNodeType type = xml.NodeType;

					switch (type)
					{
						case XmlNodeType.Element:
							// Text nodes are assigned by the last element name seen. Because
							// PreserveWhitespace reports indentation as whitespace nodes, not
							// Text, the names stay matched to their values.
							currentNode = xml.Name;
							switch (currentNode)
							{
								case "phrase":
									// This element carries no id or parent, so its phrase always
									// has parentId 0 and goes to the top-level list.
									ph = new Phrase();
									ph.key = xml.GetAttribute("key");
									ph.type = xml.GetAttribute("type");

									// XmlNodeReader reports no EndElement for an empty element, so
									// a self-closing phrase must be stored here or it would be
									// lost.
									if (xml.IsEmptyElement && ph != null)
									{
										if (ph.parentId == 0)
											this.list.Add(ph);
										else
											this.children.Add(ph);
										ph = null;
									}
									break;

								case "phrase2":
									ph = new Phrase();
									ph.id = XmlConvert.ToInt32(xml.GetAttribute("id"));

									intAttr = xml.GetAttribute("parent");
									if (intAttr != null)
										ph.parentId = XmlConvert.ToInt32(intAttr);

									ph.key = xml.GetAttribute("key");
									ph.type = xml.GetAttribute("type");
									ph.type2 = xml.GetAttribute("type2");
									ph.file = xml.GetAttribute("file");

									intAttr = xml.GetAttribute("page");
									if (intAttr != null)
										ph.page = XmlConvert.ToInt32(intAttr);

									intAttr = xml.GetAttribute("course");
									if (intAttr != null)
										ph.course = XmlConvert.ToInt16(intAttr);

									intAttr = xml.GetAttribute("lesson");
									if (intAttr != null)
										ph.lesson = XmlConvert.ToInt16(intAttr);

									if (xml.IsEmptyElement && ph != null)
									{
										if (ph.parentId == 0)
											this.list.Add(ph);
										else
											this.children.Add(ph);
										ph = null;
									}
									break;

                                case "course":
                                    gc = new GlossaryCourse();
                                    gc.number = XmlConvert.ToInt16(xml.GetAttribute("number"));
                                    gc.guid = xml.GetAttribute("guid");
                                    break;

								// Switching Direction here sends each phrase into the lists of the
								// section that encloses it. After loading, Direction is left at
								// the last section read.
								case "from-1-to-2":
									this.Direction = DIRECTION.LANG1_LANG2;
									break;

								case "from-2-to-1":
									this.Direction = DIRECTION.LANG2_LANG1;
									break;

								default:
									break;
							}
							break;

						case XmlNodeType.Text:
							switch (currentNode)
							{
								case "created":
									// The format must match what save writes for created and
									// modified, or loading throws FormatException.
									this._created = XmlConvert.ToDateTime(xml.Value, "yyyy-MM-dd");
									break;

								case "modified":
									this._modified = XmlConvert.ToDateTime(xml.Value, "yyyy-MM-dd");
									break;

								case "phrase":
                                case "phrase2":
                                    // Legacy and current phrase elements carry their value the
                                    // same way.
                                    ph.value = xml.Value;
									break;

                                case "course":
                                    gc.name = xml.Value;
                                    break;
							}
							break;

						case XmlNodeType.EndElement:
							currentNode = xml.Name;
							switch (currentNode)
							{
								case "phrase":
								case "phrase2":
									if (ph != null)
									{
										if (ph.parentId == 0)
											this.list.Add(ph);
										else
											this.children.Add(ph);
										ph = null;
									}
									break;

                                // A course is added only when its closing tag is read.
                                case "course":
                                    if (gc != null)
                                        this.courses.Add(gc);
                                    break;

                                default:
									break;
							}
							break;

						case XmlNodeType.Attribute:
							break;
					}
				}
			}
			catch (FormatException ex)
			{
				Txt.MessageError(ex.Message);
			}
			catch (XmlException ex)
			{
				Txt.MessageError(string.Format(Txt.get("glossary.error.xml"), XML_NAME, ex.Message, ex.LineNumber, ex.LinePosition));
			}
			finally
			{
				if (xml != null)
					xml.Close();
                this.list12.Sort();
                this.list21.Sort();
			}
		}

		public void save()
		{
			this._modified = DateTime.Now;

			Txt.log("Glossary.saveXml", "Saving glossary...");
			using (Stream stream = storage.getOutputStream(XML_NAME))
			{
				XmlTextWriter xml = new XmlTextWriter(stream, Encoding.UTF8);

				// Processing Xml.
				xml.Formatting = System.Xml.Formatting.Indented;
				xml.Namespaces = false;
				xml.WriteStartDocument();

				// Create Thesaurus element
				xml.WriteStartElement("glossary");
				xml.WriteAttributeString("xmlns", "http://www.syrotro.net/2006/smux");

				XmlHelper.ToXml(xml, "created", _created);
				XmlHelper.ToXml(xml, "modified", _modified);

				if (courses.Count > 0)
				{
					xml.WriteStartElement("course-list");
					foreach (GlossaryCourse gc in courses)
					{
						xml.WriteStartElement("course");
						xml.WriteAttributeString("number", gc.number.ToString());
						xml.WriteAttributeString("guid", gc.guid);
						xml.WriteString(gc.name);
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}

				if (list12.Count > 0)
				{
					xml.WriteStartElement("from-1-to-2");
					this.saveList(xml, list12);
					// Children are written only when the direction has top-level phrases, always
					// after their parents.
					this.saveList(xml, child12);
					xml.WriteEndElement();
				}
				
				if (list21.Count > 0)
				{
					xml.WriteStartElement("from-2-to-1");
					this.saveList(xml, list21);
					this.saveList(xml, child21);
					xml.WriteEndElement();
				}
				
				xml.WriteEndElement(); // close Thesaurus
				xml.WriteEndDocument();

				xml.Flush();
				xml.Close(); // recommended by MSDN
			}
		}

		private void saveList(XmlTextWriter xml, List<Phrase> l)
		{
			foreach (Phrase ph in l)
			{
				xml.WriteStartElement("phrase2");
				xml.WriteAttributeString("id", ph.id.ToString());
				// Zero and empty values are left out. On load a missing attribute keeps its
				// default, so the round trip keeps them.
				if (ph.parentId > 0)
					xml.WriteAttributeString("parent", ph.parentId.ToString());
				xml.WriteAttributeString("key", ph.key);

				if (ph.type != null && ph.type.Length > 0)
					xml.WriteAttributeString("type", ph.type);
				if (ph.type2 != null && ph.type2.Length > 0)
					xml.WriteAttributeString("type2", ph.type2);
				if (ph.file != null && ph.file.Length > 0)
					xml.WriteAttributeString("file", ph.file);
				if (ph.page > 0)
					xml.WriteAttributeString("page", ph.page.ToString());
				if (ph.course > 0)
					xml.WriteAttributeString("course", ph.course.ToString());
				if (ph.lesson > 0)
					xml.WriteAttributeString("lesson", ph.lesson.ToString());
				xml.WriteString(ph.value);
				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// Delete every media file associated to this glossary.
		/// </summary>
		private void deleteMediaFiles()
		{
			// Removes only the folder of the current direction.
			string path = PATH + this.getPrefix();
			string[] files = storage.listFiles(path, false);
			foreach (string file in files)
				storage.delete(file);
		}

		public void addMediaFile(Phrase ph, string fullPath)
		{
			if (ph == null || fullPath == null)
				return;

			// Copy temp file to storage.
			if (File.Exists(fullPath) == false)
				return;

			// Generate long format ID filename.
			string longId = string.Format("{0:00000}.mp3", ph.id);
			storage.copyFile(fullPath, this.getMediaFullName(longId));

			ph.file = longId;
		}

		private string getPrefix()
		{
			if (this.Direction == DIRECTION.LANG1_LANG2)
				return "from-1-to-2/";
			else
				return "from-2-to-1/";
		}

		/// <summary>
		/// Return the names, relative to the storage root, of files known for this Glossary.
		/// </summary>
		public string[] listMediaFiles()
		{
			List<string> ss = new List<string>();
			// Only top-level phrases of the current direction are listed, not children.
			foreach (Phrase ph in this.list)
			{
				if (ph.file != null && ph.file.Length > 0)
					ss.Add(this.getMediaFullName(ph.file));
			}
			return ss.ToArray();
		}

		/// <summary>
		/// Return the file relative to DORDANOR.Storage object root dir. It is always "glossary/...".
		/// </summary>
		private string getMediaFullName(string fileName)
		{
			// Example: "a.mp3" in direction 1->2 becomes "glossary/from-1-to-2/a.mp3".
			return PATH + this.getPrefix() + fileName;
		}

		/// <summary>
		/// Return the absolute path to the file of the selected phrase, or null if fails.
		/// if it is not already available, it extracts it into a temporal directory along with its dependecies.
		/// This function is time consuming if file is not already extracted.
		/// </summary>
		public string getMediaFileAbsolute(Phrase ph)
		{
			if (ph == null || ph.file == null)
				return null;

			string fileName = this.getMediaFullName(ph.file);

			return storage.getTempFileAbsolute(fileName, false);
		}

		/// <summary>
		/// Sorts Glossary list according to Phrase.key value, so it is prepared for quick search.
		/// </summary>
		public void Sort()
		{
			list.Sort();
		}

		/// <summary>
		/// Returns the position of the phrase whose key matches or follows the given value, or 0 if none follows.
		/// </summary>
		public int Seek(string value)
		{
			Phrase referencePhrase = new Phrase();
			referencePhrase.key = value;

			int pos = list.BinarySearch(referencePhrase);

			// List.BinarySearch returns nagative value reaching the closer char.
			if (pos < 0)
			{
				pos = ~pos;
				if (pos == list.Count)
					return 0;
			}

			return pos;
		}

		/// <summary>
		/// Given a search string return a list of children phrases which value contains that string.
		/// </summary>
		public List<Phrase> SearchChildren(string value)
		{
			List<Phrase> l = new List<Phrase>();
			foreach (Phrase ph in children)
			{
				// Only the key is lowered, so the caller must pass value in lower case.
				if (ph.getFilteredKey(this).ToLower().Contains(value))
					l.Add(ph);
			}
			return l;
		}

		/// <summary>
		/// Given an id, returns a list of all children.
		/// </summary>
		public List<Phrase> GetSubItems(int parentId)
		{
			List<Phrase> l = new List<Phrase>();
			// A parentId of 0 marks a top-level phrase, so no phrase can be a child of it.
			if (parentId == 0)
				return l;

			foreach (Phrase ph in children)
			{
				if (ph.parentId == parentId)
					l.Add(ph);
			}
			return l;
		}

		/// <summary>
		/// Retrieves the phrase which has the specified id. Returns null if not found.
		/// </summary>
		public Phrase GetFromId(int id)
		{
			// An id of 0 means the phrase has none.
			if (id == 0)
				return null;

			foreach (Phrase ph in this.list)
			{
				if (ph.id == id)
					return ph;
			}
			foreach (Phrase ph in this.children)
			{
				if (ph.id == id)
					return ph;
			}

			return null;
		}

		/// <summary>
		/// Navigates through the phrases of the current direction in order to find the Phrase.autoincId to use next.
		/// </summary>
		public void setNextFreeId()
		{
			int max = 0;
			foreach (Phrase ph in this.list)
			{
				if (ph.id > max)
					max = ph.id;
			}

			foreach (Phrase ph in this.children)
			{
				if (ph.id > max)
					max = ph.id;
			}

			// Example: ids 3 and 7 give 8. Only the current direction is scanned, and autoincId is
			// static, so it is shared by every glossary.
			Phrase.autoincId = ++max;
		}

        public void setCourse(short num, string guid, string name)
        {
            foreach (GlossaryCourse gc in this.courses)
            {
                // Courses are matched in list order. The first one without a guid takes this guid
                // and keeps its own number and name.
                if (gc.number == num && gc.guid == guid)
                    return;

                if (gc.guid == null)
                {
                    gc.guid = guid;
                    return;
                }

                // A number may map to only one guid and a guid to only one number.
                if (gc.number == num)
                    throw new ArgumentException(Txt.get("glossary.error.course-number"), "gc.guid != guid");
                if (gc.guid == guid)
                    throw new ArgumentException(Txt.get("glossary.error.course-number"), "gc.number != num");
            }

            GlossaryCourse x = new GlossaryCourse(num, guid, name);
            this.courses.Add(x);
        }

        public string getGourseGuid(short num)
        {
            foreach (GlossaryCourse gc in this.courses)
            {
                // First course with this number, or null if none.
                if (gc.number == num)
                    return gc.guid;
            }

            return null;
        }

        public string getGourseName(short num)
        {
            foreach (GlossaryCourse gc in this.courses)
            {
                if (gc.number == num)
                    return gc.name;
            }

            return null;
        }

		#region IList<Phrase> Members

		/// <summary>
		/// Returns the zero-based Index for the item
		/// </summary>
		/// <param name="item">a Phrase</param>
		/// <returns>the current Index, or -1</returns>
		public int IndexOf(Phrase item)
		{
			for (int i = 0; i < list.Count; i++)
				if (list[i].key == item.key)
					return i;	// found
			return -1;			// not found
		}

		public void Insert(int index, Phrase item)
		{
			// Insert, Add and the setter do not keep the list sorted. Call Sort before Seek.
			list.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		public Phrase this[int index]
		{
			get
			{
				return list[index];
			}
			set
			{
				list[index] = value;
			}
		}

		#endregion

		#region ICollection<Phrase> Members

		public void Add(Phrase item)
		{
			list.Add(item);
		}
		public void Clear()
		{
			list.Clear();
			this.deleteMediaFiles();
			// Courses are shared by both directions, so they are dropped only when neither
			// direction has phrases.
			if (this.list12.Count == 0 && this.list21.Count == 0)
				this.courses.Clear(); // only if both is empty
		}
		public bool Contains(Phrase item)
		{
			foreach (Phrase ph in this.list)
			{
				if (ph.key == item.key)
					return true;
			}
			return false;
		}
		public void CopyTo(Phrase[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return list.Count; }
		}

		public bool IsReadOnly
		{
			get { return ((ICollection<Phrase>)list).IsReadOnly; }
		}

		public bool Remove(Phrase item)
		{
			int index = this.IndexOf(item);
			if (index >= 0)
			{
				this.RemoveAt(index);
				return true;
			}
			return false;
		}

		#endregion

		#region IEnumerable<Phrase> Members

		IEnumerator<Phrase> IEnumerable<Phrase>.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion
	}
}
