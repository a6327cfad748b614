using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DORDANOR.data.files;
using DORDANOR.data.files.helpers;
using DORDANOR.data.template.areas;
using DORDANOR.forms.components.attachments;

namespace DORDANOR.data.course.items
{
    /// <summary>
    /// This class provides with the body of the item.
    /// The item body consists of the question, the answer, optionally of the command and chapter
    /// and of the images (GFX) embedded into the item.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("PageNum={pageNum}")]
    public class ItemBody : IDisposable
    {
        private PropertyHelper prop;
        private Storage storage;

        public bool changed
        {
            get { return prop.changed; }
            set { prop.changed = value; }
        }

        private ItemImage _gfx1, _gfx2, _gfx3;

        private int _pageNum;
        public int pageNum
        {
            get { return _pageNum; }
            set { prop.set(ref _pageNum, value); }
        }
        
        private string _question;
        public string question
        {
            get { return _question; }
            set { prop.set(ref _question, value); }
        }

        private string _answer;
        public string answer
        {
            get { return _answer; }
            set { prop.set(ref _answer, value); }
        }
        
        private string _command;
        public string command
        {
            get { return _command; }
            set { prop.set(ref _command, value); }
        }

        private string _chapter;
        public string chapter
        {
            get { return _chapter; }
            set { prop.set(ref _chapter, value); }
        }

        private string _lesson;
        public string lesson
        {
            get { return _lesson; }
            set { prop.set(ref _lesson, value); }
        }
        
        private int _templateId;
        public int templateId
        {
            get { return _templateId; }
            set { prop.set(ref _templateId, value); }
        }

        private bool _questionAudio;
        public bool questionAudio
        {
            get { return _questionAudio; }
            set { prop.set(ref _questionAudio, value); }
        }

        private bool _answerAudio;
        public bool answerAudio
        {
            get { return _answerAudio; }
            set { prop.set(ref _answerAudio, value); }
        }

        private int _examTime;
        public int examTime
        { 
            get { return _examTime; }
            set { prop.set(ref _examTime, value); }
        }
        
        private byte _examTreshold;
        public byte examTreshold
        {
            get { return _examTreshold; }
            set { 
                // Values above 100 are brought down after the helper has stored them, e.g. 150
                // ends as 100.
                prop.set(ref _examTreshold, value);
                if (_examTreshold < 0) _examTreshold = 0;
                if (_examTreshold > 100) _examTreshold = 100;
            }
        }

        private int _examPoints;
        public int examPoints
        {
            get { return _examPoints; }
            set { prop.set(ref _examPoints, value); }
        }
        
        private int _examNumTests;
        public int examNumTests
        {
            get { return _examNumTests; }
            set { prop.set(ref _examNumTests, value); }
        }

        public DateTime modified
        {
            get { return prop.modified; }
        }

        private ItemParts _parts;
        public ItemParts parts
        {
            get { return _parts; }
        }

        public bool HasParts
        {
            get { return _parts != null && _parts.Count > 0; }
        }

        private ItemMetaData _metadata;
        public ItemMetaData metadata
        {
            get { return _metadata; }
        }

        /// <summary>
        /// A constructor for the ItemBody class.
        /// </summary>
        /// <param name="stor">a working stoage for this class (usually current collection)</param>
        public ItemBody(Storage stor)
        {
            prop = new PropertyHelper();
            storage = stor;
            _parts = new ItemParts();
            _metadata = new ItemMetaData();
            // Starts as an unassigned item (page 0) using the default template.
            init(0, 0);
        }

        /// <summary>
        /// This is a copy constructor for the ItemBody class. 
        /// The argument determines which object is to be copied.
        /// </summary>
        /// <param name="prototype">ItemBody instance that is to be copied</param>
        /// <param name="stor">a working stoage for this class (usually current collection)</param>
        public ItemBody(ItemBody prototype, Storage stor)
        {
            prop = new PropertyHelper();
            storage = stor;
            _parts = new ItemParts();
            _metadata = new ItemMetaData();
            // The copy gets page 0, so save() writes nothing until a page number is assigned.
            // Parts and metadata are not carried over.
            init(0, prototype.templateId);
            this.question = prototype.question;
            this.answer = prototype.answer;
            this.command = prototype.command;
            this.chapter = prototype.chapter;
            this.lesson = prototype.lesson;
            this.questionAudio = prototype.questionAudio;
            this.answerAudio = prototype.answerAudio;
            this.examTime = prototype.examTime;
            this.examTreshold = prototype.examTreshold;
            this.examPoints = prototype.examPoints;
            this.examNumTests = prototype.examNumTests;
            // not metadata
            ItemImage gfx = prototype.getGfx(AREATYPE.GFX1);
            // New ItemImage instances are built for the copy, so the copy never holds the
            // prototype's image references.
            if (gfx != null) _gfx1 = new ItemImage(gfx);
            gfx = prototype.getGfx(AREATYPE.GFX2);
            if (gfx != null) _gfx2 = new ItemImage(gfx);
            gfx = prototype.getGfx(AREATYPE.GFX3);
            if (gfx != null) _gfx3 = new ItemImage(gfx);
        }

        /// <summary>
        /// Class destructor.
        /// </summary>
        ~ItemBody()
        {
            Txt.log("ItemBody.Destructor", "Object not disposed!!!");
            Dispose(false);
        }

        /// <summary>
        /// Initializes object for the reuse. 
        /// If there are any content changes in the object that it might have handled before, 
        /// these changes are preserved.
        /// </summary>
        /// <param name="itemId">number of new item under which it will be stored, 
        /// or 0 if item is not yet assigned</param>
        /// <param name="tmplId">defines which template the item uses, 
        /// or 0 for the current or default template</param>
        public void init(int itemId, int tmplId)
        {
            if (prop.changed)
                this.save();

            this._pageNum = 0;
            this._templateId = 0;
            // Assigned through the property, unlike the resets below, so the change-tracking
            // helper sees a non-zero item or template id.
            if (itemId > 0)
                this.pageNum = itemId;
            if (tmplId > 0)
                this.templateId = tmplId;
            this._question = "";
            this._answer = "";
            this._command = "";
            this._chapter = "";
            this._lesson = "";
            this._questionAudio = false;
            this._answerAudio = false;
            this._examTime = 0;
            // These defaults must match the values that save() leaves out (threshold 100, points
            // 1, time and tests 0). A file without those elements then loads back to the same
            // values.
            this._examTreshold = 100;
            this._examPoints = 1;
            this._examNumTests = 0;
            this._gfx1 = null;
            this._gfx2 = null;
            this._gfx3 = null;
            this._parts.Clear();
            this._metadata.Clear();
        }

        /// <summary>
        /// Retrieves the value of a content member based on its type. 
        /// Use this getter when the type is to be determined at run time.
        /// </summary>
        /// <param name="type">type of the content member</param>
        /// <returns>value of the content member</returns>
        public string getMember(AREATYPE type)
        {
            switch (type)
            {
                case AREATYPE.QUESTION:     return this.question;
                case AREATYPE.ANSWER:       return this.answer;
                case AREATYPE.COMMAND:      return this.command;
                case AREATYPE.CHAPTER:      return this.chapter;
                case AREATYPE.LESSON:       return this.lesson;
                // Non-text types such as the image areas have no string value here.
                default:                    return null;
            }
        }

        /// <summary>
        /// Sets the value of a content member based on its type. 
        /// Use this setter when the type is to be determined at run time.
        /// </summary>
        /// <param name="type">type of the content member</param>
        /// <param name="value">new value for the content member</param>
        public void setMember(AREATYPE type, string value)
        {
            switch (type)
            {
                case AREATYPE.QUESTION:     this.question = value;  break;
                case AREATYPE.ANSWER:       this.answer = value;    break;
                case AREATYPE.COMMAND:      this.command = value;   break;
                case AREATYPE.CHAPTER:      this.chapter = value;   break;
                case AREATYPE.LESSON:       this.lesson = value;    break;
            }
            // else ignore
        }

        /// <summary>
        /// Retrieves the graphic based on its type.
        /// </summary>
        /// <param name="type">GFX_1, GFX_2 or GFX_3</param>
        /// <returns>item image or null if not defined</returns>
        public ItemImage getGfx(AREATYPE type)
        {
            switch (type)
            {
                case AREATYPE.GFX1:     return this._gfx1;
                case AREATYPE.GFX2:     return this._gfx2;
                case AREATYPE.GFX3:     return this._gfx3;
                default:                return null;
            }
        }
        
        /// <summary>
        /// Retrieves the array of all images.
        /// </summary>
        /// <returns>item image list</returns>
        public ItemImage[] getGfxAll()
        {
            // Only existing images, in slot order 1, 2, 3. An array index therefore need not equal
            // the slot number, and the array is empty when there are no images.
            List<ItemImage> list = new List<ItemImage>();
            if (_gfx1 != null) list.Add(_gfx1);
            if (_gfx2 != null) list.Add(_gfx2);
            if (_gfx3 != null) list.Add(_gfx3);
            return list.ToArray();
        }

        /// <summary>
        /// Sets the graphic based on its type.
        /// </summary>
        /// <param name="type">GFX_1, GFX_2 or GFX_3</param>
        /// <param name="image">item image or null</param>
        public void setGfx(AREATYPE type, ItemImage image)
        {
            switch (type)
            {
                case AREATYPE.GFX1:     this._gfx1 = image;     break;
                case AREATYPE.GFX2:     this._gfx2 = image;     break;
                case AREATYPE.GFX3:     this._gfx3 = image;     break;
            }
            // Set explicitly because the image fields are assigned directly, bypassing the helper.
            // This happens even for a type that matches no slot.
            this.changed = true;
        }

        /// <summary>
        /// This method loads item body from XML file that represents item
        /// The latter method is an overload of load().
        /// </summary>
        /// <param name="itemId">number of the item to be loaded</param>
        public void load(int itemId)
        {
            this.load(itemId, false);
        }

        /// <summary>
        /// This method loads item body from XML file that represents item
        /// The latter method is an overload of load().
        /// </summary>
        /// <param name="itemId">number of the item to be loaded</param>
        /// <param name="throwExceptions">if set to true, exceptions are thrown</param>
        public void load(int itemId, bool throwExceptions) 
        {
            string xpath = "";
            // Resets first, so a missing file leaves an empty item with its page number set. Any
            // pending edits of the previous item are saved by init() before this.
            this.init(itemId, 0);
            // load
            XmlTextReader xmlReader = null;
            Stream inputStream = null;
            try
            {
                inputStream = storage.getInputStream(this.getXmlName(), true);
                xmlReader = new XmlTextReader(inputStream);
                // With namespaces off, the xmlns attribute that save() writes on the root does not
                // change element names, so plain string names match.
                xmlReader.Namespaces = false;	// ignore namespaces
                // No resolver, so external DTDs and entities are not fetched while reading.
                xmlReader.XmlResolver = null;
                // process root node
                // ReadInnerXml leaves the reader on the node after the element, so that node is
                // taken next without another Read.
                bool positioned = false;
                while (positioned || xmlReader.Read())
                {
                    positioned = false;
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Remembers the last element name so that the Text node read next is
                            // matched to it. Elements read with ReadInnerXml are consumed whole
                            // and never reach the Text branch.
                            xpath = xmlReader.Name;
                            switch (xpath)
                            {
                                case "item": break;
                                case "lesson-title": _lesson = xmlReader.ReadInnerXml(); positioned = true; break;
                                case "chapter-title": _chapter = xmlReader.ReadInnerXml(); positioned = true; break;
                                case "question-title": _command = xmlReader.ReadInnerXml(); positioned = true; break;
                                case "question": _question = xmlReader.ReadInnerXml(); positioned = true; break;
                                case "answer": _answer = xmlReader.ReadInnerXml(); positioned = true; break;
                                case "gfx-1": _gfx1 = new ItemImage(); _gfx1.load(xmlReader); break;
                                case "gfx-2": _gfx2 = new ItemImage(); _gfx2.load(xmlReader); break;
                                case "gfx-3": _gfx3 = new ItemImage(); _gfx3.load(xmlReader); break;
                                case "parts":
                                    _parts.ReadXml(xmlReader);
                                    break;
                                case "metadata":
                                    _metadata.ReadXml(xmlReader);
                                    break;
                                default:
                                    break;
                            }
                            break;

                        case XmlNodeType.Text:
                            switch (xpath)
                            {
                                // Only the yyyy-MM-dd form is accepted. FormatException and
                                // OverflowException from these conversions are not caught here and
                                // reach the caller whatever throwExceptions says.
                                case "modified": this.prop.modified = XmlConvert.ToDateTime(xmlReader.Value, "yyyy-MM-dd"); break;
                                case "template-id": this._templateId = XmlConvert.ToInt32(xmlReader.Value); break;
                                case "question-audio": this._questionAudio = XmlConvert.ToBoolean(xmlReader.Value); break;
                                case "answer-audio": this._answerAudio = XmlConvert.ToBoolean(xmlReader.Value); break;
                                case "exam-time": this._examTime = XmlConvert.ToInt32(xmlReader.Value); break;
                                // Written to the field, so the setter's 0..100 clamp does not
                                // apply to loaded values. ToByte rejects anything above 255.
                                case "exam-treshold": this._examTreshold = XmlConvert.ToByte(xmlReader.Value); break;
                                case "exam-num-tests": this._examNumTests = XmlConvert.ToInt32(xmlReader.Value); break;
                                case "exam-points": this._examPoints = XmlConvert.ToInt32(xmlReader.Value); break;
                            }
                            break;

                    }
                }	// next read / end of body
            }
            catch (FileNotFoundException e)
            {
                // With throwExceptions false, a missing file quietly yields the empty item
                // prepared by init().
                if (throwExceptions) throw e;
            }
            catch (XmlException e) 
            {
                if (throwExceptions) throw e;
                // Shows a message box with the file name and the error position instead of
                // throwing.
                Txt.MessageError(string.Format(Txt.get("item.error.xml"),
                    this.getXmlName(), e.Message, e.LineNumber, e.LinePosition)
                );
            }
            finally
            {
                if (xmlReader != null) xmlReader.Close();
                if (inputStream != null) inputStream.Dispose();
                // Runs even after an error, so loading never leaves the item marked as changed and
                // a later init() or Dispose() will not overwrite the file with partial content.
                this.prop.changed = false;	// new object, not changed
            }
        }

        /// <summary>
        /// This method saves the whole item body (e.g. question, answer, command and images)
        /// into an XML file that is represents the item. All elements are optional.
        /// Chapter name may be obsolete - use lesson name.
        /// </summary>
        public void save()
        {
            // Items without a page number (0) have no file name and are never written. Unchanged
            // items are skipped.
            if (!prop.changed || pageNum == 0) 
                return;

            // test for available storage
            if (storage == null)
                throw new NotSupportedException();

            Stream outputStream = null;
            try
            {
                outputStream = storage.getOutputStream(this.getXmlName());

                XmlTextWriter writer = new XmlTextWriter(outputStream, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("item");
                writer.WriteAttributeString("xmlns", "http://www.coursefiles.example/2006/smux");

                XmlHelper.ToXmlFromHtml(writer, "lesson-title", _lesson);
                XmlHelper.ToXmlFromHtml(writer, "chapter-title", _chapter);
                XmlHelper.ToXmlFromHtml(writer, "question-title", _command);
                XmlHelper.ToXmlFromHtml(writer, "question", _question);
                XmlHelper.ToXmlFromHtml(writer, "answer", _answer);
                XmlHelper.ToXml(writer, "modified", prop.modified);
                // Elements equal to their init() defaults are omitted to keep files small. load()
                // restores them through init().
                if (this._templateId != 0)
                    writer.WriteElementString("template-id", _templateId.ToString());
                if (this._questionAudio)
                    writer.WriteElementString("question-audio", "true");
                if (this._answerAudio)
                    writer.WriteElementString("answer-audio", "true");
                if (this._gfx1 != null)
                    _gfx1.save(writer, "gfx-1");
                if (this._gfx2 != null)
                    _gfx2.save(writer, "gfx-2");
                if (this._gfx3 != null)
                    _gfx3.save(writer, "gfx-3");
                if (this._examTime != 0)
                    writer.WriteElementString("exam-time", _examTime.ToString());
                if (this._examTreshold != 100)
                    writer.WriteElementString("exam-treshold", _examTreshold.ToString());
                if (this._examNumTests != 0)
                    writer.WriteElementString("exam-num-tests", _examNumTests.ToString());
                if (this._examPoints != 1)
                    writer.WriteElementString("exam-points", _examPoints.ToString());
                if (_parts.Count > 0) 
                    _parts.WriteXml(writer, "parts");
                if (_metadata.Count > 0)
                    _metadata.WriteXml(writer, "metadata");

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();

                // Cleared only after the whole document is written. If writing throws, the item
                // stays marked as changed.
                prop.changed = false;
            }
            finally
            {
                // close file
                if (outputStream != null) outputStream.Dispose();
            }
        }

        /// <summary>
        /// Save item body, preferably to a new storage.
        /// </summary>
        /// <param name="newStor">new storage</param>
        public void saveToStorage(Storage newStor)
        {
            Storage oldStor = this.storage;
            bool wasChanged = this.changed;
            this.storage = newStor;
            try
            {
                // Forces the write even when nothing was edited. Nothing is written if pageNum is 0.
                this.changed = true;
                this.save();
            }
            finally
            {
                // Puts back the original storage, so later saves go to the old location.
                this.storage = oldStor;
                this.changed = wasChanged;
            }
        }

        /// <summary>
        /// This method provides the file name of the XML file that contains the body of the item.
        /// To get name use getXmlNameNoExtension().
        /// </summary>
        /// <returns>the file name of the item</returns>
        public string getXmlName() 
        {
            return ItemBody.getXmlName(this._pageNum);
        }

        /// <summary>
        /// This method provides the file name of the XML file that contains the body of the item 
        /// identified by its ID. To get name use getXmlNameNoExtension().
        /// </summary>
        /// <param name="id">item ID</param>
        /// <returns>the file name of the item (with XML extension)</returns>
        public static string getXmlName(int id)
        {
            return ItemBody.getXmlNameNoExtension(id) + ".xml";
        }

        public static string getXmlNameNoExtension(int id)
        {
            // Ids up to 99999 get five digits and larger ids seven, e.g. 42 gives "item00042" and
            // 123456 gives "item0123456".
            if (id <= 99999)
                return "item" + id.ToString("00000");
            else
                return "item" + id.ToString("0000000");
        }

        public static int getIdFromXmlName(string name)
        {
            int id = 0;
            // Skips the four-letter "item" prefix, e.g. "item00042.xml" gives 42. A name that does
            // not parse gives 0, and a name shorter than four characters throws
            // ArgumentOutOfRangeException.
            int.TryParse(Path.GetFileNameWithoutExtension(name).Substring(4), out id);
            return id;
        }

        public static string getExamplaryContent(AREATYPE type, Storage storage) 
        {
            StringBuilder buffer = new StringBuilder();
            switch (type)
            {
                case AREATYPE.QUESTION:
                case AREATYPE.ANSWER: 
                case AREATYPE.COMMAND:
				case AREATYPE.LESSON:
                case AREATYPE.CHAPTER: buffer.Append(AreaType.toHTML(type)); break;
                case AREATYPE.MEDIA_Q:
                case AREATYPE.MEDIA_A:
                    buffer.AppendFormat("<img src=`{0}` ", storage.getTempFileRelative("gadgets/soundGadget.gif"));
                    buffer.Append("border=`0` align=`absmiddle`/>");
                    break;
                case AREATYPE.GFX1:
                case AREATYPE.GFX2:
                case AREATYPE.GFX3:
                    buffer.AppendFormat("<img src=`{0}` ", storage.getTempFileRelative("gadgets/imageGadget.gif"));
                    buffer.Append("border=`0` align=`absmiddle`/>");
					buffer.AppendFormat(" {0}", type.ToString());
                    break;
            }
            // Backticks stand for double quotes while the markup is built. Any backtick coming
            // from AreaType.toHTML is replaced as well. Types not listed yield an empty string.
            buffer.Replace("`", "\"") ;
            return buffer.ToString() ;
        }

        /// <summary>
        /// Removes all files associated with this item in its storage.
        /// </summary>
        public void Remove() {
            // remove media files (usually mp3)
            string[] filter = storage.listFiles(Media.getMediaNameNoExtension(this._pageNum), false);
            foreach (string f in filter)
                storage.delete(f);
            // remove attachments
            filter = storage.listFiles(Attachment.GetAttachmentFileNameWithoutExtension(this._pageNum), false);
            foreach (string f in filter) 
                storage.delete(f);
            // remove item XML itself
            storage.delete(this.getXmlName());
        }
        
        public string seekForMedia(string mediaId)
        {
            return Media.seekForMedia(storage, this._pageNum, mediaId);
        }

        public string seekForMedia(string mediaId, int itemId)
        {
            // A non-positive id falls back to this item's page number.
            if (itemId <= 0) itemId = _pageNum;
            return Media.seekForMedia(storage, itemId, mediaId);
        }

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>object as string</returns>
        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.AppendFormat("id={0}, ", pageNum);
            string q = this.question;
            // Long questions are cut to 13 characters plus "...", so the shown text is at most 16
            // characters. A 20-character question shows its first 13.
            if (question.Length > 16)
                q = question.Substring(0, 13) + "...";
            buffer.AppendFormat("question='{0}'", q);
            return buffer.ToString();
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing) {
            // Pending changes are written when the object is disposed. Like save(), nothing is
            // written for an item with page 0.
            if (prop.changed)
                this.save();
        }

	}
}
