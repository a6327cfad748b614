/*
 * Holds a course's header data (identity, title, credits, languages, defaults, descriptions,
 * subsets and subtypes) together with its item tree, and reads and writes all of it as a course
 * XML document. load resets the state through init and then walks the reader node by node. Text is
 * routed to fields by the most recent element name. Nested item elements are built into a tree
 * through beginElement and endElement, which share the curRoot and depth fields. save writes the
 * same data back in a fixed order with the item tree last, and most string and default setters go
 * through the shared PropertyHelper whose flag is exposed as changed.
 */
namespace DORDANOR
{
    using DORDANOR.data.course.items;
    using DORDANOR.data.files.helpers;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;

    namespace data.course
    {
        /// <summary>
        /// Both constructors are protected, so instances are created only through a derived type.
        /// </summary>
        public class CourseXml
        {
            /// <summary>
            /// Holds the changed flag and the modified date; the changed and modified members read
            /// it, and most setters below write through its set method.
            /// </summary>
            protected PropertyHelper prop;
            /// <summary>
            /// The item node that newly read element nodes are appended to during load;
            /// beginElement and endElement move it down and up the tree.
            /// </summary>
            protected ItemNode curRoot;
            /// <summary>
            /// The reader depth at which children of curRoot are expected; load starts it at 1, the
            /// depth of elements directly inside the course root element.
            /// </summary>
            protected int depth;
            protected int _versionMajor;
            protected int _versionMinor;
            protected int _versionSave;
            protected TrackingDictionary<int, string> _descriptions;
            protected ItemNodeRoot _items;
            protected DateTime _created;
            protected string _guid;
            protected string _title;
            protected string _author;
            protected string _translators;
            protected string _rightsOwner;
            protected string _mediaPath;
            protected string _boxLink;
            /// <summary>
            /// Language codes as returned by Language.FromString; init sets all three to -1, and
            /// save leaves language-translations out while it is still -1.
            /// </summary>
            protected int _langSource;
            protected int _langTaught;
            protected int _langTranslations;
            /// <summary>
            /// Raw stored value: the defItemsPerDay getter replaces zero or negative values with
            /// 10, but save writes this field as it is.
            /// </summary>
            protected short _defItemsPerDay;
            protected int _defTemplateId;
            protected COURSE_TYPE _type;
            protected COURSE_SORTING _sorting;

            public bool changed
            {
                get { return prop.changed; }
                set { prop.changed = value; }
            }

            public int versionMajor
            {
                get { return _versionMajor; }
                set { _versionMajor = value; }
            }

            public int versionMinor
            {
                get { return _versionMinor; }
            }

            public int versionSave
            {
                get { return _versionSave; }
            }

            public string version
            {
                // Formats major.minor.build, so a course fresh from init reads "1.0.0".
                get { return new Version(_versionMajor, _versionMinor, _versionSave).ToString(); }
                // Assigns the fields directly rather than through prop.set, as do the
                // versionMajor, type and sorting setters; new Version(value) throws for a
                // malformed string.
                set
                {
                    Version v = new Version(value);
                    _versionMinor = v.Minor;
                    _versionMajor = v.Major;
                    // Version.Build is -1 when the string has only two parts, such as "2.3", so
                    // the clamp stores 0 instead.
                    _versionSave = Math.Max(0, v.Build);
                }
            }

            public TrackingDictionary<int, string> descriptions
            {
                get { return _descriptions; }
                // Refills the existing dictionary rather than replacing the reference, so code
                // holding descriptions keeps the same instance; values are trimmed and blanks
                // dropped, e.g. " Hello " is stored as "Hello" and "   " is skipped, then the
                // course is marked changed.
                set
                {
                    _descriptions.Clear();
                    foreach (KeyValuePair<int, string> p in value)
                    {
                        string t = p.Value.Trim();
                        if (t != string.Empty)
                            _descriptions.Add(p.Key, t);
                    }
                    changed = true;
                }
            }

            public ItemNodeRoot items { get { return _items; } }

            public DateTime modified
            {
                get { return prop.modified; }
            }

            public DateTime created
            {
                get { return _created; }
                set { prop.set(ref _created, value); }
            }

            public string guid
            {
                get { return _guid; }
                set { prop.set(ref _guid, value); }
            }

            public string title
            {
                get { return _title; }
                set { prop.set(ref _title, value); }
            }

            public string author
            {
                get { return _author; }
                set { prop.set(ref _author, value); }
            }

            public string translators
            {
                get { return _translators; }
                set { prop.set(ref _translators, value); }
            }

            public string rightsOwner
            {
                get { return _rightsOwner; }
                set { prop.set(ref _rightsOwner, value); }
            }

            public string mediaPath
            {
                get { return _mediaPath; }
                set { prop.set(ref _mediaPath, value); }
            }

            public string boxLink
            {
                get { return _boxLink; }
                set { prop.set(ref _boxLink, value); }
            }

            public short defItemsPerDay
            {
                get
                {
                    // A stored 0 or -3 reads as 10, while a stored 25 reads as 25.
                    if (_defItemsPerDay <= 0)
                        return 10;
                    return _defItemsPerDay;
                }
                set { prop.set(ref _defItemsPerDay, value); }
            }

            public int defTemplateId
            {
                get { return _defTemplateId; }
                set { prop.set(ref _defTemplateId, value); }
            }

            public COURSE_TYPE type
            {
                get { return _type; }
                set { _type = value; }
            }

            public COURSE_SORTING sorting
            {
                get { return _sorting; }
                set { _sorting = value; }
            }

            /// <summary>
            /// The containers must exist before init runs, because init clears them and resets the
            /// header fields to their defaults.
            /// </summary>
            protected CourseXml()
            {
                prop = new PropertyHelper();
                _descriptions = new TrackingDictionary<int, string>();
                _items = new ItemNodeRoot();
                init();
            }

            /// <summary>
            /// this() runs init first, which creates a new guid and the current date; the
            /// assignments below then overwrite those with the prototype's values, so the copy
            /// carries the same guid and changed stays false from init.
            /// </summary>
            protected CourseXml(CourseXml prototype) : this()
            {
                // copy non-component/private fields first
                _versionMajor = prototype._versionMajor;
                _versionMinor = prototype._versionMinor;
                _versionSave = prototype._versionSave;
                prop.modified = prototype.prop.modified;
                _created = prototype._created;
                _guid = prototype._guid;
                _title = prototype._title;
                _author = prototype._author;
                _translators = prototype._translators;
                _rightsOwner = prototype._rightsOwner;
                _mediaPath = prototype._mediaPath;
                _boxLink = prototype._boxLink;
                _langSource = prototype._langSource;
                _langTaught = prototype._langTaught;
                _langTranslations = prototype._langTranslations;
                _defItemsPerDay = prototype._defItemsPerDay;
                _defTemplateId = prototype._defTemplateId;
                _type = prototype._type;
                _sorting = prototype._sorting;

                // copy component
                foreach (KeyValuePair<Int32, string> kvp in prototype._descriptions)
                    _descriptions.Add(kvp.Key, kvp.Value);
                // Resets the tracking flag after copying so the new instance starts out unchanged.
                _descriptions.changed = false;

                // Subset ids with their names, and then the subtypes, are added one by one into
                // this instance's own item root.
                foreach (KeyValuePair<Int32, string> kvp in prototype._items.subsets)
                    _items.subsets.Add(kvp.Key, kvp.Value);
                foreach (Subtype st in prototype._items.subtypes)
                    _items.subtypes.Add(st);
            }

            /// <summary>
            /// Virtual and called from the constructor, so an override runs before the body of a
            /// derived constructor.
            /// </summary>
            protected virtual void init()
            {
                _descriptions.Clear();
                _descriptions.changed = false;
                _items.subsets.Clear();
                _items.subtypes.Clear();
                _title = "";
                _author = "";
                _translators = "";
                _rightsOwner = "";
                _mediaPath = "";
                _boxLink = "";
                // Item nodes are cleared along with subsets and subtypes, and both tracked
                // containers have their flags reset so a fresh course reports no changes.
                _items.Clear();
                _items.changed = false;
                _guid = Guid.NewGuid().ToString();
                _created = DateTime.Now;
                // -1 marks a language as not set.
                _langSource = -1;
                _langTaught = -1;
                _langTranslations = -1;
                prop.modified = _created;
                _versionMajor = 1;
                _versionMinor = 0;
                _versionSave = 0;
                _defItemsPerDay = 10;
                _defTemplateId = 0;
                changed = false;
            }

            /// <summary>
            /// Reads a whole course document into this instance, replacing all prior content;
            /// unknown elements and text in unlisted elements are ignored.
            /// </summary>
            public void load(XmlReader reader)
            {
                string name = "";
                int lang = -1;
                bool alreadyRead = false;
                depth = 1;
                // The item root is replaced and curRoot pointed at it before init, so init clears
                // the new root and the tree built below starts empty.
                _items = new ItemNodeRoot();
                curRoot = _items;

                init();

                // When alreadyRead is set the loop skips one Read call, because the reader already
                // sits on the next unprocessed node.
                while (alreadyRead || reader.Read())
                {
                    alreadyRead = false;
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The name is kept so the Text node that follows is routed by it in
                            // the Text case below.
                            name = reader.Name;
                            switch (name)
                            {
                                case "element":
                                    beginElement(reader);
                                    break;
                                case "description":
                                    lang = Language.FromString(reader.GetAttribute("lang"));
                                    // The inner markup is kept as raw text; save writes it back
                                    // with WriteRaw, so markup inside a description survives a
                                    // load and save.
                                    _descriptions.Add(lang, reader.ReadInnerXml());
                                    // ReadInnerXml already moved the reader to the next node
                                    alreadyRead = true;
                                    break;
                                case "define-subset":
                                    // XmlConvert.ToInt32 throws FormatException for a non-numeric
                                    // id and OverflowException for one outside the Int32 range.
                                    items.AddSubset(XmlConvert.ToInt32(reader.GetAttribute("id")), reader.GetAttribute("name"));
                                    break;
                                case "define-subtype":
                                    items.subtypes.Add(new Subtype(reader));
                                    break;
                            }
                            break;
                        case XmlNodeType.Text:
                            switch (name)
                            {
                                case "guid":
                                    _guid = reader.Value;
                                    break;
                                case "title":
                                    _title = reader.Value;
                                    break;
                                case "created":
                                    // Both dates must match the exact pattern of four-digit year,
                                    // two-digit month and two-digit day separated by hyphens;
                                    // anything else makes XmlConvert throw.
                                    _created = XmlConvert.ToDateTime(reader.Value, "yyyy-MM-dd");
                                    break;
                                case "modified":
                                    prop.modified = XmlConvert.ToDateTime(reader.Value, "yyyy-MM-dd");
                                    break;
                                // Both element names fill _langSource, but save writes only
                                // language-of-instruction.
                                case "language-of-instruction":
                                case "language-source":
                                    _langSource = Language.FromString(reader.Value);
                                    break;
                                case "language-taught":
                                    _langTaught = Language.FromString(reader.Value);
                                    break;
                                case "language-translations":
                                    _langTranslations = Language.FromString(reader.Value);
                                    break;
                                // Both names are accepted here, while save writes only
                                // default-items-per-day.
                                case "default-new-items":
                                case "default-items-per-day":
                                    _defItemsPerDay = XmlConvert.ToInt16(reader.Value);
                                    break;
                                case "default-template-id":
                                    _defTemplateId = XmlConvert.ToInt32(reader.Value);
                                    break;
                                case "type":
                                    _type = CourseType.FromString(reader.Value);
                                    break;
                                case "sorting":
                                    _sorting = CourseSorting.FromString(reader.Value);
                                    break;
                                case "author":
                                    _author = reader.Value;
                                    break;
                                case "translators":
                                    _translators = reader.Value;
                                    break;
                                case "rights-owner":
                                    _rightsOwner = reader.Value;
                                    break;
                                case "media-path":
                                    _mediaPath = reader.Value;
                                    break;
                                case "box-link":
                                    // Reverses the percent-encoding applied by save, so "a%20b"
                                    // becomes "a b".
                                    _boxLink = Uri.UnescapeDataString(reader.Value);
                                    break;
                                case "version":
                                    // Goes through the version setter, which takes major, minor
                                    // and build; "2.3.5" gives 2, 3 and 5. A string with only two
                                    // parts gives a build of 0.
                                    version = reader.Value;
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            name = reader.Name;
                            // Only the closing tag of an item element can move curRoot; other end
                            // tags just update name.
                            if (name.Equals("element"))
                                endElement(reader);
                            break;
                    }
                }
            }

            /// <summary>
            /// Moves curRoot at most one level per call by comparing the reader's depth with the
            /// tracked depth, then loads a new ItemNode from the reader and appends it to curRoot.
            /// </summary>
            protected virtual void beginElement(XmlReader reader)
            {
                // Trace: a top-level item at depth 1 equals depth 1 and goes into the root; a
                // nested item at depth 2 makes curRoot the node just added and depth 2, and the
                // child is appended under it.
                int curDepth = reader.Depth;
                if (curDepth > depth)
                {
                    curRoot = curRoot.LastNode;
                    depth++;
                }
                else if (curDepth < depth)
                {
                    curRoot = curRoot.Parent;
                    depth--;
                }

                ItemNode item = new ItemNode();
                item.Load(reader);
                curRoot.Nodes.Add(item);
            }

            /// <summary>
            /// Trace: a child's closing tag at depth 2 leaves depth 2 as it is; the parent's
            /// closing tag at depth 1 is below it, so curRoot returns to the parent's parent and
            /// depth drops back to 1.
            /// </summary>
            protected virtual void endElement(XmlReader reader)
            {
                if (reader.Depth < depth)
                {
                    curRoot = curRoot.Parent;
                    depth--;
                }
            }

            /// <summary>
            /// Writes one course element containing the header fields in a fixed order, then
            /// descriptions, subsets, subtypes, media path, box link, version and finally the item
            /// tree.
            /// </summary>
            public void save(XmlTextWriter xml)
            {
                xml.WriteStartElement("course");
                xml.WriteAttributeString("xmlns", "http://www.coursefiles.example/2006/smux");
                XmlHelper.ToXml(xml, "guid", _guid);
                XmlHelper.ToXml(xml, "title", _title);
                XmlHelper.ToXml(xml, "created", _created);
                XmlHelper.ToXml(xml, "modified", prop.modified);
                XmlHelper.ToXml(xml, "language-of-instruction", Language.ToString(_langSource));
                XmlHelper.ToXml(xml, "language-taught", Language.ToString(_langTaught));
                // Translations are written only when a language has been set.
                if (_langTranslations != -1)
                    XmlHelper.ToXml(xml, "language-translations", Language.ToString(_langTranslations));

                // Uses the raw field rather than the defItemsPerDay getter, so a stored 0 is
                // written as 0.
                xml.WriteElementString("default-items-per-day", XmlConvert.ToString(_defItemsPerDay));
                xml.WriteElementString("default-template-id", XmlConvert.ToString(_defTemplateId));
                xml.WriteElementString("type", CourseType.ToString(_type));
                xml.WriteElementString("sorting", CourseSorting.ToString(_sorting));

                XmlHelper.ToXml(xml, "author", _author);
                XmlHelper.ToXml(xml, "translators", _translators);
                XmlHelper.ToXml(xml, "rights-owner", _rightsOwner);

                foreach (KeyValuePair<int, string> p in _descriptions)
                {
                    xml.WriteStartElement("description");
                    xml.WriteAttributeString("lang", Language.ToString(p.Key));
                    // WriteRaw emits the stored markup without escaping, matching the ReadInnerXml
                    // text captured by load.
                    xml.WriteRaw(p.Value);
                    xml.WriteEndElement();
                }

                foreach (KeyValuePair<int, string> p in items.subsets)
                {
                    xml.WriteStartElement("define-subset");
                    // The numeric id is written with ToString and read back in load with
                    // XmlConvert.ToInt32.
                    xml.WriteAttributeString("id", p.Key.ToString());
                    xml.WriteAttributeString("name", p.Value);
                    xml.WriteEndElement();
                }

                foreach (Subtype subtype in items.subtypes)
                    subtype.save(xml);

                XmlHelper.ToXml(xml, "media-path", _mediaPath);
                if (_boxLink != null)
                    XmlHelper.ToXml(xml, "box-link", Uri.EscapeDataString(_boxLink));

                // Written in the three-part form from the version getter, which load feeds back
                // through the version setter.
                XmlHelper.ToXml(xml, "version", version);

                // The item tree comes last, after all header data and before the closing course
                // tag.
                _items.Save(xml);

                xml.WriteEndElement();
            }

        } // class CourseXml
    } // namespace course
}
